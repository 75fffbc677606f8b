/*
 * Message that carries the text of a shared-file tip.
 */
namespace Ixtelin.Kel.Model.Community
{
    public class ShareFileTipNotificationMessage
    {
        public string ShareFileTip { get; set; }
    }
}
