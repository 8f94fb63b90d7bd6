using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using RemoteOnAir.Interfaces;

namespace RemoteOnAir.Designer
{
    public class DragObject
	{
		/// <summary>
		/// Type
		/// </summary>
		public Type Type
		{
			get;
			set;
		}
		/// <summary>
		/// Desired size
		/// </summary>
		public System.Drawing.Size? DesiredSize
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Implements magnetic aligment of the properties
	/// </summary>
	public class AttachMgr
	{
		#region private fields.
		/// <summary>
		/// Contains the list of FrameWorkElements 
		/// with the same left x-indexes
		/// </summary>
		private SortedList<int, List<FrameworkElement>> _leftBounds = new SortedList<int, List<FrameworkElement>>();

		/// <summary>
		/// Contains the list of FrameWorkElements 
		/// with the same right x-indexes
		/// </summary>
		private SortedList<int, List<FrameworkElement>> _rightBounds = new SortedList<int, List<FrameworkElement>>();

		/// <summary>
		/// Contains the list of FrameWorkElements 
		/// with the same top y-indexes
		/// </summary>
		private SortedList<int, List<FrameworkElement>> _topBounds = new SortedList<int, List<FrameworkElement>>();

		/// <summary>
		/// Contains the list of FrameWorkElements 
		/// with the same bottom y-indexes
		/// </summary>
		private SortedList<int, List<FrameworkElement>> _bottomBounds = new SortedList<int, List<FrameworkElement>>();
		#endregion // private fields.

		#region properties
		private SortedList<int, List<FrameworkElement>> LeftBounds
		{
			get { return _leftBounds; }
		}

		private SortedList<int, List<FrameworkElement>> RightBounds
		{
			get { return _rightBounds; }
		}

		private SortedList<int, List<FrameworkElement>> TopBounds
		{
			get { return _topBounds; }
		}

		private SortedList<int, List<FrameworkElement>> BottomBounds
		{
			get { return _bottomBounds; }
		}

		private int ViewPortLeft
		{
			get;
			set;
		}

		private int ViewPortRight
		{
			get;
			set;
		}

		private int ViewPortTop
		{
			get;
			set;
		}

		private int ViewPortBottom
		{
			get;
			set;
		}

		/// <summary>
		/// Attach padding: if elements' border is this close to 
		/// another border or viewport then the attachment occurs
		/// </summary>
		public int Padding
		{
			get;
			set;
		}
		#endregion properties

		#region public methods.
		/// <summary>
		/// Constructor
		/// </summary>
		public AttachMgr()
		{
			// These values hold until setViewPort is called.
			ViewPortLeft = 0;
			ViewPortRight = 10;
			ViewPortTop = 10;
			ViewPortBottom = 0;
			// Padding is both the snap distance and the gap kept from the viewport edges and from
			// glued neighbours.
			Padding = 5;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="padding"> Padding</param>
		public AttachMgr(int padding)
			: this()
		{
			Padding = padding;
		}

		/// <summary>
		/// Sets the viewport rect. 
		/// This rect is used to check that the properies 
		/// got to the viewport
		/// </summary>
		/// <param name="left"> left border of viewport</param>
		/// <param name="right"> right border of viewport</param>
		/// <param name="top"> top border of viewport</param>
		/// <param name="bottom"> bottom border of viewport</param>
		public void setViewPort(int left, int right, int top, int bottom)
		{
			ViewPortLeft = left;
			ViewPortRight = right;
			ViewPortTop = top;
			ViewPortBottom = bottom;
		}

		/// <summary>
		/// Returns viewport boundraries
		/// </summary>
		/// <param name="left"> left border of viewport</param>
		/// <param name="right"> right border of viewport</param>
		/// <param name="top"> top border of viewport</param>
		/// <param name="bottom"> bottom border of viewport</param>
		public void getViewPort(out int left, out int right, out int top, out int bottom)
		{
			left = ViewPortLeft;
			right = ViewPortRight;
			top = ViewPortTop;
			bottom = ViewPortBottom;
		}

		/// <summary>
		/// Adds the FrameworkElement into the list of elements
		/// </summary>
		/// <param name="element"> FrameworkElement to add in</param>
		public void addElement(FrameworkElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			// Edges are truncated to int. removeElement uses the same truncation, so an unmoved
			// element yields the same four keys. An element whose Canvas.Left is NaN (unset) gives
			// the integer cast of NaN, not 0.
			int left = (int)DesignerCanvas.GetLeft(element);
			int right = left + (int)element.ActualWidth;
			int top = (int)DesignerCanvas.GetTop(element);
			int bottom = top + (int)element.ActualHeight;

			// add field to sorted lists.
			addElementInternal(element, left, LeftBounds);
			addElementInternal(element, right, RightBounds);
			addElementInternal(element, top, TopBounds);
			addElementInternal(element, bottom, BottomBounds);
		}

		/// <summary>
		/// Removes a FrameworkElement from the list of elements.
		/// </summary>
		/// <param name="element"> FrameworkElement to be removed</param>
		public void removeElement(FrameworkElement element)
		{
			// Keys are rebuilt from the element's current position and size, so this must run
			// before the element is moved or resized. Otherwise the lookup misses, the old entries
			// stay in the lists, and later moves snap to an edge that no longer exists.
			int left = (int)DesignerCanvas.GetLeft(element);
			int right = left + (int)element.ActualWidth;
			int top = (int)DesignerCanvas.GetTop(element);
			int bottom = top + (int)element.ActualHeight;

			// remove field to sorted lists.
			removeElementInternal(element, left, LeftBounds);
			removeElementInternal(element, right, RightBounds);
			removeElementInternal(element, top, TopBounds);
			removeElementInternal(element, bottom, BottomBounds);
		}

		/// <summary>
		/// Calculates if a FrameworkElement is in alignment with other 
		/// properties and the viewport and return the change needed to perform the 
		/// align operation.
		/// </summary>
		/// <param name="element"> FrameworkElement to be aligned</param>
		/// <param name="horDelta"> the horizontal corrective change to be applied to align the element</param>
		/// <param name="vertDelta"> the vertical corrective change to be applied to align the element</param>
		/// <param name="horDir"> the definition of desired horizontal gluing position</param>
		/// <param name="vertDir"> the definition of desired vertical gluing position</param>
        public void setMoveAlignment(FrameworkElement element, 
			out int horDelta, out int vertDelta, 
			out AttachDir horDir, out AttachDir vertDir)
		{
            // check alignment with hor lines
            setHorAlignment(element, out horDelta, out horDir);

            // check changes align with vert boundraries
            setVertAlignment(element, out vertDelta, out vertDir);
		}
        #endregion // public methods.

        #region private methods.

        /// <summary>
        /// Removed an element from internal sorted lists.
        /// </summary>
        /// <param name="element"> element to remove</param>
        /// <param name="key"> key to which the element was added before</param>
        /// <param name="sortedElements"> list of elements to remove from.</param>
        private void removeElementInternal(FrameworkElement element, int key, SortedList<int, List<FrameworkElement>> sortedElements)
		{
			List<FrameworkElement> prevFrameworkElements;
			if (sortedElements.TryGetValue(key, out prevFrameworkElements))
			{
				prevFrameworkElements.Remove(element);
				// Empty keys are dropped so findCloser only ever sees coordinates that some
				// element still occupies.
				if (prevFrameworkElements.Count == 0)
				{
					sortedElements.Remove(key);
				}
			}
		}

		/// <summary>
		/// Adds an element to internal sorted lists.
		/// </summary>
		/// <param name="element"> element to remove</param>
		/// <param name="key"> key to which the element will be added</param>
		/// <param name="sortedElements"> list of elements to add to.</param>
		private void addElementInternal(FrameworkElement element, int key, SortedList<int, List<FrameworkElement>> sortedElements)
		{
			List<FrameworkElement> prevFrameworkElements;
			if (!sortedElements.TryGetValue(key, out prevFrameworkElements))
			{
				prevFrameworkElements = new List<FrameworkElement>();
				sortedElements.Add(key, prevFrameworkElements);
			}
			prevFrameworkElements.Add(element);
		}

		/// <summary>
		/// Calculates the delta of the horizontal alignment of the element with
		/// the viewport and the property borders. 
		/// </summary>
		/// <param name="element"> Property element</param>
		/// <param name="horDelta"> how much element is out of alignment.</param>
		/// <param name="dir"> dir from which the element wants to be attached</param>
		private void setHorAlignment(FrameworkElement element, out int horDelta, out AttachDir dir)
		{
			int left = (int)DesignerCanvas.GetLeft(element);
			int right = left + (int)element.ActualWidth;

			int topBorder = (int)DesignerCanvas.GetTop(element);
			int bottomBorder = topBorder + (int)element.ActualHeight;

			horDelta = 0;
			dir = AttachDir.None;

			int delta = left - (int)ViewPortLeft;
			// Pushes the element to sit exactly Padding in from the viewport edge. With Padding 5,
			// ViewPortLeft 0 and left 3: delta 3, horDelta 2, so left ends at 5. An element at
			// delta 0, or at Padding or more, is left alone.
			if (delta < Padding && delta > 0)
			{
				horDelta = Padding - delta;
				return;
			}

			// check right boundaries of the canvas 
			delta = ViewPortRight - right;
			// With ViewPortRight 800, right 797 and Padding 5: delta 3, horDelta -2, so right ends
			// at 795.
			if (delta < Padding && delta > 0)
			{
				horDelta = -Padding + delta;
				return;
			}

			// check left elements matching FrameWorkElement borders.
			delta = findCloser(LeftBounds.Keys, left);
			// Checks run in priority order and the first match wins. The order is viewport edges,
			// then same-edge alignment (left to left, right to right), then gluing with a Padding
			// gap to a neighbour.
			if (Math.Abs(delta) < Padding)
			{
				horDelta = delta;
				return;
			}

			// check right elements matching FrameWorkElement borders.
			delta = findCloser(RightBounds.Keys, right);
			if (Math.Abs(delta) < Padding)
			{
				horDelta = delta;
				return;
			}

			// check right elements matching left FrameWorkElement borders.
			delta = findCloser(LeftBounds.Keys, right);
			// A neighbour's left edge lies just right of this element's right edge. Moving left
			// keeps a gap of exactly Padding. With right 97, neighbour left 100 and Padding 5:
			// delta 3, horDelta -2, gap 5.
			if (delta < Padding && delta > 0)
			{
				horDelta = -(Padding - delta);
				dir = AttachDir.Right;
				return;
			}

			// check left elements matching right FrameWorkElement borders.
			delta = findCloser(RightBounds.Keys, left);
			// A neighbour's right edge lies just left of this element's left edge, so only
			// negative deltas count. With neighbour right 100, left 103 and Padding 5: delta -3,
			// horDelta 2, left 105.
			if (Math.Abs(delta) < Padding && delta < 0)
			{
				horDelta = Padding + delta;
				dir = AttachDir.Left;
				return;
			}
		}

		/// <summary>
		/// Calculates the delta of the vertical alignment of the element with
		/// the viewport and the property borders. 
		/// </summary>
		/// <param name="element"> Property element</param>
		/// <param name="vertDelta"> how much element is out of alignment.</param>
		/// <param name="dir"> dir from which the element wants to be attached</param>
		private void setVertAlignment(FrameworkElement element, out int vertDelta, out AttachDir dir)
		{
            int leftBorder =    (int)DesignerCanvas.GetLeft(element);
            int rightBorder =   leftBorder + (int)element.ActualWidth;

            int top = (int)DesignerCanvas.GetTop(element);
            int bottom = top + (int)element.ActualHeight;

            vertDelta = 0;
            dir = AttachDir.None;

            // check top boundaries of the canvas 
            int delta = top - (int)ViewPortTop;
            // Vertical checks mirror setHorAlignment: viewport top and bottom, then same edges,
            // then gluing below or above a neighbour.
            if (delta < Padding && delta > 0)
            {
                vertDelta = Padding - delta;
                return;
            }

            // check bottom boundaries of the canvas 
            delta = ViewPortBottom - bottom;
            if (delta < Padding && delta > 0)
            {
                vertDelta = delta - Padding;
                return;
            }

            // check top boundaries of the FrameWorkElements 
            delta = findCloser(TopBounds.Keys, top);
            if (Math.Abs(delta) < Padding)
            {
                vertDelta = delta;
                return;
            }

            // check bottom boundaries of the FrameWorkElements 
            delta = findCloser(BottomBounds.Keys, bottom);
            if (Math.Abs(delta) < Padding)
            {
                vertDelta = delta;
                return;
            }


            // check bottom boundaries of the top property elements
            delta = findCloser(TopBounds.Keys, bottom);
            if (delta < Padding && delta > 0)
            {
                vertDelta = -(Padding - delta);
                dir = AttachDir.Bottom;
                return;
            }

            // check top boundaries of the bottom property elements
            delta = findCloser(BottomBounds.Keys, top);
            if (Math.Abs(delta) < Padding && delta < 0)
            {
                vertDelta = Padding + delta;
                dir = AttachDir.Top;
                return;
            }
		}

		/// <summary>
		/// Finds the closer index in the array.
		/// The array is sorted while the value is not
		/// </summary>
		/// <param name="sortedValues"> the array to find in</param>
		/// <param name="value"> the value to find</param>
		/// <returns> the 'closest' value to the searched one</returns>
		private int findCloser(IList<int> sortedValues, int value)
		{
			// An empty list yields 0. Callers treat |0| < Padding as a match, so the search ends
			// with no move. All four lists are filled and emptied together, so the later lists
			// would be empty as well.
			if ((sortedValues == null) || (sortedValues.Count == 0))
			{
				return 0;
			}

			int len = sortedValues.Count - 1;
			int min = 0;
			int middle = 0;

			// Binary search that narrows [min, len] until the two indexes are adjacent. "len" is
			// the upper index, not a count. A hit at a middle index returns 0 at once. A hit at
			// either end is caught by the delta comparison below.
			while (len - min > 1)
			{
				middle = (len + min) / 2;
				int middleVal = sortedValues[middle];
				if (middleVal == value)
				{
					return 0;
				}
				else if (middleVal > value)
				{
					len = middle;
				}
				else
				{
					min = middle;
				}
			}

			// The result is the signed offset (closest key - value). Ties go to the larger key.
			// For keys {10, 40}: value 37 gives 3, value 12 gives -2, and value 5 gives 5.
			int deltaMax = sortedValues[len] - value;
			int deltaMin = sortedValues[min] - value;

			if (Math.Abs(deltaMax) <= Math.Abs(deltaMin))
			{
				return deltaMax;
			}

			return deltaMin;

		}
		#endregion
	}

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

					int childLeft = (int)DesignerCanvas.GetLeft(childItem);
					int childRight = childLeft + (int)childItem.ActualWidth;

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
