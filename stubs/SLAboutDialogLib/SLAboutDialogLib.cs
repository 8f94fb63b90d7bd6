// Stand-in for SLAboutDialogLib, the vendor's COM about box library.
// Only the three interfaces that RemoteOnAirWindow.ShowAboutDialog calls; no COM class is
// registered, so the program falls back to its own AboutWindow.
namespace SLAboutDialogLib
{
    public interface IShowAboutDlgDispatch
    {
        void ShowAboutDlg2(long hWndParent, long hInstance, int iconId, int iconIndex, int lcid);
    }

    public interface ISLAboutSetString
    {
        void SetString(int index, string text);
    }

    public interface ISLAboutAddInfo
    {
        void SetAddInfo(string info, string buttonText, string caption);
    }
}
