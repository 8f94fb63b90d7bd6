/*
 * Shows eight title buttons that mirror and drive a remote player over text commands, laid out
 * either as a fixed 4-by-2 grid or as one row of user-selected buttons. Incoming
 * "Player.TitleButton" commands are parsed into per-button state (enabled, texts, run state,
 * progress), and clicks or named actions are turned into outgoing command strings sent through
 * OnAirCtrl. Button numbers 1 to 8 map to Buttons indexes 0 to 7, in the order F9, F10, F11, F12,
 * CF9, CF10, CF11, CF12. Layout is rebuilt whenever ConfigModel is assigned, so configuration
 * changes, duplication and loading all go through PrepareLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using RemoteOnAir.OnAirCommands;
using RemoteOnAir.ViewModels;
using RemoteOnAir.Views;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// TitleSmallBlock.xaml の相互作用ロジック
    /// </summary>
    public partial class TitleSmallBlock : OnAirItemBase, Interfaces.IActionProvider, Interfaces.IConfigurable, Interfaces.IDuplicated
    {
        #region Consts

        /// <summary>
        /// Minimum control width for the fixed 4-by-2 layout; PrepareLayout applies it and then
        /// grows Width to at least this value.
        /// </summary>
        private static readonly double s_classicViewMinWidth = 400.0; //added v.1.1.0.1
        /// <summary>
        /// Minimum control width for the single-row layout.
        /// </summary>
        private static readonly double s_nonClassicViewMinWidth = 100.0; //added v.1.1.0.1

        #endregion //Consts

        #region Props

        private TitleSmallBlockConfigModel _configModel;

        /// <summary>
        /// Index order matches button numbers minus one; it is filled once by initButtonsList.
        /// </summary>
        private List<TitleButton> Buttons { get { return _buttons; } }

        /// <summary>
        /// Assigning a new model rebuilds the grid at once; changing a property of the current
        /// model does not, so in-place updates need an explicit PrepareLayout call.
        /// </summary>
        private TitleSmallBlockConfigModel ConfigModel
        {
            get { return _configModel; }
            set
            {
                _configModel = value;
                PrepareLayout();
            }
        }

        private List<TitleButton> _buttons = new List<TitleButton>();

        #endregion //Props

        private string m_providerName = "TitleSmallBlock";

        /// <summary>
        /// InitializeComponent must run first, because the button fields and mainGrid used by the
        /// later steps, and by the ConfigModel setter's PrepareLayout, come from the XAML.
        /// </summary>
        public TitleSmallBlock()
            : base()
        {
            InitializeComponent();

            fillRequestList();
            initButtonsList();

            ConfigModel = new TitleSmallBlockConfigModel();
        }

        /// <summary>
        /// Toggles a button on the player: it sends the opposite of the button's current property
        /// state. Example: button 3 with BtnPropertyState false sends "Player.SetTitleButton 3 1".
        /// </summary>
        private void onMainBtnClick(int buttonNum)
        {
            // RequestsToOnAir holds eight entries after fillRequestList, matching the eight
            // Buttons, so this range check also keeps the index valid.
            if (buttonNum < 1 || buttonNum > RequestsToOnAir.Count)
            {
                return;
            }

            // Disabled buttons and a missing control connection send nothing.
            if (OnAirCtrl != null && Buttons[buttonNum - 1].IsEnabled)
            {
                OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.SetTitleButton {0} {1}", buttonNum, Buttons[buttonNum - 1].BtnPropertyState ? 0 : 1));
            }

        }

        /// <summary>
        /// Sends a reload, abort or clear command for one button; any other action type sends
        /// nothing.
        /// </summary>
        private void onPropertyBtnClick(int buttonNum, TitleButton.TitleActionType actionType)
        {
            if (buttonNum < 1 || buttonNum > RequestsToOnAir.Count)
            {
                return;
            }

            if (OnAirCtrl != null && Buttons[buttonNum - 1].IsEnabled)
            {
                switch (actionType)
                {
                    case TitleButton.TitleActionType.Reload:
                        {
                            OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.ReloadTitleButton {0}", buttonNum));
                        }
                        break;
                    case TitleButton.TitleActionType.Abort:
                        {
                            OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.AbortTitleButton {0}", buttonNum));
                        }
                        break;
                    case TitleButton.TitleActionType.Clear:
                        {
                            OnAirCtrl.onOnAirItemStatusChanged(string.Format("Player.ClearTitleButton {0}", buttonNum));
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// The tooltip is looked up by the runtime type name.
        /// </summary>
        private void StorableUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ToolTip = OnAirToolTipStorage.getToolTip(GetType().Name);
        }

        /// <summary>
        /// Clearing the row and column definitions first keeps repeated calls from adding to the
        /// previous grid shape.
        /// </summary>
        private void PrepareLayout()
        {
            //Clear layout
            mainGrid.RowDefinitions.Clear();
            mainGrid.ColumnDefinitions.Clear();

            //Prepare layout
            if (ConfigModel.UseClassicView)
            {
                InitializeGrid4ClassicView();
                ArrangeButtons4ClassicView();
                ShowButtons4ClassicView();

                MinWidth = s_classicViewMinWidth;
            }
            else
            {
                InitializeGrid4NonClassicView();
                ArrangeButtons4NonClassicView();
                ShowButtons4NonClassicView();

                MinWidth = s_nonClassicViewMinWidth;
            }

            // Runs after MinWidth is set, so the width clamp uses the new layout's minimum.
            SetWidthPreoperties();
        }

        /// <summary>
        /// Raises Width to MinWidth when it is smaller. An unset Width is NaN, and NaN &lt;
        /// MinWidth is false, so an unset Width stays unset. Example: Width 250 in the fixed 4-by-2
        /// layout becomes 400.
        /// </summary>
        private void SetWidthPreoperties()
        {
            Width = Width < MinWidth ? MinWidth : Width;

            // When the control sits inside a designer item, the item's width is kept in step with
            // the clamped width.
            var parent = VisualTreeHelper.GetParent(this) as FrameworkElement; //in Designer mode
            if (parent != null && parent.DataContext is Designer.DesignerItem)
                (parent.DataContext as Designer.DesignerItem).Width = Width;
        }


        /// <summary>
        /// Two equal rows for the F9 to F12 and CF9 to CF12 buttons, and four equal columns.
        /// </summary>
        private void InitializeGrid4ClassicView()
        {
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
        }

        /// <summary>
        /// One row with one equal column per configured button count; a count of zero gives no
        /// columns.
        /// </summary>
        private void InitializeGrid4NonClassicView()
        {
            mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            for (int count = 0; count < ConfigModel.ButtonsCount; count++)
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
        }

        /// <summary>
        /// Each column holds a pair: F9 above CF9, F10 above CF10, and so on.
        /// </summary>
        private void ArrangeButtons4ClassicView()
        {
            SetButtonGridPos(m_btnF9,  0, 0);
            SetButtonGridPos(m_btnF10, 1, 0);
            SetButtonGridPos(m_btnF11, 2, 0);
            SetButtonGridPos(m_btnF12, 3, 0);

            SetButtonGridPos(m_btnCF9,  0, 1);
            SetButtonGridPos(m_btnCF10, 1, 1);
            SetButtonGridPos(m_btnCF11, 2, 1);
            SetButtonGridPos(m_btnCF12, 3, 1);
        }

        /// <summary>
        /// Selected buttons keep their fixed order (F9 to F12, then CF9 to CF12) and fill columns
        /// from the left. Example: with ShowF10 and ShowFF9 set and ButtonsCount 2, F10 goes to
        /// column 0 and CF9 to column 1.
        /// </summary>
        private void ArrangeButtons4NonClassicView()
        {
            List<TitleButton> titleButtonsList = new List<TitleButton>();

            ///Show only selected buttons
            if (ConfigModel.ShowF9)
                titleButtonsList.Add(m_btnF9);
            if (ConfigModel.ShowF10)
                titleButtonsList.Add(m_btnF10);
            if (ConfigModel.ShowF11)
                titleButtonsList.Add(m_btnF11);
            if (ConfigModel.ShowF12)
                titleButtonsList.Add(m_btnF12);

            if (ConfigModel.ShowFF9)
                titleButtonsList.Add(m_btnCF9);
            if (ConfigModel.ShowFF10)
                titleButtonsList.Add(m_btnCF10);
            if (ConfigModel.ShowFF11)
                titleButtonsList.Add(m_btnCF11);
            if (ConfigModel.ShowFF12)
                titleButtonsList.Add(m_btnCF12);

            ///Arrange buttons
            int buttonIdx = 0;
            foreach (var titleButton in titleButtonsList)
            {
                // Stops placing once every configured column has a button.
                if (buttonIdx >= ConfigModel.ButtonsCount)
                    break;

                SetButtonGridPos(titleButton, buttonIdx++, 0);

            }
        }

        private void SetButtonGridPos(TitleButton btn, int column, int row)
        {
            Grid.SetColumn(btn, column);
            Grid.SetRow(btn, row);
        }

        /// <summary>
        /// The fixed layout always shows all eight buttons, whatever the Show flags say.
        /// </summary>
        private void ShowButtons4ClassicView()
        {
            m_btnF9.Visibility = Visibility.Visible;
            m_btnF10.Visibility = Visibility.Visible;
            m_btnF11.Visibility = Visibility.Visible;
            m_btnF12.Visibility = Visibility.Visible;

            m_btnCF9.Visibility = Visibility.Visible;
            m_btnCF10.Visibility = Visibility.Visible;
            m_btnCF11.Visibility = Visibility.Visible;
            m_btnCF12.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unselected buttons are collapsed, so they take no space in the row.
        /// </summary>
        private void ShowButtons4NonClassicView()
        {
            m_btnF9.Visibility = ConfigModel.ShowF9 ? Visibility.Visible : Visibility.Collapsed;
            m_btnF10.Visibility = ConfigModel.ShowF10 ? Visibility.Visible : Visibility.Collapsed;
            m_btnF11.Visibility = ConfigModel.ShowF11 ? Visibility.Visible : Visibility.Collapsed;
            m_btnF12.Visibility = ConfigModel.ShowF12 ? Visibility.Visible : Visibility.Collapsed;

            m_btnCF9.Visibility = ConfigModel.ShowFF9 ? Visibility.Visible : Visibility.Collapsed;
            m_btnCF10.Visibility = ConfigModel.ShowFF10 ? Visibility.Visible : Visibility.Collapsed;
            m_btnCF11.Visibility = ConfigModel.ShowFF11 ? Visibility.Visible : Visibility.Collapsed;
            m_btnCF12.Visibility = ConfigModel.ShowFF12 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// These eight entries define the valid button number range (1 to 8) used by the click
        /// handlers and the parser.
        /// </summary>
        private void fillRequestList()
        {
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
        /// Both button events are routed to handlers that take the button number, so one pair of
        /// handlers serves all eight buttons.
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

            foreach (var btn in Buttons)
            {
                btn.OnMainBtnClick += onMainBtnClick;
                btn.OnPropertyBtnClick += onPropertyBtnClick;
            }
        }
        /////////////////////////////////////
        //OnAirItemBase methods

        private bool parsePlayerTitleButtonCmd(string cmd)
        {
            // A null result means the command could not be parsed; returning false makes the
            // caller report an invalid-command error.
            PlayerTitleButtonCmdState state;
            state = OnAirCmdParser.parsePlayerTitleButtonCmd(cmd);
            if (state == null)
                return false;

            if (state.m_buttonNum > RequestsToOnAir.Count || state.m_buttonNum < 1)
                return false;

            TitleButton btn = Buttons[state.m_buttonNum - 1];

            // Assigns the reported enabled state and tests it in one step; a disabled button keeps
            // its previous texts and progress and counts as handled.
            if ((btn.IsEnabled = state.m_bButtonState) == false)
                return true;

            // Only the file name part of the task path is shown.
            btn.FileNameText = System.IO.Path.GetFileName(state.m_taskName);
            btn.TitleNameText = state.m_objectName;
            btn.BtnPropertyState = state.m_bOnState;
            btn.RunState = (state.m_runState == PlayerTitleButtonCmdState.TitleButtonRunState.Run);
            btn.LoopCount = state.m_loopCount;
            // Duration and the second reported time feed the time text, the main state and the
            // progress bar below.
            TimeSpan dur = OnAirStringTimeUtil.convert(state.m_durationTimeStr);
            TimeSpan res = OnAirStringTimeUtil.convert(state.m_resTimeStr);
            if (state.m_bButtonState)
            {
                btn.TimeText = OnAirStringTimeUtil.cutMilliSeconds(res.ToString());
            }

            // While stopping, each command flips the main state, so repeated commands make the
            // button alternate between its two looks.
            if (state.m_runState == PlayerTitleButtonCmdState.TitleButtonRunState.Stopping)
            {// "首肯まち"と"表示中"を交互に切り替える処理
                btn.BtnMainState = !btn.BtnMainState;
            }
            else if (res.TotalMilliseconds == dur.TotalMilliseconds && state.m_runState == PlayerTitleButtonCmdState.TitleButtonRunState.Stop)
            {// "首肯まち"にする処理
                btn.BtnMainState = false;
            }
            else
            {// "表示中"の場合は、View側で画像、ボタン文字列を表示中用にしRunStateを判定する
                // In every other case the main state is on only while running.
                btn.BtnMainState = (state.m_runState == PlayerTitleButtonCmdState.TitleButtonRunState.Run);
            }

            // Progress is the reported time as a percentage of the duration. Example: 15 s of a 60
            // s duration gives 25. A zero duration shows 0 instead of dividing by zero.
            if (dur.TotalMilliseconds != 0)
            {
                btn.ProgressBar.Value = res.TotalMilliseconds / dur.TotalMilliseconds * 100.0;
            }
            else
                btn.ProgressBar.Value = 0;


            return true;
        }

        /// <summary>
        /// Disabling all eight buttons is the reset state; later commands re-enable them one by
        /// one.
        /// </summary>
        protected override void resetStateInternal()
        {
            m_btnF9.IsEnabled = m_btnF10.IsEnabled = m_btnF11.IsEnabled = m_btnF12.IsEnabled =
                m_btnCF9.IsEnabled = m_btnCF10.IsEnabled = m_btnCF11.IsEnabled = m_btnCF12.IsEnabled = false;
        }

        protected override void onFromOnAirCmdInternal(string cmd)
        {
            bool bResult = true;
            // Commands without "Player.TitleButton" leave bResult true and are ignored without an
            // error.
            if (cmd.Contains("Player.TitleButton"))
            {
                bResult = parsePlayerTitleButtonCmd(cmd);
            }

            if (bResult == false && OnAirCtrl != null)
            {
                OnAirCtrl.setErrorString(string.Format(StringResources.Err_OnAir_InvalidCmd, cmd));
            }

            return;
        }

        protected override void setOnAirControlInternal(Interfaces.IOnAirControl onAirCtrl)
        {

        }

        /// <summary>
        /// Any error from the player resets the block through the base resetState.
        /// </summary>
        protected override void onFromOnAirErrorInternal(string error, SLMessageQueue2Lib.SLMSErrorCode errorCode, int resultCode)
        {
            resetState();
        }

        protected override void updateItemInternal()
        {

        }


        /////////////////////////////////////
        //IDuplicated impl

        public bool duplicate(Interfaces.IDuplicated duplicated)
        {
            // Copying from a different kind of item, from null, or from itself is refused with
            // false.
            TitleSmallBlock tsb = duplicated as TitleSmallBlock;

            if (tsb == null || this == tsb)
                return false;

            // The clone keeps the two blocks from sharing one model, and assigning it rebuilds
            // this block's layout.
            ConfigModel = (TitleSmallBlockConfigModel)tsb.ConfigModel.Clone();

            return true;
        }

        /////////////////////////////////////
        //IStorable impl

        public override bool load(System.Xml.XmlElement currElement)
        {
            if (currElement == null)
                return false;


            // ConfigModel.Load changes the existing model in place, which does not run the setter,
            // so PrepareLayout is called explicitly.
            base.load(currElement);
            ConfigModel.Load(currElement);
            PrepareLayout();

            return true;
        }

        public override void save(System.Xml.XmlElement currElement, System.Xml.XmlDocument doc)
        {
            // A null element or document saves nothing.
            if (currElement == null || doc == null)
                return;

            ConfigModel.Save(currElement);

            base.save(currElement, doc);
        }

        /////////////////////////////////////
        //IActionProvider impl


        public List<Interfaces.ActionDesc> getActionsList()
        {
            // Each action name is the current provider name, a dot and a key, and the description
            // gives button numbers 1 to 8 in Buttons order.
            List<Interfaces.ActionDesc> actList = new List<Interfaces.ActionDesc>();
            Interfaces.ActionDesc actDesc = new Interfaces.ActionDesc();
            actDesc.Comment = "Title button1";
            actDesc.Name = m_providerName + ".F9";
            actList.Add(actDesc);

            actDesc = new Interfaces.ActionDesc();
            actDesc.Comment = "Title button2";
            actDesc.Name = m_providerName + ".F10";
            actList.Add(actDesc);

            actDesc = new Interfaces.ActionDesc();
            actDesc.Comment = "Title button3";
            actDesc.Name = m_providerName + ".F11";
            actList.Add(actDesc);

            actDesc = new Interfaces.ActionDesc();
            actDesc.Comment = "Title button4";
            actDesc.Name = m_providerName + ".F12";
            actList.Add(actDesc);

            actDesc = new Interfaces.ActionDesc();
            actDesc.Comment = "Title button5";
            actDesc.Name = m_providerName + ".^F9";
            actList.Add(actDesc);

            actDesc = new Interfaces.ActionDesc();
            actDesc.Comment = "Title button6";
            actDesc.Name = m_providerName + ".^F10";
            actList.Add(actDesc);

            actDesc = new Interfaces.ActionDesc();
            actDesc.Comment = "Title button7";
            actDesc.Name = m_providerName + ".^F11";
            actList.Add(actDesc);

            actDesc = new Interfaces.ActionDesc();
            actDesc.Comment = "Title button8";
            actDesc.Name = m_providerName + ".^F12";
            actList.Add(actDesc);

            return actList;
        }

        /// <summary>
        /// Matches the bare key without the provider-name prefix and maps it to button numbers 1 to
        /// 8; an unknown name does nothing and still returns true.
        /// </summary>
        public bool executeAction(string actionName)
        {

            if (actionName == "F9")
                onMainBtnClick(1);

            else if (actionName == "F10")
                onMainBtnClick(2);

            else if (actionName == "F11")
                onMainBtnClick(3);

            else if (actionName == "F12")
                onMainBtnClick(4);

            else if (actionName == "^F9")
                onMainBtnClick(5);

            else if (actionName == "^F10")
                onMainBtnClick(6);

            else if (actionName == "^F11")
                onMainBtnClick(7);

            else if (actionName == "^F12")
                onMainBtnClick(8);

            return true;
        }


        public string ProviderName
        {
            get { return m_providerName; }
            set
            {
                // Subscribers receive the old and new names before the new name is stored.
                if (APNameChanged != null)
                {
                    APNameChanged(m_providerName, value);
                }
                m_providerName = value;
            }
        }

        ////////////////////////////////////////////////
        //Interfaces.IActionProvider events
        public event Interfaces.OnAPNameChangedHandler APNameChanged;
        public event Interfaces.OnAPRemovedHandler APRemoved;


        /////////////////////////////////////
        //IConfigurable impl
        public void ShowConfigurationDialog()
        {
            //Duplicate config model for editing
            var configView = new TitleSmallBlockConfigView((TitleSmallBlockConfigModel)ConfigModel.Clone());//Open in modal mode
            // Setting the owner ties the modal dialog to the main window.
            configView.Owner = Application.Current.MainWindow; //Required for onscreen presenting               

            // The dialog edits a clone, so cancelling leaves the current model untouched; a null
            // dialog result counts as cancel, and only an accepted dialog replaces the model and
            // rebuilds the layout.
            if (configView.ShowDialog() ?? false) //Opened in modal mode, panel will be blocked
                ConfigModel = configView.ViewModel;
        }
    }
}
