using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using RemoteOnAir.Interfaces;

namespace RemoteOnAir.Designer
{
	/// <summary>
	/// Responsible for dragging and aligning selected items
	/// </summary>
	public class DragThumb : Thumb
	{
		public DragThumb()
		{
			// bind event handlers
			DragDelta += new DragDeltaEventHandler(DragThumb_DragDelta);
		}

		/// <summary>
		/// Handles left down event. Just to remove selected properties from AttachMgr
		/// before dragging.
		/// </summary>
		/// <param name="e">Mouse button event args</param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			// Selected items leave the attach lists before they move. Their stored keys still
			// match their positions here, and while dragging they do not snap to their own edges.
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
			// Selected items are re-added at their final positions, and all six guide lines are
			// hidden.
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
		/// Event handler for which handles item dragging and aligning.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event args</param>
		private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			DesignerItem designerItem = DataContext as DesignerItem;

			if (designerItem != null && designerItem.IsSelected)
			{
				if (VisualTreeHelper.GetParent(designerItem) is DesignerCanvas designer)
				{
					// Selected entries that are not DesignerItems are ignored.
					var designerItems = designer.SelectedItems.Select(s => s as DesignerItem).Where(di => di != null);

					// Calculate the constraints of the drag.		
					double minLeft = designerItems.Select(di => double.IsNaN(Canvas.GetLeft(di)) ? 0 : Canvas.GetLeft(di)).Min();
					double minTop = designerItems.Select(di => double.IsNaN(Canvas.GetTop(di)) ? 0 : Canvas.GetTop(di)).Min();

					// the selected items may not be moved past the left and top of the canvas
					double horDelta = Math.Max(-minLeft, e.HorizontalChange);
					double vertDelta = Math.Max(-minTop, e.VerticalChange);

					MoveSelectedItems(designer, horDelta, vertDelta);
					// Order matters here. Moving first lets the snap be measured at the new
					// position. The snap delta comes from the dragged item only, but every
					// selected item is shifted by it.
					SetAlignment(designer, designerItem);
					designer.InvalidateMeasure();
					// Every drag step flags the layout as modified, even when clamping and
					// snapping leave the items where they were.
					SetModified(true);
				}
			}

		}

		/// <summary>
		/// Moves the selected elements on the canvas.
		/// </summary>
		/// <param name="designerCanvas">Designer canvas</param>
		/// <param name="horDelta">Horizontal change</param>
		/// <param name="vertDelta">Vertical change</param>
		private void MoveSelectedItems(DesignerCanvas designerCanvas, double horDelta, double vertDelta)
		{
			// Move the designer items
			foreach (ISelectable item in designerCanvas.SelectedItems)
			{
				if (item is DesignerItem designerItem)
				{
					double left = double.IsNaN(Canvas.GetLeft(designerItem)) ? 0 : Canvas.GetLeft(designerItem);
					double top = double.IsNaN(Canvas.GetTop(designerItem)) ? 0 : Canvas.GetTop(designerItem);

					DesignerCanvas.SetLeft(designerItem, left + horDelta);
					DesignerCanvas.SetTop(designerItem, top + vertDelta);
				}
			}
		}

		/// <summary>
		/// Sets/resets the modified flag in the main window
		/// </summary>
		/// <param name="bModified">Modified flag. True by default</param>
        private void SetModified(bool bModified=true)
        {
            // Only a main window of type RemoteOnAirWindow is flagged. Any other or missing main
            // window makes this a no-op.
            var mainWindow = System.Windows.Application.Current.MainWindow as RemoteOnAirWindow;
            if (mainWindow != null)
                mainWindow.Modified = bModified;
        }


		/// <summary>
		/// Sets the alignment helping lines
		/// </summary>
		/// <param name="designerCanvas">The designer canvas</param>
		/// <param name="designerItem">Designer item being aligned</param>
		private void SetAlignment(DesignerCanvas designerCanvas, DesignerItem designerItem)
		{
			// determine alignment deltas
			int horDelta, vertDelta;

			// determine glueing positions
			AttachDir horDir, vertDir;
			// Each delta is 0 when nothing matched, so the second move is then a no-op.
			designerCanvas.AttachMgr.setMoveAlignment(designerItem, out horDelta, out vertDelta, out horDir, out vertDir);

			// move the designer items so that it aligns or glues with the other properties
			MoveSelectedItems(designerCanvas, horDelta, vertDelta);

			// update the middle line
			double left = Canvas.GetLeft(designerItem);
			int right = (int)left + (int)designerItem.ActualWidth;
			double top = Canvas.GetTop(designerItem);
			int bottom = (int)top + (int)designerItem.ActualHeight;

			if (horDir == AttachDir.Left)
			{
				// Short attach marker at the item's vertical midpoint. It runs from the glued edge
				// outwards by Padding, across the gap toward the neighbour.
				designerCanvas.showDesignerLine(DesignerLine.HorAttach, left, left - designerCanvas.AttachMgr.Padding, (top + bottom) / 2, (top + bottom) / 2, true);
			}
			else if (horDir == AttachDir.Right)
			{
				designerCanvas.showDesignerLine(DesignerLine.HorAttach, right, right + designerCanvas.AttachMgr.Padding, (top + bottom) / 2, (top + bottom) / 2, true);
			}
			else
			{
				designerCanvas.showDesignerLine(DesignerLine.HorAttach, 0, 0, 0, 0, false);
			}

			if (vertDir == AttachDir.Top)
			{
				designerCanvas.showDesignerLine(DesignerLine.VertAttach, (left + right) / 2, (left + right) / 2, top, top - designerCanvas.AttachMgr.Padding, true);
			}
			else if (vertDir == AttachDir.Bottom)
			{
				designerCanvas.showDesignerLine(DesignerLine.VertAttach, (left + right) / 2, (left + right) / 2, bottom, bottom + designerCanvas.AttachMgr.Padding, true);
			}
			else
			{
				designerCanvas.showDesignerLine(DesignerLine.VertAttach, 0, 0, 0, 0, false);
			}


			bool isLeftAligned = false;
			bool isRightAligned = false;
			bool isTopAligned = false;
			bool isBottomAligned = false;
			int viewPortLeft, viewPortRight, viewPortTop, viewPortBottom;

			designerCanvas.AttachMgr.getViewPort(out viewPortLeft, out viewPortRight, out viewPortTop, out viewPortBottom);

			// update guidelines
			foreach (var child in designerCanvas.Children)
			{
				if (child is DesignerItem childItem && childItem.IsSelected == false)
				{
					// Check for aligned properties
					if (isLeftAligned == false)
					{
						// Flags latch once true. Only unselected items count, and edges are
						// compared after int truncation.
						if ((int)left == (int)DesignerCanvas.GetLeft(childItem))
						{
							isLeftAligned = true;
						}
					}

					if (isRightAligned == false)
					{
						if (right == (int)DesignerCanvas.GetLeft(childItem) + (int)childItem.ActualWidth)
						{
							isRightAligned = true;
						}
					}

					if (isTopAligned == false)
					{
						if ((int)top == (int)DesignerCanvas.GetTop(childItem))
						{
							isTopAligned = true;
						}
					}

					if (isBottomAligned == false)
					{
						if (bottom == (int)DesignerCanvas.GetTop(childItem) + (int)childItem.ActualHeight)
						{
							isBottomAligned = true;
						}
					}
				}
			}

			// Vertical guide at the left edge across the whole viewport height. It shows when some
			// unselected item shares the left edge, or when the item sits exactly where the
			// viewport snap puts it. Glued neighbours do not light the guides.
			if ((isLeftAligned == true) || (viewPortLeft + designerCanvas.AttachMgr.Padding == (int)left))
			{
				designerCanvas.showDesignerLine(DesignerLine.Vert1, left, left, viewPortTop, viewPortBottom, true);
			}
			else
			{
				designerCanvas.showDesignerLine(DesignerLine.Vert1, 0, 0, 0, 0, false);
			}

			if (isRightAligned == true || (viewPortRight - designerCanvas.AttachMgr.Padding == right))
			{
				designerCanvas.showDesignerLine(DesignerLine.Vert2, right, right, viewPortTop, viewPortBottom, true);
			}
			else
			{
				designerCanvas.showDesignerLine(DesignerLine.Vert2, 0, 0, 0, 0, false);
			}

			if (isTopAligned == true || (viewPortTop + designerCanvas.AttachMgr.Padding == (int)top))
			{
				designerCanvas.showDesignerLine(DesignerLine.Hor1, viewPortLeft, viewPortRight, top, top, true);
			}
			else
			{
				designerCanvas.showDesignerLine(DesignerLine.Hor1, 0, 0, 0, 0, false);
			}

			if (isBottomAligned == true || (viewPortBottom - designerCanvas.AttachMgr.Padding == bottom))
			{
				designerCanvas.showDesignerLine(DesignerLine.Hor2, viewPortLeft, viewPortRight, bottom, bottom, true);
			}
			else
			{
				designerCanvas.showDesignerLine(DesignerLine.Hor2, 0, 0, 0, 0, false);
			}
		}
	}
}
