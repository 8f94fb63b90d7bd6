/*
 * Wraps a piece of content as a selectable, persistable item whose visual parent is a
 * DesignerCanvas. The default style supplies a template with a drag thumb, a resize decorator and
 * a content presenter. Once loaded, the item copies a drag-thumb template and size limits from the
 * content's root visual, registers itself with the canvas's AttachMgr and takes a tooltip keyed by
 * the content's type name. Mouse presses update IsSelected and the canvas's selected list
 * together. load and save round-trip the content type name, size and canvas position through an
 * XML element's attributes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RemoteOnAir
{
    [TemplatePart(Name = "PART_DragThumb", Type = typeof(RemoteOnAir.Controls.DragThumb))]
    [TemplatePart(Name = "PART_ResizeDecorator", Type = typeof(Control))]
    [TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
    public class DesignerItem : ContentControl, ISelectable, IStorable
    {
        /// <summary>
        /// Selection flag, false by default. No change callback is registered, so
        /// OnPreviewMouseDown keeps it in step with the canvas's selection list.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem),
              new FrameworkPropertyMetadata(false));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Attached property meant to be set on the content's root element. The Loaded handler
        /// reads it there and applies it as the PART_DragThumb template, so each kind of content
        /// can carry its own thumb look.
        /// </summary>
        public static readonly DependencyProperty DragThumbTemplateProperty =
          DependencyProperty.RegisterAttached("DragThumbTemplate", typeof(ControlTemplate),
          typeof(DesignerItem));

        public static ControlTemplate GetDragThumbTemplate(UIElement element)
        {
            return (ControlTemplate)element.GetValue(DragThumbTemplateProperty);
        }

        public static void SetDragThumbTemplate(UIElement element, ControlTemplate value)
        {
            element.SetValue(DragThumbTemplateProperty, value);
        }

        /// <summary>
        /// Set once the content's size limits have been copied, or by load. While it is true, the
        /// Loaded handler skips that copy, so a later Loaded event does not copy the limits again.
        /// </summary>
        private bool m_bAlreadyLoaded = false;

        public bool AlreadyLoaded
        {
            get
            {
                return m_bAlreadyLoaded;
            }
            set
            {
                m_bAlreadyLoaded = value;
            }
        }

        /// <summary>
        /// Points the default style key at this type so the theme style for DesignerItem, which
        /// carries the PART_ template parts, is applied.
        /// </summary>
        static DesignerItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerItem),
                new FrameworkPropertyMetadata(typeof(DesignerItem)));
        }

        public DesignerItem()
        {
            Loaded += DesignerItem_Loaded;
        }

        /// <summary>
        /// With Ctrl or Shift held, a press toggles this item in the canvas selection. A plain
        /// press on an unselected item replaces the whole selection with it, and a plain press on
        /// an already selected item changes nothing, so a multi-selection survives. Nothing happens
        /// when the visual parent is not a DesignerCanvas.
        /// </summary>
        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            DesignerCanvas designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;

            if (designer != null)
            {
                if ((System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)) != 0)
                {
                    if (IsSelected)
                    {
                        IsSelected = false;
                        designer.removeItemFromSelected(this);
                    }
                    else
                    {
                        IsSelected = true;
                        designer.addItemToSelected(this);
                    }
                }
                else if (!IsSelected)
                {
                    // Clear every other item's flag before emptying the list, so no item is left
                    // showing as selected while absent from the list.
                    foreach (ISelectable item in designer.SelectedItems)
                        item.IsSelected = false;
                    designer.SelectedItems.Clear();
                    IsSelected = true;
                    designer.addItemToSelected(this);
                }
            }

            // Leave the event unhandled so it keeps routing towards the pressed element, such as
            // the drag thumb.
            e.Handled = false;
        }

        /// <summary>
        /// Runs once the template is applied. The content presenter's first visual child is the
        /// root of the presented content. From it the handler takes the drag-thumb template, the
        /// size limits and the type name for the tooltip, then adds the item to the canvas's
        /// AttachMgr.
        /// </summary>
        void DesignerItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (Template != null)
            {
                ContentPresenter contentPresenter =
                    Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
                if (contentPresenter != null)
                {
                    UIElement contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;

                    if (contentVisual != null)
                    {
                        Controls.DragThumb thumb = Template.FindName("PART_DragThumb", this) as Controls.DragThumb;
                        if (thumb != null)
                        {
                            ControlTemplate thumbTemplate =
                              GetDragThumbTemplate(contentVisual);

                            if (thumbTemplate != null)
                            {
                                thumb.Template = thumbTemplate;
                            }
                        }
                    }

                    FrameworkElement fe = VisualTreeHelper.GetChild(contentPresenter, 0) as FrameworkElement;

                    // Copies the limits only once. MinWidth and MinHeight default to 0 and
                    // MaxWidth and MaxHeight to positive infinity, so content with no limits set
                    // copies 0 and infinity and leaves the item unconstrained.
                    if (fe != null && !m_bAlreadyLoaded)
                    {
                        if (!double.IsNaN(fe.MinWidth))
                            this.MinWidth = fe.MinWidth;
                        if (!double.IsNaN(fe.MinHeight))
                            this.MinHeight = fe.MinHeight;

                        if (!double.IsNaN(fe.MaxWidth))
                            this.MaxWidth = fe.MaxWidth;
                        if (!double.IsNaN(fe.MaxHeight))
                            this.MaxHeight = fe.MaxHeight;

                        m_bAlreadyLoaded = true;
                    }



                    // Registers with the parent canvas's AttachMgr whenever the template and the
                    // presenter part are found.
                    DesignerCanvas designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;
                    designer.AttachMgr.addElement(this);


                    // The tooltip text is looked up by the runtime type name of the content's root
                    // visual.
                    ToolTip = Controls.OnAirToolTipStorage.Storage.getToolTip(fe.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Returns the root visual of the presented content, or null when the presenter part or its
        /// child is missing. Expects the template to be applied already.
        /// </summary>
        public UIElement getContentElement()
        {
            ContentPresenter contentPresenter =
                 Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
            if (contentPresenter != null)
            {
                UIElement contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;

                if (contentVisual != null)
                {
                    return contentVisual;
                }

            }
            return null;
        }

        /// <summary>
        /// Measures the content with the offered size and sets MinWidth and MinHeight to its
        /// desired size before the base measure, so the item cannot be sized below its content. For
        /// example, content desiring 120 by 40 sets MinWidth to 120 and MinHeight to 40 on every
        /// pass.
        /// </summary>
        protected override Size MeasureOverride(Size arrangeBounds)
        {
            FrameworkElement fe = Content as FrameworkElement;
            if (fe != null)
            {
                fe.Measure(arrangeBounds);


                this.MinHeight = fe.DesiredSize.Height;
                this.MinWidth = fe.DesiredSize.Width;
            }

            return base.MeasureOverride(arrangeBounds);
        }

        #region IStorable Members

        /// <summary>
        /// Rebuilds the item from an element written by save: the Name attribute picks the content
        /// created by OnAirItemStorage, then size and canvas position are parsed. Returns false
        /// only for a null element. A missing numeric attribute reads as an empty string, which
        /// double.Parse rejects with a FormatException.
        /// </summary>
        public bool load(System.Xml.XmlElement currElement)
        {
            if (currElement == null)
            {
                return false;
            }

            string name = currElement.GetAttribute("Name");

            IOnAirItem item = Controls.OnAirItemStorage.Storage.createItem(name);

            this.Content = item;

            // Attributes are parsed with the invariant culture, matching how save writes them, so
            // a file reads the same under any decimal separator.
            this.Width = double.Parse(currElement.GetAttribute("Width"), System.Globalization.CultureInfo.InvariantCulture);
            this.Height = double.Parse(currElement.GetAttribute("Height"), System.Globalization.CultureInfo.InvariantCulture);

            System.Windows.Controls.Canvas.SetTop(this, double.Parse(currElement.GetAttribute("Canvas.Top"), System.Globalization.CultureInfo.InvariantCulture));
            System.Windows.Controls.Canvas.SetLeft(this, double.Parse(currElement.GetAttribute("Canvas.Left"), System.Globalization.CultureInfo.InvariantCulture));

            // Marks the limits as handled, so the Loaded handler skips copying the new content's
            // size limits.
            m_bAlreadyLoaded = true;
            
            // Registration here needs the item to be placed on a DesignerCanvas before load is
            // called.
            DesignerCanvas designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            designer.AttachMgr.addElement(this);

            return true;
        }

        /// <summary>
        /// Writes the content's runtime type name, size and canvas position as invariant-culture
        /// attributes that load reads back. An unset Width, Height or position is NaN and is
        /// written as "NaN", which the invariant parse accepts. Nothing is written when Content is
        /// null, and a null element throws ArgumentNullException.
        /// </summary>
        public void save(System.Xml.XmlElement currElement, System.Xml.XmlDocument doc)
        {
            if (currElement == null)
            {
                throw new System.ArgumentNullException();
            }

            if (Content != null)
            {
                System.Type type = Content.GetType();

                currElement.SetAttribute("Name", type.Name);
                currElement.SetAttribute("Width", this.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
                currElement.SetAttribute("Height", this.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));

                currElement.SetAttribute("Canvas.Top", ((double)GetValue(System.Windows.Controls.Canvas.TopProperty)).ToString(System.Globalization.CultureInfo.InvariantCulture));
                currElement.SetAttribute("Canvas.Left", ((double)GetValue(System.Windows.Controls.Canvas.LeftProperty)).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }
       

        #endregion
    }

}
