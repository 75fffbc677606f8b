using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Kel.ViewModel
{
    /// <summary>
    /// A navigation whose current page is one of TPageID.
    /// </summary>
    public class VMNavigationBase<TPageID> : ViewModelBase
    {
        private TPageID _currentPageID;

        public TPageID CurrentPageID
        {
            get { return this._currentPageID; }
            private set { Set(ref this._currentPageID, value); }
        }

        public void NavigateTo(TPageID pageID)
        {
            this.CurrentPageID = pageID;
        }
    }
}
