/*
 * Shows two playout schedules in tree-list views and keeps their rows in step with text replies
 * that arrive from the OnAir link. onFromOnAirCmdInternal routes each reply by the substring it
 * contains to a parser. The parser finds the row by schedule number and line, reaches into the
 * row's GridViewRowPresenter cells by fixed column index, and sets icons, texts, progress bars and
 * visibilities directly instead of through bindings. Run and edit positions are tracked in two
 * ScheduleDesc objects; moving a marker hides it on the old row, shows it on the new one, and can
 * re-target a ten-row batch of Shedule.ItemEx queries that is resent at most once a second. Column
 * visibility comes from a ScheduleBlockConfigModel, and row proportions plus config round-trip
 * through XML.
 */
using RemoteOnAir.OnAirCommands;
using RemoteOnAir.Resources;
using RemoteOnAir.ViewModel;
using RemoteOnAir.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Interfaces;
    /// <summary>
    /// Логика взаимодействия для ScheduleBlock.xaml
    /// </summary>
    public partial class ScheduleBlock : OnAirItemBase, IActionProvider, IDuplicated, INotifyPropertyChanged, IConfigurable
    {
        /// <summary>
        /// Splits on single spaces only, so repeated spaces produce empty parts; in
        /// parseScheduleStatPositions an empty schedule part fails TryParse, and an empty pair part
        /// is skipped because it has no colon.
        /// </summary>
        private static readonly char[] s_separatorsSpace = new char[] { ' ' };
        /// <summary>
        /// Separates position from state inside each StatePositions pair; a part with no colon or
        /// with more than one colon splits into a count other than 2 and is skipped.
        /// </summary>
        private static readonly char[] s_separatorsColon = new char[] { ':' };

        /// <summary>
        /// Column positions inside both gvcc0 and gvcc1, so both schedule views must keep this
        /// column order. If columns are reordered in XAML, these values must change with them. The
        /// row code also uses bare indices: 0 run marker, 9 name, 10 insert marker.
        /// </summary>
        private static readonly int s_blockInd = 1;
        private static readonly int s_startInd = 2;
        private static readonly int s_itemTypeInd = 8;
        private static readonly int s_lengthInd = 4;
        private static readonly int s_transitionInd = 5;
        private static readonly int s_logoInd = 6;
        private static readonly int s_titlesInd = 7;
        private static readonly int s_simultaneouslyInd = 3;

        /// <summary>
        /// Holds at most one string, because fillPosTimeRequestList clears the list before adding a
        /// single newline-joined batch of Shedule.ItemEx queries for the rows from the edit
        /// position on. onFromOnAirCmdInternal resends it on run-position updates.
        /// </summary>
        private readonly List<string> _editItemsRequests = new List<string>();
        /// <summary>
        /// Same shape as the edit list, but aimed at the ten rows from the active schedule's run
        /// position.
        /// </summary>
        private readonly List<string> _runItemsRequests = new List<string>();

        List<string> EditItemsRequests { get { return _editItemsRequests; } }
        List<string> RunItemsRequests { get { return _runItemsRequests; } }

        private bool _bRunPosShowTime;
        public bool RunPosShowTime {
            get { return _bRunPosShowTime; }
            set {
                _bRunPosShowTime = value;
                if (!_bRunPosShowTime)
                {
                    RunItemsRequests.Clear();

                    // Uses the run position still stored, so the boxes cleared are the ones the
                    // current window covered.
                    hideStartTimeElement(ActiveSchedule, Schedules[ActiveSchedule].RunPosition, 10);
                    SkipResponses += 10 + 10;
                }
                else
                {
                    // Both branches index Schedules by ActiveSchedule, which is always 0 or 1
                    // after construction or a parsed ActiveShedule reply.
                    fillPosTimeRequestList(RunItemsRequests, ActiveSchedule, Schedules[ActiveSchedule].RunPosition, 10);
                }

                OnPropertyChanged("RunPosShowTime");
            }
        }

        private bool _bEditPosShowTime;
        /// <summary>
        /// Mirror of RunPosShowTime for the insert marker of LastEditSchedule. It uses the same
        /// ten-row window and the same batching, and adds the same 20 to SkipResponses when
        /// switched off.
        /// </summary>
        public bool EditPosShowTime
        {
            get { return _bEditPosShowTime; }
            set
            {
                _bEditPosShowTime = value;
                if (!_bEditPosShowTime)
                {
                    EditItemsRequests.Clear();

                    // Clears the window that starts at the stored edit position of the schedule
                    // that last carried the insert marker.
                    hideStartTimeElement(LastEditSchedule, Schedules[LastEditSchedule].EditPosition, 10);
                    SkipResponses += 10 + 10;
                }
                else
                {
                    fillPosTimeRequestList(EditItemsRequests, LastEditSchedule, Schedules[LastEditSchedule].EditPosition, 10);
                }

                OnPropertyChanged("EditPosShowTime");
            }
        }
         
        /// <summary>
        /// Time the request lists were last sent. Starting at MinValue makes the first run-position
        /// reply after construction send them at once.
        /// </summary>
        private DateTime _lastRunEditItemUpdate = DateTime.MinValue;
        /// <summary>
        /// Minimum gap between two sends of the request lists. Run-position replies that arrive
        /// sooner still move the marker but send nothing.
        /// </summary>
        private readonly TimeSpan _runEditItemUpdateInterval = TimeSpan.FromSeconds(1);

        private bool _bShowRunPosition;
        /// <summary>
        /// Switching this on scrolls the active schedule at once, with the same two-step scroll as
        /// updateRunPosition: first the last row at Normal priority, then the row just above the
        /// run position at Background priority, which the dispatcher runs after Normal work.
        /// Switching it off scrolls nothing. ActiveSchedule and its ScheduleDesc are checked before
        /// use.
        /// </summary>
        public bool ShowRunPosition
        {
            get { return _bShowRunPosition; }
            set
            {
                _bShowRunPosition = value;
                if (ShowRunPosition)
                {
                    if (ActiveSchedule >= 0 && ActiveSchedule < Schedules.Length)
                    {
                        var currSchedule = Schedules[ActiveSchedule];
                        if (currSchedule != null)
                        {

                            var lastItem = currSchedule.GetLastTreeListViewItem();
                            if (lastItem != null)
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => {
                                    lastItem.BringIntoView();
                                }));
                            }

                            var runItem = currSchedule.getTreeListViewItemByLine(currSchedule.RunPosition > 0 ? currSchedule.RunPosition - 1 : 0);
                            if (runItem != null)
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => {
                                    runItem.BringIntoView();
                                }));
                            }
                        }
                    }
                }

                OnPropertyChanged("ShowRunPosition");
            }
        }

        /// <summary>
        /// Count of upcoming Shedule.ItemEx replies to discard. Each re-target of a ten-row window
        /// adds 20. Each ItemEx reply that arrives while the count is positive only decrements it,
        /// whichever row the reply is for.
        /// </summary>
        private int SkipResponses { get; set; }
        /// <summary>
        /// Schedule whose EditPosition carries the insert marker. parserScheduleEditPostion reads
        /// it to find the old row before overwriting it.
        /// </summary>
        int LastEditSchedule { get; set; }
        /// <summary>
        /// Schedule 0 or 1 that is playing, taken from Shedule.ActiveShedule. Only this schedule
        /// shows the run image, and the value falls back to 0 when the reply can't be parsed.
        /// </summary>
        int ActiveSchedule { get; set; }
        
        /// <summary>
        /// Exactly two schedules. The array index equals the schedule number carried in OnAir
        /// replies, and the handlers index this array with that number.
        /// </summary>
        private readonly ScheduleDesc[] _schedules = new ScheduleDesc[2];
        ScheduleDesc[] Schedules { get { return _schedules; } }

        /// <summary>
        /// Taken from the main window when it is a RemoteOnAirWindow; getTimecodeString reads its
        /// crossfade display option.
        /// </summary>
        public GeneralOptions GeneralOptions { get; private set; }

        /// <summary>
        /// Design widths of the optional columns, read once from gvcc0 in the constructor.
        /// PrepareColumnsOf restores these widths when a column is shown again after being set to
        /// 0, and applies them to gvcc1 too, so both views use gvcc0's widths.
        /// </summary>
        private readonly double _blockColumnWidth;
        private readonly double _startColumnWidth;
        private readonly double _lengthColumnWidth;
        private readonly double _transitionColumnWidth;
        private readonly double _logoColumnWidth;
        private readonly double _titlesColumnWidth;
        private readonly double _itemTypeColumnWidth;
        private readonly double _simultaneouslyColumnWidth;
        
        private ScheduleBlockConfigModel _configModel;
        /// <summary>
        /// Assigning a model applies its column choices to both views through PrepareColumns.
        /// Changes made inside the existing model, as load makes them, bypass this setter, so load
        /// calls PrepareColumns itself.
        /// </summary>
        private ScheduleBlockConfigModel ConfigModel
        {
            get { return _configModel; }
            set
            {
                _configModel = value;
                PrepareColumns();
            }
        }

        /// <summary>
        /// Action-provider name. ProviderName's setter reports each rename through APNameChanged
        /// before storing it.
        /// </summary>
        private string m_providerName = "ScheduleBlock";

        /// <summary>
        /// Order matters here. The two ScheduleDesc objects exist before anything reads Schedules,
        /// and the XAML is built before views, styles and column collections are looked up. The
        /// design widths are captured before ConfigModel is assigned, because that assignment runs
        /// PrepareColumns, which may set hidden columns to width 0.
        /// </summary>
        public ScheduleBlock()
        {
            _schedules[0] = new ScheduleDesc(0, this);
            _schedules[1] = new ScheduleDesc(1, this);
            SkipResponses = 0;
            LastEditSchedule = 0;
            ActiveSchedule = 0;
            // Set before InitializeComponent, so bindings created by the XAML resolve against this
            // instance from the start.
            DataContext = this;

            InitializeComponent();

            // GeneralOptions stays null when the main window is not a RemoteOnAirWindow.
            var window = Application.Current.MainWindow as RemoteOnAirWindow;
            if (window != null)
                GeneralOptions = window.GeneralOptions;

            // Adds the fixed queries for both schedules to the base class's RequestsToOnAir list.
            fillRequestList();

            // Each view and item style is paired with the ScheduleDesc of the same number, so rows
            // of schedule 1 use Schedule1ItemStyle.
            m_schedule0View.ScheduleNumber = 0;
            Schedules[0].ScheduleView = m_schedule0View;
            Schedules[0].TreeViewItemStyle = FindResource("Schedule0ItemStyle") as Style;
            m_schedule1View.ScheduleNumber = 1;
            Schedules[1].ScheduleView = m_schedule1View;
            Schedules[1].TreeViewItemStyle = FindResource("Schedule1ItemStyle") as Style;

            // Widths come from gvcc0 only. If that resource is missing, every captured width stays
            // 0, so showing a column later gives it width 0.
            var gvcc = FindResource("gvcc0") as GridViewColumnCollection;
            if (gvcc != null)
            {
                _blockColumnWidth = gvcc[s_blockInd].Width;
                _lengthColumnWidth = gvcc[s_lengthInd].Width;
                _transitionColumnWidth = gvcc[s_transitionInd].Width;
                _itemTypeColumnWidth = gvcc[s_itemTypeInd].Width;
                _logoColumnWidth = gvcc[s_logoInd].Width;
                _titlesColumnWidth = gvcc[s_titlesInd].Width;
                _startColumnWidth = gvcc[s_startInd].Width;
                _simultaneouslyColumnWidth = gvcc[s_simultaneouslyInd].Width;
            }

            // Assigned last, so its setter hides unwanted columns in both views only after the
            // widths have been captured.
            ConfigModel = new ScheduleBlockConfigModel();
        }

        /// <summary>
        /// Column collections belong to the UI thread. A call from another thread re-queues itself
        /// on the dispatcher and returns at once, so the widths change later, not before the call
        /// returns.
        /// </summary>
        private void PrepareColumns()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke((Action)(() => { PrepareColumns(); }));
                return;
            }

            // Applies the same choices to both views, so the two schedules always show the same
            // set of columns.
            PrepareColumnsOf(FindResource("gvcc0") as GridViewColumnCollection);
            PrepareColumnsOf(FindResource("gvcc1") as GridViewColumnCollection);
        }

        /// <summary>
        /// Hides a column by setting its width to 0 and shows it by restoring the captured design
        /// width. A null ConfigModel counts as showing everything, and a null collection is
        /// ignored. Example: ShowLogo false sets the logo column to 0, and turning it back on
        /// restores _logoColumnWidth.
        /// </summary>
        public void PrepareColumnsOf(GridViewColumnCollection gvcc)
        {
            if (gvcc != null)
            {
                gvcc[s_lengthInd].Width = ConfigModel == null || ConfigModel.ShowLength ? _lengthColumnWidth : 0;
                gvcc[s_blockInd].Width = ConfigModel == null || ConfigModel.ShowBlock ? _blockColumnWidth : 0;
                gvcc[s_transitionInd].Width = ConfigModel == null || ConfigModel.ShowTransition ? _transitionColumnWidth : 0;
                gvcc[s_logoInd].Width = ConfigModel == null || ConfigModel.ShowLogo ? _logoColumnWidth : 0;
                gvcc[s_titlesInd].Width = ConfigModel == null || ConfigModel.ShowTitles ? _titlesColumnWidth : 0;
                gvcc[s_startInd].Width = ConfigModel == null || ConfigModel.ShowStart ? _startColumnWidth : 0;
                gvcc[s_itemTypeInd].Width = ConfigModel == null || ConfigModel.ShowItemType ? _itemTypeColumnWidth : 0;
                gvcc[s_simultaneouslyInd].Width = ConfigModel == null || ConfigModel.ShowSimultaneously ? _simultaneouslyColumnWidth : 0;
            }
        }

        /// <summary>
        /// Hides each optional cell of one row according to the config, to go with the zero-width
        /// columns. Hidden rather than Collapsed keeps each cell's layout slot. Children are read
        /// by the column indices, so this expects one child per column in column order. A row with
        /// no children yet is skipped.
        /// </summary>
        private void PrepareItemRow(GridViewRowPresenter rowPresenter)
        {
            if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
            {
                return;
            }

            // Block
            (VisualTreeHelper.GetChild(rowPresenter, s_blockInd) as ContentPresenter).
                    Visibility = ConfigModel == null || ConfigModel.ShowBlock ? Visibility.Visible : Visibility.Hidden;
            // Start
            (VisualTreeHelper.GetChild(rowPresenter, s_startInd) as ContentPresenter).
                    Visibility = ConfigModel == null || ConfigModel.ShowStart ? Visibility.Visible : Visibility.Hidden;
            //Length
            (VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter).
                    Visibility = ConfigModel == null || ConfigModel.ShowLength ? Visibility.Visible : Visibility.Hidden;
            // Transition
            (VisualTreeHelper.GetChild(rowPresenter, s_transitionInd) as ContentPresenter).
                    Visibility = ConfigModel == null || ConfigModel.ShowTransition ? Visibility.Visible : Visibility.Hidden;
            // Logo
            (VisualTreeHelper.GetChild(rowPresenter, s_logoInd) as ContentPresenter).
                    Visibility = ConfigModel == null || ConfigModel.ShowLogo ? Visibility.Visible : Visibility.Hidden;
            // Titles
            (VisualTreeHelper.GetChild(rowPresenter, s_titlesInd) as ContentPresenter).
                    Visibility = ConfigModel == null || ConfigModel.ShowTitles ? Visibility.Visible : Visibility.Hidden;
            // ItemType
            (VisualTreeHelper.GetChild(rowPresenter, s_itemTypeInd) as ContentPresenter).
                    Visibility = ConfigModel == null || ConfigModel.ShowItemType ? Visibility.Visible : Visibility.Hidden;
            // Simultaneously
            (VisualTreeHelper.GetChild(rowPresenter, s_simultaneouslyInd) as ContentPresenter).
                    Visibility = ConfigModel == null || ConfigModel.ShowSimultaneously ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Registers queries for both schedules in the base class's RequestsToOnAir list. Replies
        /// carrying these names are handled in onFromOnAirCmdInternal. Shedule.EditPosition and
        /// Player.Block carry no schedule number.
        /// </summary>
        private void fillRequestList()
        {
            RequestsToOnAir.Add("Shedule.ActiveShedule");
            RequestsToOnAir.Add("Shedule.Length 0");
            RequestsToOnAir.Add("Shedule.Length 1");

            RequestsToOnAir.Add("Shedule.BlockPositions 0");
            RequestsToOnAir.Add("Shedule.BlockPositions 1");

            RequestsToOnAir.Add("Shedule.EditId 0");
            RequestsToOnAir.Add("Shedule.EditId 1");
            RequestsToOnAir.Add("Shedule.RunPosition 0");
            RequestsToOnAir.Add("Shedule.RunPosition 1");
            RequestsToOnAir.Add("Shedule.EditPosition");

            RequestsToOnAir.Add("Player.Block");

            RequestsToOnAir.Add("Shedule.StatePositions 0");
            RequestsToOnAir.Add("Shedule.StatePositions 1");
        }

        private void btnRescanSchewdule_Click(object sender, RoutedEventArgs e)
        {
            // Rescan runs the base class's resetState.
            resetState();
        }

        private void btnShowRunPosition_Click(object sender, RoutedEventArgs e)
        {
            // Each toggle button handler only flips that button's own ButtonState.
            btnShowRunPosition.ButtonState = !btnShowRunPosition.ButtonState;
        }

        private void btnRunPosShowTime_Click(object sender, RoutedEventArgs e)
        {
            btnRunPosShowTime.ButtonState = !btnRunPosShowTime.ButtonState;
        }

        private void btnEditPosShowTime_Click(object sender, RoutedEventArgs e)
        {
            btnEditPosShowTime.ButtonState = !btnEditPosShowTime.ButtonState;
        }

        /// <summary>
        /// Dragging the splitter changes the row proportions that save writes out, so the main
        /// window is flagged as modified.
        /// </summary>
        private void OnSplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            var window = Application.Current.MainWindow as RemoteOnAirWindow;
            if (window != null)
                window.Modified = true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Collapses every block header in both schedules; MenuItem_Click_1 below does the
            // opposite.
            Schedules[0].BlocksLst.ForEach(b => b.BlockItem.IsExpanded = false);
            Schedules[1].BlocksLst.ForEach(b => b.BlockItem.IsExpanded = false);
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            Schedules[0].BlocksLst.ForEach(b => b.BlockItem.IsExpanded = true);
            Schedules[1].BlocksLst.ForEach(b => b.BlockItem.IsExpanded = true);
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // The tooltip is looked up by the runtime type name.
            ToolTip = OnAirToolTipStorage.getToolTip(GetType().Name);
        }

        /// <summary>
        /// Restores the split between the two schedule views and the column configuration. Returns
        /// false only for a null element.
        /// </summary>
        public override bool load(XmlElement currElement)
        {
            if (currElement == null)
                return false;

            // The base class loads first; save below writes this class's attributes before calling
            // the base.
            base.load(currElement);

            // A missing or empty attribute defaults to 1, so an element with neither proportion
            // gives both views equal star height.
            string strPropSize = currElement.GetAttribute("ProportionRow0Size");
            if (string.IsNullOrEmpty(strPropSize))
                strPropSize = "1";
            // Double.Parse uses the current culture, as does the ToString that save uses to write
            // the value.
            m_mainGrid.RowDefinitions[0].Height = new GridLength(Double.Parse(strPropSize), GridUnitType.Star);
            strPropSize = currElement.GetAttribute("ProportionRow1Size");
            if (string.IsNullOrEmpty(strPropSize))
                strPropSize = "1";
            m_mainGrid.RowDefinitions[1].Height = new GridLength(Double.Parse(strPropSize), GridUnitType.Star);

            // Load changes the existing model in place, which bypasses the ConfigModel setter, so
            // PrepareColumns is called explicitly afterwards.
            ConfigModel.Load(currElement);
            PrepareColumns();

            return true;
        }

        public override void save(XmlElement currElement, XmlDocument doc)
        {
            // Only the star value is stored, not the unit; load always rebuilds the height as
            // Star.
            currElement.SetAttribute("ProportionRow0Size", m_mainGrid.RowDefinitions[0].Height.Value.ToString());
            currElement.SetAttribute("ProportionRow1Size", m_mainGrid.RowDefinitions[1].Height.Value.ToString());

            ConfigModel.Save(currElement);

            base.save(currElement, doc);
        }

        /// <summary>
        /// Handles a Shedule.ItemEx reply, which carries a start time for one line. It shows that
        /// time in the row's start box, which parseScheduleItemCmd leaves hidden for content rows.
        /// It also hides the run image unless the line is the active schedule's run position, hides
        /// the error text, and hides the insert image unless the line is this schedule's edit
        /// position. Returns false only when parsing fails; NoCommand, an unknown line or an
        /// unrealized row are accepted and ignored.
        /// </summary>
        private bool parseScheduleItemExCmd(string cmd)
        {
            ScheduleExCmdState cmdState = OnAirCmdParser.parseScheduleExCmd(cmd);
            if (cmdState == null)
                return false;

            if (cmdState.m_blockType == ScheduleExCmdState.BlockType.NoCommand)
                return true;

            TreeListViewItem item = Schedules[cmdState.m_scheduleNumber].getTreeListViewItemByLine(cmdState.m_line);
            if (item == null)
                return true;

            // Makes the row visible and forces layout so that its template is applied and
            // PART_Header can be found.
            item.Visibility = Visibility.Visible;
            item.UpdateLayout();
            GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
            if (rowPresenter != null)
            {
                // A header whose cells are not generated yet has no children to index, so the
                // reply is accepted without drawing.
                if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                    return true;

                // RunPos
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, 0) as ContentPresenter;
                Image imgRunPos = rowPresenter.Columns[0].CellTemplate.FindName("RunPosImg", cp) as Image;
                if (imgRunPos != null && cmdState.m_line != Schedules[ActiveSchedule].RunPosition)
                    imgRunPos.Visibility = Visibility.Hidden;

                // StartTime
                cp = VisualTreeHelper.GetChild(rowPresenter, s_startInd) as ContentPresenter;
                TextBox tbStartTime = rowPresenter.Columns[s_startInd].CellTemplate.FindName("StartTimeBox", cp) as TextBox;
                if (tbStartTime != null)
                {
                    // Unlike parseScheduleItemCmd, this sets the start box visible; it is how
                    // start times appear for the rows of the ten-row window.
                    tbStartTime.Text = cmdState.m_startTime;
                    tbStartTime.Visibility = Visibility.Visible;
                }

                // Error
                cp = VisualTreeHelper.GetChild(rowPresenter, s_blockInd) as ContentPresenter;
                TextBlock tbError = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("ErrorBlock", cp) as TextBlock;
                if (tbError != null)
                    tbError.Visibility = Visibility.Hidden;

                // InsPos
                if (Schedules[cmdState.m_scheduleNumber].EditPosition != cmdState.m_line)
                {
                    // Index 10 is the insert-marker column; this branch hides the image on every
                    // row except the stored edit position.
                    cp = VisualTreeHelper.GetChild(rowPresenter, 10) as ContentPresenter;
                    Image imgInsPos = rowPresenter.Columns[10].CellTemplate.FindName("InsertPosImg", cp) as Image;
                    if (imgInsPos != null)
                        imgInsPos.Visibility = Visibility.Hidden;
                }
            }

            return true;
        }

        /// <summary>
        /// Redraws one schedule row from a Shedule.Item reply. A parse failure, NoCommand, or any
        /// present sub-state whose type is the "No" value counts as an invalid command and returns
        /// false. An Empty row with no sub-state, a line past the schedule's Length, and an
        /// unrealized row are accepted without drawing. Shared cells are reset first. Then a
        /// content row goes to one sub-processor, or a block header gets its mode icons, start time
        /// and comment.
        /// </summary>
        private bool parseScheduleItemCmd(string cmd)
        {
            ScheduleCmdState cmdState = OnAirCmdParser.parseScheduleCmd(cmd);
            if (cmdState == null
                || cmdState.m_blockType == ScheduleCmdState.BlockType.NoCommand
                || ((cmdState.m_videoCmdState != null && cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.NoVideo)
                || (cmdState.m_titleCmdState != null && cmdState.m_titleCmdState.m_titleType == PlayerTitleCmdState.TitleType.NoTitle)
                || (cmdState.m_soundCmdState != null && cmdState.m_soundCmdState.m_soundType == PlayerSoundCmdState.SoundType.NoSound)
                || (cmdState.m_pauseCmdState != null && cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.NoPause))
                )
            {
                return false;
            }

            // Empty with no sub-state at all leaves nothing to draw, so the reply counts as valid
            // and the row is left as it is.
            if (cmdState.m_blockType == ScheduleCmdState.BlockType.Empty && cmdState.m_videoCmdState == null
                && cmdState.m_titleCmdState == null && cmdState.m_soundCmdState == null
                && cmdState.m_pauseCmdState == null && cmdState.m_commentCmdState == null)
            {
                return true;
            }

            if (cmdState.m_line > Schedules[cmdState.m_scheduleNumber].Length)
                return true;

            TreeListViewItem item = Schedules[cmdState.m_scheduleNumber].getTreeListViewItemByLine(cmdState.m_line);
            if (item == null)
                return true;

            item.Visibility = Visibility.Visible;
            item.UpdateLayout();
            GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
            if (rowPresenter != null)
            {
                // PrepareColumns only changes column widths, so each row's cells get their config
                // visibility here, before they are filled.
                PrepareItemRow(rowPresenter);
                if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                    return true;

                // RunPos
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, 0) as ContentPresenter;
                Image imgRunPos = rowPresenter.Columns[0].CellTemplate.FindName("RunPosImg", cp) as Image;
                if (imgRunPos != null && cmdState.m_line != Schedules[ActiveSchedule].RunPosition)
                    imgRunPos.Visibility = Visibility.Hidden;

                // StartTime
                cp = VisualTreeHelper.GetChild(rowPresenter, s_startInd) as ContentPresenter;
                TextBox tbStartTime = rowPresenter.Columns[s_startInd].CellTemplate.FindName("StartTimeBox", cp) as TextBox;
                if (tbStartTime != null)
                {
                    tbStartTime.Text = cmdState.m_startTime;
                    // Content rows get the time in the start box, but the box stays hidden; a
                    // later ItemEx reply shows it, and the block branch below sets its own
                    // visibility.
                    tbStartTime.Visibility = Visibility.Hidden;
                }

                // LogoState
                cp = VisualTreeHelper.GetChild(rowPresenter, s_logoInd) as ContentPresenter;
                Image logoOn = rowPresenter.Columns[s_logoInd].CellTemplate.FindName("OnLogoImg", cp) as Image;
                // A logo value of 2 shows the on image, 1 shows the off image, and any other value
                // hides both.
                if (logoOn != null)
                    logoOn.Visibility = cmdState.m_logo == 2 ? Visibility.Visible : Visibility.Hidden;
                Image logoOff = rowPresenter.Columns[s_logoInd].CellTemplate.FindName("OffLogoImg", cp) as Image;
                if (logoOff != null)
                    logoOff.Visibility = cmdState.m_logo == 1 ? Visibility.Visible : Visibility.Hidden;

                // TitleState
                cp = VisualTreeHelper.GetChild(rowPresenter, s_titlesInd) as ContentPresenter;
                // Titles use the same mapping as the logo: 2 on, 1 off, anything else neither.
                Image titleOn = rowPresenter.Columns[s_titlesInd].CellTemplate.FindName("OnTitleImg", cp) as Image;
                if (titleOn != null)
                    titleOn.Visibility = cmdState.m_title == 2 ? Visibility.Visible : Visibility.Hidden;
                Image titleOff = rowPresenter.Columns[s_titlesInd].CellTemplate.FindName("OffTitleImg", cp) as Image;
                if (titleOff != null)
                    titleOff.Visibility = cmdState.m_title == 1 ? Visibility.Visible : Visibility.Hidden;

                // Error
                cp = VisualTreeHelper.GetChild(rowPresenter, s_blockInd) as ContentPresenter;
                // The error text in the block column is hidden on every redraw.
                TextBlock tbError = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("ErrorBlock", cp) as TextBlock;
                if (tbError != null)
                    tbError.Visibility = Visibility.Hidden;

                // InsPos
                if (Schedules[cmdState.m_scheduleNumber].EditPosition != cmdState.m_line)
                {
                    cp = VisualTreeHelper.GetChild(rowPresenter, 10) as ContentPresenter;
                    Image imgInsPos = rowPresenter.Columns[10].CellTemplate.FindName("InsertPosImg", cp) as Image;
                    if (imgInsPos != null)
                        imgInsPos.Visibility = Visibility.Hidden;
                }
            }
            // A row whose template is not applied yet, e.g. inside a collapsed block, has no
            // header to draw into.
            if (rowPresenter == null)
                return true;

            // Empty marks a content row and Misc marks a control row. Both branches end by hiding
            // all four block-mode icons, so icons left in this row by an earlier block header are
            // cleared.
            if (cmdState.m_blockType == ScheduleCmdState.BlockType.Empty || cmdState.m_blockType == ScheduleCmdState.BlockType.Misc)
            {
                if (cmdState.m_blockType == ScheduleCmdState.BlockType.Empty)
                {
                    // Only one sub-state is drawn, chosen in the order video, pause, sound, title,
                    // comment. A reply carrying both video and sound shows only the video.
                    if (cmdState.m_videoCmdState != null)
                        processVideoCommand(cmdState);
                    else if (cmdState.m_pauseCmdState != null)
                        processPauseCommand(cmdState);
                    else if (cmdState.m_soundCmdState != null)
                        processSoundCommand(cmdState);
                    else if (cmdState.m_titleCmdState != null)
                        processTitleCommand(cmdState);
                    else if (cmdState.m_commentCmdState != null)
                        processCommentCommand(cmdState);
                }
                else if (cmdState.m_blockType == ScheduleCmdState.BlockType.Misc)
                {
                    processMiscCmd(cmdState);
                }

                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_blockInd) as ContentPresenter;
                Image imgFollow = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("FollowImg", cp) as Image;
                if (imgFollow != null)
                    imgFollow.Visibility = Visibility.Hidden;
                Image imgOperator = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("OperatorImg", cp) as Image;
                if (imgOperator != null)
                    imgOperator.Visibility = Visibility.Hidden;
                Image imgTime = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("TimeImg", cp) as Image;
                if (imgTime != null)
                    imgTime.Visibility = Visibility.Hidden;
                Image imgTimeActive = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("TimeActiveImg", cp) as Image;
                if (imgTimeActive != null)
                    imgTimeActive.Visibility = Visibility.Hidden;
            }
            else
            {
                if (cmdState.m_blockType == ScheduleCmdState.BlockType.NoCommand)
                {
                    return false;
                }

                // Режим
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_blockInd) as ContentPresenter;
                // One of the four mode icons becomes visible, matching Follow, Operator, Time or
                // TimeActive; any other block type hides all four.
                Image imgFollow = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("FollowImg", cp) as Image;
                if (imgFollow != null)
                    imgFollow.Visibility = cmdState.m_blockType == ScheduleCmdState.BlockType.Follow ? Visibility.Visible : Visibility.Hidden;
                Image imgOperator = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("OperatorImg", cp) as Image;
                if (imgOperator != null)
                    imgOperator.Visibility = cmdState.m_blockType == ScheduleCmdState.BlockType.Operator ? Visibility.Visible : Visibility.Hidden;
                Image imgTime = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("TimeImg", cp) as Image;
                if (imgTime != null)
                    imgTime.Visibility = cmdState.m_blockType == ScheduleCmdState.BlockType.Time ? Visibility.Visible : Visibility.Hidden;
                Image imgTimeActive = rowPresenter.Columns[s_blockInd].CellTemplate.FindName("TimeActiveImg", cp) as Image;
                if (imgTimeActive != null)
                    imgTimeActive.Visibility = cmdState.m_blockType == ScheduleCmdState.BlockType.TimeActive ? Visibility.Visible : Visibility.Hidden;

                // StartTime
                cp = VisualTreeHelper.GetChild(rowPresenter, s_startInd) as ContentPresenter;
                TextBox tbStartTime = rowPresenter.Columns[s_startInd].CellTemplate.FindName("StartTimeBox", cp) as TextBox;
                if (tbStartTime != null)
                {
                    tbStartTime.Text = cmdState.m_startTime;
                    // Only Time and TimeActive blocks show their start time and the wait image.
                    // For those blocks the transition column also shows the fade-out through
                    // getTimecodeString.
                    tbStartTime.Visibility = (cmdState.m_blockType == ScheduleCmdState.BlockType.Time || cmdState.m_blockType == ScheduleCmdState.BlockType.TimeActive) ? Visibility.Visible : Visibility.Hidden;
                }

                // Wait
                cp = VisualTreeHelper.GetChild(rowPresenter, s_simultaneouslyInd) as ContentPresenter;
                Image imgWait = rowPresenter.Columns[s_simultaneouslyInd].CellTemplate.FindName("WaitImg", cp) as Image;
                if (imgWait != null)
                    imgWait.Visibility = (cmdState.m_blockType == ScheduleCmdState.BlockType.Time || cmdState.m_blockType == ScheduleCmdState.BlockType.TimeActive) ? Visibility.Visible : Visibility.Hidden;

                // Length
                cp = VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter;
                FixedSizeTextBlock sizeTextBlock = rowPresenter.Columns[s_lengthInd].CellTemplate.FindName("LengthBlock", cp) as FixedSizeTextBlock;
                // Block headers show no length text and start with an empty progress bar;
                // updateBlockItem later fills the bar of the running block.
                if (sizeTextBlock != null)
                    sizeTextBlock.TB.Text = string.Empty;
                cp = VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter;
                ProgressBar progressBar = rowPresenter.Columns[s_lengthInd].CellTemplate.FindName("CmdProgressBar", cp) as ProgressBar;
                if (progressBar != null)
                    progressBar.Value = 0;

                // Transition
                cp = VisualTreeHelper.GetChild(rowPresenter, s_transitionInd) as ContentPresenter;
                sizeTextBlock = rowPresenter.Columns[s_transitionInd].CellTemplate.FindName("TransitionBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                {
                    sizeTextBlock.TB.Text = (cmdState.m_blockType == ScheduleCmdState.BlockType.Time || cmdState.m_blockType == ScheduleCmdState.BlockType.TimeActive) ? getTimecodeString(cmdState.m_fadeOut) : string.Empty;
                }

                // ItemType
                cp = VisualTreeHelper.GetChild(rowPresenter, s_itemTypeInd) as ContentPresenter;
                // Block headers never show a type icon.
                Image imgItemType = rowPresenter.Columns[s_itemTypeInd].CellTemplate.FindName("TypeImg", cp) as Image;
                if (imgItemType != null)
                    imgItemType.Visibility = Visibility.Hidden;

                // Name
                cp = VisualTreeHelper.GetChild(rowPresenter, 9) as ContentPresenter;
                FixedSizeTextBlock tbName = rowPresenter.Columns[9].CellTemplate.FindName("NameBlock", cp) as FixedSizeTextBlock;
                if (tbName != null)
                {
                    // A block's name cell shows its comment and uses the same text as tooltip.
                    tbName.TB.Text = cmdState.m_comment;
                    tbName.TB.ToolTip = cmdState.m_comment;
                }
            }

            return true;
        }

        /// <summary>
        /// Moves the insert marker. If the schedule or position changed and EditPosShowTime is on,
        /// the edit window is rebuilt from the new position, the old window's start boxes are
        /// cleared, and 20 replies are marked to skip. The marker is then hidden on the old row and
        /// shown on the new one, and only after that is the new position stored. When nothing
        /// changed, the same row is hidden and then shown, so it ends visible. Returns false only
        /// on a parse failure.
        /// </summary>
        public bool parserScheduleEditPostion(string cmd)
        {
            int nSchedule = 0;
            int nPos = 0;
            if (!OnAirCmdParser.parseThreeStateCmd(cmd, out nSchedule, out nPos))
                return false;

            if (nSchedule != LastEditSchedule || nPos != Schedules[LastEditSchedule].EditPosition)
            {
                if (EditPosShowTime)
                {
                    fillPosTimeRequestList(EditItemsRequests, nSchedule, nPos, 10);
                    hideStartTimeElement(LastEditSchedule, Schedules[LastEditSchedule].EditPosition, 10);
                    SkipResponses += 10 + 10;
                }
            }

            // Must run before EditPosition and LastEditSchedule are updated below, or the old row
            // could no longer be found.
            TreeListViewItem oldItem = Schedules[LastEditSchedule].getTreeListViewItemByLine(Schedules[LastEditSchedule].EditPosition);
            if (oldItem != null)
            {
                GridViewRowPresenter rowPresenter = oldItem.Template.FindName("PART_Header", oldItem) as GridViewRowPresenter;
                if (rowPresenter != null && VisualTreeHelper.GetChildrenCount(rowPresenter) != 0)
                {
                    // InsPos
                    ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, 10) as ContentPresenter;
                    Image imgInsPos = rowPresenter.Columns[10].CellTemplate.FindName("InsertPosImg", cp) as Image;
                    if (imgInsPos != null)
                        imgInsPos.Visibility = Visibility.Hidden;
                }
            }

            // The new row is looked up in the schedule named by the reply, which may differ from
            // LastEditSchedule.
            TreeListViewItem newItem = Schedules[nSchedule].getTreeListViewItemByLine(nPos);
            if (newItem != null)
            {
                GridViewRowPresenter rowPresenter = newItem.Template.FindName("PART_Header", newItem) as GridViewRowPresenter;
                if (rowPresenter != null && VisualTreeHelper.GetChildrenCount(rowPresenter) != 0)
                {
                    // InsPos
                    ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, 10) as ContentPresenter;
                    Image imgInsPos = rowPresenter.Columns[10].CellTemplate.FindName("InsertPosImg", cp) as Image;
                    if (imgInsPos != null)
                        imgInsPos.Visibility = Visibility.Visible;
                }
            }

            // Stored even when the new row isn't realized, so later Item and ItemEx replies that
            // compare against EditPosition keep the marker on the right line.
            Schedules[nSchedule].EditPosition = nPos;
            LastEditSchedule = nSchedule;

            return true;
        }

        /// <summary>
        /// Parses "Player.Block &lt;start&gt; &lt;played&gt; &lt;duration&gt; ..." by walking space
        /// positions from just after the prefix. The duration must be followed by another space. If
        /// any of the three fields lacks its trailing space, IndexOf returns -1, Substring throws,
        /// and the catch returns false. Example: "Player.Block A B C x" stores A, B and C on the
        /// block holding the active schedule's run position and redraws its bar. With no block at
        /// that line, the reply is accepted and nothing changes.
        /// </summary>
        private bool parserPlayerBlockCmd(string cmd)
        {
            try
            {

                string pattern = "Player.Block";
                string strStartTime, strPlayedTime, strDuration;
                int nBeg = 0, nEnd = 0;
                nBeg = pattern.Length + 1;
                nEnd = cmd.IndexOf(" ", nBeg);
                strStartTime = cmd.Substring(nBeg, nEnd - nBeg);
                nBeg = nEnd + 1;
                nEnd = cmd.IndexOf(" ", nBeg);
                strPlayedTime = cmd.Substring(nBeg, nEnd - nBeg);
                nBeg = nEnd + 1;
                nEnd = cmd.IndexOf(" ", nBeg);
                strDuration = cmd.Substring(nBeg, nEnd - nBeg);
                nBeg = nEnd + 1;

                // If either conversion throws, the catch returns false before any value is stored
                // on the block.
                TimeSpan durationTS = OnAirStringTimeUtil.convert(strDuration);
                TimeSpan playedTS = OnAirStringTimeUtil.convert(strPlayedTime);
                TimeSpan remainingTS = durationTS - playedTS;

                BlockDesc blockDesc = Schedules[ActiveSchedule].getBlockDescByLine(Schedules[ActiveSchedule].RunPosition);
                if (blockDesc == null)
                    return true;

                blockDesc.BlockInfo.StartTime = strStartTime;
                blockDesc.BlockInfo.PlayedTime = strPlayedTime;
                blockDesc.BlockInfo.Duration = strDuration;

                updateBlockItem(blockDesc);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads "Shedule.StatePositions &lt;schedule&gt; &lt;position&gt;:&lt;state&gt; ...". The
        /// schedule must parse and be 0 or 1, or the reply fails. Each later part adds a
        /// ScheduleStateDesc; parts without exactly one colon, or with a non-numeric position, are
        /// skipped. Example: "... 1 4:a 9:b x" adds states for positions 4 and 9 of schedule 1 and
        /// skips x. A reply with no pairs still refreshes the states and the error header.
        /// </summary>
        private bool parseScheduleStatPositions(string cmd)
        {
            string[] cmdParts = cmd.Split(s_separatorsSpace);
            if (cmdParts.Length < 2)
                return false;

            int scheduleNum;
            // Range-checked here before the Schedules array is indexed, which rejects a schedule
            // number such as 2.
            if (!int.TryParse(cmdParts[1], out scheduleNum) || scheduleNum < 0 || scheduleNum > 1)
                return false;

            ScheduleDesc scheduleDesc = Schedules[scheduleNum];
            for (int n = 2; n < cmdParts.Length; ++n)
            {
                // StatePosition состояний указывается парой <позиция>:<состояние>
                string[] strStates = cmdParts[n].Split(s_separatorsColon);
                if (strStates.Length != 2)
                    continue;

                int position;
                if (!int.TryParse(strStates[0], out position))
                    continue;

                string state = strStates[1];
                scheduleDesc.AddNewState(new ScheduleStateDesc(position, state));
            }
            // updateScheduleStates runs before copyNewToOldStates, and the error header is
            // refreshed after both.
            scheduleDesc.updateScheduleStates();
            scheduleDesc.copyNewToOldStates();

            ShowErrorAtStateColumn(scheduleNum);
            return true;
        }

        /// <summary>
        /// Shows or hides each child of the block column's header whose Name contains
        /// txtBlockStateError, according to HasErrors of that schedule. This expects that header to
        /// be a Grid of FrameworkElements. Schedule 0 uses gvcc0 and any other number uses gvcc1.
        /// </summary>
        private void ShowErrorAtStateColumn(int scheduleNum)
        {
            GridViewColumnCollection stateColumns = FindResource(scheduleNum == 0 ? "gvcc0" : "gvcc1") as GridViewColumnCollection;
            var stateHeader = stateColumns[s_blockInd].Header as Grid;

            bool bError = Schedules[scheduleNum].HasErrors();
            foreach (var child in stateHeader.Children)
            {
                var childUiElem = child as UIElement;
                if ((child as FrameworkElement).Name.Contains("txtBlockStateError"))
                {
                    childUiElem.Visibility = bError ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        private void hideStartTimeElement(int schedule, int startPos, int count)
        {
            for (int n = startPos; n < startPos + count; ++n)
            {
                TreeListViewItem item = Schedules[schedule].getTreeListViewItemByLine(n);
                if (item != null)
                {
                    GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
                    if (rowPresenter != null)
                    {
                        if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                            continue;

                        // StartTime
                        ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_startInd) as ContentPresenter;
                        TextBox tbStartTime = rowPresenter.Columns[s_startInd].CellTemplate.FindName("StartTimeBox", cp) as TextBox;
                        if (tbStartTime != null)
                        {
                            tbStartTime.Text = string.Empty;
                            tbStartTime.Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the list's contents with one request string of count newline-terminated
        /// Shedule.ItemEx queries. Example: schedule 1, startPos 3 and count 2 give "Shedule.ItemEx
        /// 1 3" and "Shedule.ItemEx 1 4", each followed by a newline, in one string. A count of 0
        /// or less leaves the list empty.
        /// </summary>
        private void fillPosTimeRequestList(List<string> lst, int schedule, int startPos, int count)
        {
            StringBuilder sb = new StringBuilder();

            lst.Clear();
            for (int n = startPos; n < startPos + count; ++n)
            {
                sb.AppendFormat("Shedule.ItemEx {0} {1}\n", schedule, n);
            }

            if (sb.Length > 0)
                lst.Add(sb.ToString());
        }

        private void updateScheduleState(int scheduleNum)
        {
            Schedules[scheduleNum].updateScheduleStates();
        }

        /// <summary>
        /// Fills a title row: the wait image from m_bCurrWaitState, the duration text as sent, and
        /// the delay through getTimecodeString. The type icon covers Movie, Picture, Off and
        /// Script, and any other type hides it. The name cell shows the file name, with the full
        /// value as tooltip.
        /// </summary>
        private void processTitleCommand(ScheduleCmdState cmdState)
        {
            TreeListViewItem item = Schedules[cmdState.m_scheduleNumber].getTreeListViewItemByLine(cmdState.m_line);
            if (item == null)
                return;

            item.Visibility = Visibility.Visible;
            item.UpdateLayout();
            GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
            if (rowPresenter != null)
            {
                if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                    return;

                // Wait
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_simultaneouslyInd) as ContentPresenter;
                Image imgWait = rowPresenter.Columns[s_simultaneouslyInd].CellTemplate.FindName("WaitImg", cp) as Image;
                if (imgWait != null)
                    imgWait.Visibility = cmdState.m_titleCmdState.m_bCurrWaitState ? Visibility.Visible : Visibility.Hidden;

                // Length
                cp = VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter;
                FixedSizeTextBlock sizeTextBlock = rowPresenter.Columns[s_lengthInd].CellTemplate.FindName("LengthBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                {
                    sizeTextBlock.TB.Text = cmdState.m_titleCmdState.m_durationTimeStr;
                }

                // Transition
                cp = VisualTreeHelper.GetChild(rowPresenter, s_transitionInd) as ContentPresenter;
                sizeTextBlock = rowPresenter.Columns[s_transitionInd].CellTemplate.FindName("TransitionBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                    sizeTextBlock.TB.Text = getTimecodeString(cmdState.m_titleCmdState.m_delay);

                // ItemType
                BitmapImage imgBitmap = null;
                if (cmdState.m_titleCmdState.m_titleType == PlayerTitleCmdState.TitleType.Movie)
                    imgBitmap = BitmapResources.Bitmap_AlphaFilm;
                else if (cmdState.m_titleCmdState.m_titleType == PlayerTitleCmdState.TitleType.Picture)
                    imgBitmap = BitmapResources.Bitmap_AlphaPicture;
                else if (cmdState.m_titleCmdState.m_titleType == PlayerTitleCmdState.TitleType.Off)
                    imgBitmap = BitmapResources.Bitmap_Notitle;
                else if (cmdState.m_titleCmdState.m_titleType == PlayerTitleCmdState.TitleType.Script)
                    imgBitmap = BitmapResources.Bitmap_TScript;

                cp = VisualTreeHelper.GetChild(rowPresenter, s_itemTypeInd) as ContentPresenter;
                Image imgItemType = rowPresenter.Columns[s_itemTypeInd].CellTemplate.FindName("TypeImg", cp) as Image;
                if (imgItemType != null)
                {
                    if (imgBitmap != null)
                    {
                        imgItemType.Source = imgBitmap;
                        imgItemType.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        imgItemType.Visibility = Visibility.Hidden;
                    }
                }

                // Name
                cp = VisualTreeHelper.GetChild(rowPresenter, 9) as ContentPresenter;
                FixedSizeTextBlock tbName = rowPresenter.Columns[9].CellTemplate.FindName("NameBlock", cp) as FixedSizeTextBlock;
                if (tbName != null)
                {
                    // Path.GetFileName keeps only the part after the last directory separator; the
                    // full value stays available in the tooltip.
                    tbName.TB.Text = System.IO.Path.GetFileName(cmdState.m_titleCmdState.m_fileName);
                    tbName.TB.ToolTip = cmdState.m_titleCmdState.m_fileName;
                }
            }
        }

        /// <summary>
        /// Same cell layout as the title row, with icons for Sound, AuxOn, AuxOff and Off; any
        /// other sound type hides the icon.
        /// </summary>
        private void processSoundCommand(ScheduleCmdState cmdState)
        {
            TreeListViewItem item = Schedules[cmdState.m_scheduleNumber].getTreeListViewItemByLine(cmdState.m_line);
            if (item == null)
                return;

            item.Visibility = Visibility.Visible;
            item.UpdateLayout();
            GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
            if (rowPresenter != null)
            {
                if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                    return;

                // Wait
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_simultaneouslyInd) as ContentPresenter;
                Image imgWait = rowPresenter.Columns[s_simultaneouslyInd].CellTemplate.FindName("WaitImg", cp) as Image;
                if (imgWait != null)
                    imgWait.Visibility = cmdState.m_soundCmdState.m_bCurrWaitState ? Visibility.Visible : Visibility.Hidden;

                // Length
                cp = VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter;
                FixedSizeTextBlock sizeTextBlock = rowPresenter.Columns[s_lengthInd].CellTemplate.FindName("LengthBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                {
                    // A duration string of exactly "0" is shown as blank; any other value is shown
                    // as sent.
                    sizeTextBlock.TB.Text = cmdState.m_soundCmdState.m_durationTimeStr == "0" ? string.Empty : cmdState.m_soundCmdState.m_durationTimeStr;
                }

                // Transition
                cp = VisualTreeHelper.GetChild(rowPresenter, s_transitionInd) as ContentPresenter;
                sizeTextBlock = rowPresenter.Columns[s_transitionInd].CellTemplate.FindName("TransitionBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                    sizeTextBlock.TB.Text = getTimecodeString(cmdState.m_soundCmdState.m_delay);

                // ItemType
                BitmapImage imgBitmap = null;
                if (cmdState.m_soundCmdState.m_soundType == PlayerSoundCmdState.SoundType.Sound)
                    imgBitmap = BitmapResources.Bitmap_Wav;
                else if (cmdState.m_soundCmdState.m_soundType == PlayerSoundCmdState.SoundType.AuxOn)
                    imgBitmap = BitmapResources.Bitmap_Mic;
                else if (cmdState.m_soundCmdState.m_soundType == PlayerSoundCmdState.SoundType.AuxOff)
                    imgBitmap = BitmapResources.Bitmap_NoMic;
                else if (cmdState.m_soundCmdState.m_soundType == PlayerSoundCmdState.SoundType.Off)
                    imgBitmap = BitmapResources.Bitmap_NoWav;

                cp = VisualTreeHelper.GetChild(rowPresenter, s_itemTypeInd) as ContentPresenter;
                Image imgItemType = rowPresenter.Columns[s_itemTypeInd].CellTemplate.FindName("TypeImg", cp) as Image;
                if (imgItemType != null)
                {
                    if (imgBitmap != null)
                    {
                        imgItemType.Source = imgBitmap;
                        imgItemType.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        imgItemType.Visibility = Visibility.Hidden;
                    }
                }

                // Name
                cp = VisualTreeHelper.GetChild(rowPresenter, 9) as ContentPresenter;
                FixedSizeTextBlock tbName = rowPresenter.Columns[9].CellTemplate.FindName("NameBlock", cp) as FixedSizeTextBlock;
                if (tbName != null)
                {
                    tbName.TB.Text = System.IO.Path.GetFileName(cmdState.m_soundCmdState.m_fileName);
                    tbName.TB.ToolTip = cmdState.m_soundCmdState.m_fileName;
                }
            }
        }

        /// <summary>
        /// Fills a pause row. Many pause types map to icons: WaitShout and GPIWaitShout share one,
        /// as do Shout and GPIShout, and any type not listed hides the icon. TitleObjLoad rows show
        /// the loaded file's name; all other types show m_pauseName. The tooltip carries
        /// m_fileName, or nothing when it is null or empty.
        /// </summary>
        private void processPauseCommand(ScheduleCmdState cmdState)
        {
            TreeListViewItem item = Schedules[cmdState.m_scheduleNumber].getTreeListViewItemByLine(cmdState.m_line);
            if (item == null)
                return;

            item.Visibility = Visibility.Visible;
            item.UpdateLayout();
            GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
            if (rowPresenter != null)
            {
                if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                    return;

                // Wait
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_simultaneouslyInd) as ContentPresenter;
                Image imgWait = rowPresenter.Columns[s_simultaneouslyInd].CellTemplate.FindName("WaitImg", cp) as Image;
                if (imgWait != null)
                    imgWait.Visibility = cmdState.m_pauseCmdState.m_bCurrWaitState ? Visibility.Visible : Visibility.Hidden;

                // Length
                cp = VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter;
                FixedSizeTextBlock sizeTextBlock = rowPresenter.Columns[s_lengthInd].CellTemplate.FindName("LengthBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                {
                    sizeTextBlock.TB.Text = cmdState.m_pauseCmdState.m_durationTimeStr;
                }

                // Transition
                cp = VisualTreeHelper.GetChild(rowPresenter, s_transitionInd) as ContentPresenter;
                sizeTextBlock = rowPresenter.Columns[s_transitionInd].CellTemplate.FindName("TransitionBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                    sizeTextBlock.TB.Text = getTimecodeString(cmdState.m_pauseCmdState.m_delay);

                // ItemType
                BitmapImage imgBitmap = null;
                if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.GPIWaitShout)
                    imgBitmap = BitmapResources.Bitmap_Sigin1;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.Pause)
                    imgBitmap = BitmapResources.Bitmap_SandClock;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.PauseAllFinish)
                    imgBitmap = BitmapResources.Bitmap_WaitAll;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjAbort)
                    imgBitmap = BitmapResources.Bitmap_TitleObjAbort;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjLoad)
                    imgBitmap = BitmapResources.Bitmap_TitleObjLoad;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjOff)
                    imgBitmap = BitmapResources.Bitmap_TitleObjStop;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjOn)
                    imgBitmap = BitmapResources.Bitmap_TitleObjStart;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjWait)
                    imgBitmap = BitmapResources.Bitmap_TitleObjWait;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.WaitShout)
                    imgBitmap = BitmapResources.Bitmap_Sigin1;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.GPIShout)
                    imgBitmap = BitmapResources.Bitmap_Sigout1;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.GPIShoutOn)
                    imgBitmap = BitmapResources.Bitmap_SigoutOn;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.GPIShoutOff)
                    imgBitmap = BitmapResources.Bitmap_SigoutOff;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.GPIShoutSimple)
                    imgBitmap = BitmapResources.Bitmap_SigoutPulse;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.Shout)
                    imgBitmap = BitmapResources.Bitmap_Sigout1;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.MessageShout)
                    imgBitmap = BitmapResources.Bitmap_Messout;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjGroupAbort)
                    imgBitmap = BitmapResources.Bitmap_TitleObjGroupAbort;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjGroupOn)
                    imgBitmap = BitmapResources.Bitmap_TitleObjGroupStart;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjGroupOff)
                    imgBitmap = BitmapResources.Bitmap_TitleObjGroupStop;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.Markstart)
                    imgBitmap = BitmapResources.Bitmap_MarkStart;
                else if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.Markstop)
                    imgBitmap = BitmapResources.Bitmap_MarkStop;

                cp = VisualTreeHelper.GetChild(rowPresenter, s_itemTypeInd) as ContentPresenter;
                Image imgItemType = rowPresenter.Columns[s_itemTypeInd].CellTemplate.FindName("TypeImg", cp) as Image;
                if (imgItemType != null)
                {
                    if (imgBitmap != null)
                    {
                        imgItemType.Source = imgBitmap;
                        imgItemType.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        imgItemType.Visibility = Visibility.Hidden;
                    }
                }

                // Name
                cp = VisualTreeHelper.GetChild(rowPresenter, 9) as ContentPresenter;
                FixedSizeTextBlock tbName = rowPresenter.Columns[9].CellTemplate.FindName("NameBlock", cp) as FixedSizeTextBlock;
                if (tbName != null)
                {
                    if (cmdState.m_pauseCmdState.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjLoad)
                    {
                        tbName.TB.Text = System.IO.Path.GetFileName(cmdState.m_pauseCmdState.m_fileName);
                        tbName.TB.ToolTip = string.IsNullOrEmpty(cmdState.m_pauseCmdState.m_fileName) ? null : cmdState.m_pauseCmdState.m_fileName;
                    }
                    else
                    {
                        tbName.TB.Text = cmdState.m_pauseCmdState.m_pauseName;
                        tbName.TB.ToolTip = string.IsNullOrEmpty(cmdState.m_pauseCmdState.m_fileName) ? null : cmdState.m_pauseCmdState.m_fileName;
                    }
                }
            }
        }

        /// <summary>
        /// Comment rows get the comment icon and the comment text. This method leaves the wait,
        /// length and transition cells as they were and sets no tooltip.
        /// </summary>
        private void processCommentCommand(ScheduleCmdState cmdState)
        {
            TreeListViewItem item = Schedules[cmdState.m_scheduleNumber].getTreeListViewItemByLine(cmdState.m_line);
            if (item == null)
                return;

            item.Visibility = Visibility.Visible;
            item.UpdateLayout();
            GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
            if (rowPresenter != null)
            {
                if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                    return;

                // ItemType
                BitmapImage imgBitmap = BitmapResources.Bitmap_Comment;
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_itemTypeInd) as ContentPresenter;
                Image imgItemType = rowPresenter.Columns[s_itemTypeInd].CellTemplate.FindName("TypeImg", cp) as Image;
                if (imgItemType != null)
                {
                    if (imgBitmap != null)
                    {
                        imgItemType.Source = imgBitmap;
                        imgItemType.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        imgItemType.Visibility = Visibility.Hidden;
                    }
                }

                // Name
                cp = VisualTreeHelper.GetChild(rowPresenter, 9) as ContentPresenter;
                FixedSizeTextBlock tbName = rowPresenter.Columns[9].CellTemplate.FindName("NameBlock", cp) as FixedSizeTextBlock;
                if (tbName != null)
                {
                    tbName.TB.Text = cmdState.m_commentCmdState.m_comment;
                }
            }
        }

        /// <summary>
        /// Fills a video row with the wait image, duration, delay and the icon for its type; types
        /// not listed hide the icon.
        /// </summary>
        private void processVideoCommand(ScheduleCmdState cmdState)
        {
            TreeListViewItem item = Schedules[cmdState.m_scheduleNumber].getTreeListViewItemByLine(cmdState.m_line);
            if (item == null)
                return;

            item.Visibility = Visibility.Visible;
            item.UpdateLayout();
            GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
            if (rowPresenter != null)
            {
                if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                    return;

                // Wait
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_simultaneouslyInd) as ContentPresenter;
                Image imgWait = rowPresenter.Columns[s_simultaneouslyInd].CellTemplate.FindName("WaitImg", cp) as Image;
                if (imgWait != null)
                    imgWait.Visibility = cmdState.m_videoCmdState.m_bCurrWaitState ? Visibility.Visible : Visibility.Hidden;

                // Length
                cp = VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter;
                FixedSizeTextBlock sizeTextBlock = rowPresenter.Columns[s_lengthInd].CellTemplate.FindName("LengthBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                {
                    sizeTextBlock.TB.Text = cmdState.m_videoCmdState.m_durationTimeStr;
                }

                // Transition
                cp = VisualTreeHelper.GetChild(rowPresenter, s_transitionInd) as ContentPresenter;
                sizeTextBlock = rowPresenter.Columns[s_transitionInd].CellTemplate.FindName("TransitionBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                    sizeTextBlock.TB.Text = getTimecodeString(cmdState.m_videoCmdState.m_delay);

                // ItemType
                BitmapImage imgBitmap = null;
                if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Default1)
                    imgBitmap = BitmapResources.Bitmap_Pict1;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Default2)
                    imgBitmap = BitmapResources.Bitmap_Pict2;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Video1)
                    imgBitmap = BitmapResources.Bitmap_Video1;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Video2)
                    imgBitmap = BitmapResources.Bitmap_Video2;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Video3)
                    imgBitmap = BitmapResources.Bitmap_Video3;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Video4)
                    imgBitmap = BitmapResources.Bitmap_Video4;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Video5)
                    imgBitmap = BitmapResources.Bitmap_Video5;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Video6)
                    imgBitmap = BitmapResources.Bitmap_Video6;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Picture)
                    imgBitmap = BitmapResources.Bitmap_G_Picture;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.Movie)
                    imgBitmap = BitmapResources.Bitmap_Film;
                else if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.RPMFragment)
                    imgBitmap = BitmapResources.Bitmap_G_R_Blue;

                cp = VisualTreeHelper.GetChild(rowPresenter, s_itemTypeInd) as ContentPresenter;
                Image imgItemType = rowPresenter.Columns[s_itemTypeInd].CellTemplate.FindName("TypeImg", cp) as Image;
                if (imgItemType != null)
                {
                    if (imgBitmap != null)
                    {
                        imgItemType.Source = imgBitmap;
                        imgItemType.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        imgItemType.Visibility = Visibility.Hidden;
                    }
                }

                // Name
                cp = VisualTreeHelper.GetChild(rowPresenter, 9) as ContentPresenter;
                FixedSizeTextBlock tbName = rowPresenter.Columns[9].CellTemplate.FindName("NameBlock", cp) as FixedSizeTextBlock;
                if (tbName != null)
                {
                    // RPMFragment rows show m_fileName whole; every other type passes it through
                    // Path.GetFileName. The tooltip always carries the full value.
                    if (cmdState.m_videoCmdState.m_videoType == PlayerVideoCmdState.VideoType.RPMFragment)
                    {
                        tbName.TB.Text = cmdState.m_videoCmdState.m_fileName;
                    }
                    else
                    {
                        tbName.TB.Text = System.IO.Path.GetFileName(cmdState.m_videoCmdState.m_fileName);
                    }
                    tbName.TB.ToolTip = cmdState.m_videoCmdState.m_fileName;
                }
            }
        }

        /// <summary>
        /// Formats a transition value according to GeneralOptions.DisplayCrossfadeAs. Zero gives an
        /// empty string, as does any option other than the three handled. MilliSecond prints the
        /// value as it is. NTSC_Frames divides by 0.033 and rounds, so 1.0 gives 30.30, shown as
        /// 30. PAL_Frames divides by 0.04 and truncates, so 0.2 gives 5.
        /// </summary>
        private string getTimecodeString(double val)
        {
            if (val == 0) return string.Empty;
            
            switch (this.GeneralOptions.DisplayCrossfadeAs)
            {
                case GeneralOptions.enumTimeOption.MilliSecond:
                    return val.ToString();

                case GeneralOptions.enumTimeOption.NTSC_Frames:
                    return ((int)Math.Round(val / 0.033f)).ToString();

                case GeneralOptions.enumTimeOption.PAL_Frames:
                    return ((int)(val / 0.04f)).ToString();

                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Control rows for SwitchSchedule, RepeatBlock and RepeatScript keep only an icon: the
        /// wait, length, transition, name and tooltip are cleared. Any other misc type also hides
        /// the icon.
        /// </summary>
        private void processMiscCmd(ScheduleCmdState cmdState)
        {
            TreeListViewItem item = Schedules[cmdState.m_scheduleNumber].getTreeListViewItemByLine(cmdState.m_line);
            if (item == null)
                return;

            item.Visibility = Visibility.Visible;
            item.UpdateLayout();
            GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
            if (rowPresenter != null)
            {
                if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                    return;

                // Wait
                ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_simultaneouslyInd) as ContentPresenter;
                Image imgWait = rowPresenter.Columns[s_simultaneouslyInd].CellTemplate.FindName("WaitImg", cp) as Image;
                if (imgWait != null)
                    imgWait.Visibility = Visibility.Hidden;

                // Length
                cp = VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter;
                FixedSizeTextBlock sizeTextBlock = rowPresenter.Columns[s_lengthInd].CellTemplate.FindName("LengthBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                    sizeTextBlock.TB.Text = string.Empty;

                // Transition
                cp = VisualTreeHelper.GetChild(rowPresenter, s_transitionInd) as ContentPresenter;
                sizeTextBlock = rowPresenter.Columns[s_transitionInd].CellTemplate.FindName("TransitionBlock", cp) as FixedSizeTextBlock;
                if (sizeTextBlock != null)
                    sizeTextBlock.TB.Text = string.Empty;

                // ItemType
                BitmapImage imgBitmap = null;
                if (cmdState.m_miscCmdType == ScheduleCmdState.MiscCmdType.SwitchSchedule)
                    imgBitmap = BitmapResources.Bitmap_ChangeSchedule;
                else if (cmdState.m_miscCmdType == ScheduleCmdState.MiscCmdType.RepeatBlock)
                    imgBitmap = BitmapResources.Bitmap_Reblock;
                else if (cmdState.m_miscCmdType == ScheduleCmdState.MiscCmdType.RepeatScript)
                    imgBitmap = BitmapResources.Bitmap_Rescript;

                cp = VisualTreeHelper.GetChild(rowPresenter, s_itemTypeInd) as ContentPresenter;
                Image imgItemType = rowPresenter.Columns[s_itemTypeInd].CellTemplate.FindName("TypeImg", cp) as Image;
                if (imgItemType != null)
                {
                    if (imgBitmap != null)
                    {
                        imgItemType.Source = imgBitmap;
                        imgItemType.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        imgItemType.Visibility = Visibility.Hidden;
                    }
                }

                // Name
                cp = VisualTreeHelper.GetChild(rowPresenter, 9) as ContentPresenter;
                FixedSizeTextBlock tbName = rowPresenter.Columns[9].CellTemplate.FindName("NameBlock", cp) as FixedSizeTextBlock;
                if (tbName != null)
                {
                    tbName.TB.Text = string.Empty;
                    tbName.TB.ToolTip = null;
                }
            }
        }

        /// <summary>
        /// Redraws a block header's progress bar as the share of the block still to play. Rows that
        /// have no header or no children are left alone.
        /// </summary>
        private void updateBlockItem(BlockDesc blockDesc)
        {
            if (blockDesc.BlockItem != null)
            {
                blockDesc.BlockItem.Visibility = Visibility.Visible;
                blockDesc.BlockItem.UpdateLayout();
                GridViewRowPresenter rowPresenter = blockDesc.BlockItem.Template.FindName("PART_Header", blockDesc.BlockItem) as GridViewRowPresenter;
                if (rowPresenter != null)
                {
                    if (VisualTreeHelper.GetChildrenCount(rowPresenter) == 0)
                        return;

                    // Processing
                    ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, s_lengthInd) as ContentPresenter;
                    ProgressBar progressBar = rowPresenter.Columns[s_lengthInd].CellTemplate.FindName("CmdProgressBar", cp) as ProgressBar;
                    if (progressBar != null)
                    {
                        TimeSpan durationTS = OnAirStringTimeUtil.convert(blockDesc.BlockInfo.Duration);
                        TimeSpan playedTS = OnAirStringTimeUtil.convert(blockDesc.BlockInfo.PlayedTime);
                        TimeSpan remainingTS = durationTS - playedTS;

                        // A zero duration sets the bar to 0 instead of dividing by zero. Example:
                        // duration 100 s and played 25 s give (100 - 25) / 100 * 100 = 75.
                        if (durationTS.TotalMilliseconds != 0)
                        {
                            progressBar.Value = remainingTS.TotalMilliseconds / durationTS.TotalMilliseconds * 100;
                        }
                        else
                        {
                            progressBar.Value = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the run marker of one schedule. If the active schedule's position changed and
        /// RunPosShowTime is on, it re-targets the start-time window. It then hides the marker on
        /// the old row and shows it on the new row only when this schedule is active. If the
        /// position changed, it clears the old block's duration and scrolls when ShowRunPosition is
        /// on. The new position is stored last, because every earlier step reads the old one.
        /// </summary>
        private void updateRunPosition(int scheduleNum, int newRunPos)
        {
            // A stored position of -1 sends a Shedule.GetNextErrorLine query for this schedule,
            // starting at the new position. The new position is stored only at the end, so this
            // fires once unless the new position is -1 too.
            if (Schedules[scheduleNum].RunPosition == -1)
                OnAirCtrl.onRequestToOnAir(string.Format("Shedule.GetNextErrorLine {0} {1}", scheduleNum, newRunPos));

            if (scheduleNum == ActiveSchedule && newRunPos != Schedules[ActiveSchedule].RunPosition && RunPosShowTime)
            {
                fillPosTimeRequestList(RunItemsRequests, scheduleNum, newRunPos, 10);
                hideStartTimeElement(ActiveSchedule, Schedules[ActiveSchedule].RunPosition, 10);
                SkipResponses += 10 + 10;
            }

            TreeListViewItem newItemToBringIntoView = null;

            TreeListViewItem item = null;

            item = Schedules[scheduleNum].getTreeListViewItemByLine(Schedules[scheduleNum].RunPosition);
            if (item != null)
            {
                GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
                if (rowPresenter != null && VisualTreeHelper.GetChildrenCount(rowPresenter) != 0)
                {
                    // RunPos
                    ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, 0) as ContentPresenter;
                    Image imgRunPos = rowPresenter.Columns[0].CellTemplate.FindName("RunPosImg", cp) as Image;
                    if (imgRunPos != null)
                        imgRunPos.Visibility =  Visibility.Hidden;
                }
            }

            newItemToBringIntoView = Schedules[scheduleNum].getTreeListViewItemByLine(newRunPos > 0 ? newRunPos - 1 : 0);
            item = Schedules[scheduleNum].getTreeListViewItemByLine(newRunPos);

            if (item != null)
            {
                GridViewRowPresenter rowPresenter = item.Template.FindName("PART_Header", item) as GridViewRowPresenter;
                if (rowPresenter != null && VisualTreeHelper.GetChildrenCount(rowPresenter) != 0)
                {
                    // RunPos
                    ContentPresenter cp = VisualTreeHelper.GetChild(rowPresenter, 0) as ContentPresenter;
                    Image imgRunPos = rowPresenter.Columns[0].CellTemplate.FindName("RunPosImg", cp) as Image;
                    // A run-position reply for the schedule that isn't active still moves its
                    // stored position, but the image stays hidden.
                    if (imgRunPos != null)
                        imgRunPos.Visibility = ActiveSchedule == scheduleNum ? Visibility.Visible : Visibility.Hidden;
                }
            }

            if (Schedules[scheduleNum].RunPosition != newRunPos)
            {
                BlockDesc blockDesc = Schedules[scheduleNum].getBlockDescByLine(Schedules[scheduleNum].RunPosition);
                if (blockDesc != null)
                {
                    // The block that held the old position gets an empty Duration and is redrawn,
                    // because parserPlayerBlockCmd only updates the block at the current run
                    // position.
                    blockDesc.BlockInfo.Duration = string.Empty;
                    updateBlockItem(blockDesc);
                }

                // Scrolls first to the last row at Normal priority, then to the target at
                // Background, which runs after Normal work. Going to the end first and then back
                // tends to leave the target near the top of the view.
                if (ShowRunPosition && newItemToBringIntoView != null)
                {
                    var lastItem = Schedules[scheduleNum].GetLastTreeListViewItem();
                    if (lastItem != null)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => {
                            lastItem.BringIntoView();
                        }));
                    }

                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => {
                        newItemToBringIntoView.BringIntoView();
                    }));
                }
            }

            Schedules[scheduleNum].RunPosition = newRunPos;
        }

        /// <summary>
        /// Routes each reply by substring through two separate chains: the first handles
        /// StatePositions and ActiveShedule, the second everything else. When a branch in the
        /// second chain matches, its bRes overwrites the first chain's. Order inside the second
        /// chain matters because names overlap: Shedule.ItemEx is tested before Shedule.Item, and
        /// Player.BlockInfo before Player.Block. Any failed parse reports Err_OnAir_InvalidCmd with
        /// the reply text.
        /// </summary>
        protected override void onFromOnAirCmdInternal(string cmd)
        {
            bool bRes = true;
            if (cmd.Contains("Shedule.StatePositions"))
            {
                bRes = parseScheduleStatPositions(cmd);
            }
            else if (cmd.Contains("Shedule.ActiveShedule"))
            {
                int oldActive = ActiveSchedule;
                // parseTwoPartCmd signals failure with Int32.MaxValue; the active schedule then
                // falls back to 0 and the reply counts as invalid.
                ActiveSchedule = OnAirCmdParser.parseTwoPartCmd(cmd);
                if (ActiveSchedule == Int32.MaxValue)
                {
                    ActiveSchedule = 0;
                    bRes = false;
                }
                else
                {
                    // On a switch, the run window moves to the new active schedule's run position,
                    // and the old schedule's running block loses its duration. The column-0 header
                    // image is then shown only above the active schedule's view.
                    if (oldActive != ActiveSchedule)
                    {
                        if (RunPosShowTime)
                        {
                            fillPosTimeRequestList(RunItemsRequests, ActiveSchedule, Schedules[ActiveSchedule].RunPosition, 10);
                            hideStartTimeElement(oldActive, Schedules[oldActive].RunPosition, 10);
                            SkipResponses += 10 + 10;
                        }

                        var currBlockDesc = Schedules[oldActive].getBlockDescByLine(Schedules[oldActive].RunPosition);
                        if (currBlockDesc != null)
                        {
                            currBlockDesc.BlockInfo.Duration = string.Empty;
                            updateBlockItem(currBlockDesc);
                        }

                        GridViewColumnCollection scheduleColumns = FindResource("gvcc0") as GridViewColumnCollection;
                        var runPosHeader0 = scheduleColumns[0].Header as Image;
                        runPosHeader0.Visibility = ActiveSchedule == 0 ? Visibility.Visible : Visibility.Hidden;

                        scheduleColumns = FindResource("gvcc1") as GridViewColumnCollection;
                        var runPosHeader1 = scheduleColumns[0].Header as Image;
                        runPosHeader1.Visibility = ActiveSchedule == 1 ? Visibility.Visible : Visibility.Hidden;
                    }
                }
            }

            if (cmd.Contains("Shedule.RunPosition"))
            {
                int scheduleNum = 0;
                int runPos = 0;
                bRes = OnAirCmdParser.parseThreeStateCmd(cmd, out scheduleNum, out runPos);
                if (bRes)
                    updateRunPosition(scheduleNum, runPos);

                // The request lists are sent only here, together with run-position replies, and at
                // most once per _runEditItemUpdateInterval; both lists go out together even if
                // only one changed.
                if (DateTime.Now - _lastRunEditItemUpdate > _runEditItemUpdateInterval)
                {
                    if (OnAirCtrl != null)
                    {
                        foreach (string req in EditItemsRequests)
                            OnAirCtrl.onRequestToOnAir(req);
                        foreach (string req in RunItemsRequests)
                            OnAirCtrl.onRequestToOnAir(req);
                    }

                    _lastRunEditItemUpdate = DateTime.Now;
                }
            }
            else if (cmd.Contains("Shedule.EditPosition"))
            {
                bRes = parserScheduleEditPostion(cmd);
            }
            else if (cmd.Contains("Shedule.Length"))
            {
                int scheduleNum = 0;
                int length = 0;
                bRes = OnAirCmdParser.parseThreeStateCmd(cmd, out scheduleNum, out length);
                if (bRes)
                {
                    Schedules[scheduleNum].Length = length;
                }
            }
            else if (cmd.Contains("Shedule.ItemEx"))
            {
                // While the skip count is positive, each reply is consumed without drawing; once
                // it reaches 0, replies are parsed again.
                if (SkipResponses > 0)
                {
                    --SkipResponses;
                }
                else
                {
                    bRes = parseScheduleItemExCmd(cmd);
                }
            }
            else if (cmd.Contains("Shedule.Item"))
            {
                bRes = parseScheduleItemCmd(cmd);
            }
            else if (cmd.Contains("Shedule.BlockPositions"))
            {
                // Block positions are counted, not stored: empty parts from repeated spaces are
                // removed, part 1 is the schedule, and the rest are blocks. Example:
                // "Shedule.BlockPositions 0 3 17 42" sets schedule 0 to 3 blocks. A schedule part
                // that doesn't parse leaves scheduleNum at 0.
                var cmdParts = cmd.Split(' ').Where(s => !string.IsNullOrEmpty(s)).ToArray();
                int scheduleNum;
                int.TryParse(cmdParts[1], out scheduleNum);
                int blockCount = cmdParts.Length - 2;
                // The setter runs only when the count differs, so repeated identical replies leave
                // BlockCount alone.
                if (Schedules[scheduleNum].BlockCount != blockCount)
                    Schedules[scheduleNum].BlockCount = blockCount;
            }
            else if (cmd.Contains("Player.BlockInfo"))
            {
                // BlockInfo carries its own schedule number; a null result from the parser is
                // reported as an invalid command.
                var blockDesc = OnAirCmdParser.parseBlockInfoCmd(cmd);
                bRes = blockDesc != null;
                if (bRes)
                {
                    Schedules[blockDesc.ScheduleNumber].updateBlock(blockDesc);
                }
            }
            else if (cmd.Contains("Shedule.EditId"))
            {
                int schedule = 0;
                int editID = 0;
                bRes = OnAirCmdParser.parseThreeStateCmd(cmd, out schedule, out editID);
                if (bRes)
                {
                    // EditID is stored on the ScheduleDesc; this class doesn't read it back.
                    Schedules[schedule].EditID = editID;
                }
            }
            else if (cmd.Contains("Player.Block"))
            {
                bRes = parserPlayerBlockCmd(cmd);
            }

            if (!bRes && OnAirCtrl != null)
                OnAirCtrl.setErrorString(String.Format(StringResources.Err_OnAir_InvalidCmd, cmd));
        }

        /// <summary>
        /// For each of the two schedules: drop the states, refresh the error header, recompute the
        /// schedule states, then reset the ScheduleDesc itself.
        /// </summary>
        protected override void resetStateInternal()
        {
            for (int n = 0; n < 2; ++n)
            {
                Schedules[n].ClearStates();
                ShowErrorAtStateColumn(n);
                updateScheduleState(n);
                Schedules[n].reset();
            }
        }

        protected override void setOnAirControlInternal(IOnAirControl onAirCtrl)
        {
            // настройка слабосвязанного соединения
            Schedules[0].OnAirCtrl = onAirCtrl;
            // Both ScheduleDesc objects receive the same control link.
            Schedules[1].OnAirCtrl = onAirCtrl;
        }

        protected override void onFromOnAirErrorInternal(string error, SLMessageQueue2Lib.SLMSErrorCode errorCode, int resultCode)
        {
        }

        protected override void updateItemInternal()
        {
        }

        #region IActionProvider

        public List<ActionDesc> getActionsList()
        {
            return null;
        }

        public bool executeAction(string actionName)
        {
            return true;
        }

        /// <summary>
        /// Handlers receive the old and the new name and run before the field changes; with no
        /// handlers the name just changes.
        /// </summary>
        public string ProviderName
        {
            get { return m_providerName; }
            set
            {
                if (APNameChanged != null)
                    APNameChanged(m_providerName, value);
                m_providerName = value;
            }
        }

        public event OnAPNameChangedHandler APNameChanged;
        public event OnAPRemovedHandler APRemoved;

        #endregion IActionProvider

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the check and the call can't leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion INotifyPropertyChanged

        #region IDuplicated

        /// <summary>
        /// Copies only the layout of another ScheduleBlock: the two row heights and a clone of its
        /// config, whose assignment through the ConfigModel setter re-applies the columns. Schedule
        /// contents and positions are not copied. Returns false when the source isn't a
        /// ScheduleBlock or is this same instance.
        /// </summary>
        public bool duplicate(IDuplicated duplicated)
        {
            var Src = duplicated as ScheduleBlock;
            if (Src == null || this == Src)
                return false;

            // поскольку ConfigModel - не является наследуемым от NotifyPropertyChanged,
            // нам лучше обновить эти вещи явно - для пущей надёжности
            m_mainGrid.RowDefinitions[0].Height = new GridLength(Src.m_mainGrid.RowDefinitions[0].Height.Value, GridUnitType.Star);
            m_mainGrid.RowDefinitions[1].Height = new GridLength(Src.m_mainGrid.RowDefinitions[1].Height.Value, GridUnitType.Star);

            // начиная с версии 1.1.1 все конфигурируемые параметры копируются
            ConfigModel = (ScheduleBlockConfigModel)Src.ConfigModel.Clone();

            return true;
        }

        #endregion IDuplicated

        #region IConfigurable

        /// <summary>
        /// The dialog edits a clone, so cancelling leaves the current model untouched. On OK the
        /// edited model replaces it through the setter, which re-applies the columns to both views.
        /// </summary>
        public void ShowConfigurationDialog()
        {
            var conf = new ScheduleBlockConfigView((ScheduleBlockConfigModel)ConfigModel.Clone());
            conf.Owner = Application.Current.MainWindow;
            if (conf.ShowDialog() == true)
            {
                ConfigModel = conf.ViewModel;
            }
        }

        #endregion
    }
}
