/*
 * Mirrors the state of a remote player (video source, sound, pause, crossfade time, and which
 * inputs are enabled) and sends player commands back through the controller. The constructor does
 * three things. It registers the query strings this item needs in RequestsToOnAir. It collects the
 * six input buttons in line order. It takes the options from the main window. Replies enter
 * through onFromOnAirCmdInternal, which routes each one by substring to a parse method; that
 * method updates buttons, icons, names, timers and progress bars, and a failed parse is reported
 * to OnAirCtrl as an error string. Button clicks, and named actions run through executeAction,
 * both send command strings via OnAirCtrl.onOnAirItemStatusChanged. The crossfade slider uses
 * units chosen by GeneralOptions.DisplayCrossfadeAs, in updateItemInternal and in both conversion
 * directions.
 */
namespace RemoteOnAir.Controls
{
    #region Using Directives

    using RemoteOnAir.Interfaces;
    using RemoteOnAir.OnAirCommands;
    using System;
    using System.Collections.Generic;

    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    #endregion

    /// <summary>
    /// Interaction logic for FullVideoLargeBlock.xaml
    /// </summary>
    public partial class FullVideoLargeBlock : OnAirItemBase, IActionProvider
    {
        /// <summary>
        /// Position in this list is the player line number minus one: index 0..5 holds F3, F4, F5,
        /// CF3, CF4, CF5. parsePlayerLineEnabledCmd indexes it with num - 1, so the Add order in
        /// the constructor must not change.
        /// </summary>
        List<StateButton>                       _btns = new List<StateButton>();
        private List<StateButton> Btns
        {
            get { return _btns; }
        }

        /// <summary>
        /// Chooses the crossfade unit for the slider. Every use in this class checks for null
        /// first; if it is null, the conversion factor stays 1.0 and updateItemInternal leaves the
        /// slider untouched.
        /// </summary>
        public GeneralOptions GeneralOptions { get; private set; }

        /// <summary>
        /// Prefix for every action name returned by getActionsList, joined to the action suffix
        /// with a dot.
        /// </summary>
        private string m_providerName = "FullVideoLargeBlock";
        public string ProviderName
        {
            get { return m_providerName; }
            set
            {
                // The event fires before the field changes, so handlers get the old and new names
                // as arguments while ProviderName still returns the old one.
                if (APNameChanged != null)
                    APNameChanged(m_providerName, value);
                m_providerName = value;
            }
        }
        
        
        /// <summary>
        /// ctor
        /// </summary>
        public FullVideoLargeBlock()
        {
            // Must run first: the m_btn fields used on the next lines are created by the XAML
            // load.
            InitializeComponent();
            // Adds the queries whose replies onFromOnAirCmdInternal later routes to the parse
            // methods below.
            fillRequestList();
            // Order matters: these six Adds fix the line-number-to-button mapping described at the
            // list field.
            Btns.Add(m_btnF3);
            Btns.Add(m_btnF4);
            Btns.Add(m_btnF5);
            Btns.Add(m_btnCF3);
            Btns.Add(m_btnCF4);
            Btns.Add(m_btnCF5);

            // Reads the options from the application's main window, so this control has to be
            // created after that window exists.
            RemoteOnAirWindow mw = Application.Current.MainWindow as RemoteOnAirWindow;
            GeneralOptions = mw.GeneralOptions;
        }
        /// <summary>
        /// Заполнение списка запросов, которые необходимо постоянно выполнять
        /// </summary>
        private void fillRequestList()
        {
            // Запрос видео
            RequestsToOnAir.Add("Player.Video");
            // Запрос звука
            RequestsToOnAir.Add("Player.Sound");
            // Запрос длительности перехода
            RequestsToOnAir.Add("Player.BackFade");
            // Запрос паузы
            RequestsToOnAir.Add("Player.Pause");
            // Запрос инормации о том, включены линии или нет
            RequestsToOnAir.Add("Player.LineEnabled 1");
            // One query per player line, 1 to 6, matching the six buttons held in Btns.
            RequestsToOnAir.Add("Player.LineEnabled 2");
            RequestsToOnAir.Add("Player.LineEnabled 3");
            RequestsToOnAir.Add("Player.LineEnabled 4");
            RequestsToOnAir.Add("Player.LineEnabled 5");
            RequestsToOnAir.Add("Player.LineEnabled 6");
            // Запрос информации о том, Defaults включены или нет
            RequestsToOnAir.Add("Player.DefaultEnabled 1");
            // Only two defaults are queried, matching the two buttons F1 and F2.
            RequestsToOnAir.Add("Player.DefaultEnabled 2");
        }

        #region Методы, парсинг команд

        /// <summary>
        /// Парсинг ответа с видео
        /// </summary>
        /// <param name="cmd">ответ</param>
        /// <returns>true- удачно, false - неудачно</returns>
        private bool parsePlayerVideoCmd(string cmd)
        {
            // A null result or NotDefined type counts as a failed parse; the false return makes
            // onFromOnAirCmdInternal report the reply as invalid.
            PlayerVideoCmdState state = OnAirCmdParser.parsePlayerVideoCmd(cmd);
            if ((state == null) || (state.m_videoType == PlayerVideoCmdState.VideoType.NotDefined))
                return false;

            // An empty video reply goes through resetState, the same call the error handler uses,
            // rather than clearing only the video fields.
            if (state.m_videoType == PlayerVideoCmdState.VideoType.Empty)
            {
                resetState();
                return true;
            }

            // Each button is set from a comparison with the single reported type, so at most one
            // of the eight source buttons ends up on, and each icon follows its button.
            m_btnF3.ButtonState = state.m_videoType == PlayerVideoCmdState.VideoType.Video1;
            m_videoIn1Img.Visibility = m_btnF3.ButtonState ? Visibility.Visible : Visibility.Hidden;

            m_btnF4.ButtonState = state.m_videoType == PlayerVideoCmdState.VideoType.Video2;
            m_videoIn2Img.Visibility = m_btnF4.ButtonState ? Visibility.Visible : Visibility.Hidden;


            m_btnF5.ButtonState = state.m_videoType == PlayerVideoCmdState.VideoType.Video3;
            m_videoIn3Img.Visibility = m_btnF5.ButtonState ? Visibility.Visible : Visibility.Hidden;


            m_btnCF3.ButtonState = state.m_videoType == PlayerVideoCmdState.VideoType.Video4;
            m_videoIn4Img.Visibility = m_btnCF3.ButtonState ? Visibility.Visible : Visibility.Hidden;


            m_btnCF4.ButtonState = state.m_videoType == PlayerVideoCmdState.VideoType.Video5;
            m_videoIn5Img.Visibility = m_btnCF4.ButtonState ? Visibility.Visible : Visibility.Hidden;


            m_btnCF5.ButtonState = state.m_videoType == PlayerVideoCmdState.VideoType.Video6;
            m_videoIn6Img.Visibility = m_btnCF5.ButtonState ? Visibility.Visible : Visibility.Hidden;

            m_btnF1.ButtonState = state.m_videoType == PlayerVideoCmdState.VideoType.Default1;
            m_videoDef1Img.Visibility = m_btnF1.ButtonState ? Visibility.Visible : Visibility.Hidden;

            m_btnF2.ButtonState = state.m_videoType == PlayerVideoCmdState.VideoType.Default2; 
            m_videoDef2Img.Visibility = m_btnF2.ButtonState ? Visibility.Visible : Visibility.Hidden;

            // Picture, movie and RPM fragment sources have an icon only and no button.
            m_videoPictImg.Visibility = (state.m_videoType == PlayerVideoCmdState.VideoType.Picture) ? Visibility.Visible : Visibility.Hidden;
            m_videoImg.Visibility = (state.m_videoType == PlayerVideoCmdState.VideoType.Movie) ? Visibility.Visible : Visibility.Hidden;
            

            m_videoRPMImg.Visibility = (state.m_videoType == PlayerVideoCmdState.VideoType.RPMFragment) ? Visibility.Visible : Visibility.Hidden;

            // The wait flag is copied here; whether the wait button is visible is decided below
            // from the timing.
            m_btnVideoWait.ButtonState = state.m_bCurrWaitState;

            
            // An RPM fragment name is shown in full; any other source shows only the file-name
            // part, e.g. "C:\clips\a.avi" displays "a.avi" with the full path in the tooltip. An
            // empty name sets the tooltip to null, so no empty tooltip appears.
            if (state.m_videoType == PlayerVideoCmdState.VideoType.RPMFragment)
            {
                m_videoNameText.TB.Text = state.m_fileName;
                if (state.m_fileName == "")
                    m_videoNameText.TB.ToolTip = null;
                else
                    m_videoNameText.TB.ToolTip = state.m_fileName;
            }
            else
            {
                m_videoNameText.TB.Text = Path.GetFileName(state.m_fileName);
                if (state.m_fileName == "")
                    m_videoNameText.TB.ToolTip = null;
                else
                    m_videoNameText.TB.ToolTip = state.m_fileName;
            }

            {
                TimeSpan duration = OnAirStringTimeUtil.convert(state.m_durationTimeStr);
                TimeSpan played = OnAirStringTimeUtil.convert(state.m_playedTimeStr);
                // TimeSpan.Compare returns -1, 0 or 1 for duration less than, equal to or greater
                // than played.
                int res = TimeSpan.Compare(duration, played);
                TimeSpan rem;
                // -1        t1 < t2
                // 0         t1 == t2
                // 1         t1 > t2
                if ((res == -1) || (res == 0))
                {
                    // Once played reaches or passes duration, the timer shows the overrun (played
                    // minus duration, zero or positive), the bar drops to 0, and the wait button
                    // is hidden, which also stops OnBtnWaitVideoClick from sending.
                    rem = played - duration;
                    m_videoProgressBar.Value = 0;
                    m_btnVideoWait.Visibility = Visibility.Hidden;
                }
                else
                {
                    // The bar shows the percentage still remaining and counts down. Example:
                    // duration 00:01:00 and played 00:00:15 give rem 45 s and a value of 45000 /
                    // 60000 * 100 = 75.
                    rem = duration - played;
                    // The zero check avoids division by zero when duration is zero.
                    m_videoProgressBar.Value = duration.TotalMilliseconds != 0 ? (rem.TotalMilliseconds / duration.TotalMilliseconds) * 100.0f : 0;
                    m_btnVideoWait.Visibility = Visibility.Visible;
                }

                m_videoTimeText.Text = OnAirStringTimeUtil.cutMilliSeconds(rem.ToString());
            }

            return true;
        }
        /// <summary>
        /// Парсинг ответа со звука
        /// </summary>
        /// <param name="cmd">ответ</param>
        /// <returns>true - удачно, false- неудачно</returns>
        private bool parsePlayerSoundCmd(string cmd)
        {
            // A reply that parses to null or NotDefined returns false here, and the caller reports
            // it as invalid.
            PlayerSoundCmdState state = OnAirCmdParser.parsePlayerSoundCmd(cmd);
            if ((state == null) || (state.m_soundType == PlayerSoundCmdState.SoundType.NotDefined))
                return false;

            // An empty sound reply clears only the sound part of the control; "   :   :   " is the
            // placeholder used for every timer in this control.
            if (state.m_soundType == PlayerSoundCmdState.SoundType.Empty)
            {
                m_soundImg.Visibility       = Visibility.Hidden;
                m_btnSoundWait.ButtonState  = false;
                m_btnNoWav.ButtonState      = false;
                m_soundNameText.TB.Text     = "";
                m_soundNameText.TB.ToolTip  = null;
                m_soundProgressBar.Value    = 0;
                m_btnSoundWait.Visibility   = Visibility.Hidden;
                m_soundTimeText.Text        = "   :   :   ";
            }
            else
            {
                // Only the Sound type lights the icon; other non-empty types still show a name and
                // a time.
                m_soundImg.Visibility       = (state.m_soundType == PlayerSoundCmdState.SoundType.Sound) ? Visibility.Visible : Visibility.Hidden;
                m_btnSoundWait.ButtonState  = state.m_bCurrWaitState;
                m_soundNameText.TB.Text     = Path.GetFileName(state.m_fileName);
                
                if (state.m_fileName == "")
                    m_soundNameText.TB.ToolTip = null;
                else
                    m_soundNameText.TB.ToolTip = state.m_fileName;


                TimeSpan duration   = OnAirStringTimeUtil.convert(state.m_durationTimeStr);
                TimeSpan played     = OnAirStringTimeUtil.convert(state.m_playedTimeStr);
                // Unlike video, a finished sound shows no overrun: the timer returns to the
                // placeholder and the stop button is switched off.
                int res = TimeSpan.Compare(duration, played);
                if ((res == -1) || (res == 0))
                {
                    m_btnNoWav.ButtonState      = false;
                    m_soundProgressBar.Value    = 0;
                    m_btnSoundWait.Visibility   = Visibility.Hidden;
                    m_soundTimeText.Text        = "   :   :   ";
                }
                else
                {
                    // The stop button is on only while time remains. Example: duration 10 s and
                    // played 4 s give rem 6 s and a bar value of 60.
                    m_btnNoWav.ButtonState      = true;
                    m_btnSoundWait.Visibility   = Visibility.Visible;
                    TimeSpan rem = duration - played;
                    m_soundProgressBar.Value = duration.TotalMilliseconds != 0 ? (rem.TotalMilliseconds / duration.TotalMilliseconds) * 100.0f : 0;
                    m_soundTimeText.Text = OnAirStringTimeUtil.cutMilliSeconds(rem.ToString());
                }
            }

            return true;
        }
        /// <summary>
        /// Парсинг ответа с паузы
        /// </summary>
        /// <param name="cmd">ответ</param>
        /// <returns>true - удачно, false - неудачно</returns>
        private bool parsePlayerPauseCmd(string cmd)
        {
            // A reply that parses to null or NotDefined counts as failed, as with video and sound.
            PlayerPauseCmdState state = OnAirCmdParser.parsePlayerPauseCmd(cmd);
            if ((state == null) || (state.m_pauseType == PlayerPauseCmdState.PauseType.NotDefined))
                return false;

            // An empty pause hides every pause icon and the wait button, but leaves
            // m_pauseTimeText unchanged.
            if (state.m_pauseType == PlayerPauseCmdState.PauseType.Empty)
            {
                m_pauseNameText.TB.Text = "";
                m_pauseGPIImg.Visibility            = Visibility.Hidden;
                m_pausePauseImg.Visibility          = Visibility.Hidden;
                m_pauseTitleObjOnImg.Visibility     = Visibility.Hidden;
                m_pauseTitleObjOffImg.Visibility    = Visibility.Hidden;
                m_pauseTitleObjAbortImg.Visibility  = Visibility.Hidden;
                m_pauseTitleObjLoadImg.Visibility   = Visibility.Hidden;
                m_waitAllImg.Visibility             = Visibility.Hidden;
                m_btnPauseWait.Visibility           = Visibility.Hidden;
                m_pauseProgressBar.Value = 0;
                m_pauseNameText.TB.ToolTip = null;
            }
            else
            {// Если пауза не пустая, распарсиваем 
                // Each icon is shown only for its own type. The wait button is hidden first and
                // shown again below only for title-object pauses.
                m_pauseGPIImg.Visibility            = (state.m_pauseType == PlayerPauseCmdState.PauseType.GPIWaitShout)     ? Visibility.Visible : Visibility.Hidden;
                m_pausePauseImg.Visibility          = (state.m_pauseType == PlayerPauseCmdState.PauseType.Pause)            ? Visibility.Visible : Visibility.Hidden;
                m_pauseTitleObjOnImg.Visibility     = (state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjOn)       ? Visibility.Visible : Visibility.Hidden;
                m_pauseTitleObjOffImg.Visibility    = (state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjOff)      ? Visibility.Visible : Visibility.Hidden;
                m_pauseTitleObjAbortImg.Visibility  = (state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjAbort)    ? Visibility.Visible : Visibility.Hidden;
                m_pauseTitleObjLoadImg.Visibility   = (state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjLoad)     ? Visibility.Visible : Visibility.Hidden;
                m_waitAllImg.Visibility             = (state.m_pauseType == PlayerPauseCmdState.PauseType.PauseAllFinish)   ? Visibility.Visible : Visibility.Hidden;
                m_btnPauseWait.Visibility           = Visibility.Hidden;

                // Played time is needed on both timed branches below; duration is parsed only for
                // countdown types.
                TimeSpan   played             = OnAirStringTimeUtil.convert(state.m_playedTimeStr);

                // Если пауза отмотанная, заполняем прогресс бар
                if ((state.m_pauseType == PlayerPauseCmdState.PauseType.Pause)
                    || (state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjOn)
                    ||(state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjOff)
                    || (state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjAbort)
                    || (state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjLoad))
                {
                    // For countdown types the timer shows duration minus played, e.g. 00:00:30 and
                    // 00:00:10 show 00:00:20.
                    TimeSpan duration = OnAirStringTimeUtil.convert(state.m_durationTimeStr);
                    TimeSpan rem = duration - played;
                    m_pauseTimeText.Text = OnAirStringTimeUtil.cutMilliSeconds(rem.ToString());
                    if (  state.m_pauseType == PlayerPauseCmdState.PauseType.Pause   )
                    {
                        // A plain pause has no name to show and keeps the wait button hidden.
                        m_pauseNameText.TB.Text     = "";
                        m_pauseNameText.TB.ToolTip  = null;
                    }
                    else
                    {
                        // Если это была нарезка картинки - показываем
                        // название нарезки и картинки отдельно
                        if (state.m_pauseType == PlayerPauseCmdState.PauseType.TitleObjLoad)
                        {
                            // For a loading title object the text joins the pause name and the
                            // bare file name with a space; the tooltip uses the full path instead.
                            m_pauseNameText.TB.Text = state.m_pauseName + " " + Path.GetFileName(state.m_fileName);
                            m_pauseNameText.TB.ToolTip = state.m_pauseName + " " + state.m_fileName;
                        }
                        else
                        {
                            m_pauseNameText.TB.Text = state.m_pauseName;
                            m_pauseNameText.TB.ToolTip = state.m_pauseName;
                        }
                        // The wait button is shown, with the player's current wait state, only for
                        // the four title-object types.
                        m_btnPauseWait.Visibility = Visibility.Visible;
                        m_btnPauseWait.ButtonState = state.m_bCurrWaitState;
                    }

                    // Same remaining-percentage bar as video, guarded against a zero duration.
                    if (duration.TotalMilliseconds != 0)
                        m_pauseProgressBar.Value = (rem.TotalMilliseconds / duration.TotalMilliseconds) * 100.0f;
                    else
                        m_pauseProgressBar.Value = 0;
                }// Если GPI пауза, заполняем название паузы, и таймер выводим в 0,
                else if (state.m_pauseType == PlayerPauseCmdState.PauseType.GPIWaitShout
                    || state.m_pauseType == PlayerPauseCmdState.PauseType.PauseAllFinish)
                {
                    // GPI and wait-for-all pauses have no set length, so the timer shows elapsed
                    // time and the bar stays at 0.
                    m_pauseNameText.TB.Text = state.m_pauseName;
                    m_pauseNameText.TB.ToolTip = state.m_pauseName;
                    m_pauseTimeText.Text = OnAirStringTimeUtil.cutMilliSeconds(played.ToString());
                    m_pauseProgressBar.Value = 0;
                }
                else
                {// в любых других случаях
                    // Any other non-empty type falls back to the placeholder timer and an empty
                    // name.
                    m_pauseTimeText.Text = "   :   :   ";
                    m_pauseNameText.TB.Text = "";
                    m_pauseNameText.TB.ToolTip = null;
                    m_pauseProgressBar.Value = 0;
                }
            }

            return true;
        }
        /// <summary>
        /// Парсинг ответа о вкл/выкл линий
        /// </summary>
        /// <param name="cmd">ответ</param>
        /// <returns>true - удачно, false -неудачно</returns>
        private bool parsePlayerLineEnabledCmd(string cmd)
        {
            // parseThreeStateCmd provides the line number in num and the on/off value in result.
            int     num     = -1;
            int     result  = 0;
            if (OnAirCmdParser.parseThreeStateCmd(cmd, out num, out result))
            {
                if ((num > 0) && (num <= 6))
                    Btns[num - 1].IsEnabled = result == 1;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Парсинг ответа о вкл/выкл Defauts
        /// </summary>
        /// <param name="cmd">ответ</param>
        /// <returns>true - удачно, false -неудачно</returns>
        private bool parsePlayerDefaultEnabledCmd(string cmd)
        {
            int     num     = -1;
            int     result  = 0;
            if (OnAirCmdParser.parseThreeStateCmd(cmd, out num, out result))
            {
                // Only defaults 1 and 2 have buttons; any other number is ignored and still
                // returns true.
                if ( num == 1 )
                    m_btnF1.IsEnabled = result == 1 ;
                else if ( num == 2 )
                    m_btnF2.IsEnabled = result == 1;
                return true;
            }
            return false;
        }

        #endregion

        #region Обработчики нажатий

        /// <summary>
        /// Each click handler sends its command only when a controller is assigned; otherwise the
        /// click does nothing. F1 and F2 select defaults 1 and 2, and F3 to CF5 select video inputs
        /// 1 to 6.
        /// </summary>
        private void OnBtnF1Click(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.Default 1");            
        }

        private void OnBtnF2Click(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.Default 2");
        }

        private void OnBtnF3Click(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.Video 1");
        }

        private void OnBtnF4Click(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.Video 2");
        }

        private void OnBtnF5Click(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.Video 3");
        }

        /// <summary>
        /// The CF buttons continue the video numbering: CF3, CF4 and CF5 send inputs 4, 5 and 6.
        /// </summary>
        private void OnBtnCF3Click(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.Video 4");
        }

        private void OnBtnCF4Click(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.Video 5");
        }

        private void OnBtnCF5Click(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.Video 6");
        }

        /// <summary>
        /// Sends the stop command whatever the button's current state.
        /// </summary>
        private void OnBtnNoWavClick(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
                OnAirCtrl.onOnAirItemStatusChanged("Player.SoundFileStop");
        }

        private void OnFadeSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if ( OnAirCtrl != null )
            {
                // Slider units per second: 1.0 by default, 25 for PAL frames, 30 for NTSC frames.
                double mulIn_1s     = 1.0;

                if (GeneralOptions != null)
                {
                    if ( GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames )
                        mulIn_1s = 30.0;
                    else if ( GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames )
                        mulIn_1s = 25.0;
                }
                
                // Converts slider units to milliseconds as value * 1000 / units per second.
                // Examples: PAL 10 gives 400, NTSC 15 gives 500, and 0.5 in the default mode gives
                // 500.
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetBackFade {0}", m_fadeSlider.Value * 1000 / mulIn_1s ));
            }
        }

        private void OnBtnWaitVideoClick(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
            {
                // Sends only while the wait button is visible, which the parse methods allow only
                // while time remains. The value sent is the button's ButtonState at the moment of
                // the call, as 1 or 0.
                if ( m_btnVideoWait.Visibility == Visibility.Visible )
                    OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetWaitVideo {0}", m_btnVideoWait.ButtonState ? 1 : 0));
            }
        }

        private void OnBtnWaitSoundClick(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
            {
                // The sound wait button is visible only while the sound still has time left, per
                // parsePlayerSoundCmd.
                if ( m_btnSoundWait.Visibility == Visibility.Visible)
                    OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetWaitSound {0}", m_btnSoundWait.ButtonState ? 1 : 0));
            }
        }

        private void OnBtnWaitPauseClick(object sender, RoutedEventArgs e)
        {
            if ( OnAirCtrl != null )
            {
                // The pause wait button is visible only for title-object pauses, per
                // parsePlayerPauseCmd.
                if ( m_btnPauseWait.Visibility == Visibility.Visible )
                    OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetWaitPause {0}", m_btnPauseWait.ButtonState ? 1 : 0));
            }
        }
        #endregion
        /// <summary>
        /// Уже после того как перечитали конфиг
        /// </summary>
        private void StorableUserControl_Loaded( object sender, RoutedEventArgs e )
        {
            // Runs the slider setup through updateItem, then looks up the tooltip by the class
            // name.
            updateItem();
            this.ToolTip = OnAirToolTipStorage.getToolTip(this.GetType().Name);
        }
        
        /// <summary>
        /// перевод в начальное состояние
        /// </summary>
        protected override void resetStateInternal()
        {
            // Every source and default button is both switched off and disabled; only later
            // LineEnabled and DefaultEnabled replies enable them again. The fade slider and the
            // wait buttons' ButtonState are not changed here.
            m_btnF1.ButtonState         = false;
            m_btnF1.IsEnabled           = false;
            m_btnF2.ButtonState         = false;
            m_btnF2.IsEnabled           = false;
            m_btnF3.ButtonState         = false;
            m_btnF3.IsEnabled           = false;
            m_btnF4.ButtonState         = false;
            m_btnF4.IsEnabled           = false;
            m_btnF5.ButtonState         = false;
            m_btnF5.IsEnabled           = false;
            m_btnCF3.ButtonState        = false;
            m_btnCF3.IsEnabled          = false;
            m_btnCF4.ButtonState        = false;
            m_btnCF4.IsEnabled          = false;
            m_btnCF5.ButtonState        = false;
            m_btnCF5.IsEnabled          = false;
            m_videoImg.Visibility       = Visibility.Hidden;
            m_videoPictImg.Visibility   = Visibility.Hidden;
            m_videoDef1Img.Visibility   = Visibility.Hidden;
            m_videoDef2Img.Visibility   = Visibility.Hidden;
            m_videoIn1Img.Visibility    = Visibility.Hidden;
            m_videoIn2Img.Visibility    = Visibility.Hidden;
            m_videoIn3Img.Visibility    = Visibility.Hidden;
            m_videoIn4Img.Visibility    = Visibility.Hidden;
            m_videoIn5Img.Visibility    = Visibility.Hidden;
            m_videoIn6Img.Visibility    = Visibility.Hidden;
            m_soundImg.Visibility       = Visibility.Hidden;
            m_pauseGPIImg.Visibility    = Visibility.Hidden;
            m_pausePauseImg.Visibility  = Visibility.Hidden;
            m_pauseTitleObjOnImg.Visibility = Visibility.Hidden;
            m_pauseTitleObjOffImg.Visibility = Visibility.Hidden;
            m_pauseTitleObjAbortImg.Visibility = Visibility.Hidden;
            m_pauseTitleObjLoadImg.Visibility = Visibility.Hidden;
            m_waitAllImg.Visibility     = Visibility.Hidden;
            m_videoRPMImg.Visibility    = Visibility.Hidden;
            m_btnNoWav.ButtonState      = false;
            // Chained assignments clear the three name fields, their tooltips, timers, wait-button
            // visibility and bars together.
            m_pauseNameText.TB.Text     = m_soundNameText.TB.Text       = m_videoNameText.TB.Text  = "" ;
            m_pauseNameText.TB.ToolTip  = m_soundNameText.TB.ToolTip    = m_videoNameText.TB.ToolTip    = null;
            m_videoTimeText.Text        = m_soundTimeText.Text          = m_pauseTimeText.Text          = "   :   :   " ;
            m_btnVideoWait.Visibility   = m_btnSoundWait.Visibility     = m_btnPauseWait.Visibility     = Visibility.Hidden;
            m_videoProgressBar.Value    = m_soundProgressBar.Value      = m_pauseProgressBar.Value      = 0;
        }

        /// <summary>
        /// Вызывается класс-владельцем, при получении ответа
        /// </summary>
        /// <param name="cmd">ответ</param>
        protected override void onFromOnAirCmdInternal(string cmd)
        {
            // res starts as true, so replies that match no branch, and BackFade replies that
            // parse, never produce an error.
            bool    res = true;
            // Routing uses Contains and the first match wins, so a reply containing several of
            // these keys goes to the earliest branch in this chain.
            if (cmd.Contains("Player.Video"))
            {
                res = parsePlayerVideoCmd(cmd);
            }
            else if (cmd.Contains("Player.Sound"))
            {
                res = parsePlayerSoundCmd(cmd);
            }
            else if ( cmd.Contains("Player.Pause"))
            {
                res = parsePlayerPauseCmd(cmd);
            }
            else if ( cmd.Contains("Player.BackFade"))
            {
                // int.MaxValue from parseTwoPartCmd marks a failed parse; the error is flagged and
                // the slider is still set, to 0.
                int time = OnAirCmdParser.parseTwoPartCmd(cmd);
                if (time == int.MaxValue)
                {
                    res = false;
                    time = 0;
                }

                double muli_1s = 1.0;
                if (GeneralOptions != null)
                {
                    if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames)
                        muli_1s = 30.0;
                    else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames)
                        muli_1s = 25.0;
                }
                // Converts the reported crossfade in milliseconds to slider units: 1.0 per second,
                // 25 per second for PAL frames, 30 per second for NTSC frames. Example: 400 ms in
                // PAL mode gives 25 * 400 / 1000 = 10 on the slider. The slider's ValueChanged
                // handler is detached for this assignment, so the player's own value (or the one
                // the slider clamps it to) is not sent back as a SetBackFade command.
                m_fadeSlider.ValueChanged -= OnFadeSliderValueChanged;
                m_fadeSlider.Value = muli_1s * time / 1000;
                m_fadeSlider.ValueChanged += OnFadeSliderValueChanged;
            }
            else if ( cmd.Contains("Player.LineEnabled"))
            {
                res = parsePlayerLineEnabledCmd(cmd);
            }
            else if ( cmd.Contains("Player.DefaultEnabled"))
            {
                res = parsePlayerDefaultEnabledCmd(cmd);
            }

            // The error text comes from the Err_OnAir_InvalidCmd resource formatted with the whole
            // reply; with no controller assigned, nothing is reported.
            if ((! res) && (OnAirCtrl != null))
            {
                OnAirCtrl.setErrorString(String.Format(StringResources.Err_OnAir_InvalidCmd, cmd));
            }
        }
        /// <summary>
        /// Обновить элемент ( т.к. изменились настройки)
        /// </summary>
        protected override void updateItemInternal()
        {
            // The slider range is about half a second in every mode. In the default mode the
            // maximum is 0.5, sent as 500 ms. PAL 13 frames are sent as 520 ms. NTSC 15 frames are
            // sent as 500 ms.
            if ( GeneralOptions != null )
            {
                // Ticks are cleared first so switching modes does not mix tick sets; a mode
                // matching none of the branches leaves the slider with no ticks and its old range.
                m_fadeSlider.Ticks.Clear();
                double cur = 0;
                if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.MilliSecond)
                {
                    m_fadeSlider.Maximum = 0.5;
                    m_fadeSlider.Minimum = 0;
                    cur = 0;
                    double inc = 0.1;
                    // Six ticks from 0 in steps of 0.1 put the last tick on the 0.5 maximum; the
                    // PAL (2.6) and NTSC (3) loops below do the same for 13 and 15.
                    for (int i = 0; i < 6; ++i)
                    {
                        m_fadeSlider.Ticks.Add(cur);
                        cur += inc;
                    }
                }
                else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames)
                {
                    m_fadeSlider.Maximum = 13;
                    m_fadeSlider.Minimum = 0;
                    cur = 0;
                    double inc = 2.6;
                    for (int i = 0; i < 6; ++i)
                    {
                        m_fadeSlider.Ticks.Add(cur);
                        cur += inc;
                    }
                }
                else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames)
                {
                    m_fadeSlider.Maximum = 15;
                    m_fadeSlider.Minimum = 0;
                    cur = 0;
                    double inc = 3;
                    for (int i = 0; i < 6; ++i)
                    {
                        m_fadeSlider.Ticks.Add(cur);
                        cur += inc;
                    }
                }
            }
        }
        /// <summary>
        /// Устанавливаем контроллер
        /// </summary>
        /// <param name="onAirCtrl">контроллер</param>
        protected override void setOnAirControlInternal(IOnAirControl onAirCtrl)
        {
        }
        /// <summary>
        /// Сброс состояния при ошибке
        /// </summary>
        protected override void onFromOnAirErrorInternal(string error, SLMessageQueue2Lib.SLMSErrorCode errorCode, int resultCode)
        {
            // Any error from the message queue clears the whole display, as an empty video reply
            // does.
            resetState();
        }
        /// <summary>
        /// Returns eleven actions. Each Name is the provider name, a dot, and the exact suffix
        /// executeAction compares; Comment is the readable label.
        /// </summary>
        public List<ActionDesc> getActionsList()
        {
            List<ActionDesc> res = new List<ActionDesc>();

            ActionDesc ad = new ActionDesc();
            ad.Comment = "Default1";
            ad.Name = m_providerName + ".F1";
            res.Add(ad);
            ad = new ActionDesc();
            ad.Comment = "Default2";
            ad.Name = m_providerName + ".F2";
            res.Add(ad);
            
            ad = new ActionDesc();
            ad.Comment = "VideoIn1";
            ad.Name = m_providerName + ".F3";
            res.Add(ad);

            ad = new ActionDesc();
            ad.Comment = "VideoIn2";
            ad.Name = m_providerName + ".F4";
            res.Add(ad);

            ad = new ActionDesc();
            ad.Comment = "VideoIn3";
            ad.Name = m_providerName + ".F5";
            res.Add(ad);

            ad = new ActionDesc();
            ad.Comment = "VideoIn4";
            ad.Name = m_providerName + ".^F3";
            res.Add(ad);

            ad = new ActionDesc();
            ad.Comment = "VideoIn5";
            ad.Name = m_providerName + ".^F4";
            res.Add(ad);

            ad = new ActionDesc();
            ad.Comment = "VideoIn6";
            ad.Name = m_providerName + ".^F5";
            res.Add(ad);

            ad = new ActionDesc();
            ad.Comment = "SoundOff";
            ad.Name = m_providerName + ".SoundOff";
            res.Add(ad);

            ad = new ActionDesc();
            ad.Comment = "WaitVideo";
            ad.Name = m_providerName + ".WaitVideo";
            res.Add(ad);

            ad = new ActionDesc();
            ad.Comment = "WaitSound";
            ad.Name = m_providerName + ".WaitSound";
            res.Add(ad);
            
            return res;
        }
        /// <summary>
        /// actionName is the suffix only, without the provider prefix. The five input actions run
        /// only while their button is enabled; F1, F2, SoundOff and the wait actions skip that
        /// check, and the wait handlers check visibility themselves. The null arguments are safe to
        /// pass because the handlers never read them. The result is true for every name, including
        /// unknown ones.
        /// </summary>
        public bool executeAction(string actionName)
        {
            if ( actionName == "F1" )
            {
                OnBtnF1Click( null, null );
            }
            else if ( actionName == "F2" )
            {
                OnBtnF2Click( null, null );
            }
            else if ( actionName == "F3" )
            {
                if ( m_btnF3.IsEnabled )
                    OnBtnF3Click( null, null );
            }
            else if ( actionName == "F4" )
            {
                if (m_btnF4.IsEnabled)
                    OnBtnF4Click(null, null);
            }
            else if ( actionName == "F5" )
            {
                if (m_btnF5.IsEnabled)
                    OnBtnF5Click(null, null);
            }
            else if ( actionName == "^F3" )
            {
                if (m_btnCF3.IsEnabled)
                    OnBtnCF3Click(null, null);
            }
            else if ( actionName == "^F4" )
            {
                if (m_btnCF4.IsEnabled)
                    OnBtnCF4Click(null, null);
            }
            else if ( actionName == "^F5" )
            {
                if (m_btnCF5.IsEnabled)
                    OnBtnCF5Click(null, null);
            }
            else if ( actionName == "SoundOff" )
            {
                OnBtnNoWavClick( null, null);
            }
            else if ( actionName == "WaitVideo" )
            {
                OnBtnWaitVideoClick( null, null );
            }
            else if ( actionName == "WaitSound" )
            {
                OnBtnWaitSoundClick( null, null );
            }

            return true;
        }

        /// <summary>
        /// Raised from the ProviderName setter with the old name followed by the new one.
        /// </summary>
        public event OnAPNameChangedHandler APNameChanged;
        public event OnAPRemovedHandler APRemoved;

    }
}
