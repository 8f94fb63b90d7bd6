using RemoteOnAir.OnAirCommands;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// A command raised by a tab's element, to be sent to the OnAir.
    /// </summary>
    public delegate void OnCmdFromTabHandler(string cmd);

    /// <summary>
    /// Tab control that shows the OnAir's folders as tabs and their files as rows; filled from the
    /// "Folder.Info" and file info replies.
    /// </summary>
    public interface IFolderTabControl
    {
        void beginTabUpdate(int firstTabNum);

        void endTabUpdate();

        bool updateTab(FolderInfoCmdState cmdState);

        bool updateFile(FileInfoCmdState cmdState);
    }
}
