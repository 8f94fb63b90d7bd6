/*
 * Resizes every selected DesignerItem together while the user drags a thumb on an item's edge or
 * corner. The thumb's HorizontalAlignment and VerticalAlignment decide which edges move. Its
 * DataContext must be the DesignerItem, and that item's visual parent must be the DesignerCanvas.
 * Pressing the thumb takes the selection out of the canvas's AttachMgr. Each drag step applies a
 * delta bounded by CalculateDragLimits. Releasing puts the selection back and hides all six guide
 * lines. setAlignment snaps through AttachMgr and draws attachment and alignment guides.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// Only Left/Right and Top/Bottom alignments move edges; with Center or Stretch that axis
    /// changes only through the Min/Max clamps.
    /// </summary>
    public class ResizeThumb : Thumb
    {

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
        }
        #endregion

        /// <summary>
        /// Paired with OnMouseLeftButtonUp: the selection is removed from AttachMgr on press and
        /// re-added on release, so the two calls must stay balanced.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            DesignerItem designerItem = DataContext as DesignerItem;
            DesignerCanvas designer = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

            if (designerItem != null && designer != null && designerItem.IsSelected)
            {
                designer.removeSelectedFromAttachMgr();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            DesignerItem designerItem = DataContext as DesignerItem;
            DesignerCanvas designer = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

            if (designerItem != null && designer != null && designerItem.IsSelected)
            {
                designer.addSelectedToAttachMgr();
            }

            // Hiding a guide passes zero coordinates with the visible flag false.
            designer.showDesignerLine(DesignerLine.Hor1, 0, 0, 0, 0, false);
            designer.showDesignerLine(DesignerLine.Hor2, 0, 0, 0, 0, false);
            designer.showDesignerLine(DesignerLine.Vert1, 0, 0, 0, 0, false);
            designer.showDesignerLine(DesignerLine.Vert2, 0, 0, 0, 0, false);
            designer.showDesignerLine(DesignerLine.HorAttach, 0, 0, 0, 0, false);
            designer.showDesignerLine(DesignerLine.VertAttach, 0, 0, 0, 0, false);
        }

        #region Event Handlers
        /// <summary>
        /// Limits are computed across the whole selection first, so every item gets the same delta
        /// and the item with the least room stops all the others.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem designerItem = DataContext as DesignerItem;
            DesignerCanvas designer = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

            if (designerItem != null && designer != null && designerItem.IsSelected)
            {
                double minLeft, minTop, minDeltaHorizontal, minDeltaVertical;
                CalculateDragLimits(designer.SelectedItems, out minLeft, out minTop,
                                    out minDeltaHorizontal, out minDeltaVertical);

                foreach (ISelectable item in designer.SelectedItems)
                {
                    DesignerItem designerItemX = item as DesignerItem;
                    if (designerItemX != null)
                    {
                        double dragDelta_v;
                        switch (VerticalAlignment)
                        {
                            case VerticalAlignment.Bottom:
                                // Bottom edge: the delta is the negated drag, capped so no item
                                // shrinks below MinHeight. E.g. ActualHeight 100, MinHeight 80,
                                // drag up 30: min(30, 20) = 20, so height becomes 80. Drag down
                                // 10: min(-10, 20) = -10, so height becomes 110.
                                dragDelta_v = Math.Min(-e.VerticalChange, minDeltaVertical);
                                designerItemX.Height = designerItemX.ActualHeight - dragDelta_v;
                                break;
                            case VerticalAlignment.Top:
                                double top = Canvas.GetTop(designerItemX);
                                // Top edge: top moves by the delta and height changes by the
                                // opposite amount, so the bottom stays put. -minTop stops the
                                // topmost item at canvas Y 0; e.g. minTop 5 and a drag of -12 give
                                // max(-5, -12) = -5.
                                dragDelta_v = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);
                                Canvas.SetTop(designerItemX, top + dragDelta_v);
                                designerItemX.Height = designerItemX.ActualHeight - dragDelta_v;
                                break;
                        }

                        double dragDelta_h;
                        switch (HorizontalAlignment)
                        {
                            case HorizontalAlignment.Left:
                                double left = Canvas.GetLeft(designerItemX);
                                // Same rule on the X axis: minLeft stops the leftmost item at
                                // canvas X 0.
                                dragDelta_h = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);
                                Canvas.SetLeft(designerItemX, left + dragDelta_h);
                                designerItemX.Width = designerItemX.ActualWidth - dragDelta_h;
                                break;
                            case HorizontalAlignment.Right:
                                // As with Bottom, only shrinking is capped; growing is limited by
                                // the MaxWidth clamp below.
                                dragDelta_h = Math.Min(-e.HorizontalChange, minDeltaHorizontal);
                                designerItemX.Width = designerItemX.ActualWidth - dragDelta_h;
                                break;
                        }

                        // MaxHeight and MaxWidth are enforced only here, because the drag limits
                        // consider Min values alone.
                        if (designerItemX.Height < designerItemX.MinHeight)
                            designerItemX.Height = designerItemX.MinHeight;

                        if (designerItemX.Height > designerItemX.MaxHeight)
                            designerItemX.Height = designerItemX.MaxHeight;

                        if (designerItemX.Width < designerItemX.MinWidth)
                            designerItemX.Width = designerItemX.MinWidth;

                        if (designerItemX.Width > designerItemX.MaxWidth)
                            designerItemX.Width = designerItemX.MaxWidth;
                    }
                }

                    // Marks the document as changed, but only when the main window is a
                    // RemoteOnAirWindow.
                    RemoteOnAirWindow window = System.Windows.Application.Current.MainWindow as RemoteOnAirWindow;
                    if (window != null)
                        window.Modified = true;

                    e.Handled = true;
                }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// AttachMgr.setMoveAlignment supplies integer offsets and the attached sides. The offsets
        /// are applied to the edge this thumb controls on each selected item, then guides are
        /// redrawn around designerItem alone.
        /// </summary>
        private void setAlignment(DesignerCanvas designer, DesignerItem designerItem)
        {
            if (designer == null || designerItem == null)
                return;

            int xoffset;
            int yoffset;
            AttachDir hConnection;
            AttachDir vConnection;

            designer.AttachMgr.setMoveAlignment(designerItem, out xoffset, out yoffset, out hConnection, out vConnection);

            foreach (ISelectable item in designer.SelectedItems)
            {

                DesignerItem designerItemX = item as DesignerItem;
                if (designerItemX != null)
                {

                    // Left/Top edges shift the position and take the offset out of the size, so
                    // the opposite edge stays fixed; e.g. left 50, width 100, xoffset 3 gives left
                    // 53, width 97. Right/Bottom edges only add the offset to the size.
                    if (HorizontalAlignment == HorizontalAlignment.Left)
                    {
                        double x = Canvas.GetLeft(designerItemX);
                        Canvas.SetLeft(designerItemX, x + xoffset);
                        designerItemX.Width = designerItemX.Width - xoffset;
                    }
                    else if (HorizontalAlignment == HorizontalAlignment.Right)
                    {
                        designerItemX.Width = designerItemX.Width + xoffset;
                    }

                    if (VerticalAlignment == VerticalAlignment.Bottom)
                    {
                        designerItemX.Height = designerItemX.Height + yoffset;
                    }
                    else if (VerticalAlignment == VerticalAlignment.Top)
                    {
                        double y = Canvas.GetTop(designerItemX);
                        Canvas.SetTop(designerItemX, y + yoffset);
                        designerItemX.Height = designerItemX.Height - yoffset;
                    }
                }
            }

            double left = Canvas.GetLeft(designerItem);
            double right = left + designerItem.ActualWidth;
            double top = Canvas.GetTop(designerItem);
            double bottom = top + designerItem.ActualHeight;

            if (hConnection == AttachDir.Left)
            {
                // Attachment stub: a horizontal segment Padding long, running outward from the
                // attached edge at the vertical midpoint; e.g. left 100, Padding 5 draws from x
                // 100 to 95.
                designer.showDesignerLine(DesignerLine.HorAttach, left, left - designer.AttachMgr.Padding,
                                                                  (top + bottom) / 2, (top + bottom) / 2, true);
            }
            else if (hConnection == AttachDir.Right)
            {
                designer.showDesignerLine(DesignerLine.HorAttach, right, right + designer.AttachMgr.Padding,
                                                                  (top + bottom) / 2, (top + bottom) / 2, true);
            }
            else
                designer.showDesignerLine(DesignerLine.HorAttach, 0, 0, 0, 0, false);

            if (vConnection == AttachDir.Top)
            {
                designer.showDesignerLine(DesignerLine.VertAttach, (left + right) / 2, (left + right) / 2, top, top - designer.AttachMgr.Padding, true);
            }
            else if (vConnection == AttachDir.Bottom)
            {
                designer.showDesignerLine(DesignerLine.VertAttach, (left + right) / 2, (left + right) / 2, bottom, bottom + designer.AttachMgr.Padding, true);
            }
            else
                designer.showDesignerLine(DesignerLine.VertAttach, 0, 0, 0, 0, false);

            // Each flag latches once set, so one unselected item sharing that edge is enough.
            bool leftConnection = false;
            bool rightConnection = false;
            bool topConnection = false;
            bool bottomConnection = false;

            foreach (FrameworkElement item in designer.Children)
            {
                DesignerItem itemDst = item as DesignerItem;
                if (itemDst == null || itemDst.IsSelected)
                    continue;

                if (!leftConnection)
                {
                    // Edges are truncated to int before comparing, so 10.2 and 10.9 match but 9.9
                    // and 10.0 do not. Only like edges are compared.
                    leftConnection = (int)left == (int)Canvas.GetLeft(itemDst);
                }

                if (!rightConnection)
                {
                    rightConnection = (int)right == (int)(Canvas.GetLeft(itemDst) + itemDst.ActualWidth);
                }

                if (!topConnection)
                {
                    topConnection = (int)top == (int)Canvas.GetTop(itemDst);
                }

                if (!bottomConnection)
                {
                    bottomConnection = (int)bottom == (int)(Canvas.GetTop(itemDst) + itemDst.ActualHeight);
                }
            }

            // Alignment lines span the whole viewport reported by AttachMgr, unlike the short
            // attachment stubs.
            int viewPortLeft, viewPortRight, viewPortTop, viewPortBottom;
            designer.AttachMgr.getViewPort(out viewPortLeft, out viewPortRight, out viewPortTop, out viewPortBottom);

            if (leftConnection)
                designer.showDesignerLine(DesignerLine.Vert1, left, left, viewPortTop, viewPortBottom, true);
            else
                designer.showDesignerLine(DesignerLine.Vert1, 0, 0, 0, 0, false);

            if (rightConnection)
                designer.showDesignerLine(DesignerLine.Vert2, right, right, viewPortTop, viewPortBottom, true);
            else
                designer.showDesignerLine(DesignerLine.Vert2, 0, 0, 0, 0, false);

            if (topConnection)
                designer.showDesignerLine(DesignerLine.Hor1, viewPortLeft, viewPortRight, top, top, true);
            else
                designer.showDesignerLine(DesignerLine.Hor1, 0, 0, 0, 0, false);

            if (bottomConnection)
                designer.showDesignerLine(DesignerLine.Hor2, viewPortLeft, viewPortRight, bottom, bottom, true);
            else
                designer.showDesignerLine(DesignerLine.Hor2, 0, 0, 0, 0, false);
   
        }

        /// <summary>
        /// Yields the smallest Left and Top in the selection and the least room any item has before
        /// MinWidth/MinHeight. Everything starts at double.MaxValue, so an empty selection leaves
        /// the drag unbounded.
        /// </summary>
        private static void CalculateDragLimits(List<ISelectable> selectedItems, out double minLeft, out double minTop, out double minDeltaHorizontal,
                                         out double minDeltaVertical)
        {
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            minDeltaHorizontal = double.MaxValue;
            minDeltaVertical = double.MaxValue;

            // drag limits are set by these parameters: canvas top, canvas left, minWidth, minHeight
            foreach (ISelectable item in selectedItems)
            {

                DesignerItem designerItem = item as DesignerItem;
                if (designerItem != null)
                {
                    double left = Canvas.GetLeft(designerItem);
                    double top = Canvas.GetTop(designerItem);

                    // An unset (NaN) coordinate resets the limit to 0 at that point, blocking
                    // movement toward the origin.
                    minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                    minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);

                    // E.g. heights 100 and 60 with MinHeight 80 and 50: min(20, 10) = 10, so the
                    // whole selection can shrink only 10.
                    minDeltaVertical = Math.Min(minDeltaVertical, designerItem.ActualHeight - designerItem.MinHeight);
                    minDeltaHorizontal = Math.Min(minDeltaHorizontal, designerItem.ActualWidth - designerItem.MinWidth);
                }
            }
        }

        #endregion
    }
}
