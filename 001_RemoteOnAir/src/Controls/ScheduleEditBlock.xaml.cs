/*
 * Drives the schedule-folder editing panel from OnAir's text replies. A Folder.Summary reply gives
 * the folder count and an edit id, and when that id changes the panel sends batched Folder.Info
 * requests for every folder. Each Folder.Info reply goes to the tab control registered for its
 * folder type. When a tab reports new contents, the matching Folder.FileInfo requests are queued
 * in batches and sent once the last folder's reply arrives, and Folder.FileInfo replies then fill
 * that tab's file list. Commands raised by the tabs, and the edit position from
 * Shedule.EditPosition, pass through this class between the tab control and OnAirCtrl.
 */
using RemoteOnAir.OnAirCommands;
using SLMessageQueue2Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Interfaces;
    public partial class ScheduleEditBlock : OnAirItemBase, IActionProvider
    {
        /// <summary>
        /// Batches of newline-separated Folder.Info requests, rebuilt by the FoldersCount setter
        /// and sent by the EditId setter.
        /// </summary>
        private List<string> FoldersRequests { get { return _foldersRequests; } }
        /// <summary>
        /// Folder.FileInfo batches gathered while a round of Folder.Info replies is parsed; they
        /// are sent and emptied when the last folder's reply arrives.
        /// </summary>
        private List<string> FileInfoRequests { get { return _fileInfoRequests; } }

        private int _foldersCount = 0;
        
        private List<string> _foldersRequests = new List<string>();
        private List<string> _fileInfoRequests = new List<string>();
        /// <summary>
        /// Maps a folder type to the tab control showing folders of that type. Only Schedules is
        /// registered, so Folder.Info replies of other types are skipped, while Folder.FileInfo
        /// replies of other types are reported as invalid.
        /// </summary>
        private Dictionary<FolderInfoCmdState.FolderType, IFolderTabControl> _tabCtrls = new Dictionary<FolderInfoCmdState.FolderType, IFolderTabControl>();

        private Dictionary<FolderInfoCmdState.FolderType, IFolderTabControl> TabCtrls { get { return _tabCtrls; } }
            
        /// <summary>
        /// Folder type of the previous Folder.Info reply in the current round. It is Unknown at the
        /// start of a round, so the first typed folder begins a tab update.
        /// </summary>
        private FolderInfoCmdState.FolderType LastFolderType { get; set; }
        private int EditPos { get; set; }
        private int ActiveSchedule { get; set; }

        private int _editId = 0;

        public ScheduleEditBlock()
        {
            EditPos = 0;
            ActiveSchedule = 0;
            LastFolderType = FolderInfoCmdState.FolderType.Unknown;

            InitializeComponent();
            fillRequestList();

            // Without this entry no Folder.Info or Folder.FileInfo reply reaches the schedules
            // tab.
            TabCtrls.Add(FolderInfoCmdState.FolderType.Schedules, SchedulesTabCtrl);

            // Tab commands such as file insertion or refresh are forwarded to OnAir through
            // onCmdFromTabInternal.
            SchedulesTabCtrl.OnCmdFromTab += onCmdFromTabInternal;
        }

        private void fillRequestList()
        {
            // Requests registered with the base class; the per-folder Folder.Info and
            // Folder.FileInfo requests are built and sent by this class itself.
            RequestsToOnAir.Add("Shedule.EditPosition");
            RequestsToOnAir.Add("Folder.Summary");
        }

        public int FoldersCount
        {
            get { return _foldersCount; }
            // Rebuilds FoldersRequests without sending them: lines are appended until one more
            // would bring the batch near 4096 characters, then a new batch starts. For a count of
            // 3, a single batch holds "Folder.Info 0\nFolder.Info 1\nFolder.Info 2\n"; a count of
            // zero or less leaves the list empty.
            set
            {
                string newRequest = string.Empty;
                FoldersRequests.Clear();
                for (int currFolderNum = 0; currFolderNum < value; ++currFolderNum)
                {
                    string cmd = string.Format("Folder.Info {0}", currFolderNum);
                    newRequest += cmd + "\n";
                    // The test adds the current line length plus two to a length that already
                    // includes this line, which covers a following line up to one digit longer, so
                    // every batch stays under 4096 characters.
                    if (newRequest.Length + (cmd.Length + 2) >= 4096)
                    {
                        FoldersRequests.Add(newRequest);
                        newRequest = string.Empty;
                    }
                }

                if (!string.IsNullOrEmpty(newRequest))
                {
                    FoldersRequests.Add(newRequest);
                }

                _foldersCount = value;
            }
        }
        public int EditId
        {
            get { return _editId; }
            // A changed edit id resends every Folder.Info batch. parseFolderSummaryCmd sets
            // FoldersCount first so the batches match the new count. The id is stored even while
            // OnAirCtrl is null, so the same id arriving later sends nothing.
            set
            {
                if (_editId != value)
                {
                    //Вид сети изменен, нужно перезапросить всё заново
                    if (OnAirCtrl != null)
                    {
                        foreach (string request in FoldersRequests)
                        {
                            OnAirCtrl.onRequestToOnAir(request);
                        }
                    }
                    
                    _editId = value;
                }
            }
        }
        
        private bool parseFolderSummaryCmd(string cmd)
        {
            int folderCount = 0;
            int editId = 0;
            // The reply carries two numbers, the folder count and then the edit id; they must be
            // assigned in that order, as the EditId setter sends the batches built by
            // FoldersCount.
            if (OnAirCmdParser.parseThreeStateCmd(cmd, out folderCount, out editId))
            {
                FoldersCount = folderCount;
                EditId = editId;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles one Folder.Info reply of a round numbered 0 to _foldersCount - 1. A change of
        /// folder type closes the previous type's tab update and opens one for the new type,
        /// starting at this folder's number. Returns false only when the reply can't be parsed or
        /// has Unknown type.
        /// </summary>
        private bool parseFolderInfoCmd(string cmd)
        {
            FolderInfoCmdState cmdState = OnAirCmdParser.parseFolderInfoCmd(cmd);
            if (cmdState == null || cmdState.m_folderType == FolderInfoCmdState.FolderType.Unknown)
            {
                return false;
            }

            if (LastFolderType != cmdState.m_folderType && TabCtrls.ContainsKey(LastFolderType))
            {
                TabCtrls[LastFolderType].endTabUpdate();
            }

            if (TabCtrls.ContainsKey(cmdState.m_folderType))
            {
                if (LastFolderType != cmdState.m_folderType)
                {
                    TabCtrls[cmdState.m_folderType].beginTabUpdate(cmdState.m_number);
                }

                // updateTab returns true only when the tab's edit id changed and its XML loaded,
                // so files of an unchanged folder are not requested again.
                if (TabCtrls[cmdState.m_folderType].updateTab(cmdState))
                {
                    //Новый FolderInfo установил новую вкладку, 
                    //если нужно - запрашиваем данные FileInfo по файлам в Folder
                    StringBuilder newFolderReq = new StringBuilder();
                    if (FileInfoRequests.Count > 0)
                    {
                        string lastRequest = FileInfoRequests[FileInfoRequests.Count - 1];
                        // A pending batch shorter than 4050 characters is reopened and continued,
                        // so small folders share one request instead of each sending its own.
                        if (lastRequest.Length < 4050)
                        {
                            newFolderReq.Append(lastRequest);
                            FileInfoRequests.RemoveAt(FileInfoRequests.Count - 1);
                        }
                    }
                    
                    for (int CurrFileNum = 0; CurrFileNum < cmdState.m_fileCount; ++CurrFileNum)
                    {
                        newFolderReq.AppendFormat("Folder.FileInfo {0} {1}\n", cmdState.m_number, CurrFileNum);
                        // A batch is closed once it reaches 4046 characters; a line such as
                        // "Folder.FileInfo 2 15\n" is 21 characters.
                        if (newFolderReq.Length >= 4046)
                        {
                            FileInfoRequests.Add(newFolderReq.ToString());
                            newFolderReq.Length = 0;
                        }
                    }

                    if (newFolderReq.Length > 0)
                    {
                        FileInfoRequests.Add(newFolderReq.ToString());
                    }
                }
            }

            //Если распарсили последню группу папок - отправляем ожидащиеся запросы
            if (cmdState.m_number == _foldersCount - 1)
            {
                // FileInfo requests wait until every Folder.Info reply of the round is parsed. The
                // list is cleared even when OnAirCtrl is null and nothing was sent.
                if (OnAirCtrl != null)
                {
                    foreach (string request in FileInfoRequests)
                    {
                        OnAirCtrl.onRequestToOnAir(request);
                    }
                }
                FileInfoRequests.Clear();
                // The last folder also closes its type's tab update, which removes the tabs not
                // refreshed in this round.
                if (TabCtrls.ContainsKey(cmdState.m_folderType))
                {
                    TabCtrls[cmdState.m_folderType].endTabUpdate();
                }
            }

            // Tracked even when the type has no tab, so the next change of type is still detected.
            // It is cleared after the last folder, so the next round begins a new tab update.
            LastFolderType = cmdState.m_number == _foldersCount - 1 ? FolderInfoCmdState.FolderType.Unknown : cmdState.m_folderType;
            return true;
        }

        private bool parseFolderFileInfo(string cmd)
        {
            // Routes a Folder.FileInfo reply to the tab control for the file's type; a type with
            // no registered tab counts as an invalid reply.
            FileInfoCmdState cmdState = OnAirCmdParser.parseFolderFileInfoCmd(cmd);
            if (cmdState == null || cmdState.m_fileType == FolderInfoCmdState.FolderType.Unknown)
            {
                return false;
            }

            IFolderTabControl tab;
            if (!TabCtrls.TryGetValue(cmdState.m_fileType, out tab))
            {
                return false;
            }

            return tab.updateFile(cmdState);
        }

        /// <summary>
        /// Tab actions such as Folder.Refresh or Shedule.InsertFromFile reach OnAir here through
        /// onOnAirItemStatusChanged; they are dropped while OnAirCtrl is null.
        /// </summary>
        private void onCmdFromTabInternal(string cmd)
        {

            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(cmd);
            }
        }

        private void StorableUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ToolTip = OnAirToolTipStorage.getToolTip(this.GetType().Name);
        }

        protected override void resetStateInternal()
        {
            // Fields are reset directly, bypassing the FoldersCount and EditId setters, so nothing
            // is sent and FoldersRequests keeps its old batches until the next Folder.Summary.
            // With _editId at zero, the next summary with a nonzero id requests the folders again.
            _foldersCount = 0;
            _editId = 0;
            LastFolderType = FolderInfoCmdState.FolderType.Unknown;
            FileInfoRequests.Clear();

            // Removing every tab means the next round recreates them. Each new tab's edit id
            // starts at zero, so its files are requested again.
            SchedulesTabCtrl.Items.Clear();
        }

        protected override void onFromOnAirCmdInternal(string cmd)
        {
            // Commands matching no branch leave success true and are ignored without an error.
            // Folder.FileInfo does not contain the text Folder.Info, so the branches do not
            // overlap.
            bool success = true;
            if (cmd.Contains("Folder.Summary"))
            {
                success = parseFolderSummaryCmd(cmd);
            }
            else if (cmd.Contains("Folder.Info"))
            {
                success = parseFolderInfoCmd(cmd);
            }
            else if (cmd.Contains("Folder.FileInfo"))
            {
                success = parseFolderFileInfo(cmd);
            }
            else if (cmd.Contains("Shedule.EditPosition"))
            {
                int activeSchedule = 0;
                int editPos = 0;
                success = OnAirCmdParser.parseThreeStateCmd(cmd, out activeSchedule, out editPos);
                if (success)
                {
                    // Only schedules 0 and 1 are accepted; any other value is reported as an
                    // invalid command and the stored position is kept.
                    success = ((activeSchedule == 1) || (activeSchedule == 0));

                    if (success)
                    {
                        ActiveSchedule = activeSchedule;
                        EditPos = editPos;

                        // The tab control keeps its own copy, which the tabs read when building
                        // insert and read-from-file commands.
                        SchedulesTabCtrl.ActiveSchedule = ActiveSchedule;
                        SchedulesTabCtrl.EditPos = EditPos;
                    }
                }
            }

            if (!success && OnAirCtrl != null)
            {
                OnAirCtrl.setErrorString(string.Format(StringResources.Err_OnAir_InvalidCmd, cmd));
            }
        }

        protected override void setOnAirControlInternal(IOnAirControl onAirCtrl)
        {

        }

        protected override void onFromOnAirErrorInternal(string error, SLMSErrorCode errorCode, int resultCode)
        {
            // Any error from OnAir clears the block through the base resetState.
            resetState();
        }
        
        protected override void updateItemInternal()
        {

        }

        public List<ActionDesc> getActionsList()
        {
            return null;
        }

        public bool executeAction(string actionName)
        {
            return true;
        }

        private string m_providerName = "ScheduleEditBlock";
        public string ProviderName
        {
            get
            {
                return m_providerName;
            }
            // Subscribers receive the old and new names before the new name is stored.
            set
            {
                if (APNameChanged != null)
                {
                    APNameChanged(m_providerName, value);
                }
                m_providerName = value;
            }
        }

        public event OnAPNameChangedHandler APNameChanged;
        public event OnAPRemovedHandler APRemoved;
    }
}
