/*
 * Mirrors the state of an on-air playout's advert block in a control and sends the operator's
 * commands back to it. The constructor queues status requests, and each reply arrives as text in
 * onFromOnAirCmdInternal, which routes it by substring to a parser that updates the buttons, time
 * text, progress bar and state icon. ActiveScheduleNumber and RunPosition come from replies and
 * then shape later requests and filter later replies. BlocksPositions feeds the skip button.
 * Button handlers and executeAction send commands through OnAirCtrl only when it is set, and
 * IActionProvider exposes them as named actions prefixed with ProviderName.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using RemoteOnAir.OnAirCommands;
using SLMessageQueue2Lib;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Interfaces;
    /// <summary>
    /// Interaction logic for AdvertInsertionBlock.xaml
    /// </summary>
    public partial class AdvertInsertionBlock : OnAirItemBase, IActionProvider
    {
        /// <summary>
        /// 1 when the ActiveShedule reply contains a "1" anywhere, otherwise 0; it builds the Item
        /// and BlockPositions requests and filters the RunPosition and BlockPositions replies.
        /// </summary>
        private int ActiveScheduleNumber { get; set; }
        /// <summary>
        /// Taken from the third token of the RunPosition reply for the active schedule; it is used
        /// in the Item request and as the starting point of the skip search.
        /// </summary>
        private int RunPosition { get; set; }
        /// <summary>
        /// When false, Player.Block replies are first shown through the wait parsers on
        /// CurrScheduleCmd instead of their own text. A wait time schedule item sets it false when
        /// nothing is playing; it becomes true again once video plays or the stored command is no
        /// wait.
        /// </summary>
        private bool BlockCmdLegal { get; set; }
        /// <summary>
        /// True while Player.Video reports a duration longer than the played time.
        /// </summary>
        private bool SmthPlayed { get; set; }

        private bool Paused { get; set; }

        /// <summary>
        /// Tail of the last Shedule.Item reply for the current position, from its matched keyword
        /// onward.
        /// </summary>
        private string CurrScheduleCmd { get; set; }

        /// <summary>
        /// BinarySearch in OnBtnSkipBlockClick gives meaningful results only for ascending values,
        /// while the list is filled in the order the reply lists them.
        /// </summary>
        private List<int> BlocksPositions { get { return _blocksPositions; } }
        private List<int> _blocksPositions = new List<int>();

        public AdvertInsertionBlock()
        {
            ActiveScheduleNumber = 0;
            RunPosition = 0;
            BlockCmdLegal = true;
            SmthPlayed = false;
            Paused = false;

            CurrScheduleCmd = string.Empty;
            InitializeComponent();
            fillRequestList();
        }

        /// <summary>
        /// Both RunPosition 0 and 1 are requested because the active schedule is not known yet; the
        /// reply filter keeps only the one matching ActiveScheduleNumber. ActiveShedule is queued
        /// before them so it can be set first.
        /// </summary>
        private void fillRequestList()
        {
            RequestsToOnAir.Add("Player.Video");
            RequestsToOnAir.Add("Player.Block");
            RequestsToOnAir.Add("Shedule.Pause");
            RequestsToOnAir.Add("Shedule.ActiveShedule");
            RequestsToOnAir.Add("Shedule.RunPosition 0");
            RequestsToOnAir.Add("Shedule.RunPosition 1");
            RequestsToOnAir.Add("Player.LineEnabled 1");
        }

        private bool parsePlayerVideoCmd(string cmd)
        {
            PlayerVideoCmdState videoState = OnAirCmdParser.parsePlayerVideoCmd(cmd);
            // A false result makes the dispatcher report an invalid command; an Empty video type
            // instead resets the whole control.
            if (videoState == null || videoState.m_videoType == PlayerVideoCmdState.VideoType.Undefined)
                return false;

            if (videoState.m_videoType == PlayerVideoCmdState.VideoType.Empty)
            {
                resetState();
                return true;
            }

            m_btnF3.ButtonState = (videoState.m_videoType == PlayerVideoCmdState.VideoType.Video1);
            m_btnF1.ButtonState = (videoState.m_videoType == PlayerVideoCmdState.VideoType.Default1);


            TimeSpan totalDuration = OnAirStringTimeUtil.convert(videoState.m_durationTimeStr);
            TimeSpan playedTime = OnAirStringTimeUtil.convert(videoState.m_playedTimeStr);

            // Compare gives -1, 0 or 1. Example: duration 00:00:30 with played 00:00:30 gives 0,
            // so the clip counts as finished: skip is enabled, and the current schedule item and
            // block positions are requested, e.g. "Shedule.Item 0 5" for schedule 0 at position 5.
            int comp = TimeSpan.Compare(totalDuration, playedTime);

            if (comp == -1 || comp == 0)
            {
                SmthPlayed = false;
                m_btnSkipBlock.IsEnabled = true;
                if (OnAirCtrl != null)
                {
                    OnAirCtrl.onRequestToOnAir(String.Format("Shedule.Item {0} {1}", ActiveScheduleNumber, RunPosition));
                    OnAirCtrl.onRequestToOnAir(String.Format("Shedule.BlockPositions {0}", ActiveScheduleNumber));
                }
            }
            else
            {
                // Something is still playing, so the block reply is shown directly again and
                // skipping is blocked.
                BlockCmdLegal = true;
                SmthPlayed = true;
                m_btnSkipBlock.IsEnabled = false;
            }

            return true;
        }

        /// <summary>
        /// Expects "Player.Block &lt;token&gt; &lt;played&gt; &lt;duration&gt; ..." with a space
        /// after each of these three; the first token is skipped. Example: "Player.Block 1 00:00:10
        /// 00:00:40 x" gives played 10 s, duration 40 s, 30 s left and progress 75. Any exception,
        /// including from the wait parsers, returns false.
        /// </summary>
        private bool parsePlayerBlockCmd(string cmd)
        {
            int beg = 0;
            int end = 0;

            try
            {
                if (!BlockCmdLegal)
                {
                    // A stored wait command takes over the display and the reply's times are not
                    // shown; if the stored command is no wait, normal parsing resumes.
                    if (parseWaitOperatorCmd(CurrScheduleCmd) ||
                        parseWaitFollowCmd(CurrScheduleCmd) ||
                        parseWaitTimeCmd(CurrScheduleCmd))
                    {
                        return true;
                    }
                    else
                    {
                        BlockCmdLegal = true;
                    }
                }

                // Skips the prefix and the space after it so the search starts at the first token.
                beg = "Player.Block".Length + 1;
                end = cmd.IndexOf(" ", beg);
                if (end == -1)
                {
                    return false;
                }

                beg = end + 1;
                end = cmd.IndexOf(" ", beg);
                if (end == -1)
                {
                    return false;
                }
                string playedTimeStr = cmd.Substring(beg, end - beg);

                beg = end + 1;
                end = cmd.IndexOf(" ", beg);
                if (end == -1)
                {
                    return false;
                }
                string durationTimeStr = cmd.Substring(beg, end - beg);

                beg = end + 1;

                TimeSpan duration = OnAirStringTimeUtil.convert(durationTimeStr);
                TimeSpan played = OnAirStringTimeUtil.convert(playedTimeStr);

                TimeSpan totalTimeLeft = duration - played;
                // Shows the remaining time, e.g. 30 s as 00:00:30.0.
                m_blockTimeTxtBlock.Text = totalTimeLeft.ToString(@"hh\:mm\:ss\.f");

                // Guards against dividing by a zero duration; the bar shows the share of the block
                // still left.
                if (duration.TotalMilliseconds != 0)
                {
                    m_progressBar.Value = (totalTimeLeft.TotalMilliseconds / duration.TotalMilliseconds) * 100;
                }
                else
                {
                    m_progressBar.Value = 0;
                }

                // A wait found in the reply itself overrides the icon and text just set; the
                // result does not change the return value.
                if (parseWaitOperatorCmd(cmd) || parseWaitFollowCmd(cmd) || parseWaitTimeCmd(cmd))
                {
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Shows the hand icon and clears the time; the comment starts three characters past the
        /// keyword's end. Both callers sit inside parsePlayerBlockCmd's try, so a too-short string
        /// is caught there.
        /// </summary>
        private bool parseWaitOperatorCmd(string cmd)
        {
            int beg = 0; 
            BitmapImage iconImg = new BitmapImage();
            if ((beg = cmd.IndexOf("wait operator")) != -1)
            {

                iconImg.BeginInit();
                iconImg.UriSource = new Uri("../Resources/Styles/Images/hand.PNG", System.UriKind.Relative);
                iconImg.EndInit();
                m_blockStateImg.Source = iconImg;

                m_blockTimeTxtBlock.Text = String.Empty;
                beg = beg + "wait operator".Length + 3;
                m_commentTxtBlock.Text = cmd.Substring(beg);
                return true;
            }
            return false;
        }
        private bool parseWaitFollowCmd(string cmd)
        {
            int beg = 0; 
            BitmapImage iconImg = new BitmapImage();
            if ((beg = cmd.IndexOf("wait follow")) != -1)
            {
                iconImg.BeginInit();
                iconImg.UriSource = new Uri("../Resources/Styles/Images/next.PNG", System.UriKind.Relative);
                iconImg.EndInit();
                m_blockStateImg.Source = iconImg;

                m_blockTimeTxtBlock.Text = String.Empty;
                beg = beg + "wait follow".Length + 3;
                m_commentTxtBlock.Text = cmd.Substring(beg);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Time text is the token after "wait time ". Then the position after the first space
        /// following "[" is checked: if "active" starts exactly there, the start icon is shown with
        /// the text from the space after "active"; otherwise, including when "active" is absent,
        /// the pause icon with the text from that position. Example: "wait time 00:01:00 [x active
        /// go" shows 00:01:00, the start icon and " go".
        /// </summary>
        private bool parseWaitTimeCmd(string cmd)
        {
            int beg = 0, end = 0, found = 0; 
            BitmapImage iconImg = new BitmapImage();
            if ((found = cmd.IndexOf("wait time")) != -1)
            {
                beg = found + "wait time".Length + 1;
                end = cmd.IndexOf(" ", beg);
                m_blockTimeTxtBlock.Text = cmd.Substring(beg, end - beg);

                beg = cmd.IndexOf("[");
                end = cmd.IndexOf(" ", beg);
                beg = end + 1;

                iconImg.BeginInit();
                if ((found = cmd.IndexOf("active", beg)) - beg != 0)
                {
                    iconImg.UriSource = new Uri("../Resources/Styles/Images/time_pause.PNG", System.UriKind.Relative);
                    m_commentTxtBlock.Text = cmd.Substring(beg);
                }
                else
                {
                    iconImg.UriSource = new Uri("../Resources/Styles/Images/time_start.PNG", System.UriKind.Relative);
                    found = cmd.IndexOf(" ", found);
                    m_commentTxtBlock.Text = cmd.Substring(found);
                }
                iconImg.EndInit();
                m_blockStateImg.Source = iconImg;

                return true;
            }

            return false;
        }

        private bool parserScheduleItemCmd(string cmd)
        {
            // Only an item at the current schedule and run position is taken; others are ignored.
            // If no keyword matches, CurrScheduleCmd keeps its previous value, and the method
            // always reports success.
            if (cmd.Contains(String.Format("Shedule.Item {0} {1}", ActiveScheduleNumber, RunPosition)))
            {
                int found = 0;
                if ((found = cmd.IndexOf("movie")) != -1)
                {
                    CurrScheduleCmd = cmd.Substring(found);
                }
                else if ((found = cmd.IndexOf("movieex")) != -1)
                {
                    CurrScheduleCmd = cmd.Substring(found);
                }
                else if ((found = cmd.IndexOf("wait follow")) != -1)
                {
                    CurrScheduleCmd = cmd.Substring(found);
                }
                else if ((found = cmd.IndexOf("wait operator")) != -1)
                {
                    CurrScheduleCmd = cmd.Substring(found);
                }
                else if ((found = cmd.IndexOf("wait time")) != -1)
                {
                    // A wait time item while nothing plays makes later block replies show this
                    // wait; the progress bar is cleared because there is no clip to measure.
                    CurrScheduleCmd = cmd.Substring(found);
                    BlockCmdLegal = SmthPlayed;
                    m_progressBar.Value = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Each button handler sends one fixed command to OnAirCtrl and does nothing when no
        /// controller is set.
        /// </summary>
        private void OnBtnF3Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged("Player.Video 1");
            }
        }

        private void OnBtnF1Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged("Player.Default 1");
            }
        }

        private void OnBtnStartBlockClick(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged("Shedule.Start");
            }
        }

        /// <summary>
        /// Picks the first block position strictly greater than RunPosition. BinarySearch returns
        /// the index of a match (stepped past by ++) or the complement of the insertion point.
        /// Example with [0, 4, 9]: position 4 gives index 2 and sends 9; position 5 gives ~2 = 2
        /// and sends 9; position 9 gives 3, equal to Count, so nothing is sent.
        /// </summary>
        private void OnBtnSkipBlockClick(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                int pos = BlocksPositions.BinarySearch((RunPosition));
                if (pos < 0)
                {
                    pos = ~pos;
                }
                else
                {
                    pos++;
                }

                if (pos == BlocksPositions.Count)
                {
                    return;
                }

                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Shedule.SetRunPosition {0} {1}",
                    ActiveScheduleNumber, BlocksPositions[pos]));
            }
        }

        private void btnPrevBlock_Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged("Shedule.PrevBlock");
            }
        }

        private void StorableUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Tooltip text is looked up by the class name, not by ProviderName.
            this.ToolTip = OnAirToolTipStorage.getToolTip(this.GetType().Name);
        }

        protected override void resetStateInternal()
        {
            m_btnF3.ButtonState = false;
            m_btnF3.IsEnabled = false;
            m_btnF1.ButtonState = false;
            m_btnStartBlock.ButtonState = false;
            m_btnSkipBlock.IsEnabled = false;
            m_blockTimeTxtBlock.Text = "00:00:00.0";
            m_commentTxtBlock.Text = String.Empty;
            m_progressBar.Value = 0;

            BitmapImage iconImg = new BitmapImage();
            iconImg.BeginInit();
            iconImg.UriSource = new Uri("../Resources/Styles/Images/time_pause.PNG", System.UriKind.Relative);
            iconImg.EndInit();
            m_blockStateImg.Source = iconImg;

        }

        /// <summary>
        /// Replies are matched by substring in a fixed order and only the first matching branch
        /// runs, so "Player.Video" wins over any later pattern. Only the video and block parsers
        /// can report failure; other recognised or unrecognised replies count as processed.
        /// </summary>
        protected override void onFromOnAirCmdInternal(string cmd)
        {
            if (String.IsNullOrEmpty(cmd))
            {
                return;
            }

            bool allProcessed = true; //Если одна из запросов не обработан - сообщаем об этом диспетчеру

            //Обрабатываем ответы с ДК
            if (cmd.Contains("Player.Video"))
            {
                allProcessed = parsePlayerVideoCmd(cmd);
            }
            else if (cmd.Contains("Player.Block "))
            {
                allProcessed = parsePlayerBlockCmd(cmd);
            }
            else if (cmd.Contains("Shedule.Item"))
            {
                allProcessed = parserScheduleItemCmd(cmd);
            }
            else if (cmd.Contains("Shedule.Pause"))
            {
                m_btnStartBlock.ButtonState = Paused = cmd.IndexOf("1") == -1;//если на паузе то одна команда иначе 0
                // Green when the start button is lit, yellow otherwise.
                m_progressBar.Foreground = m_btnStartBlock.ButtonState ? System.Windows.Media.Brushes.Green : System.Windows.Media.Brushes.Yellow;
            }
            else if (cmd.Contains("Shedule.ActiveShedule"))
            {
                ActiveScheduleNumber = cmd.Contains("1") ? 1 : 0;
            }
            else if (cmd.Contains(String.Format("Shedule.RunPosition {0}", ActiveScheduleNumber)))
            {
                // Only the three-token form "Shedule.RunPosition <schedule> <position>" is used;
                // an unparsable position sets 0, because TryParse outputs 0 on failure.
                string[] cmdItems = cmd.Split(new char[] { ' ' });
                if (cmdItems.Length == 3)
                {
                    int val;
                    Int32.TryParse(cmdItems[2], out val);
                    RunPosition = val;
                }
            }
            else if (cmd.Contains(String.Format("Shedule.BlockPositions {0}", ActiveScheduleNumber)))
            {
                // The list is replaced on each reply; tokens after the first two that are not
                // integers are dropped.
                BlocksPositions.Clear();
                string[] cmdItems = cmd.Split(new char[] { ' ' });

                for (int i = 2; i < cmdItems.Length; i++)
                {
                    int val;
                    if (Int32.TryParse(cmdItems[i], out val))
                    {
                        BlocksPositions.Add(val);
                    }
                }
            }
            else if (cmd.Contains("Player.LineEnabled"))
            {
                int vnum = -1;
                int state = 0;
                if (OnAirCmdParser.parseThreeStateCmd(cmd, out vnum, out state))
                {
                    if (vnum == 1)
                    {
                        m_btnF3.IsEnabled = (state == 1);
                    }
                }
            }

            if (!allProcessed)
            {
                if (OnAirCtrl != null)
                {
                    OnAirCtrl.setErrorString(String.Format(StringResources.Err_OnAir_InvalidCmd, cmd));
                }
            }
        }

        protected override void updateItemInternal()
        {

        }

        protected override void setOnAirControlInternal(IOnAirControl onAirCtrl)
        {

        }

        /// <summary>
        /// Any error from the on-air side returns the control to its reset state.
        /// </summary>
        protected override void onFromOnAirErrorInternal(string error, SLMSErrorCode errorCode, int resultCode)
        {
            resetState();
        }



        //IActionProvider implementaion
        public List<ActionDesc> getActionsList()
        {
            // Lists five actions whose names carry the current provider name as prefix;
            // executeAction receives only the part after the dot.
            List<ActionDesc> retVal = new List<ActionDesc>();

            ActionDesc currAction = new ActionDesc();
            currAction.Comment = "VideoIn1";

            currAction.Name = m_providerName + ".F3";
            retVal.Add(currAction);

            currAction = new ActionDesc();
            currAction.Comment = "Default1";

            currAction.Name = m_providerName + ".F1";
            retVal.Add(currAction);

            currAction = new ActionDesc();
            currAction.Comment = "Skip current block";

            currAction.Name = m_providerName + ".SkipBlock";
            retVal.Add(currAction);

            currAction = new ActionDesc();
            currAction.Comment = "Start current command";

            currAction.Name = m_providerName + ".StartBlock";
            retVal.Add(currAction);

            currAction = new ActionDesc();
            currAction.Comment = "Go to begining of current block";
            currAction.Name = m_providerName + ".PrevBlock";
            retVal.Add(currAction);

            return retVal;
        }

        /// <summary>
        /// F3 and SkipBlock run only while their buttons are enabled; F1, StartBlock and PrevBlock
        /// always run. Unknown names are ignored, and the result is always true.
        /// </summary>
        public bool executeAction(string actionName)
        {
            if (actionName == "F3")
            {
                if (m_btnF3.IsEnabled)
                {
                    OnBtnF3Click(null, null);
                }

            }
            else if (actionName == "F1")
            {
                OnBtnF1Click(null, null);
            }
            else if (actionName == "SkipBlock")
            {
                if (m_btnSkipBlock.IsEnabled)
                {
                    OnBtnSkipBlockClick(null, null);
                }
            }
            else if (actionName == "StartBlock")
            {
                OnBtnStartBlockClick(null, null);
            }
            else if (actionName == "PrevBlock")
            {
                btnPrevBlock_Click(null, null);
            }

            return true;
        }

        private string m_providerName = "AdvertInsertionBlock";

        public string ProviderName
        {
            get
            {
                return m_providerName;
            }
            set
            {
                // Listeners get the old and the new name before the new one is stored.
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
