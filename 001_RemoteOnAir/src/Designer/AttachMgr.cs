using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RemoteOnAir.Designer
{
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

			horDelta = 0;
			dir = AttachDir.None;

			int delta = left - ViewPortLeft;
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
            int top = (int)DesignerCanvas.GetTop(element);
            int bottom = top + (int)element.ActualHeight;

            vertDelta = 0;
            dir = AttachDir.None;

            // check top boundaries of the canvas 
            int delta = top - ViewPortTop;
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

			int max = sortedValues.Count - 1;
			int min = 0;
			int middle = 0;

			// Binary search that narrows [min, max] until the two indexes are adjacent. A hit at a
			// middle index returns 0 at once. A hit at either end is caught by the delta
			// comparison below.
			while (max - min > 1)
			{
				middle = (max + min) / 2;
				int middleVal = sortedValues[middle];
				if (middleVal == value)
				{
					return 0;
				}
				else if (middleVal > value)
				{
					max = middle;
				}
				else
				{
					min = middle;
				}
			}

			// The result is the signed offset (closest key - value). Ties go to the larger key.
			// For keys {10, 40}: value 37 gives 3, value 12 gives -2, and value 5 gives 5.
			int deltaMax = sortedValues[max] - value;
			int deltaMin = sortedValues[min] - value;

			if (Math.Abs(deltaMax) <= Math.Abs(deltaMin))
			{
				return deltaMax;
			}

			return deltaMin;

		}
		#endregion
	}
}
