using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace RemoteOnAir.Designer
{
	/// <summary>
	/// Handles resizing of the selected items
	/// </summary>
	public class ResizeThumb : Thumb
	{
		public ResizeThumb()
		{
			// bind event handlers
			DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
		}

		/// <summary>
		/// Handles left down event. Just to remove selected properties from AttachMgr
		/// before resizing.
		/// </summary>
		/// <param name="e">Mouse button event args</param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			DesignerItem designerItem = DataContext as DesignerItem;

			if (designerItem != null && designerItem.IsSelected)
			{
				if (VisualTreeHelper.GetParent(designerItem) is DesignerCanvas designer)
				{
					designer.removeSelectedFromAttachMgr();
				}
			}
		}

		/// <summary>
		/// Handles left button up event. Removes alignment lines and adds
		/// the selected elements to the attachMgr again.
		/// </summary>
		/// <param name="e">Mouse button event args</param>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			DesignerItem designerItem = DataContext as DesignerItem;

			if (designerItem != null)
			{
				if (VisualTreeHelper.GetParent(designerItem) is DesignerCanvas designer)
				{
					if (designerItem.IsSelected)
					{
						designer.addSelectedToAttachMgr();
					}

					designer.showDesignerLine(DesignerLine.Hor1, 0, 0, 0, 0, false);
					designer.showDesignerLine(DesignerLine.Hor2, 0, 0, 0, 0, false);
					designer.showDesignerLine(DesignerLine.Vert1, 0, 0, 0, 0, false);
					designer.showDesignerLine(DesignerLine.Vert2, 0, 0, 0, 0, false);
					designer.showDesignerLine(DesignerLine.HorAttach, 0, 0, 0, 0, false);
					designer.showDesignerLine(DesignerLine.VertAttach, 0, 0, 0, 0, false);
				}
			}
		}

        /// <summary>
        /// Event handler for resizing properties.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem designerItem = DataContext as DesignerItem;

			if (designerItem != null && designerItem.IsSelected)
			{
				if (VisualTreeHelper.GetParent(designerItem) is DesignerCanvas designer)
				{
					IEnumerable<DesignerItem> selectedDesignerItems = designer.SelectedItems.OfType<DesignerItem>();

					// define drag constraints
					double minLeft, minTop, minDeltaHorizontal, minDeltaVertical;
					CalculateDragLimits(selectedDesignerItems, out minLeft, out minTop, out minDeltaHorizontal, out minDeltaVertical);

                    foreach (DesignerItem item in selectedDesignerItems)
                    {
                        // The thumb's own alignment tells which edge it sits on. Corner thumbs set
                        // both, and Stretch or Center leave that axis untouched.
                        switch (VerticalAlignment)
                        {
                            case System.Windows.VerticalAlignment.Top:
                                {
                                    double top = Canvas.GetTop(item);

                                    // only resize designer item when mouse is moved downwards, 
                                    //     so height decreses, or it IS possible to decrease the designerItem's height
                                    double verticalChange = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);

                                    Canvas.SetTop(item, top + verticalChange);
                                    item.Height = item.ActualHeight - verticalChange;
                                    break;
                                }

                            case System.Windows.VerticalAlignment.Bottom:
                                {
                                    // only resize designer item when mouse is moved upwards, so height increases
                                    double verticalChange = Math.Min(-e.VerticalChange, minDeltaVertical);

                                    item.Height = item.ActualHeight - verticalChange;
                                    break;
                                }
                        }

                        switch (HorizontalAlignment)
                        {
                            case System.Windows.HorizontalAlignment.Left:
                                {
                                    double left = Canvas.GetLeft(item);

                                    // only resize designer item when mouse is moved right, 
                                    //   so width decreses, or it IS possible to decrease the designerItem's width
                                    double horizontalChange = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);

                                    Canvas.SetLeft(item, left + horizontalChange);
                                    item.Width = item.ActualWidth - horizontalChange;
                                    break;
                                }

                            case System.Windows.HorizontalAlignment.Right:
                                {
                                    // only resize designer item when mouse is moved to the left, so width increases
                                    double horizontalChange = Math.Min(-e.HorizontalChange, minDeltaHorizontal);

                                    item.Width = item.ActualWidth - horizontalChange;
                                    break;
                                }
                        }



                        // Only the lower and upper size limits are enforced here. If no case above
                        // set the size, Height or Width may still be NaN. Both comparisons are
                        // then false and the value stays NaN.
                        item.Height = item.Height < item.MinHeight ? item.MinHeight : item.Height;
                        item.Height = item.Height > item.MaxHeight ? item.MaxHeight : item.Height;
                        item.Width = item.Width < item.MinWidth ? item.MinWidth : item.Width;
                        item.Width = item.Width > item.MaxWidth ? item.MaxWidth : item.Width;
                    }

                    SetModified();

					// Marks the routed event as handled after every selected item has been
					// resized.
					e.Handled = true;
				}
			}
        }

		/// <summary>
		/// Sets/resets the modified flag in the main window
		/// </summary>
		/// <param name="bModified">Modified flag. True by default</param>
        private void SetModified(bool bModified = true)
        {
            var mainWindow = System.Windows.Application.Current.MainWindow as RemoteOnAirWindow;
            if (mainWindow != null)
                mainWindow.Modified = bModified;
        }

		/// <summary>
		/// Calculates the constraints for resizing the properties.
		/// </summary>
		/// <param name="designerItems">Data source</param>
		/// <param name="minLeft">Left position may not be negative</param>
		/// <param name="minTop">Top position may not be negative</param>
		/// <param name="minDeltaHorizontal">Minimal horizontal size (how much is allowed to decrease in size)</param>
		/// <param name="minDeltaVertical">Minimal vertical size (how much is allowed to decrease in size)</param>
        private static void CalculateDragLimits(IEnumerable<DesignerItem> designerItems, out double minLeft, out double minTop, out double minDeltaHorizontal, out double minDeltaVertical)
        {
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            minDeltaHorizontal = double.MaxValue;
            minDeltaVertical = double.MaxValue;

            // drag limits are set by these parameters: canvas top, canvas left, minHeight, minWidth of all selected properties items

            // calculate min value for we can drag to left and top these are depending on the selected properties items
            // calculate min value for MinWidth and MinHeight these are depending on the selected properties items

            foreach (DesignerItem item in designerItems)
            {
                double left = Canvas.GetLeft(item);
                double top = Canvas.GetTop(item);

                // An item with an unset (NaN) position forces the limit to 0.
                minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);

                // The shared limit is the least shrink room over the selection. With heights 100
                // and 60 and MinHeight 30 and 40, room is 70 and 20, so every item may shrink by
                // at most 20. With no items, all limits stay double.MaxValue.
                minDeltaVertical = Math.Min(minDeltaVertical, item.ActualHeight - item.MinHeight);
                minDeltaHorizontal = Math.Min(minDeltaHorizontal, item.ActualWidth - item.MinWidth);
            }

        }
    }
}
