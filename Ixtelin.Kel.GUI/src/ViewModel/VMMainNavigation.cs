/*
 * Tracks the main page through the inherited CurrentPageID, and keeps separate navigations for the
 * Games and Utilities sub-pages, which are made once in the constructor and never replaced.
 */
using Ixtelin.Kel.Model.System;

namespace Ixtelin.Kel.ViewModel
{
    /// <summary>
    /// The main pages, with the sub-pages of Games and Utilities.
    /// </summary>
    public class VMMainNavigation : VMNavigationBase<MainNavigationType>
    {
        public VMMainNavigation()
        {
            // Each navigation starts at its enum's first member, e.g. MyGames here and
            // LibraryAndActions below.
            this.GamesNavigationVM = new VMNavigationBase<GamesNavigationType>();
            this.UtilitiesNavigationVM = new VMNavigationBase<UtilitiesNavigationType>();
        }

        public VMNavigationBase<GamesNavigationType> GamesNavigationVM { get; private set; }

        public VMNavigationBase<UtilitiesNavigationType> UtilitiesNavigationVM { get; private set; }
    }
}
