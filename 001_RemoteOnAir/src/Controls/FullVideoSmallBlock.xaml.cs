/*
 * Drives and mirrors a player's video source, sound stop and back-fade from a small WPF block. The
 * constructor adds the status keys this block asks OnAir about to RequestsToOnAir, puts the six
 * video-input buttons into Btns and takes GeneralOptions from the main window. Replies reach
 * onFromOnAirCmdInternal, which sends each one by substring to a parser; the parsers set the
 * pressed and enabled states of the buttons. Button clicks and slider moves send command strings
 * through OnAirCtrl. As an IActionProvider, it lists named actions that executeAction maps onto
 * the same click handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RemoteOnAir.OnAirCommands;
using System.Xml.Serialization;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Interfaces;
    /// <summary>
    /// Interaction logic for FullVideoSmallBlock.xaml
    /// </summary>
    public partial class FullVideoSmallBlock : OnAirItemBase, IActionProvider
    {

        /// <summary>
        /// Read from the main window once, in the constructor; its DisplayCrossfadeAs picks the
        /// slider range and the frames-per-second factor used by updateItemInternal,
        /// onFromOnAirCmdInternal and OnFadeSliderValueChanged.
        /// </summary>
        public GeneralOptions GeneralOptions { get; private set; }

        /// <summary>
        /// Holds the six video-input buttons in the order F3, F4, F5, CF3, CF4, CF5, so that the
        /// button at index n-1 is the one that sends "Player.Video n"; the two default buttons F1
        /// and F2 are not in it.
        /// </summary>
        List<StateButton> Btns
        {
            get { return _btns; }
        }
        List<StateButton> _btns = new List<StateButton>();

        /// <summary>
        /// Prefix of every action name from getActionsList; changed only through ProviderName.
        /// </summary>
        string m_providerName = "FullVideoSmallBlock";



        public FullVideoSmallBlock()
        {
            InitializeComponent();

            fillRequestList();

            Btns.Add(m_btnF3);
            Btns.Add(m_btnF4);
            Btns.Add(m_btnF5);
            Btns.Add(m_btnCF3);
            Btns.Add(m_btnCF4);
            Btns.Add(m_btnCF5);

            // The reference is read once here; the cast result is used without a check, so the
            // main window is expected to be a RemoteOnAirWindow when this control is built.
            RemoteOnAirWindow mainWin = System.Windows.Application.Current.MainWindow as RemoteOnAirWindow;
            GeneralOptions = mainWin.GeneralOptions;

        }

        void fillRequestList()
        {
            RequestsToOnAir.Add("Player.Video");
            RequestsToOnAir.Add("Player.Sound");
            RequestsToOnAir.Add("Player.BackFade");
            RequestsToOnAir.Add("Player.LineEnabled 1");
            RequestsToOnAir.Add("Player.LineEnabled 2");
            RequestsToOnAir.Add("Player.LineEnabled 3");
            RequestsToOnAir.Add("Player.LineEnabled 4");
            RequestsToOnAir.Add("Player.LineEnabled 5");
            RequestsToOnAir.Add("Player.LineEnabled 6");
            RequestsToOnAir.Add("Player.DefaultEnabled 1");
            RequestsToOnAir.Add("Player.DefaultEnabled 2");
        }

        /// <summary>
        /// Returns false only when the parser gives null or Undefined, which makes the caller
        /// report an invalid command. Empty goes through resetState, the same path as an OnAir
        /// error. Any other type sets each of the eight buttons pressed only if the type is its
        /// own, so at most one ends up pressed.
        /// </summary>
        bool parsePlayerVideoCmd(string cmd)
        {
            PlayerVideoCmdState videoState;
            videoState = OnAirCmdParser.parsePlayerVideoCmd(cmd);
            if (videoState == null || videoState.m_videoType == PlayerVideoCmdState.VideoType.Undefined)
                return false;

            if (videoState.m_videoType == PlayerVideoCmdState.VideoType.Empty)
            {
                resetState();
                return true;
            }


            m_btnF3.ButtonState = videoState.m_videoType == PlayerVideoCmdState.VideoType.Video1;
            m_btnF4.ButtonState = videoState.m_videoType == PlayerVideoCmdState.VideoType.Video2;
            m_btnF5.ButtonState = videoState.m_videoType == PlayerVideoCmdState.VideoType.Video3;
            m_btnCF3.ButtonState = videoState.m_videoType == PlayerVideoCmdState.VideoType.Video4;
            m_btnCF4.ButtonState = videoState.m_videoType == PlayerVideoCmdState.VideoType.Video5;
            m_btnCF5.ButtonState = videoState.m_videoType == PlayerVideoCmdState.VideoType.Video6;
            m_btnF1.ButtonState = videoState.m_videoType == PlayerVideoCmdState.VideoType.Default1;
            m_btnF2.ButtonState = videoState.m_videoType == PlayerVideoCmdState.VideoType.Default2;
            return true;
        }

        /// <summary>
        /// The NoWav button shows whether a sound file is still running. TimeSpan.Compare returns
        /// -1 only when duration is less than played. With a 10 s duration and 4 s played the
        /// result is 1 and the button is pressed. With 12 s played it is -1 and the button is
        /// released. Equal times give 0 and leave it pressed.
        /// </summary>
        bool parsePlayerSoundCmd(string cmd)
        {
            PlayerSoundCmdState soundState;

            soundState = OnAirCmdParser.parsePlayerSoundCmd(cmd);
            if (soundState == null || soundState.m_soundType == PlayerSoundCmdState.SoundType.Undefined)
                return false;

            if (soundState.m_soundType == PlayerSoundCmdState.SoundType.Empty)
            {
                m_btnNoWav.ButtonState = false;
                return true;
            }

            TimeSpan duration = OnAirStringTimeUtil.convert(soundState.m_durationTimeStr);
            TimeSpan played = OnAirStringTimeUtil.convert(soundState.m_playedTimeStr);
            int compare = TimeSpan.Compare(duration, played);
            m_btnNoWav.ButtonState = compare == -1 ? false : true;

            return true;
        }

        //Player.LineEnabled n bool - true, -false Example: Player.LineEnabled 3 -1
        bool parsePlayerLineEnabledCmd(string cmd)
        {
            // A line number outside 1 to 6 still returns true but changes nothing. Only an enable
            // value of exactly 1 enables the button; any other parsed value disables it.
            int lineNumber = -1;
            int enable = 0;
            if (OnAirCmdParser.parseThreeStateCmd(cmd, out lineNumber, out enable))
            {
                if (lineNumber > 0 && lineNumber <= 6)
                    Btns[lineNumber - 1].IsEnabled = enable == 1;
                return true;
            }
            return false;
        }

        //Player.DefaultEnabled n bool - true, -false Example: Player.DefaultEnabled 1 -1
        bool parsePlayerDefaultEnabledCmd(string cmd)
        {
            // Numbers other than 1 and 2 are accepted as valid and ignored.
            int defaultNumber = -1;
            int enable = 0;
            if (OnAirCmdParser.parseThreeStateCmd(cmd, out defaultNumber, out enable))
            {
                if (defaultNumber == 1)
                    m_btnF1.IsEnabled = enable == 1;
                else if (defaultNumber == 2)
                    m_btnF2.IsEnabled = enable == 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the current time option to the slider through updateItem, then looks up the
        /// tooltip keyed by the class name.
        /// </summary>
        private void StorableUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            updateItem();
            this.ToolTip = OnAirToolTipStorage.getToolTip(GetType().Name);
        }

        /// <summary>
        /// These handlers only send a request and never set ButtonState; the pressed state comes
        /// from the next Player.Video report through parsePlayerVideoCmd. executeAction calls them
        /// with null sender and args, so they must not use either.
        /// </summary>
        private void OnBtnF1Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.Default 1"));
        }

        private void OnBtnF2Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.Default 2"));
        }

        private void OnBtnF3Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.Video 1"));
        }

        private void OnBtnF4Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.Video 2"));
        }

        private void OnBtnF5Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.Video 3"));
        }

        private void OnBtnCF3Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.Video 4"));
        }

        private void OnBtnCF4Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.Video 5"));
        }

        private void OnBtnCF5Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.Video 6"));
        }

        /// <summary>
        /// Asks the player to stop the sound file; the NoWav pressed state is updated only by a
        /// later Player.Sound report.
        /// </summary>
        private void OnBtnNoWavClick(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.SoundFileStop"));
        }

        /// <summary>
        /// Sends a SetBackFade command with the slider value converted to milliseconds.
        /// </summary>
        private void OnFadeSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (OnAirCtrl != null)
            {
                // The factor stays 1 in millisecond mode or when there are no options, and there
                // the slider holds seconds: 0.3 * 1000 / 1 = 300 ms. In NTSC mode the full 15
                // frames give 15 * 1000 / 30 = 500 ms.
                double coef = 1.0;
                if (GeneralOptions != null)
                {
                    if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames)
                        coef = 30.0;
                    else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames)
                        coef = 25.0;
                }

                // This is the inverse of the conversion in onFromOnAirCmdInternal. PAL example: 10
                // frames * 1000 / 25 = 400 ms. A player report sets the slider with this handler
                // detached, so the player's own fade is not sent back to it.
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.SetBackFade {0}", m_fadeSlider.Value * 1000 / coef));
            }
        }



        ///IOnAirItem implementation

        protected override void resetStateInternal()
        {
            // Releases and disables all eight video buttons, but only releases NoWav and leaves
            // the fade slider unchanged. The buttons become usable again only when LineEnabled or
            // DefaultEnabled reports arrive.
            m_btnF1.ButtonState = false;
            m_btnF1.IsEnabled = false;
            m_btnF2.ButtonState = false;
            m_btnF2.IsEnabled = false;
            m_btnF3.ButtonState = false;
            m_btnF3.IsEnabled = false;
            m_btnF4.ButtonState = false;
            m_btnF4.IsEnabled = false;
            m_btnF5.ButtonState = false;
            m_btnF5.IsEnabled = false;
            m_btnCF3.ButtonState = false;
            m_btnCF3.IsEnabled = false;
            m_btnCF4.ButtonState = false;
            m_btnCF4.IsEnabled = false;
            m_btnCF5.ButtonState = false;
            m_btnCF5.IsEnabled = false;
            m_btnNoWav.ButtonState = false;
        }
        
        /// <summary>
        /// Sends the command by substring in a fixed order, and the first match wins. Any text
        /// matching none of the prefixes leaves validCmd true and is silently ignored.
        /// "Player.Sound" also matches longer keys that start with it, so they go to
        /// parsePlayerSoundCmd.
        /// </summary>
        protected override void onFromOnAirCmdInternal(string cmd)
        {
            bool validCmd = true;
            if (cmd.Contains("Player.Video"))
            {
                validCmd = parsePlayerVideoCmd(cmd);
            }
            else if (cmd.Contains("Player.Sound"))
            {
                validCmd = parsePlayerSoundCmd(cmd);
            }
            else if (cmd.Contains("Player.BackFade"))
            {
                // parseTwoPartCmd signals failure with int.MaxValue; the slider is then still
                // moved to 0 and the command reported as invalid.
                int fadeVal = OnAirCmdParser.parseTwoPartCmd(cmd);
                if (fadeVal == int.MaxValue)
                {
                    validCmd = false;
                    fadeVal = 0;
                }

                // The reply is in milliseconds and the slider shows the chosen unit. In PAL mode
                // 400 ms gives 25 * 400 / 1000 = 10 frames, and in millisecond mode it gives 0.4.
                double coef = 1.0;
                if (GeneralOptions != null)
                {
                    if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames)
                        coef = 30.0;
                    else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames)
                        coef = 25.0;
                }

                // The unsubscribe and resubscribe must bracket the assignment exactly. Moving the
                // assignment outside them would make every BackFade report send a SetBackFade
                // command.
                m_fadeSlider.ValueChanged -= OnFadeSliderValueChanged;
                m_fadeSlider.Value = coef * fadeVal / 1000.0; //мс
                m_fadeSlider.ValueChanged += OnFadeSliderValueChanged;
            }
            else if (cmd.Contains("Player.LineEnabled"))
            {
                validCmd = parsePlayerLineEnabledCmd(cmd);
            }
            else if(cmd.Contains("Player.DefaultEnabled"))
            {
                validCmd = parsePlayerDefaultEnabledCmd(cmd);
            }

            // The invalid text is passed as the format argument of the resource string, so the
            // error names the exact command.
            if (!validCmd && OnAirCtrl != null)
                OnAirCtrl.setErrorString(String.Format(StringResources.Err_OnAir_InvalidCmd, cmd));
        }

        /// <summary>
        /// Without options, the slider keeps its range from the XAML. Each mode clears the old
        /// ticks and adds six ticks from 0 to the maximum in five equal steps: 0 to 0.5 by 0.1 in
        /// millisecond mode, 0 to 13 by 2.6 in PAL, and 0 to 15 by 3 in NTSC. The maximum comes to
        /// about half a second in each mode: 500 ms, 520 ms and 500 ms.
        /// </summary>
        protected override void updateItemInternal()
        {
            if (GeneralOptions != null)
            {
                m_fadeSlider.Ticks.Clear();
                double curStep = 0.0;
                double tickStep = 0.1;
                if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.MilliSecond)
                {
                    m_fadeSlider.Maximum = 0.5;
                    m_fadeSlider.Minimum = 0;
                    curStep = 0.0;
                    tickStep = 0.1;

                    for (int i = 0; i < 6; i++)
                    {
                        m_fadeSlider.Ticks.Add(curStep);
                        curStep += tickStep;
                    }
                }
                else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames)
                {
                    m_fadeSlider.Maximum = 13;
                    m_fadeSlider.Minimum = 0;
                    curStep = 0.0;
                    tickStep = 2.6;

                    for (int i = 0; i < 6; i++)
                    {
                        m_fadeSlider.Ticks.Add(curStep);
                        curStep += tickStep;
                    }
                }
                else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames)
                {
                    m_fadeSlider.Maximum = 15;
                    m_fadeSlider.Minimum = 0;
                    curStep = 0.0;
                    tickStep = 3.0;

                    for (int i = 0; i < 6; i++)
                    {
                        m_fadeSlider.Ticks.Add(curStep);
                        curStep += tickStep;
                    }
                }
            }
        }

        /// <summary>
        /// No setup is needed here; every handler reads OnAirCtrl when it runs and checks it for
        /// null.
        /// </summary>
        protected override void setOnAirControlInternal(IOnAirControl onAirCtrl)
        {
        }

        /// <summary>
        /// Any error from OnAir resets the block, whatever the error or result code.
        /// </summary>
        protected override void onFromOnAirErrorInternal(string error, SLMessageQueue2Lib.SLMSErrorCode errorCode, int resultCode)
        {
            resetState();
        }

        //IActionProvider
        public event OnAPNameChangedHandler APNameChanged;
        public event OnAPRemovedHandler APRemoved;
        /// <summary>
        /// Lists nine actions, each named by the prefix plus a key, with the human label in
        /// Comment. The part after the dot is the name executeAction compares against. A new
        /// ActionDesc is made for each entry so that no two list items share one object.
        /// </summary>
        public List<ActionDesc> getActionsList()
        {
            List<ActionDesc> actionDescList = new List<ActionDesc>();
            ActionDesc actionDesc = new ActionDesc();

            actionDesc.Comment = "Default1";
            actionDesc.Name = m_providerName + ".F1";
            actionDescList.Add(actionDesc);

            actionDesc = new ActionDesc();
            actionDesc.Comment = "Default2";
            actionDesc.Name = m_providerName + ".F2";
            actionDescList.Add(actionDesc);

            actionDesc = new ActionDesc();
            actionDesc.Comment = "VideoIn1";
            actionDesc.Name = m_providerName + ".F3";
            actionDescList.Add(actionDesc);

            actionDesc = new ActionDesc();
            actionDesc.Comment = "VideoIn2";
            actionDesc.Name = m_providerName + ".F4";
            actionDescList.Add(actionDesc);

            actionDesc = new ActionDesc();
            actionDesc.Comment = "VideoIn3";
            actionDesc.Name = m_providerName + ".F5";
            actionDescList.Add(actionDesc);

            actionDesc = new ActionDesc();
            actionDesc.Comment = "VideoIn4";
            actionDesc.Name = m_providerName + ".^F3";
            actionDescList.Add(actionDesc);

            actionDesc = new ActionDesc();
            actionDesc.Comment = "VideoIn5";
            actionDesc.Name = m_providerName + ".^F4";
            actionDescList.Add(actionDesc);

            actionDesc = new ActionDesc();
            actionDesc.Comment = "VideoIn6";
            actionDesc.Name = m_providerName + ".^F5";
            actionDescList.Add(actionDesc);

            actionDesc = new ActionDesc();
            actionDesc.Comment = "SoundOff";
            actionDesc.Name = m_providerName + ".SoundOff";
            actionDescList.Add(actionDesc);

            return actionDescList;
        }

        /// <summary>
        /// The six video inputs fire only while their button is enabled, which mirrors what a user
        /// could click. F1, F2 and SoundOff fire regardless of state. Unknown names do nothing, and
        /// the result is true in every case, so a caller cannot tell a handled action from an
        /// ignored one.
        /// </summary>
        public bool executeAction(string actionName)
        {
            if (actionName == "F1")
                OnBtnF1Click(null, null);
            else if (actionName == "F2")
                OnBtnF2Click(null, null);
            else if (actionName == "F3")
            {
                if (m_btnF3.IsEnabled)
                    OnBtnF3Click(null, null);
            }
            else if (actionName == "F4")
            {
                if (m_btnF4.IsEnabled)
                    OnBtnF4Click(null, null);
            }
            else if (actionName == "F5")
            {
                if (m_btnF5.IsEnabled)
                    OnBtnF5Click(null, null);
            }
            else if (actionName == "^F3")
            {
                if (m_btnCF3.IsEnabled)
                    OnBtnCF3Click(null, null);
            }
            else if (actionName == "^F4")
            {
                if (m_btnCF4.IsEnabled)
                    OnBtnCF4Click(null, null);
            }
            else if (actionName == "^F5")
            {
                if (m_btnCF5.IsEnabled)
                    OnBtnCF5Click(null, null);
            }
            else if (actionName == "SoundOff")
                OnBtnNoWavClick(null, null);

            return true;
        }

        /// <summary>
        /// The rename event is raised before the field changes, so handlers get the old name first
        /// and the new one second; it is raised even when the value is unchanged.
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
    }
}
