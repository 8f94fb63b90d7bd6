/*
 * Mirrors an on-air player's titling state over a text command channel: a panel of eight
 * TitleButtons plus title, logo, wait, no-title and crossfade controls. Incoming status strings
 * reach onFromOnAirCmdInternal, which dispatches them by substring to parsers that update the
 * visuals. User clicks and named actions are turned into "Player.*" command strings passed to
 * OnAirCtrl.onOnAirItemStatusChanged. Button numbers are 1-based and index Buttons in F9, F10,
 * F11, F12, ^F9, ^F10, ^F11, ^F12 order. Crossfade values travel as milliseconds and are shown on
 * the slider as seconds or frames, depending on GeneralOptions.
 */
using RemoteOnAir.OnAirCommands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Interfaces;
    public partial class TitleLargeBlock : OnAirItemBase, IActionProvider
    {
        /// <summary>
        /// Filled once by initButtonsList; element n-1 is the button for number n in both status
        /// parsing and click handling.
        /// </summary>
        private List<TitleButton> Buttons
        {
            get
            {
                return _buttons;
            }
        }

        /// <summary>
        /// Taken from the main window when it is a RemoteOnAirWindow and otherwise left null. While
        /// null, fade conversion uses a factor of 1.0 and updateItemInternal leaves the slider
        /// range and ticks untouched.
        /// </summary>
        public GeneralOptions GeneralOptions { get; private set; }

        private List<TitleButton> _buttons = new List<TitleButton>();
        /// <summary>
        /// Prefix of every action name returned by getActionsList; replaced through ProviderName.
        /// </summary>
        private string m_providerName = "TitleLargeBlock";

        /// <summary>
        /// InitializeComponent must run before initButtonsList, because it creates the named m_btn*
        /// controls that initButtonsList collects and subscribes to.
        /// </summary>
        public TitleLargeBlock()
        {
            InitializeComponent();
            fillRequestList();
            initButtonsList();

            RemoteOnAirWindow window = Application.Current.MainWindow as RemoteOnAirWindow;
            if (window != null)
            {
                GeneralOptions = window.GeneralOptions;
            }
        }

        private void StorableUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            updateItem();

            // The tooltip is looked up by the runtime type name, so a subclass would get its own
            // entry.
            ToolTip = OnAirToolTipStorage.getToolTip(GetType().Name);
        }

        /// <summary>
        /// Shared by the buttons' OnMainBtnClick event and executeAction. Numbers below 1 or above
        /// RequestsToOnAir.Count return at once, and a disabled button sends nothing. The last
        /// argument is 0 when the property state is on and 1 otherwise; for example, button 3 with
        /// BtnPropertyState false sends "Player.SetTitleButton 3 1".
        /// </summary>
        private void onMainBtnClick(int buttonNum)
        {
            if (buttonNum < 1 || buttonNum > RequestsToOnAir.Count)
            {
                return;
            }
            if (OnAirCtrl != null && Buttons[buttonNum - 1].IsEnabled)
            {
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.SetTitleButton {0} {1}", buttonNum, Buttons[buttonNum - 1].BtnPropertyState == true ? 0 : 1));
            }
        }

        /// <summary>
        /// Maps the menu action to one of three player commands carrying the button number; for
        /// example, Reload on button 2 sends "Player.ReloadTitleButton 2". Numbers below 1 are
        /// dropped before anything is sent.
        /// </summary>
        private void onPropertyBtnClick(int buttonNum, TitleButton.TitleActionType actionType)
        {
            if (buttonNum < 1 || (buttonNum > RequestsToOnAir.Count && Buttons[buttonNum - 1].IsEnabled))
            {
                return;
            }
            if (OnAirCtrl != null)
            {
                switch (actionType)
                {
                    case TitleButton.TitleActionType.Abort:
                        OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.AbortTitleButton {0}", buttonNum));
                        break;
                    case TitleButton.TitleActionType.Clear:
                        OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.ClearTitleButton {0}", buttonNum));
                        break;
                    case TitleButton.TitleActionType.Reload:
                        OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.ReloadTitleButton {0}", buttonNum));
                        break;
                }
            }
        }

        /// <summary>
        /// Sends a bare toggle command. m_btnF7's displayed state is set from the incoming
        /// "Player.Titling" status in onFromOnAirCmdInternal.
        /// </summary>
        private void OnBtnF7Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged("Player.TurnTitling");
            }
        }
        /// <summary>
        /// Same pattern as F7, but for the logo; m_btnF8 is set from the "Player.Logotip" status.
        /// </summary>
        private void OnBtnF8Click(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged("Player.TurnLogotip");
            }
        }
        private void OnBtnTitleWaitClick(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                // Reads the wait button's state at click time and sends it as 1 or 0.
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.SetWaitTitle {0}", m_btnTitleWait.ButtonState == true ? 1 : 0));
            }
        }
        private void OnBtnNoTitleClick(object sender, RoutedEventArgs e)
        {
            if (OnAirCtrl != null)
            {
                OnAirCtrl.onOnAirItemStatusChanged("Player.ForeTitleStop");
            }
        }

        /// <summary>
        /// The slider holds seconds or frames, while the player expects milliseconds: value * 1000
        /// / factor, where the factor is 30 for NTSC, 25 for PAL and 1 otherwise. For example, PAL
        /// at 13 frames sends 520; the millisecond option at 0.5 sends 500.
        /// </summary>
        private void OnFadeSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (OnAirCtrl != null)
            {
                double timeCodeConvert = 1.0;
                if (GeneralOptions != null)
                {
                    if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames)
                    {
                        timeCodeConvert = 30.0;
                    }
                    else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames)
                    {
                        timeCodeConvert = 25.0;
                    }
                }
                OnAirCtrl.onOnAirItemStatusChanged(String.Format("Player.SetForeFade {0}", m_fadeSlider.Value * 1000.0 / timeCodeConvert));
            }
        }

        /// <summary>
        /// Registers the twelve status names for this block. Because it has twelve entries,
        /// RequestsToOnAir.Count is the upper bound that the button-number checks compare against.
        /// </summary>
        private void fillRequestList()
        {
            RequestsToOnAir.Add("Player.ForeFade");
            RequestsToOnAir.Add("Player.Logotip");
            RequestsToOnAir.Add("Player.Titling");
            RequestsToOnAir.Add("Player.Title");
            RequestsToOnAir.Add("Player.TitleButton 1");
            RequestsToOnAir.Add("Player.TitleButton 2");
            RequestsToOnAir.Add("Player.TitleButton 3");
            RequestsToOnAir.Add("Player.TitleButton 4");
            RequestsToOnAir.Add("Player.TitleButton 5");
            RequestsToOnAir.Add("Player.TitleButton 6");
            RequestsToOnAir.Add("Player.TitleButton 7");
            RequestsToOnAir.Add("Player.TitleButton 8");
        }

        /// <summary>
        /// The add order fixes the number-to-button mapping, F9 being 1 and ^F12 being 8.
        /// Subscription happens only here, called once from the constructor, so each click reaches
        /// each handler once.
        /// </summary>
        private void initButtonsList()
        {
            Buttons.Add(m_btnF9);
            Buttons.Add(m_btnF10);
            Buttons.Add(m_btnF11);
            Buttons.Add(m_btnF12);
            Buttons.Add(m_btnCF9);
            Buttons.Add(m_btnCF10);
            Buttons.Add(m_btnCF11);
            Buttons.Add(m_btnCF12);

            foreach (TitleButton button in Buttons)
            {
                button.OnMainBtnClick += new TitleButton.OnMainBtnClickDelegate(onMainBtnClick);
                button.OnPropertyBtnClick += new TitleButton.OnPropertyBtnClickDelegate(onPropertyBtnClick);
            }
        }

        /// <summary>
        /// Brings the current-title area back to its idle look: all four type icons and the wait
        /// button hidden, file name and time blanked, progress at 0 and the no-title button off.
        /// The eight slot buttons are not touched.
        /// </summary>
        private void resetTitleState()
        {
            m_pictureImg.Visibility = m_movieImg.Visibility = m_notitleImg.Visibility = m_tscriptImg.Visibility = Visibility.Hidden;
            m_btnTitleWait.Visibility = Visibility.Hidden;

            m_fileNameText.TB.Text = String.Empty;
            m_timeText.Text = "  :  :  ";

            m_titleProgressBar.Value = 0.0;
            m_btnNoTitle.ButtonState = false;
        }
        /// <summary>
        /// Applies one "Player.TitleButton" status to its slot. It returns false, which makes the
        /// caller report an invalid command, when parsing fails or the number is outside
        /// 1..RequestsToOnAir.Count.
        /// </summary>
        private bool parsePlayerTitleButtonCmd(string cmd)
        {
            PlayerTitleButtonCmdState res = OnAirCmdParser.parsePlayerTitleButtonCmd(cmd);
            if (res == null)
            {
                return false;
            }
            if (res.m_buttonNum > RequestsToOnAir.Count || res.m_buttonNum < 1)
            {
                return false;
            }
            TitleButton currentButton = Buttons[res.m_buttonNum-1];
            // The slot's enabled flag follows the reported button state. A disabled slot keeps its
            // other fields as they were and counts as parsed.
            currentButton.IsEnabled = res.m_bButtonState;
            if (res.m_bButtonState == false)
            {
                return true;
            }
            currentButton.FileNameText = Path.GetFileName(res.m_taskName);
            currentButton.TitleNameText = res.m_objectName;
            currentButton.BtnPropertyState = res.m_bOnState;
            currentButton.RunState = res.m_runState == PlayerTitleButtonCmdState.TitleButtonRunState.Run ? true : false;
            currentButton.LoopCount = res.m_loopCount;
            TimeSpan duration = OnAirStringTimeUtil.convert(res.m_durationTimeStr);
            TimeSpan resTime = OnAirStringTimeUtil.convert(res.m_resTimeStr);
            if (res.m_bButtonState == true)
            {
                currentButton.TimeText = OnAirStringTimeUtil.cutMilliSeconds(resTime.ToString());    
            }
            // While the player reports Stopping, the main button state is flipped on each status
            // received rather than set.
            if (res.m_runState == PlayerTitleButtonCmdState.TitleButtonRunState.Stopping)
            {
                currentButton.BtnMainState = !currentButton.BtnMainState;
            }
            else
            {
                // A Stop whose remaining time equals the full duration means the slot is back at
                // its start, so the main button goes off; any other state follows Run, which turns
                // it on, versus everything else.
                if ((resTime.TotalMilliseconds == duration.TotalMilliseconds) && res.m_runState == PlayerTitleButtonCmdState.TitleButtonRunState.Stop) // When Stop: reset state
                {
                    currentButton.BtnMainState = false;
                }
                else
                {
                    currentButton.BtnMainState = res.m_runState == PlayerTitleButtonCmdState.TitleButtonRunState.Run ? true : false;
                }                
            }
            // The bar shows the reported time as a percent of duration, e.g. 15 s of 60 s gives
            // 25. A zero duration shows 0 instead of dividing by zero.
            if (duration.TotalMilliseconds != 0)
            {
                currentButton.ProgressBar.Value = resTime.TotalMilliseconds / duration.TotalMilliseconds * 100;  
            }
            else
            {
                currentButton.ProgressBar.Value = 0;
            }
            
            return true;
        }

        /// <summary>
        /// A null result, an Invalid type and an Empty type all reset the title area and return
        /// true, so title statuses never trigger the invalid-command error.
        /// </summary>
        private bool parsePlayerTitleCmd(string cmd)
        {
            PlayerTitleCmdState res = OnAirCmdParser.parsePlayerTitleCmd(cmd);
            if (res == null || res.m_titleType == PlayerTitleCmdState.TitleType.Invalid)
            {
                resetTitleState();
                return true;
            }
            if (res.m_titleType == PlayerTitleCmdState.TitleType.Empty)
            {
                resetTitleState();
                return true;
            }
            else
            {
                // Exactly one type icon is shown at a time: Picture, Movie, Off or Script. Any
                // other non-empty type hides all four.
                m_pictureImg.Visibility = ((res.m_titleType == PlayerTitleCmdState.TitleType.Picture) ? Visibility.Visible : Visibility.Hidden);
                m_movieImg.Visibility = ((res.m_titleType == PlayerTitleCmdState.TitleType.Movie) ? Visibility.Visible : Visibility.Hidden);
                m_notitleImg.Visibility = ((res.m_titleType == PlayerTitleCmdState.TitleType.Off) ? Visibility.Visible : Visibility.Hidden);
                m_tscriptImg.Visibility = ((res.m_titleType == PlayerTitleCmdState.TitleType.Script) ? Visibility.Visible : Visibility.Hidden);
                m_fileNameText.TB.Text = Path.GetFileName(res.m_fileName);
                m_btnTitleWait.ButtonState = res.m_bCurrWaitState;
                TimeSpan duration = OnAirStringTimeUtil.convert(res.m_durationTimeStr);
                TimeSpan currentTime = OnAirStringTimeUtil.convert(res.m_playedTimeStr);
                // Compare returns -1 or 0 when duration is less than or equal to played time,
                // meaning the title has run out. The wait button is hidden, no-title goes off, the
                // bar goes to 0 and the time shows the overrun, e.g. 65 s played of 60 s shows 5
                // s.
                if (TimeSpan.Compare(duration, currentTime) == -1 || TimeSpan.Compare(duration, currentTime) == 0)
                {
                    TimeSpan overrunTime = currentTime - duration;
                    m_btnTitleWait.Visibility = Visibility.Hidden;
                    m_btnNoTitle.ButtonState = false;
                    m_titleProgressBar.Value = 0;    
                    m_timeText.Text = OnAirStringTimeUtil.cutMilliSeconds(overrunTime.ToString());
                }
                else
                {
                    if (duration.TotalMilliseconds != 0)
                    {
                        // Inside the duration the bar counts down: 15 s played of 60 s gives 100 -
                        // 25 = 75, and the time text shows the 45 s remaining.
                        m_titleProgressBar.Value = 100.0 - (currentTime.TotalMilliseconds / duration.TotalMilliseconds * 100);    
                    }
                    else
                    {
                        m_titleProgressBar.Value = 0.0; 
                    }
                    TimeSpan remainingTime = duration - currentTime;
                    m_btnTitleWait.Visibility = Visibility.Visible;
                    m_btnNoTitle.ButtonState = true;
                    m_timeText.Text = OnAirStringTimeUtil.cutMilliSeconds(remainingTime.ToString());
                }            
                return true;
            }
        }

        /// <summary>
        /// Disables all eight slots, turns the title and logo buttons off and clears the
        /// current-title area.
        /// </summary>
        protected override void resetStateInternal()
        {
            m_btnF9.IsEnabled = m_btnF10.IsEnabled = m_btnF11.IsEnabled = m_btnF12.IsEnabled = false;
            m_btnCF9.IsEnabled = m_btnCF10.IsEnabled = m_btnCF11.IsEnabled = m_btnCF12.IsEnabled = false;
            m_btnF7.ButtonState = m_btnF8.ButtonState = false;
            resetTitleState();
        }

        protected override void onFromOnAirCmdInternal(string cmd)
        {
            bool bSuccessParse = true;
            // Order matters: "Player.TitleButton n" also contains "Player.Title", so the button
            // test must come first. "Player.Titling" does not contain "Player.Title" and reaches
            // its own branch. A command matching none of these is ignored without error.
            if (cmd.Contains("Player.TitleButton"))
            {
                bSuccessParse = parsePlayerTitleButtonCmd(cmd);   
            }
            else if (cmd.Contains("Player.Title"))
            {
                bSuccessParse = parsePlayerTitleCmd(cmd);
            }
            else if (cmd.Contains("Player.Titling"))
            {
                int res = OnAirCmdParser.parseTwoPartCmd(cmd);
                // A value of 1 turns the button on; any other parsed value, including a failure
                // value, turns it off without reporting an error.
                m_btnF7.ButtonState = res == 1 ? true : false;
            }
            else if (cmd.Contains("Player.Logotip"))
            {
                int res = OnAirCmdParser.parseTwoPartCmd(cmd);
                m_btnF8.ButtonState = res == 1 ? true : false;
            }
            else if (cmd.Contains("Player.ForeFade"))
            {
                int res = OnAirCmdParser.parseTwoPartCmd(cmd);

                // int.MaxValue from parseTwoPartCmd is treated as a parse failure. The slider is
                // then set from 0 and the error string is raised below.
                if (res == int.MaxValue)
                {
                    bSuccessParse = false;
                    res = 0;
                }
                double timeCodeConvert = 1.0;
                if (GeneralOptions != null)
                {
                    if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames)
                    {
                        timeCodeConvert = 30.0;
                    }
                    else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames)
                    {
                        timeCodeConvert = 25.0;
                    }
                }
                // Inverse of OnFadeSliderValueChanged, turning milliseconds into the slider unit;
                // for example, 520 ms under PAL gives 25 * 520 / 1000 = 13 frames.
                m_fadeSlider.Value = timeCodeConvert * res/1000.0;
            }
            if (!bSuccessParse && OnAirCtrl != null)
            {
                OnAirCtrl.setErrorString(String.Format(StringResources.Err_OnAir_InvalidCmd, cmd));
            }
        }

        protected override void setOnAirControlInternal(RemoteOnAir.Interfaces.IOnAirControl onAirCtrl)
        {
        }

        /// <summary>
        /// Any error from the on-air side puts the whole block back to its reset look through
        /// resetState.
        /// </summary>
        protected override void onFromOnAirErrorInternal(string error, SLMessageQueue2Lib.SLMSErrorCode errorCode, int resultCode)
        {
            resetState();
        }

        /// <summary>
        /// Rebuilds the slider for the current display unit: six ticks from 0 to the maximum in
        /// steps of one fifth of it. That gives 0 to 0.5 by 0.1 for milliseconds (shown as
        /// seconds), 0 to 13 by 2.6 for PAL and 0 to 15 by 3 for NTSC. Ticks are cleared first so
        /// repeated updates do not pile up.
        /// </summary>
        protected override void updateItemInternal()
        {
            //update slider
            if (GeneralOptions != null)
            {
                m_fadeSlider.Ticks.Clear();
                double startValue = 0;
                double addValue = 0.1;
                if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.MilliSecond)
                {
                    m_fadeSlider.Maximum = 0.5;
                    m_fadeSlider.Minimum = 0.0;
                    startValue = 0.0;
                    addValue = 0.1;
                    for (int i = 0; i < 6; ++i)
                    {
                        m_fadeSlider.Ticks.Add(startValue);
                        startValue += addValue;
                    }

                }
                else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames)
                {
                    m_fadeSlider.Maximum = 13.0;
                    m_fadeSlider.Minimum = 0.0;
                    startValue = 0.0;
                    addValue = 2.6;
                    for (int i = 0; i < 6; ++i)
                    {
                        m_fadeSlider.Ticks.Add(startValue);
                        startValue += addValue;
                    }
                }
                else if (GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames)
                {
                    m_fadeSlider.Maximum = 15.0;
                    m_fadeSlider.Minimum = 0.0;
                    startValue = 0.0;
                    addValue = 3.0;
                    for (int i = 0; i < 6; ++i)
                    {
                        m_fadeSlider.Ticks.Add(startValue);
                        startValue += addValue;
                    }
                }
            }
        }

        /// <summary>
        /// Lists ten actions named with the provider prefix: the eight slots in button-number
        /// order, then the title and logo toggles. Their suffixes match the names accepted by
        /// executeAction.
        /// </summary>
        public List<ActionDesc> getActionsList()
        {
            List<ActionDesc> actions = new List<ActionDesc>();

            ActionDesc desc1 = new ActionDesc();
            desc1.Comment = "Title button1";
            desc1.Name = m_providerName + ".F9";
            actions.Add(desc1);

            ActionDesc desc2 = new ActionDesc();
            desc2.Comment = "Title button2";
            desc2.Name = m_providerName + ".F10";
            actions.Add(desc2);

            ActionDesc desc3 = new ActionDesc();
            desc3.Comment = "Title button3";
            desc3.Name = m_providerName + ".F11";
            actions.Add(desc3);

            ActionDesc desc4 = new ActionDesc();
            desc4.Comment = "Title button4";
            desc4.Name = m_providerName + ".F12";
            actions.Add(desc4);

            ActionDesc desc5 = new ActionDesc();
            desc5.Comment = "Title button5";
            desc5.Name = m_providerName + ".^F9";
            actions.Add(desc5);

            ActionDesc desc6 = new ActionDesc();
            desc6.Comment = "Title button6";
            desc6.Name = m_providerName + ".^F10";
            actions.Add(desc6);

            ActionDesc desc7 = new ActionDesc();
            desc7.Comment = "Title button7";
            desc7.Name = m_providerName + ".^F11";
            actions.Add(desc7);

            ActionDesc desc8 = new ActionDesc();
            desc8.Comment = "Title button8";
            desc8.Name = m_providerName + ".^F12";
            actions.Add(desc8);

            ActionDesc desc9 = new ActionDesc();
            desc9.Comment = "Title On/Off";
            desc9.Name = m_providerName + ".F7";
            actions.Add(desc9);

            ActionDesc desc10 = new ActionDesc();
            desc10.Comment = "Logo On/Off";
            desc10.Name = m_providerName + ".F8";
            actions.Add(desc10);
            return actions;
        }

        /// <summary>
        /// Maps F9..F12 to slots 1..4 and ^F9..^F12 to slots 5..8, going through onMainBtnClick
        /// with its range and enabled checks; F7 and F8 reuse the click handlers, which do not read
        /// their arguments. It returns true for every name, including unknown ones, which do
        /// nothing.
        /// </summary>
        public bool executeAction(string actionName)
        {
            if (actionName == "F9")
            {
                onMainBtnClick(1);
            }
            else if (actionName == "F10")
            {
                onMainBtnClick(2);
            }
            else if (actionName == "F11")
            {
                onMainBtnClick(3 );
            }
            else if (actionName == "F12")
            {
                onMainBtnClick(4);
            }
            else if (actionName == "^F9")
            {
                onMainBtnClick(5);
            }
            else if (actionName == "^F10")
            {
                onMainBtnClick(6);
            }
            else if (actionName == "^F11")
            {
                onMainBtnClick(7);
            }
            else if (actionName == "^F12")
            {
                onMainBtnClick(8);
            }
            else if (actionName == "F7")
            {
                OnBtnF7Click(null, null);
            }
            else if (actionName == "F8")
            {
                OnBtnF8Click(null, null);
            }
            return true;
        }

        public string ProviderName
        {
            get
            {
                return m_providerName;
            }
            // APNameChanged gets the old name and then the new one, and is raised before the field
            // is replaced, so a handler reading ProviderName still sees the old value.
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
