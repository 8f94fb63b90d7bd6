/*
 * A toolbox entry that starts a copy drag-and-drop when the left mouse button is pressed on it and
 * then moved. OnPreviewMouseDown records the press position; OnMouseMove clears it once the button
 * is up and otherwise sends a DragObject naming the type of the item's content.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace RemoteOnAir
{
    public class ToolboxItem : ContentControl
    {
        /// <summary>
        /// Points the default style key at this type, so the style keyed to ToolboxItem applies
        /// instead of ContentControl's.
        /// </summary>
        static ToolboxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem), new FrameworkPropertyMetadata(typeof(ToolboxItem)));
        }

        Point? dragStartPoint = null;

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            dragStartPoint = new Point?(e.GetPosition(this));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Releasing the button cancels the pending drag, so moving over the item without
            // pressing starts nothing.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                dragStartPoint = null;
            }

            if (dragStartPoint.HasValue)
            {
                // Only DockPanel content starts a drag. The type sent is that of the first
                // Decorator child's Child, or that of the DockPanel itself when there is no such
                // Decorator or it has no child.
                DockPanel dockPanel = Content as DockPanel;
                if (dockPanel != null)
                {
                    UIElement decoratorElement = null;
                    foreach (UIElement child in dockPanel.Children)
                    {
                        if (child is Decorator)
                        {
                            decoratorElement = child;
                            break;
                        }
                    }
                    Decorator decorator = decoratorElement as Decorator;
                    object dragObjectContent = decorator != null && decorator.Child != null ? decorator.Child : Content;
                    DragObject dragObj = new DragObject();
                    dragObj.Type = dragObjectContent.GetType();
                    // WPF's DoDragDrop does not return until the drop ends.
                    DragDrop.DoDragDrop(this, dragObj, DragDropEffects.Copy);
                }
                e.Handled = true;
            }
        }
    }
}
