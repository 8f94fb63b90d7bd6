using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using RemoteOnAir.OnAirCommands;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Interfaces;
    /// <summary>
    /// Interaction logic for AudioBlock.xaml
    /// </summary>
    public partial class AudioBlock : OnAirItemBase, IActionProvider
    {
        /// <summary>
        /// Both lists are filled by initLinesList in the order 0 to 7, so index n holds line n and
        /// its mute button, and the parse helpers index them with the raw line number from a
        /// command.
        /// </summary>
        private List<AudioStateControl> _lines = new List<AudioStateControl>();
        private List<StateButton> _muteBtns = new List<StateButton>();

        /// <summary>
        /// The line whose video is on air, set from Player.Video. It is null until the first video
        /// command, and the ActiveLine setter keeps _activeLineBtn in step with it.
        /// </summary>
        private AudioStateControl _activeLine = null;
        private StateButton _activeLineBtn = null;

        private List<AudioStateControl> Lines { get { return _lines; } }
        private List<StateButton> MuteBtns { get { return _muteBtns; } }
        private AudioStateControl ActiveLine
        {
            get
            {
                return _activeLine;
            }
            set
            {
                // Only a real change remaps the button and relays out, so repeated Player.Video
                // commands for the same video change nothing here.
                if (_activeLine != value)
                {
                    _activeLine = value;

                    if(_activeLine == null)
                    {
                        _activeLineBtn = null;
                    }
                    else if(_activeLine == m_line1)
                    {
                        _activeLineBtn = m_btnLine1;

                    }
                    else if (_activeLine == m_line2)
                    {
                        _activeLineBtn = m_btnLine2;

                    }
                    else if (_activeLine == m_line3)
                    {
                        _activeLineBtn = m_btnLine3;

                    }
                    else if (_activeLine == m_line4)
                    {
                        _activeLineBtn = m_btnLine4;

                    }
                    else if (_activeLine == m_line5)
                    {
                        _activeLineBtn = m_btnLine5;

                    }
                    else if (_activeLine == m_line6)
                    {
                        _activeLineBtn = m_btnLine6;
                    }
                    // Rebuilds the collapsed layout at once; while expanded this call does
                    // nothing.
                    OnActiveLineChanged();
                }
            }
        }

        /// <summary>
        /// Mode button captions: "&lt;&lt;" while expanded, so a click collapses, and "&gt;&gt;"
        /// while collapsed.
        /// </summary>
        private static readonly string s_modeCollapse = "<<";
        private static readonly string s_modeExpand = ">>";

        private bool _bCollapsed = false;
        public bool Collapsed
        {
            get
            {
                return _bCollapsed;
            }

            set
            {
                if (_bCollapsed != value)
                {

                    // The flag is stored before OnActiveLineChanged runs below, because that
                    // method only lays out lines once Collapsed already reads true.
                    _bCollapsed = value;
                    if (_bCollapsed)
                    {
                        mainGrid.ColumnDefinitions[3].Width = new GridLength(0, GridUnitType.Pixel);
                        mainGrid.ColumnDefinitions[4].Width = new GridLength(0, GridUnitType.Pixel);
                        mainGrid.ColumnDefinitions[5].Width = new GridLength(0, GridUnitType.Pixel);
                        mainGrid.ColumnDefinitions[6].Width = new GridLength(0, GridUnitType.Pixel);
                        mainGrid.ColumnDefinitions[7].Width = new GridLength(0, GridUnitType.Pixel);
                        m_cmbMinVolume.Visibility = Visibility.Collapsed;

                        OnActiveLineChanged();

                        // The current sizes are saved before being overwritten so that expanding
                        // can put them back.
                        _minWidthBeforeCollapsed = MinWidth;
                        _widthBeforeCollapsed = Width;
                        // Keeps roughly 3 of the 7 column widths, less 2 pixels. For example, a
                        // width of 700 becomes 3*700/7 - 2 = 298.
                        // The block's own Width stays NaN (auto) in its DesignerItem, so the
                        // rendered width is taken.
                        double newWidth = 3 * ActualWidth / (7) - 2;
                        MinWidth = newWidth;
                        Width = newWidth;
                        // The mode button moves into column 2, the last column that stays visible.
                        Grid.SetColumn(btnMode, 2);
                        btnMode.Content = s_modeExpand;
                    }
                    else
                    {
                        // Columns 3 to 7 go back to equal star widths.
                        mainGrid.ColumnDefinitions[3].Width = new GridLength(1, GridUnitType.Star);
                        mainGrid.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Star);
                        mainGrid.ColumnDefinitions[5].Width = new GridLength(1, GridUnitType.Star);
                        mainGrid.ColumnDefinitions[6].Width = new GridLength(1, GridUnitType.Star);
                        mainGrid.ColumnDefinitions[7].Width = new GridLength(1, GridUnitType.Star);
                        m_cmbMinVolume.Visibility = Visibility.Visible;

                        SwitchOnLine(m_line1, m_btnLine1, 1);
                        SwitchOnLine(m_line2, m_btnLine2, 2);
                        SwitchOnLine(m_line3, m_btnLine3, 3);
                        SwitchOnLine(m_line4, m_btnLine4, 4);
                        SwitchOnLine(m_line5, m_btnLine5, 5);
                        SwitchOnLine(m_line6, m_btnLine6, 6);
                        SwitchOnLine(m_line0, m_btnLine0, 7);

                        // Expanding only ever follows a collapse, because the flag starts false
                        // and unchanged values are ignored, so these are the sizes saved there.
                        Width = _widthBeforeCollapsed;
                        MinWidth = _minWidthBeforeCollapsed;
                        Grid.SetColumn(btnMode, 7);
                        btnMode.Content = s_modeCollapse;
                    }
                }
            }
        }
        /// <summary>
        /// Sizes used before any collapse; a Width of NaN means auto size in WPF.
        /// </summary>
        private double _minWidthBeforeCollapsed = 10;
        private double _widthBeforeCollapsed = System.Double.NaN;

        /// <summary>
        /// Prefix of the action names and the value ProviderName reports.
        /// </summary>
        private string m_providerName = "AudioBlock";
        
        public AudioBlock()
        {
            // InitializeComponent must run first, because initLinesList reads the named line and
            // button controls that it creates.
            InitializeComponent();
            initLinesList();
            // The item order gives indexes 0, 1 and 2. These are the same numbers sent with
            // Player.SetAudioBound and accepted from Player.AudioBound.
            m_cmbMinVolume.Items.Add("-48dB");
            m_cmbMinVolume.Items.Add("-72dB");
            m_cmbMinVolume.Items.Add("-96dB");
            m_cmbMinVolume.SelectedIndex = 0;

            fillRequestList();
            btnMode.Content = s_modeCollapse;
        }

        private void OnActiveLineChanged()
        {
            if (Collapsed == true)
            {
                //switch off other lines
                SwitchOffLine(m_line1, m_btnLine1);
                SwitchOffLine(m_line2, m_btnLine2);
                SwitchOffLine(m_line3, m_btnLine3);
                SwitchOffLine(m_line4, m_btnLine4);
                SwitchOffLine(m_line5, m_btnLine5);
                SwitchOffLine(m_line6, m_btnLine6);

                SwitchOnLine(_activeLine ?? m_line1, _activeLineBtn ?? m_btnLine1, 1);
                SwitchOnLine(m_line0, m_btnLine0, 2);

            }
        }

        /// <summary>
        /// Hides a line and its button and parks both in column 1. A null line is ignored.
        /// </summary>
        private void SwitchOffLine(AudioStateControl line, StateButton btn)
        {
            if(line == null)
            {
                return;
            }

            Grid.SetColumn(line, 1);
            Grid.SetColumn(btn, 1);
            line.Visibility = Visibility.Hidden;
            btn.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Shows a line and its button in the given grid column. A null line is ignored.
        /// </summary>
        private void SwitchOnLine(AudioStateControl line, StateButton btn, int column)
        {
            if (line == null)
            {
                return;
            }
            Grid.SetColumn(line, column);
            Grid.SetColumn(btn, column);
            line.Visibility = Visibility.Visible;
            btn.Visibility = Visibility.Visible;
        }
        
        private void fillRequestList()
        {
            RequestsToOnAir.Add("Player.Video");
            for (int i = 0; i < 8; ++i)
            {
                RequestsToOnAir.Add(string.Format("Player.LineEnabled {0}", i));
                RequestsToOnAir.Add(string.Format("Player.Peak {0}", i));
                RequestsToOnAir.Add(string.Format("Player.Mute {0}", i));
                RequestsToOnAir.Add(string.Format("Player.Volume {0}", i));
            }
            RequestsToOnAir.Add("Player.Aux");
            RequestsToOnAir.Add("Player.AudioBound");
        }

        private void initLinesList()
        {
            Lines.Add(m_line0);
            Lines.Add(m_line1);
            Lines.Add(m_line2);
            Lines.Add(m_line3);
            Lines.Add(m_line4);
            Lines.Add(m_line5);
            Lines.Add(m_line6);
            Lines.Add(m_line7);

            foreach (AudioStateControl asc in Lines)
            {
                asc.OnVolumeChanged += onVolumeChanged;
            }

            MuteBtns.Add(m_btnLine0);
            MuteBtns.Add(m_btnLine1);
            MuteBtns.Add(m_btnLine2);
            MuteBtns.Add(m_btnLine3);
            MuteBtns.Add(m_btnLine4);
            MuteBtns.Add(m_btnLine5);
            MuteBtns.Add(m_btnLine6);
            MuteBtns.Add(m_btnLine7);
        }

        private bool parsePlayerPeakCmd(string cmd)
        {
            int lineNum = -1;
            double lineValue = 0;
            // The parser yields a line number and a value. The number indexes Lines directly, so
            // it has to be 0 to 7. When parsing fails, false goes back to onFromOnAirCmdInternal,
            // which reports an invalid command.
            if (OnAirCmdParser.parsePlayerPeakCmd(cmd, out lineNum, out lineValue) == true)
            {
                Lines[lineNum].Peak = lineValue;
                return true;
            }
            return false;
        }
        
        private bool parsePlayerLineEnabledCmd(string cmd)
        {
            int lineNum = -1;
            int lineValue = 0;
            if (OnAirCmdParser.parseThreeStateCmd(cmd, out lineNum, out lineValue) == true)
            {
                if(lineNum == 7)
                {
                    m_btnF6.IsEnabled = (lineValue == 1) ? true : false;
                }
                // A value of 1 enables the line and its mute button; any other value disables
                // both.
                Lines[lineNum].IsEnabled = (lineValue == 1) ? true : false;
                MuteBtns[lineNum].IsEnabled = (lineValue == 1) ? true : false;
                return true;
            }
            return false;
        }

        private bool parsePlayerMuteCmd(string cmd)
        {
            int lineNum = -1;
            int lineValue = 0;
            if (OnAirCmdParser.parseThreeStateCmd(cmd, out lineNum, out lineValue) == true)
            {
                // A value of 1 means muted, so the button shows exactly the state the player
                // reports.
                MuteBtns[lineNum].ButtonState = (lineValue == 1) ? true : false;
                return true;
            }
            return false;
        }

        private bool parsePlayerVolumeCmd(string cmd)
        {
            int lineNum = -1;
            int lineValue = 0;
            // Uses the same number-and-value parser as the enabled and mute commands. The integer
            // becomes the slider volume, which the line ignores while it is being dragged and
            // forces to 0 while disabled.
            if (OnAirCmdParser.parseThreeStateCmd(cmd, out lineNum, out lineValue) == true)
            {
                Lines[lineNum].Volume = lineValue;
                return true;
            }
            return false;
        }

        private bool parsePlayerVideoCmd(string cmd)
        {
            PlayerVideoCmdState vState = OnAirCmdParser.parsePlayerVideoCmd(cmd);
            // A null or Undefined state counts as unparsed and leads to the invalid command error,
            // while Empty resets the whole block and counts as handled.
            if (vState == null)
            {
                return false;
            }
            if (vState.m_videoType == PlayerVideoCmdState.VideoType.Undefined)
            {
                return false;
            }
            

            if (vState.m_videoType == PlayerVideoCmdState.VideoType.Empty)
            {
                resetState();
                return true;
            }


            switch (vState.m_videoType)
            {
                case PlayerVideoCmdState.VideoType.Video1:
                    this.ActiveLine = m_line1;
                    break;
                case PlayerVideoCmdState.VideoType.Video2:
                    this.ActiveLine = m_line2;
                    break;
                case PlayerVideoCmdState.VideoType.Video3:
                    this.ActiveLine = m_line3;
                    break;
                case PlayerVideoCmdState.VideoType.Video4:
                    this.ActiveLine = m_line4;
                    break;
                case PlayerVideoCmdState.VideoType.Video5:
                    this.ActiveLine = m_line5;
                    break;
                case PlayerVideoCmdState.VideoType.Video6:
                    this.ActiveLine = m_line6;
                    break;
            }

            if ((vState.m_videoType == PlayerVideoCmdState.VideoType.Video1)
                || (vState.m_videoType == PlayerVideoCmdState.VideoType.Video2)
                || (vState.m_videoType == PlayerVideoCmdState.VideoType.Video3)
                || (vState.m_videoType == PlayerVideoCmdState.VideoType.Video4)
                || (vState.m_videoType == PlayerVideoCmdState.VideoType.Video5)
                || (vState.m_videoType == PlayerVideoCmdState.VideoType.Video6))
            {
                m_line1.InputState = m_line2.InputState = m_line3.InputState = m_line4.InputState
                    = m_line5.InputState = m_line6.InputState = true;
            }
            else
            {
                m_line1.InputState = m_line2.InputState = m_line3.InputState = m_line4.InputState
                    = m_line5.InputState = m_line6.InputState = false; 
            }
            return true;
            
        }

        private void onVolumeChanged(int lineNum, double newVal)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetVolume {0} {1}", lineNum, newVal));
            }
        }


        /// <summary>
        /// Each mute click asks for the opposite of the button's current state: 0 (unmute) when
        /// ButtonState is true, 1 (mute) otherwise. ButtonState itself is set by parsePlayerMuteCmd
        /// from Player.Mute commands.
        /// </summary>
        private void OnBtnLine1Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetMute 1 {0}", (m_btnLine1.ButtonState == true) ? 0 : 1));
            }
        }

        private void OnBtnLine2Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetMute 2 {0}", (m_btnLine2.ButtonState == true) ? 0 : 1));
            }
        }

        private void OnBtnLine3Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetMute 3 {0}", (m_btnLine3.ButtonState == true) ? 0 : 1));
            }
        }

        private void OnBtnLine4Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetMute 4 {0}", (m_btnLine4.ButtonState == true) ? 0 : 1));
            }
        }

        private void OnBtnLine5Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetMute 5 {0}", (m_btnLine5.ButtonState == true) ? 0 : 1));
            }
        }

        private void OnBtnLine6Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetMute 6 {0}", (m_btnLine6.ButtonState == true) ? 0 : 1));
            }
        }

        private void OnBtnLine7Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetMute 7 {0}", (m_btnLine7.ButtonState == true) ? 0 : 1));
            }
        }
        private void OnBtnLine0Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetMute 0 {0}", (m_btnLine0.ButtonState == true) ? 0 : 1));
            }
        }

        /// <summary>
        /// Asks the player to toggle aux. The F6 button state is taken from Player.Aux commands,
        /// not set here.
        /// </summary>
        private void OnBtnF6Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged("Player.TurnAux");
            }
        }
        
        /// <summary>
        /// Maps the chosen floor to a MinVolume for all eight lines and to bound index 0, 1 or 2
        /// for the player. With no matching item, MinVolume becomes 0 and an empty command string
        /// is passed on.
        /// </summary>
        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            double newMinVal = 0;
            string selectedItem = (m_cmbMinVolume.SelectedItem as string);
            string onAirCmd = "";
            switch (selectedItem)
            {
                case "-48dB":
                    newMinVal = -48;
                    onAirCmd = "Player.SetAudioBound 0";
                    break;
                case "-72dB":
                    newMinVal = -72;
                    onAirCmd = "Player.SetAudioBound 1";
                    break;
                case "-96dB":
                    newMinVal = -96;
                    onAirCmd = "Player.SetAudioBound 2";
                    break;
            }

            foreach (AudioStateControl line in Lines)
            {
                line.MinVolume = newMinVal;
            }

            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged(onAirCmd);
            }
        }

        private void StorableUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The tooltip is looked up by the runtime class name.
            this.ToolTip = OnAirToolTipStorage.getToolTip(this.GetType().Name);
        }

        private void btnMode_Click(object sender, RoutedEventArgs e)
        {
            // Toggling runs the Collapsed setter, which does the whole relayout.
            Collapsed = !Collapsed;
        }


        /// <summary>
        /// Returns the block to its idle look: F6, every mute button and every line are disabled
        /// and unlit. It is called through resetState on player errors and on an Empty video state.
        /// </summary>
        protected override void resetStateInternal()
        {
            
            m_btnF6.IsEnabled = false;
            m_btnF6.ButtonState = false;
            foreach (StateButton sb in MuteBtns)
            {
                sb.IsEnabled = false;
                sb.ButtonState = false;
            }
            foreach (AudioStateControl line in Lines)
            {
                line.IsEnabled = false;
                line.InputState = false;
            }
        }

        protected override void onFromOnAirCmdInternal(string cmd)
        {
            // Commands are routed by which name they contain. bParsed starts true, so an unknown
            // command, or one handled by the Aux or AudioBound branch, never raises an error; only
            // a helper that returns false does.
            bool bParsed = true;
            if(cmd.Contains("Player.Peak") == true)
            {
                bParsed = parsePlayerPeakCmd(cmd);
            }
            else if(cmd.Contains("Player.LineEnabled") == true)
            {
                bParsed = parsePlayerLineEnabledCmd(cmd);
            }
            else if (cmd.Contains("Player.Mute") == true)
            {
                bParsed = parsePlayerMuteCmd(cmd);
            }
            else if (cmd.Contains("Player.Aux") == true)
            {
                int state = OnAirCmdParser.parseTwoPartCmd(cmd);
                m_btnF6.ButtonState = (state == 1) ? true : false;
                Lines[7].InputState = m_btnF6.ButtonState;
            }
            else if (cmd.Contains("Player.AudioBound") == true)
            {
                int valToSet = OnAirCmdParser.parseTwoPartCmd(cmd);
                // Only 0 to 2, the combo's indexes, are accepted. The index is set only when it
                // differs from the current one.
                if ((valToSet >= 0) && (valToSet < 3))
                {
                    if (m_cmbMinVolume.SelectedIndex != valToSet)
                    {
                        m_cmbMinVolume.SelectedIndex = valToSet;
                    }
                }
            }
            else if (cmd.Contains("Player.Volume") == true)
            {
                bParsed = parsePlayerVolumeCmd(cmd);
            }
            else if (cmd.Contains("Player.Video") == true)
            {

                bParsed = parsePlayerVideoCmd(cmd);
            }

            if ((bParsed == false) && (OnAirCtrl != null))
            {
                OnAirCtrl.setErrorString(string.Format(StringResources.Err_OnAir_InvalidCmd , cmd));
            }
            
        }

        protected override void updateItemInternal()
        {
            
        }

        protected override void setOnAirControlInternal(IOnAirControl onAirCtrl)
        {

        }

        protected override void onFromOnAirErrorInternal(string error, SLMessageQueue2Lib.SLMSErrorCode errorCode, int resultCode)
        {
            // Any error from the player clears the display.
            resetState();
        }

        /// <summary>
        /// Offers one action, the provider name followed by ".F6", for the aux toggle.
        /// </summary>
        public List<ActionDesc> getActionsList()
        {
            List<ActionDesc> list = new List<ActionDesc>();
            ActionDesc action = new ActionDesc();
            action.Comment = String.Format("Micro On/Off");                                                                                               
            action.Name = m_providerName + ".F6";
            list.Add(action);

            return list;
        }

        public bool executeAction(string actionName)
        {
            // Only the bare name "F6" is matched, and the click runs only while F6 is enabled. The
            // method returns true in every case.
            if(actionName == "F6")
            {
                if (m_btnF6.IsEnabled == true)
                {
                    OnBtnF6Click(null, null);
                }
            }
            return true;
        }

        public string ProviderName
        {
            get { return m_providerName; }
            set
            {
                // Listeners receive the old and the new name before the field changes.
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
