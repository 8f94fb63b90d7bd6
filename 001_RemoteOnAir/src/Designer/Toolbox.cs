/*
 * An items control that wraps its entries in ToolboxItem containers. Dragging a ToolboxItem starts
 * a copy drag that carries a DragObject naming the content's type, which DesignerCanvas then
 * creates an instance of on drop.
 */
using RemoteOnAir.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RemoteOnAir.Designer {
    public class Toolbox : ItemsControl {
        private Size _itemSize = new Size(50, 50);
        public Size ItemSize { get { return _itemSize; } set { _itemSize = value; } }
        
        protected override DependencyObject GetContainerForItemOverride() {
            return new ToolboxItem();
        }

        /// <summary>
        /// An entry that is already a ToolboxItem is used as its own container instead of being
        /// wrapped.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item) {
            return (item is ToolboxItem);
        }
    }

    public class ToolboxItem : ContentControl {
        /// <summary>
        /// Points the default style key at this type so a theme style keyed on ToolboxItem is
        /// applied.
        /// </summary>
        static ToolboxItem() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem), new FrameworkPropertyMetadata(typeof(ToolboxItem)));
        }

        private Nullable<Point> DragStartPoint { get; set; }
        
        /// <summary>
        /// The preview event records the press point before child elements can handle the press.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e) {
            base.OnPreviewMouseDown(e);
            DragStartPoint = e.GetPosition(this);
        }

        /// <summary>
        /// Any move with the left button held starts a drag, with no minimum distance. The type
        /// comes from the inner Viewbox child when one exists and from Content otherwise.
        /// DoDragDrop returns only when the drag ends.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            if (e.LeftButton != MouseButtonState.Pressed) {
                DragStartPoint = null;
            }

            if (DragStartPoint != null) {
                object dragObjectContent = null;

                Viewbox viewBox = VisualTreeOperationHelper.GetChild(this, typeof(Viewbox)) as Viewbox;
                if (viewBox != null && viewBox.Child != null) {
                    dragObjectContent = viewBox.Child;
                }
                else {
                    dragObjectContent = Content;
                }

                DragObject dragObject = new DragObject() { Type = dragObjectContent.GetType() };
                DragDrop.DoDragDrop(this, dragObject, DragDropEffects.Copy);

                e.Handled = true;
            }
        }
    }
}
