/*
 * Snaps a dragged element to nearby edges on a WPF Canvas. addElement and removeElement index each
 * element in four SortedLists under its left, right, top and bottom coordinates, which come from
 * Canvas.GetLeft/GetTop plus ActualWidth/ActualHeight, truncated to int. setMoveAlignment then
 * computes a horizontal and a vertical offset, checking in turn the viewport edges, the indexed
 * edges to line up with, and the opposite edges to sit beside at a padding gap. findCloser finds
 * the nearest indexed coordinate by binary search over a list's keys. An element must be removed
 * before it moves or resizes, since removal recomputes the same keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RemoteOnAir
{
    public class AttachMgr
    {
        /// <summary>
        /// Each key is an edge coordinate, and its list holds every element with that edge there,
        /// so several elements can share one key.
        /// </summary>
        private SortedList<int, List<FrameworkElement>> m_leftBounds =
            new SortedList<int, List<FrameworkElement>>();
        private SortedList<int, List<FrameworkElement>> m_rightBounds =
            new SortedList<int, List<FrameworkElement>>();
        private SortedList<int, List<FrameworkElement>> m_topBounds =
            new SortedList<int, List<FrameworkElement>>();
        private SortedList<int, List<FrameworkElement>> m_bottomBounds =
            new SortedList<int, List<FrameworkElement>>();
        /// <summary>
        /// Until setViewPort is called, the viewport is left 0, right 10, top 10, bottom 0.
        /// </summary>
        private int m_viewPortLeft;
        private int m_viewPortRight = 10;
        private int m_viewPortTop = 10;
        private int m_viewPortBottom;
        /// <summary>
        /// Padding is both the snapping range and the gap kept from viewport edges and from
        /// neighbours; the constructor overwrites this 5.
        /// </summary>
        private int m_padding = 5;

        public int Padding
        {
            get { return m_padding; }
        }

        public AttachMgr(int padding)
        {
            m_padding = padding;
        }

        public void setViewPort(int left, int right, int top, int bottom)
        {
            m_viewPortLeft = left;
            m_viewPortRight = right;
            m_viewPortTop = top;
            m_viewPortBottom = bottom;
        }

        public void getViewPort(out int left, out int right, out int top, out int bottom)
        {
            left = m_viewPortLeft;
            right = m_viewPortRight;
            top = m_viewPortTop;
            bottom = m_viewPortBottom;
        }

        /// <summary>
        /// Edges come from the current Canvas position and ActualWidth/ActualHeight, so the element
        /// needs to be laid out for its size to count; fractions are truncated, e.g. left 10.7 and
        /// width 20.9 give keys 10 and 30.
        /// </summary>
        public void addElement(FrameworkElement element)
        {
            int left = (int)Canvas.GetLeft(element);
            int right = left + (int)element.ActualWidth;
            int top = (int)Canvas.GetTop(element);
            int bottom = top + (int)element.ActualHeight;

            // A missing key gets an empty list before the add; if the element is already listed
            // under a checked key, the method returns early and the element is not added again.
            if (m_leftBounds.ContainsKey(left))
            {
                List<FrameworkElement> l = m_leftBounds[left];
                if (l != null && l.Contains(element))
                {
                    return;
                }
            }
            else
            {
                m_leftBounds.Add(left, new List<FrameworkElement>());
            }

            if (m_rightBounds.ContainsKey(right))
            {
                List<FrameworkElement> r = m_rightBounds[right];
                if (r != null && r.Contains(element))
                {
                    return;
                }
            }
            else
            {
                m_rightBounds.Add(right, new List<FrameworkElement>());
            }

            if (m_topBounds.ContainsKey(top))
            {
                List<FrameworkElement> t = m_topBounds[top];
                if (t != null && t.Contains(element))
                {
                    return;
                }
            }
            else
            {
                m_topBounds.Add(top, new List<FrameworkElement>());
            }

            if (m_bottomBounds.ContainsKey(bottom))
            {
                List<FrameworkElement> b = m_bottomBounds[bottom];
                if (b != null && b.Contains(element))
                {
                    return;
                }
            }
            else
            {
                m_bottomBounds.Add(bottom, new List<FrameworkElement>());
            }

            // Only reached when none of the four lists already held the element, so each edge list
            // gains it once.
            m_leftBounds[left].Add(element);
            m_rightBounds[right].Add(element);
            m_topBounds[top].Add(element);
            m_bottomBounds[bottom].Add(element);
        }

        /// <summary>
        /// Keys are recomputed from the current position and size, so this must run before the
        /// element moves or resizes; otherwise the old keys are not found and the element stays
        /// indexed.
        /// </summary>
        public void removeElement(FrameworkElement element)
        {
            int left = (int)Canvas.GetLeft(element);
            int right = left + (int)element.ActualWidth;
            int top = (int)Canvas.GetTop(element);
            int bottom = top + (int)element.ActualHeight;

            if (m_leftBounds.ContainsKey(left))
            {
                List<FrameworkElement> l = m_leftBounds[left];
                if (l != null)
                {
                    l.Remove(element);
                    // An emptied list is dropped along with its key, so that coordinate stops
                    // being a snapping target in findCloser.
                    if (l.Count == 0)
                    {
                        m_leftBounds[left] = null;
                        m_leftBounds.Remove(left);
                    }
                }
            }

            if (m_rightBounds.ContainsKey(right))
            {
                List<FrameworkElement> r = m_rightBounds[right];
                if (r != null)
                {
                    r.Remove(element);
                    if (r.Count == 0)
                    {
                        m_rightBounds[right] = null;
                        m_rightBounds.Remove(right);
                    }
                }
            }
            
            if (m_topBounds.ContainsKey(top))
            {
                List<FrameworkElement> t = m_topBounds[top];
                if (t != null)
                {
                    t.Remove(element);
                    if (t.Count == 0)
                    {
                        m_topBounds[top] = null;
                        m_topBounds.Remove(top);
                    }
                }
            }
            if (m_bottomBounds.ContainsKey(bottom))
            {
                List<FrameworkElement> b = m_bottomBounds[bottom];
                if (b != null)
                {
                    b.Remove(element);
                    if (b.Count == 0)
                    {
                        m_bottomBounds[bottom] = null;
                        m_bottomBounds.Remove(bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Both axes are computed independently; horDir and vertDir stay None unless the element
        /// was placed beside a neighbour's opposite edge.
        /// </summary>
        public void setMoveAlignment(FrameworkElement element, out int horDelta, out int vertDelta, out AttachDir horDir, out AttachDir vertDir)
        {
            setHorAlignment(element, out horDelta, out horDir);
            setVertAlignment(element, out vertDelta, out vertDir);
        }
        
        private void setHorAlignment(FrameworkElement element, out int horDelta, out AttachDir dir)
        {
            int left = (int)Canvas.GetLeft(element);
            int right = left + (int)element.ActualWidth;
            horDelta = 0;
            dir = AttachDir.None; 
        
            // Checks run in order and the first hit wins: viewport left, viewport right, left to
            // left, right to right, right to a neighbour's left, left to a neighbour's right. Here
            // only a delta strictly between 0 and padding counts; with padding 5, viewport left 0
            // and left 2, the delta is 3, moving left to 5.
            int delta = left - m_viewPortLeft;
            if (delta < m_padding && delta > 0)
            {
                horDelta = m_padding - delta;
                return;
            }
            // Example: viewport right 100 and right 98 give delta 2 and horDelta -3, moving the
            // right edge to 95.
            delta = m_viewPortRight - right;
            if (delta < m_padding && delta > 0)
            {
                horDelta = -m_padding + delta;
                return;
            }
            // Aligns the left edge with the nearest indexed left edge. A zero result also passes,
            // so an exact match, or an empty list, ends the search with no shift.
            delta = findCloser(m_leftBounds, left);
            if (Math.Abs(delta) < m_padding)
            {
                horDelta = delta;
                return;
            }
            delta = findCloser(m_rightBounds, right);
            if (Math.Abs(delta) < m_padding)
            {
                horDelta = delta;
                return;
            }
            // Nearest left edge relative to the element's right edge: with a left edge at 100,
            // right 98 and padding 5, delta is 2 and horDelta is -3, leaving a gap of 5; Right
            // marks the neighbour's side.
            delta = findCloser(m_leftBounds, right);
            if (delta < m_padding && delta > 0)
            {
                horDelta = -(m_padding - delta);
                dir = AttachDir.Right;
                return;
            }
            // Mirror case: a right edge at 50 and left 52 give delta -2 and horDelta 3, so left
            // moves to 55, 5 clear of the neighbour.
            delta = findCloser(m_rightBounds, left);
            if (Math.Abs(delta) < m_padding && delta < 0)
            {                 
                horDelta = m_padding + delta;
                dir = AttachDir.Left;
                return;
            }
        }

        /// <summary>
        /// Same order as setHorAlignment, with top and bottom in place of left and right; Bottom
        /// and Top mark the neighbour's side.
        /// </summary>
        private void setVertAlignment(FrameworkElement element, out int vertDelta, out AttachDir dir)
        {
            int top = (int)Canvas.GetTop(element);
            int bottom = top + (int)element.ActualHeight;
            vertDelta = 0;
            dir = AttachDir.None;
        
            int delta = top - m_viewPortTop;
            if (delta < m_padding && delta > 0)
            {
                vertDelta = m_padding - delta;
                return;
            }
            // Example: viewport bottom 200, bottom 197 and padding 5 give delta 3 and vertDelta
            // -2.
            delta = m_viewPortBottom - bottom;
            if (delta < m_padding && delta > 0)
            {
                vertDelta = delta - m_padding;
                return;
            }               
            delta = findCloser(m_topBounds, top);
            if (Math.Abs(delta) < m_padding)
            {
                vertDelta = delta;
                return;
            }
            delta = findCloser(m_bottomBounds, bottom);
            if (Math.Abs(delta) < m_padding)
            {
                vertDelta = delta;
                return;
            }
            delta = findCloser(m_topBounds, bottom);
            if (delta < m_padding && delta > 0)
            {
                vertDelta = -(m_padding - delta);
                dir = AttachDir.Bottom;
                return;
            }
            delta = findCloser(m_bottomBounds, top);
            if (Math.Abs(delta) < m_padding && delta < 0)
            {
                vertDelta = m_padding + delta;
                dir = AttachDir.Top;
                return;
            }
        }

        /// <summary>
        /// Returns the signed distance (key minus bound) to the nearest key, found by binary
        /// search. The loop stops once the upper index max and the lower index min are adjacent,
        /// and the closer of the two wins, the lower one on a tie. Example with keys 10, 20, 30
        /// and bound 24: max ends at 2, min at 1, deltaMax is 6, deltaMin is -4, so it returns -4.
        /// </summary>
        private int findCloser(SortedList<int, List<FrameworkElement>> lst, int bound)
        {
            // An empty list reports 0, the same value as an exact match.
            if (lst.Count == 0)
            {
                return 0;
            }
            int max = lst.Count - 1;
            int min = 0;
            int m = 0;

            // With one key the loop is skipped and min and max both point at it. A bound outside
            // the keys ends at the first or last pair: keys 10, 20, 30 and bound 5 return 5.
            while (max - min > 1)
            {
                m = (max + min) / 2;
                int x = lst.Keys[m];
                if (x == bound)
                {
                    return 0;
                }
                if (x > bound)
                {
                    max = m;
                }
                else
                {
                    min = m;
                }
            }

            int deltaMax = lst.Keys[max] - bound;
            int deltaMin = lst.Keys[min] - bound;
            return Math.Abs(deltaMax) < Math.Abs(deltaMin) ? deltaMax : deltaMin;
        }
    }

    internal class RangeKeyComparer : IEqualityComparer<double>
    {
        private double m_delta;

        public RangeKeyComparer(double delta)
        {
            m_delta = delta;
        }

        #region IEqualityComparer Members

        public bool Equals(double x, double y)
        {
            return true;
        }

        public int GetHashCode(double obj)
        {
            return obj.GetHashCode();
        }

        #endregion
    }
}
