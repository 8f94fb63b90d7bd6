/*
 * Keeps a vertical stack of OnAirControl panels in a Grid, with one star-sized row per control and
 * thin GridSplitters between the rows. Adding, loading and removing controls keep the list,
 * OnAirCount and the grid rows in step, and each of these marks the main window as modified.
 * Keyboard shortcuts send copy, cut, paste, select-all and delete to the selected control. Copy
 * and paste share one XmlDocument as a buffer, which a change of EditMode empties. The manager
 * also passes action lookups down to the child controls and re-raises their name-change and
 * removal events as its own, and it saves and loads each control as a child element, taking the
 * row heights from the grid when saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using RemoteOnAir.ShortCuts;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// Interaction logic for OnAirControlMgr.xaml
    /// </summary>
    public partial class OnAirControlMgr : UserControl, Interfaces.IActionProvider, Interfaces.IStorable
    {
        #region static members

        /// <summary>
        /// Tag name written for each control's element in save and matched by GetElementsByTagName
        /// in load, so both sides must use the same value.
        /// </summary>
        public static readonly string s_onAirControlElementName = "OnAirControl";

        // Define DependencyProperty for CopyPasteBufferEmpty
        public static readonly DependencyProperty CopyPasteBufferEmptyProperty =
            DependencyProperty.Register("CopyPasteBufferEmpty", typeof(Boolean), typeof(OnAirControlMgr), new PropertyMetadata(true));

        // Define DependencyProperty for OnAirCount
        public static readonly DependencyProperty OnAirCountProperty =
            DependencyProperty.Register("OnAirCount", typeof(int), typeof(OnAirControlMgr), new PropertyMetadata(0));

        // Define DependencyProperty for SelectedOnAirCtrl
        public static readonly DependencyProperty SelectedOnAirCtrlProperty =
            DependencyProperty.Register("SelectedOnAirCtrl", typeof(OnAirControl), typeof(OnAirControlMgr), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedOnAirCtrlChanged)));

        // Define DependencyProperty for EditMode
        public static readonly DependencyProperty EditModeProperty =
            DependencyProperty.Register("EditMode", typeof(bool), typeof(OnAirControlMgr), new PropertyMetadata(true, new PropertyChangedCallback(OnEditModeChanged)));
        #endregion

        #region public properties

        /// <summary>
        /// Starts true from the metadata default, becomes false only after a copy that returns
        /// true, and is reset to true whenever EditMode changes.
        /// </summary>
        public bool CopyPasteBufferEmpty
        {
            get { return (bool)GetValue(CopyPasteBufferEmptyProperty); }
            private set { SetValue(CopyPasteBufferEmptyProperty, value); }
        }

        /// <summary>
        /// Mirrors the list count; every path that adds or removes controls writes it after
        /// changing the list, so bindings see the new count.
        /// </summary>
        public int OnAirCount
        {
            get { return (int)GetValue(OnAirCountProperty); }
            private set { SetValue(OnAirCountProperty, value); }
        }

        /// <summary>
        /// the currently selected OnAirCtrl
        /// </summary>
        public OnAirControl SelectedOnAirCtrl
        {
            get { return (OnAirControl)GetValue(SelectedOnAirCtrlProperty); }
            set
            {
                // Setting a different value fires OnSelectedOnAirCtrlChanged, which moves the
                // selection mark from the old control to the new one.
                SetValue(SelectedOnAirCtrlProperty, value);
            }
        }

        /// <summary>
        /// enables/disables edit mode in all OnAirControls
        /// </summary>
        public bool EditMode
        {
            get { return (bool)GetValue(EditModeProperty); }
            set
            {
                // Defaults to true; a change is pushed to every control already in the list and
                // empties the copy buffer.
                SetValue(EditModeProperty, value);
            }
        }
        #endregion

        #region public accessors

        private System.Xml.XmlDocument CopyPasteDoc
        {
            get { return _copyPasteDoc; }
        }

        private List<OnAirControl> OnAirCtrls
        {
            get { return _onAirCtrls; }
        }

        public Grid MainGrid
        {
            get { return _mainGrid; }
        }

        #endregion

        #region private/protected members

        /// <summary>
        /// Shared buffer for copy and paste: copy rebuilds it with a single root element, and paste
        /// hands that root to the selected control.
        /// </summary>
        private readonly System.Xml.XmlDocument _copyPasteDoc = new System.Xml.XmlDocument();

        // holds all OnAirControls
        private readonly List<OnAirControl> _onAirCtrls = new List<OnAirControl>();

        // children will be displayed in rows stacked vertically
        private readonly Grid _mainGrid = new Grid();

        /// <summary>
        /// Either value may be null; for example, clearing the selection after a removal only calls
        /// setSelection(false) on the old control.
        /// </summary>
        private static void OnSelectedOnAirCtrlChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnAirControlMgr mgr = target as OnAirControlMgr;
            if (mgr != null)
            {
                OnAirControl newCtrl = e.NewValue as OnAirControl;
                OnAirControl oldCtrl = e.OldValue as OnAirControl;
                if (oldCtrl != null)
                {
                    oldCtrl.setSelection(false);
                }

                if (newCtrl != null)
                {
                    newCtrl.setSelection(true);
                }
            }
        }

        /// <summary>
        /// Controls added later take EditMode in addOnAirCtrl or load, so this callback only has to
        /// update the ones already in the list.
        /// </summary>
        private static void OnEditModeChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnAirControlMgr mgr = target as OnAirControlMgr;

            if (mgr != null)
            {
                if (e.NewValue is bool)
                {
                    bool editMode = (bool)e.NewValue;
                    foreach (OnAirControl ctrl in mgr.OnAirCtrls)
                    {
                        ctrl.EditMode = editMode;
                    }

                    // copy & paste was only valid for EditMode
                    mgr.CopyPasteDoc.RemoveAll();
                    // Paste then does nothing until a new successful copy.
                    mgr.CopyPasteBufferEmpty = true;
                }
            }
        }
        #endregion

        public OnAirControlMgr()
        {
            this.InitializeComponent();
            // Lets the manager take keyboard focus.
            this.Focusable = true;

            MainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            MainGrid.VerticalAlignment = VerticalAlignment.Stretch;
        }

        /// <summary>
        /// Calls every OnAirControl to update its items
        /// </summary>
        public void updateOnAirControls()
        {
            OnAirCtrls.ForEach(c => c.updateItems());
        }

        /// <summary>
        /// Returns the first match and skips controls without a communicator; returns null when no
        /// alias matches. findOnAirByQueue works the same way on QueueName.
        /// </summary>
        public OnAirInfo findOnAirByAlias(string alias)
        {
            OnAirControl foundElement = OnAirCtrls.Find(c => (c.OnAirCommunicator != null) && (c.OnAirCommunicator.OnAirInfo.Alias == alias));
            return foundElement != null ? foundElement.OnAirCommunicator.OnAirInfo : null;
        }

        public OnAirInfo findOnAirByQueue(string queueName)
        {
            OnAirControl foundElement = OnAirCtrls.Find(c => (c.OnAirCommunicator != null) && (c.OnAirCommunicator.OnAirInfo.QueueName == queueName));
            return foundElement != null ? foundElement.OnAirCommunicator.OnAirInfo : null;
        }

        /// <summary>
        /// Returns false without adding anything when initialize fails. Otherwise the new control
        /// takes the current EditMode and every row is reset to 1 star; for example, rows of 2* and
        /// 1* become 1*, 1*, 1* after a third control is added.
        /// </summary>
        public bool addOnAirCtrl(OnAirInfo onAirInfo)
        {
            if (onAirInfo == null)
                throw new ArgumentNullException(nameof(onAirInfo));

            var ctrl = new OnAirControl(this);

            if (!ctrl.initialize(onAirInfo))
                return false;

            ctrl.EditMode = EditMode;

            OnAirCtrls.Add(ctrl);
            OnAirCount = OnAirCtrls.Count;

            // These subscriptions are undone in removeOnAirCtrl and removeAllOnAirCtrls, which
            // must stay paired with this.
            ctrl.APNameChanged += onInternalProviderNameChanged;
            ctrl.APRemoved += onInternalProviderRemoved;

            // Any heights the user dragged are discarded here.
            setEqualProportions();

            updateMainGrid();
            setModified();

            return true;
        }

        public void removeSelectedOnAirCtrl()
        {
            removeOnAirCtrl(SelectedOnAirCtrl);
        }

        /// <summary>
        /// Null is ignored. APRemoved is raised with the control's provider name before its
        /// handlers are detached; the control is then disconnected, deinitialized and taken out of
        /// the list.
        /// </summary>
        public void removeOnAirCtrl(OnAirControl onAirCtrl)
        {
            if (onAirCtrl != null)
            {
                onInternalProviderRemoved(onAirCtrl.ProviderName);

                onAirCtrl.APNameChanged -= onInternalProviderNameChanged;
                onAirCtrl.APRemoved -= onInternalProviderRemoved;
                
                onAirCtrl.disconnect();
                onAirCtrl.deinitialize();
                OnAirCtrls.Remove(onAirCtrl);
                OnAirCount = OnAirCtrls.Count;
                // The callback then clears the removed control's selection mark, and the property
                // no longer points outside the list.
                if (SelectedOnAirCtrl == onAirCtrl)
                    SelectedOnAirCtrl = null;

                updateMainGrid();
                setModified();
            }
        }

        /// <summary>
        /// Applies the same teardown as removeOnAirCtrl to every control, but clears the list only
        /// after the loop, because removing items during foreach would break the enumerator.
        /// </summary>
        public void removeAllOnAirCtrls()
        {
            foreach(var onAirCtrl in OnAirCtrls)
            {
                onInternalProviderRemoved(onAirCtrl.ProviderName);
                onAirCtrl.APNameChanged -= onInternalProviderNameChanged;
                onAirCtrl.APRemoved -= onInternalProviderRemoved;

                onAirCtrl.disconnect();
                onAirCtrl.deinitialize();
            }
            OnAirCtrls.Clear();
            OnAirCount = OnAirCtrls.Count;
            SelectedOnAirCtrl = null;

            updateMainGrid();
            setModified();
        }

        public void runAllOnAirs()
        {
            OnAirCtrls.ForEach(c => c.connect());
        }

        public void stopAllOnAirs()
        {
            OnAirCtrls.ForEach(c => c.disconnect());
        }

        /// <summary>
        /// Rebuilds all rows and children from the list order, so row i always holds control i;
        /// save depends on that order.
        /// </summary>
        public void updateMainGrid()
        {
            MainGrid.RowDefinitions.Clear();

            // add new grids
            int gridRow = 0;
            MainGrid.Children.Clear();
            foreach (OnAirControl ctrl in OnAirCtrls)
            {
                var newDefinition = new RowDefinition();
                MainGrid.RowDefinitions.Add(newDefinition);

                // Star units make the heights relative: proportions of 1 and 3 give the first row
                // a quarter of the height.
                newDefinition.Height = new GridLength(ctrl.ProportionSize, GridUnitType.Star);

                Grid.SetRow(ctrl, gridRow);
                gridRow++;
                MainGrid.Children.Add(ctrl);
            }

            // One splitter per gap: 3 controls give 2 splitters, in rows 0 and 1. Each is aligned
            // to the bottom of the row it shares with a control.
            for (int nRow = 0; nRow < MainGrid.RowDefinitions.Count - 1; nRow++)
            {
                var splitterH = new GridSplitter {
                    Focusable = false,
                    Height = 2,
                    ShowsPreview = true,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    ResizeDirection = GridResizeDirection.Rows,
                    Background = SystemColors.ControlDarkBrush
                };

                // A drag only marks the document as modified; save reads the new heights back into
                // ProportionSize.
                splitterH.DragDelta += OnSplitterDragDelta;
                
                Grid.SetRow(splitterH, nRow);
                MainGrid.Children.Add(splitterH);
            }
        }

        /// <summary>
        /// Modifier is compared with ==, so for example Ctrl+Shift+C matches no branch. The method
        /// returns true for every key, whether or not a branch ran.
        /// </summary>
        public bool processKeyDown(ShortCutKey key)
        {
            if (key.Key == Key.Delete)
            {
                deleteSelectedItems();
            }
            else if (key.Key == Key.X && key.Modifier == ModifierKeys.Control)
            {
                copy();
                // Deleting only acts in EditMode, so outside it Ctrl+X works like copy.
                deleteSelectedItems();
            }
            else if (key.Key == Key.C && key.Modifier == ModifierKeys.Control)
            {
                copy();
            }
            else if (key.Key == Key.V && key.Modifier == ModifierKeys.Control)
            {
                paste();
            }
            else if (key.Key == Key.A && key.Modifier == ModifierKeys.Control)
            {
                selectAll();
            }

            return true;
        }

        public void paste()
        {
            // The document keeps its root element after a copy whose result was false, so the
            // flag, not the child count, tells whether there is anything to paste.
            if (SelectedOnAirCtrl != null && !CopyPasteBufferEmpty)
            {
                SelectedOnAirCtrl.paste(CopyPasteDoc.DocumentElement);
            }
        }

        /// <summary>
        /// The previous buffer is discarded even if the new copy returns false, and in that case
        /// CopyPasteBufferEmpty is left true.
        /// </summary>
        public void copy()
        {
            if (SelectedOnAirCtrl != null)
            {
                CopyPasteDoc.RemoveAll();

                var currElement = CopyPasteDoc.CreateElement("RemoteOnAir_CopyPaste");
                CopyPasteDoc.AppendChild(currElement);

                CopyPasteBufferEmpty = !SelectedOnAirCtrl.copy(currElement, CopyPasteDoc);
            }
        }

        public void selectAll()
        {
            if (SelectedOnAirCtrl != null)
            {
                SelectedOnAirCtrl.selectAll();
            }
        }

        /// <summary>
        /// Deleting is allowed only in EditMode, unlike copy, paste and select-all.
        /// </summary>
        public void deleteSelectedItems()
        {
            if (EditMode && SelectedOnAirCtrl != null)
            {
                SelectedOnAirCtrl.deleteSelectedItems();
            }
        }

        private void onInternalProviderNameChanged(string oldName, string newName)
        {
            // Copying the delegate to a local keeps it from turning null between the check and the
            // call if a handler is removed.
            Interfaces.OnAPNameChangedHandler handler = APNameChanged;
            if (handler != null)
                handler(oldName, newName);
        }

        private void onInternalProviderRemoved(string name)
        {
            Interfaces.OnAPRemovedHandler handler = APRemoved;
            if (handler != null)
                handler(name);
        }

        private void OnSplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            setModified();
        }

        // sets the document to modified
        private void setModified(bool bModified = true)
        {
            // Does nothing when the main window is not a RemoteOnAirWindow.
            RemoteOnAirWindow window = Application.Current.MainWindow as RemoteOnAirWindow;

            if (window != null)
                window.Modified = bModified;
        }

        private void setEqualProportions()
        {
            OnAirCtrls.ForEach(c => c.ProportionSize = 1.0);
        }

        /// <summary>
        /// Joins the actions of every control in list order; a control that returns null adds
        /// nothing.
        /// </summary>
        public List<Interfaces.ActionDesc> getActionsList()
        {
            var list = new List<Interfaces.ActionDesc>();

            foreach(Interfaces.IActionProvider onAirCtrl in OnAirCtrls)
            {
                if (onAirCtrl != null)
                {
                    var itemList = onAirCtrl.getActionsList();
                    if (itemList != null)
                        foreach (var item in itemList)
                            list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Passes the action to the first control whose ProviderName appears anywhere in
        /// actionName, handing on the text after the first '.' that follows it. For example,
        /// "Studio1.Play" with provider "Studio1" calls executeAction("Play"). A match with no dot
        /// after it falls through to the next control.
        /// </summary>
        public bool executeAction(string actionName)
        {
            foreach (Interfaces.IActionProvider onAirCtrl in OnAirCtrls)
            {
                if (onAirCtrl != null)
                {
                    int nIndex = 0;
                    if ((nIndex = actionName.IndexOf(onAirCtrl.ProviderName)) != -1)
                    {
                        int nDotIndex = actionName.IndexOf('.', nIndex);
                        if (nDotIndex != -1)
                        {
                            return onAirCtrl.executeAction(actionName.Substring(nDotIndex + 1));
                        }
                    }
                }
            }
            return false;
        }

        private string _providerName = "OnAirCtrlMgr";
        public string ProviderName
        {
            get { return _providerName; }
            // APNameChanged is raised with the old and new name even when the value does not
            // change.
            set
            {
                string oldName = _providerName;
                _providerName = value;
                onInternalProviderNameChanged(oldName, value);
            }
        }

        public event Interfaces.OnAPNameChangedHandler APNameChanged;
        public event Interfaces.OnAPRemovedHandler APRemoved;

        /// <summary>
        /// Returns false for a null element; otherwise all current controls are removed first, each
        /// raising APRemoved. Unlike addOnAirCtrl, loading does not call initialize and does not
        /// reset the row proportions.
        /// </summary>
        public bool load(System.Xml.XmlElement currElement)
        {
            if (currElement == null)
                return false;

            removeAllOnAirCtrls();

            try
            {
                // GetElementsByTagName matches descendants at any depth, not only direct children.
                foreach (System.Xml.XmlElement childElement in currElement.GetElementsByTagName(s_onAirControlElementName))
                {
                    OnAirControl ctrl = new OnAirControl(this);
                    // call load before setting EditMode
                    // which would overwrite content of ctrl.DesignerContent
                    // with its current value instead of the value from file.
                    ctrl.load(childElement);
                    ctrl.EditMode = EditMode;
                    OnAirCtrls.Add(ctrl);
                    OnAirCount = OnAirCtrls.Count;

                    ctrl.APNameChanged += onInternalProviderNameChanged;
                    ctrl.APRemoved += onInternalProviderRemoved;
                }
            }
            catch (Exception e)
            {
                // After an error the partly loaded set is discarded, so the manager is left empty
                // rather than half filled.
                MessageBox.Show(e.Message, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                removeAllOnAirCtrls();
                return false;
            }

            updateMainGrid();
            setModified();
            return true;
        }

        /// <summary>
        /// Writes one element per control in list order and throws for a null argument.
        /// </summary>
        public void save(System.Xml.XmlElement currElement, System.Xml.XmlDocument doc)
        {
            if (currElement == null)
                throw new ArgumentNullException(nameof(currElement));

            if (doc == null)
                throw new ArgumentNullException(nameof(doc));

            int nRow = 0;
            foreach (OnAirControl onAirCtrl in OnAirCtrls)
            {
                var newChild = doc.CreateElement(s_onAirControlElementName);
                // Relies on row i belonging to control i, as updateMainGrid builds it.
                // Height.Value is the star factor, which a splitter drag may have changed, not a
                // pixel size.
                onAirCtrl.ProportionSize = MainGrid.RowDefinitions[nRow++].Height.Value;
                onAirCtrl.save(newChild, doc);

                currElement.AppendChild(newChild);
            }
        }
    }
}
