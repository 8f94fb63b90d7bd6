/*
 * DesignerItem wraps one block placed on a DesignerCanvas. On mouse down it updates the canvas's
 * selection list. On Loaded it copies the block's drag-thumb template and size limits onto itself
 * and re-registers with the canvas's AttachMgr. It adds a configuration menu for configurable
 * blocks and stores position, size and block settings as XML attributes. The order matters:
 * Content must be set before AlreadyLoaded becomes true, because that setter builds the context
 * menu from the current Content.
 */
using RemoteOnAir.Controls;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace RemoteOnAir.Designer {
    [TemplatePart(Name = "PART_DragThumb", Type = typeof(DragThumb))]
    [TemplatePart(Name = "PART_ResizeDecorator", Type = typeof(Control))]
    [TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
    public class DesignerItem : ContentControl, Interfaces.ISelectable, Interfaces.IStorable {

        /// <summary>
        /// Name of the child element that holds the block's own settings; save writes it and load
        /// reads it, so both must use the same name.
        /// </summary>
        private static readonly string s_contentElementName = "OnAirItem";

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Attached property that a hosted block's root visual can carry; Loaded copies it onto
        /// PART_DragThumb so each block can give its drag handle its own look.
        /// </summary>
        public static readonly DependencyProperty DragThumbTemplateProperty = DependencyProperty.RegisterAttached("DragThumbTemplate", typeof(ControlTemplate), typeof(DesignerItem));
                
        public bool IsSelected {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    
        public static ControlTemplate GetDragThumbTemplate(UIElement element) {
            return (ControlTemplate)element.GetValue(DragThumbTemplateProperty);
        }

        private bool _bAlreadyLoaded = false;
        /// <summary>
        /// Setting true rebuilds the context menu from whatever Content is at that moment,
        /// replacing any earlier menu; setting false leaves the menu as it is.
        /// </summary>
        public bool AlreadyLoaded { get { return _bAlreadyLoaded; }
            set {
                _bAlreadyLoaded = value;
                if (_bAlreadyLoaded) {
                    CreateContextMenu(Content);
                }
            }
        }
        
        static DesignerItem() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerItem), new FrameworkPropertyMetadata(typeof(DesignerItem)));
        }

        public DesignerItem() : base() {
            this.Loaded += new RoutedEventHandler(DesignerItem_Loaded);
        }

        /// <summary>
        /// Only IConfigurable content gets a menu; for other content ContextMenu is left untouched.
        /// Tag carries the content so the click handler can reach it without holding a field.
        /// </summary>
        private void CreateContextMenu(object designerItemContent) {
            if (designerItemContent is Interfaces.IConfigurable) {
                MenuItem miConfig = new MenuItem() { Header = StringResources.CtxMenu_ShowConfigurationDlg, Tag = designerItemContent,
                    Name = "miConfig"
                };
                miConfig.Click += new RoutedEventHandler(miConfig_Click);
                this.ContextMenu = new ContextMenu();
                this.ContextMenu.Items.Add(miConfig);
            }
        }


        /// <summary>
        /// Only acts when the visual parent is a DesignerCanvas. With Ctrl or Shift held, the click
        /// toggles this item alone. Without them, clicking an unselected item makes it the only
        /// selection. Clicking an already selected item changes nothing, so a group stays selected.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e) {
            base.OnPreviewMouseDown(e);
            DesignerCanvas designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            if (designer != null) {
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0) {
                    IsSelected = !IsSelected;
                    if (IsSelected) {
                        designer.selectItem(this);
                    }
                    else {
                        designer.unselectItem(this);
                    }
                }
                else {
                    if (!IsSelected) {
                        // Flags are cleared on every selected item before the list is emptied, so
                        // no item stays marked as selected once it is out of the list.
                        foreach (Interfaces.ISelectable item in designer.SelectedItems) {
                            item.IsSelected = false;
                        }
                        designer.SelectedItems.Clear();

                        IsSelected = true;
                        designer.selectItem(this);
                    }
                }
            }
            // The event is left unhandled so it keeps routing to the template parts, such as the
            // drag thumb, after the selection is updated.
            e.Handled = false;
        }

        /// <summary>
        /// Runs after the template is applied. It first restyles the drag thumb, then copies size
        /// limits on the first load, then refreshes the AttachMgr entry and the tooltip.
        /// </summary>
        private void DesignerItem_Loaded(object sender, RoutedEventArgs e) {
            if (Template != null) {
                ContentPresenter contentPresenter = Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
                if (contentPresenter != null) {

                    // The first visual child of the presenter is the block's root element, which
                    // is where the drag-thumb template is looked up.
                    UIElement contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;
                    if (contentVisual != null) {
                        DragThumb thumb = Template.FindName("PART_DragThumb", this) as DragThumb;
                        if (thumb != null) {
                            ControlTemplate template = GetDragThumbTemplate(contentVisual);
                            if (template != null) {
                                thumb.Template = template;
                            }
                        }
                    }

                    FrameworkElement contentElement = VisualTreeHelper.GetChild(contentPresenter, 0) as FrameworkElement;
                    // Size limits are copied from the block only on the first load. Loading from a
                    // file sets AlreadyLoaded first, so saved sizes are kept. Example: a block
                    // with MinWidth 120 starts 120 wide; one with no minimum keeps sizing to its content.
                    if (contentElement != null && !AlreadyLoaded) {
                        if (contentElement.MinWidth > 0) {
                            MinWidth = contentElement.MinWidth;
                            Width = MinWidth;
                        }
                        if (contentElement.MinHeight > 0) {
                            MinHeight = contentElement.MinHeight;
                            Height = MinHeight;
                        }
                        if (!double.IsNaN(contentElement.MaxWidth)) {
                            MaxWidth = contentElement.MaxWidth;
                        }
                        if (!double.IsNaN(contentElement.MaxHeight)) {
                            MaxHeight = contentElement.MaxHeight;
                        }
                        AlreadyLoaded = true;                        
                    }
                    // Loaded comes again whenever OnAirControlMgr rebuilds its grid of rows: the
                    // item's old entry, at the same place, goes first, so it is kept once.
                    (VisualTreeHelper.GetParent(this) as DesignerCanvas).AttachMgr.removeElement(this);
                    (VisualTreeHelper.GetParent(this) as DesignerCanvas).AttachMgr.addElement(this);
                    // The tooltip is looked up by the block's short type name, the same name that
                    // save stores.
                    ToolTip = OnAirToolTipStorage.getToolTip(contentElement.GetType().Name);
                }
            }
        }

        /// <summary>
        /// The Tag set in CreateContextMenu points to the block, so the dialog opened is the one
        /// for this item's content.
        /// </summary>
        private void miConfig_Click(object sender, RoutedEventArgs e) {
            if (sender is MenuItem miConfig) {
                if (miConfig.Tag is Interfaces.IConfigurable configurable) {
                    configurable.ShowConfigurationDialog();
                }
            }
        }

        /// <summary>
        /// Each measure pass copies the block's current minimum sizes onto the item, so resizing
        /// can't shrink it below them. Example: a block with MinHeight 40 gives the item MinHeight
        /// 40 even after a saved Height was loaded.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size arrangeBounds) {
            FrameworkElement contentItem = Content as FrameworkElement;
            if (contentItem != null) {
                contentItem.Measure(arrangeBounds);
                MinHeight = contentItem.MinHeight;
                MinWidth = contentItem.MinWidth;
            }
            return base.MeasureOverride(arrangeBounds);
        }

        /// <summary>
        /// Returns the block's root visual, or null when the presenter or its first child isn't
        /// found.
        /// </summary>
        public UIElement getContentElement() {
            ContentPresenter contentPresenter = Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
            if (contentPresenter != null) {
                UIElement contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;
                if (contentVisual != null) {
                    return contentVisual;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false for a null element. A missing or unparsable attribute makes double.Parse
        /// throw. Values are parsed with the invariant culture, matching how save writes them. The
        /// block reads its own settings from the child element that save writes; the item joins
        /// the canvas's AttachMgr in Loaded, once it is laid out.
        /// </summary>
        public bool load(XmlElement currElement) {
            if (currElement == null) {
                return false;
            }
            // The block type is recreated from the short name that save wrote.
            Interfaces.IOnAirItem onAirItem = OnAirItemStorage.createItem(currElement.GetAttribute("Name"));
            Content = onAirItem;
            (onAirItem as Interfaces.IStorable)?.load(currElement[s_contentElementName]);
            this.Width = double.Parse(currElement.GetAttribute("Width"), CultureInfo.InvariantCulture);
            this.Height = double.Parse(currElement.GetAttribute("Height"), CultureInfo.InvariantCulture);
            Canvas.SetTop(this, double.Parse(currElement.GetAttribute("Canvas.Top"), CultureInfo.InvariantCulture));
            Canvas.SetLeft(this, double.Parse(currElement.GetAttribute("Canvas.Left"), CultureInfo.InvariantCulture));
            // Set after Content so the context menu is built for the new block. It also keeps
            // Loaded from replacing the saved Width and Height with the block's minimums.
            AlreadyLoaded = true;
            return true;
        }

        /// <summary>
        /// Only the short type name is stored, and load resolves it through OnAirItemStorage.
        /// Nothing is written when Content is null. The block's own settings go to a child
        /// element, so its size attributes don't overwrite the item's.
        /// </summary>
        public void save(XmlElement currElement, XmlDocument doc) {
            if (currElement == null) {
                // The item can't be written without a target element, so a null one is rejected
                // before anything is written.
                throw new ArgumentNullException();
            }

            if (Content != null) {
                Type designerItemContentType = Content.GetType();
                currElement.SetAttribute("Name", designerItemContentType.Name);
                // An item that never got a fixed Width writes NaN; double.Parse reads that back as
                // NaN with the invariant culture, so the item keeps sizing to its content after
                // load.
                currElement.SetAttribute("Width", this.Width.ToString(CultureInfo.InvariantCulture));
                currElement.SetAttribute("Height", this.Height.ToString(CultureInfo.InvariantCulture));
                // The position is read from the Canvas attached properties, the same ones load
                // sets with Canvas.SetTop and Canvas.SetLeft.
                currElement.SetAttribute("Canvas.Top", ((double)this.GetValue(Canvas.TopProperty)).ToString(CultureInfo.InvariantCulture));
                currElement.SetAttribute("Canvas.Left", ((double)this.GetValue(Canvas.LeftProperty)).ToString(CultureInfo.InvariantCulture));
                if (Content is Interfaces.IStorable storable) {
                    // The owning document is needed because XmlElement instances can only be
                    // created through it.
                    XmlElement contentElement = doc.CreateElement(s_contentElementName);
                    storable.save(contentElement, doc);
                    currElement.AppendChild(contentElement);
                }
            }
        } 
    }
}
