using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Designer;
    using RemoteOnAir.Interfaces;

    /// <summary>
    /// One OnAir row of OnAirControlMgr: its communicator and a designer canvas of blocks. It is
    /// the blocks' IOnAirControl: their commands and queries go out through the communicator, and
    /// every reply, error and the "Stop" pseudo-command comes back to each of them.
    /// </summary>
    public partial class OnAirControl : UserControl, IActionProvider, IStorable, IOnAirControl
    {
        private static readonly string s_proportionSizeName = "ProportionSize";
        private static readonly string s_designerItemElementName = "DesignerItem";

        public static readonly DependencyProperty EditModeProperty =
            DependencyProperty.Register("EditMode", typeof(bool), typeof(OnAirControl), new PropertyMetadata(true, OnEditModeChanged));

        private readonly OnAirControlMgr _onAirCtrlMgr;

        /// <summary>
        /// The blocks on the canvas. The communicator's threads read it, so it is only touched
        /// under its lock and copied before use.
        /// </summary>
        private readonly List<IOnAirItem> _onAirItems = new List<IOnAirItem>();

        private string _providerName;

        public OnAirControl(OnAirControlMgr onAirCtrlMgr)
        {
            _onAirCtrlMgr = onAirCtrlMgr;
            ProportionSize = 1.0;
            InitializeComponent();

            // The canvas adds a block dropped from the toolbox in its own OnDrop, which marks the
            // event handled; this handler runs after it and joins the new block.
            m_designerCanvas.AddHandler(DragDrop.DropEvent, new DragEventHandler(OnDesignerCanvasDrop), true);
            // Blocks snap to the canvas's edges and its guide lines span it: the snapping
            // viewport follows the canvas's size.
            m_designerCanvas.SizeChanged += (sender, e) => m_designerCanvas.AttachMgr.setViewPort(0, (int)e.NewSize.Width, 0, (int)e.NewSize.Height);
            updateConnectionState();
        }

        public OnAirCommunicator OnAirCommunicator { get; private set; }

        /// <summary>
        /// In edit mode the blocks are moved, sized and configured (DesignerItem.xaml covers them
        /// with their drag thumbs); otherwise they take the mouse themselves.
        /// </summary>
        public bool EditMode
        {
            get { return (bool)GetValue(EditModeProperty); }
            set { SetValue(EditModeProperty, value); }
        }

        public double ProportionSize { get; set; }

        private static void OnEditModeChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnAirControl ctrl = target as OnAirControl;
            if (ctrl != null && !(bool)e.NewValue)
            {
                ctrl.m_designerCanvas.unselectAllItems();
            }
        }

        /// <summary>
        /// Creates the communicator with its queue; false, after a message, when that fails.
        /// </summary>
        public bool initialize(OnAirInfo onAirInfo)
        {
            setCommunicator(new OnAirCommunicator());
            try
            {
                if (!OnAirCommunicator.initialize(onAirInfo))
                {
                    return false;
                }
            }
            catch (OnAirException e)
            {
                MessageBox.Show(e.Message, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            _providerName = OnAirCommunicator.OnAirInfo.Alias;
            updateHeader();
            return true;
        }

        public void deinitialize()
        {
            if (OnAirCommunicator != null)
            {
                disconnect();
                OnAirCommunicator.deinitialize();
                setCommunicator(null);
            }
        }

        /// <summary>
        /// Registers the blocks' requests and runs the communicator. A refused run (the server's
        /// registration check) sets the communicator's error text, which the row shows
        /// (OnCommunicatorPropertyChanged).
        /// </summary>
        public void connect()
        {
            if (OnAirCommunicator == null || OnAirCommunicator.RunState)
            {
                return;
            }

            registerRequests();
            forEachItem(item => item.resetState());
            OnAirCommunicator.run();
        }

        public void disconnect()
        {
            if (OnAirCommunicator != null && OnAirCommunicator.stop())
            {
                forEachItem(item => item.resetState());
            }
        }

        /// <summary>
        /// Edits a copy of the settings, so Cancel changes nothing; on OK the communicator is
        /// initialized again (stopped first, and run again if it was running).
        /// </summary>
        public void configOnAir()
        {
            if (OnAirCommunicator == null)
            {
                return;
            }

            var mainWnd = Application.Current.MainWindow as RemoteOnAirWindow;
            var onAirInfo = new OnAirInfo();
            onAirInfo.copy(OnAirCommunicator.OnAirInfo);

            var configDlg = new OnAirConfigDlg(mainWnd != null ? mainWnd.MainViewModel.ConfigurationRegistryPath : null);
            configDlg.OnAirInfo = onAirInfo;
            configDlg.OnAirCtrlMgr = _onAirCtrlMgr;
            configDlg.Title = StringResources.Title_OnAirDlg_Config;
            configDlg.Owner = mainWnd;
            var result = configDlg.ShowDialog();
            if (!result.HasValue || !result.Value)
            {
                return;
            }

            bool running = OnAirCommunicator.RunState;
            disconnect();
            try
            {
                OnAirCommunicator.initialize(onAirInfo);
            }
            catch (OnAirException e)
            {
                MessageBox.Show(e.Message, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            ProviderName = OnAirCommunicator.OnAirInfo.Alias;
            updateHeader();

            if (running)
            {
                connect();
            }
        }

        public void setSelection(bool selected)
        {
            m_border.BorderBrush = selected ? SystemColors.HighlightBrush : Brushes.Transparent;
        }

        public void updateItems()
        {
            forEachItem(item => item.updateItem());
        }

        /// <summary>
        /// Copies the selected blocks, only in edit mode; false when nothing was copied.
        /// </summary>
        public bool copy(XmlElement currElement, XmlDocument doc)
        {
            if (!EditMode)
            {
                return false;
            }

            return saveItems(m_designerCanvas.SelectedItems.OfType<DesignerItem>(), currElement, doc);
        }

        private static bool saveItems(IEnumerable<DesignerItem> items, XmlElement currElement, XmlDocument doc)
        {
            bool saved = false;
            foreach (DesignerItem item in items)
            {
                XmlElement childElement = doc.CreateElement(s_designerItemElementName);
                item.save(childElement, doc);
                currElement.AppendChild(childElement);
                saved = true;
            }
            return saved;
        }

        /// <summary>
        /// Pastes the copied blocks as the new selection; a block type already on the canvas is
        /// skipped, as a drop of it is.
        /// </summary>
        public void paste(XmlElement currElement)
        {
            if (!EditMode || currElement == null)
            {
                return;
            }

            m_designerCanvas.unselectAllItems();
            foreach (XmlElement childElement in currElement.SelectNodes(s_designerItemElementName))
            {
                DesignerItem item = loadItem(childElement);
                if (item != null)
                {
                    m_designerCanvas.selectItem(item);
                }
            }
            syncItems();
            setModified();
        }

        public void selectAll()
        {
            m_designerCanvas.selectAllItems();
        }

        /// <summary>
        /// Shortcuts bound to the actions of a deleted block are dropped through APRemoved.
        /// </summary>
        public void deleteSelectedItems()
        {
            var removed = m_designerCanvas.SelectedItems.OfType<DesignerItem>().Select(i => i.Content).OfType<IActionProvider>().ToList();
            m_designerCanvas.deleteSelectedItem();
            syncItems();
            removed.ForEach(p => onAPRemoved(string.Format("{0}.{1}", ProviderName, p.ProviderName)));
        }

        public void AlignBottom() { m_designerCanvas.AlignBottom(); }

        public void AlignHorizontalCenter() { m_designerCanvas.AlignHorizontalCenter(); }

        public void AlignVerticalCenter() { m_designerCanvas.AlignVerticalCenter(); }

        public void AlignLeft() { m_designerCanvas.AlignLeft(); }

        public void AlignRight() { m_designerCanvas.AlignRight(); }

        public void AlignTop() { m_designerCanvas.AlignTop(); }

        #region IOnAirControl
        public void onRequestToOnAir(string request)
        {
            if (OnAirCommunicator != null)
            {
                OnAirCommunicator.sendRequestMsg(request);
            }
        }

        public void onOnAirItemStatusChanged(string cmd)
        {
            if (OnAirCommunicator != null)
            {
                OnAirCommunicator.sendMessage(cmd);
            }
        }

        /// <summary>
        /// Shows the error in the row. It is kept as the communicator's error text, so the next
        /// valid answer clears it.
        /// </summary>
        public void setErrorString(string errorStr)
        {
            if (OnAirCommunicator != null)
            {
                OnAirCommunicator.ErrorStateStr = errorStr;
            }
        }
        #endregion

        #region IStorable
        /// <summary>
        /// Reads the row's size, its OnAirInfo (through the communicator, which creates its queue)
        /// and its blocks. False when the communicator could not be set up; the row then shows why.
        /// </summary>
        public bool load(XmlElement currElement)
        {
            if (currElement == null)
            {
                return false;
            }

            double proportionSize;
            if (double.TryParse(currElement.GetAttribute(s_proportionSizeName), NumberStyles.Float, CultureInfo.InvariantCulture, out proportionSize))
            {
                ProportionSize = proportionSize;
            }

            setCommunicator(new OnAirCommunicator());
            bool loaded = OnAirCommunicator.load(currElement);
            _providerName = OnAirCommunicator.OnAirInfo.Alias;
            updateHeader();

            foreach (XmlElement childElement in currElement.SelectNodes(s_designerItemElementName))
            {
                loadItem(childElement);
            }
            syncItems();
            return loaded;
        }

        public void save(XmlElement currElement, XmlDocument doc)
        {
            currElement.SetAttribute(s_proportionSizeName, ProportionSize.ToString(CultureInfo.InvariantCulture));
            if (OnAirCommunicator != null)
            {
                OnAirCommunicator.save(currElement, doc);
            }
            saveItems(m_designerCanvas.Children.OfType<DesignerItem>(), currElement, doc);
        }
        #endregion

        #region IActionProvider
        /// <summary>
        /// The blocks' actions, each prefixed with this row's name (its alias).
        /// </summary>
        public List<ActionDesc> getActionsList()
        {
            var list = new List<ActionDesc>();
            foreach (IActionProvider provider in getItems().OfType<IActionProvider>())
            {
                var itemList = provider.getActionsList();
                if (itemList != null)
                {
                    foreach (var item in itemList)
                    {
                        list.Add(new ActionDesc { Name = string.Format("{0}.{1}", ProviderName, item.Name), Comment = item.Comment });
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Same rule as OnAirControlMgr.executeAction: the first block whose provider name occurs
        /// in the action gets the text after the next dot.
        /// </summary>
        public bool executeAction(string actionName)
        {
            foreach (IActionProvider provider in getItems().OfType<IActionProvider>())
            {
                int nIndex = actionName.IndexOf(provider.ProviderName);
                if (nIndex != -1)
                {
                    int nDotIndex = actionName.IndexOf('.', nIndex);
                    if (nDotIndex != -1)
                    {
                        return provider.executeAction(actionName.Substring(nDotIndex + 1));
                    }
                }
            }
            return false;
        }

        public string ProviderName
        {
            get { return _providerName; }
            set
            {
                string oldName = _providerName;
                _providerName = value;
                if (oldName != value && APNameChanged != null)
                {
                    APNameChanged(oldName, value);
                }
            }
        }

        public event OnAPNameChangedHandler APNameChanged;

        public event OnAPRemovedHandler APRemoved;

        private void onAPRemoved(string name)
        {
            OnAPRemovedHandler handler = APRemoved;
            if (handler != null)
            {
                handler(name);
            }
        }
        #endregion

        /// <summary>
        /// Clicking a row selects it for the menus and keys of the main window.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (_onAirCtrlMgr != null)
            {
                _onAirCtrlMgr.SelectedOnAirCtrl = this;
            }
        }

        private void OnBtnConnectClick(object sender, RoutedEventArgs e)
        {
            if (OnAirCommunicator != null && OnAirCommunicator.RunState)
            {
                disconnect();
            }
            else
            {
                connect();
            }
        }

        private void OnDesignerCanvasDrop(object sender, DragEventArgs e)
        {
            syncItems();
        }

        /// <summary>
        /// Runs on the communicator's reader thread; each block passes the reply to its own thread.
        /// </summary>
        private void OnFromOnAirCmdReceived(object sender, FromOnAirCmdEventArgs e)
        {
            if (e.Command == OnAirCommunicator.StopCmd)
            {
                forEachItem(item => item.resetState());
            }
            else
            {
                forEachItem(item => item.onFromOnAirCmd(e.Command));
            }
        }

        private void OnFromOnAirErrorReceived(object sender, FromOnAirErrorEventArgs e)
        {
            forEachItem(item => item.onFromOnAirError(e.ErrorCode.ToString(), e.ErrorCode, e.ResultCode));
        }

        private void OnCommunicatorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnAirCommunicator communicator = sender as OnAirCommunicator;
            if (e.PropertyName == "ErrorStateStr")
            {
                invokeOnUI(() => m_errorText.Text = communicator.ErrorStateStr);
            }
            else
            {
                invokeOnUI(updateConnectionState);
            }
        }

        private void setCommunicator(OnAirCommunicator communicator)
        {
            if (OnAirCommunicator != null)
            {
                OnAirCommunicator.FromOnAirCmdReceived -= OnFromOnAirCmdReceived;
                OnAirCommunicator.FromOnAirErrorReceived -= OnFromOnAirErrorReceived;
                OnAirCommunicator.PropertyChanged -= OnCommunicatorPropertyChanged;
            }

            OnAirCommunicator = communicator;

            if (OnAirCommunicator != null)
            {
                OnAirCommunicator.FromOnAirCmdReceived += OnFromOnAirCmdReceived;
                OnAirCommunicator.FromOnAirErrorReceived += OnFromOnAirErrorReceived;
                OnAirCommunicator.PropertyChanged += OnCommunicatorPropertyChanged;
            }
        }

        /// <summary>
        /// Creates a designer item from its saved element and puts it on the canvas; null for an
        /// unknown block or a block type the canvas already holds.
        /// </summary>
        private DesignerItem loadItem(XmlElement element)
        {
            var item = new DesignerItem();
            item.load(element);
            if (item.Content == null || m_designerCanvas.containsBlock(item.Content))
            {
                return null;
            }
            m_designerCanvas.Children.Add(item);
            return item;
        }

        /// <summary>
        /// Takes the blocks from the canvas after it changed: new ones get this control, and the
        /// communicator's requests are those of the blocks now there.
        /// </summary>
        private void syncItems()
        {
            var items = m_designerCanvas.Children.OfType<DesignerItem>().Select(i => i.Content).OfType<IOnAirItem>().ToList();
            List<IOnAirItem> added;
            lock (_onAirItems)
            {
                added = items.Except(_onAirItems).ToList();
                _onAirItems.Clear();
                _onAirItems.AddRange(items);
            }
            added.ForEach(item => item.setOnAirControl(this));
            registerRequests();
        }

        private void registerRequests()
        {
            if (OnAirCommunicator == null)
            {
                return;
            }

            OnAirCommunicator.clearRequestedStates();
            foreach (IOnAirItem item in getItems())
            {
                var requests = item.getRequestsToOnAir();
                if (requests != null)
                {
                    requests.ForEach(r => OnAirCommunicator.addRequest(r));
                }
            }
        }

        private List<IOnAirItem> getItems()
        {
            lock (_onAirItems)
            {
                return new List<IOnAirItem>(_onAirItems);
            }
        }

        private void forEachItem(Action<IOnAirItem> action)
        {
            getItems().ForEach(action);
        }

        private void invokeOnUI(Action action)
        {
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(action);
            }
        }

        private void updateHeader()
        {
            OnAirInfo info = OnAirCommunicator.OnAirInfo;
            m_aliasText.Text = info.Alias;
            m_aliasText.ToolTip = string.Format("{0} / {1}", info.HostName, info.OnAirName);
        }

        /// <summary>
        /// The button offers the other state; the status is coloured by the link's state: green
        /// once answers come, orange while waiting, red when the server refused.
        /// </summary>
        private void updateConnectionState()
        {
            bool running = OnAirCommunicator != null && OnAirCommunicator.RunState;
            m_btnConnect.Content = running ? StringResources.Status_Disconnect : StringResources.Status_Connect;
            m_statusText.Text = running ? StringResources.Status_Connected : StringResources.Status_Disconnected;

            var status = OnAirCommunicator != null ? OnAirCommunicator.ConnectionStatus : OnAirCommunicator.enum_ConnectionStatus.Ok;
            if (status == OnAirCommunicator.enum_ConnectionStatus.Error)
            {
                m_statusText.Foreground = Brushes.Red;
            }
            else if (!running)
            {
                m_statusText.Foreground = SystemColors.GrayTextBrush;
            }
            else
            {
                m_statusText.Foreground = status == OnAirCommunicator.enum_ConnectionStatus.Ok ? Brushes.Green : Brushes.DarkOrange;
            }
        }

        private void setModified()
        {
            RemoteOnAirWindow window = Application.Current.MainWindow as RemoteOnAirWindow;
            if (window != null)
            {
                window.Modified = true;
            }
        }
    }
}
