/*
 * An adorner over the designer canvas that draws a dashed rectangle from the press point to the
 * pointer and selects each item it fully encloses. While the left button is held it captures the
 * mouse and rebuilds the selection on every move. On mouse-up it releases the capture and removes
 * itself from the canvas's adorner layer.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace RemoteOnAir.Designer {
    public class RubberbandAdorner : Adorner {
        private Nullable<Point> StartPoint { get; set; }
        private Nullable<Point> EndPoint { get; set; }
        private Pen RubberbandPen { get; set; }
        private DesignerCanvas DesignerCanvas { get; set; }

        /// <summary>
        /// Throws on a null canvas. EndPoint stays empty until the first move, so nothing is drawn
        /// before then.
        /// </summary>
        public RubberbandAdorner(DesignerCanvas designerCanvas, Nullable<Point> dragStartPoint) : base(designerCanvas) {
            if (designerCanvas == null) {
                throw new ArgumentNullException("designerCanvas");
            }
            DesignerCanvas = designerCanvas;
            StartPoint = dragStartPoint;

            RubberbandPen = new Pen(Brushes.LightSlateGray, 1);
            RubberbandPen.DashStyle = new DashStyle(new double[] { 2 }, 1);
        }

        /// <summary>
        /// Capturing the mouse keeps moves arriving when the pointer leaves the adorner. Once the
        /// button is up, the capture is dropped.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                if (!IsMouseCaptured) {
                    CaptureMouse();
                }

                EndPoint = e.GetPosition(this);
                UpdateSelection();

                InvalidateVisual();
            }
            else {
                if (IsMouseCaptured) {
                    ReleaseMouseCapture();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// The capture is released before the adorner removes itself, so the mouse is not left
        /// bound to a detached element.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e) {
            if (IsMouseCaptured) {
                ReleaseMouseCapture();
            }

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this.DesignerCanvas);
            if (adornerLayer != null) {
                adornerLayer.Remove(this);
            }

            e.Handled = true;
        }

        protected override void OnRender(DrawingContext dc) {
            base.OnRender(dc);
            // without a background the OnMouseMove event would not be fired
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));

            if (StartPoint.HasValue) {
                if (EndPoint.HasValue) {
                    dc.DrawRectangle(Brushes.Transparent, RubberbandPen, new Rect((Point)StartPoint, (Point)EndPoint));
                }
            }
        }

        /// <summary>
        /// Starts from an empty selection each time. Each child's descendant bounds are converted
        /// into canvas coordinates, and only items lying fully inside the band are selected, so a
        /// partial overlap does not count. Every canvas child must be a FrameworkElement for the
        /// foreach cast.
        /// </summary>
        private void UpdateSelection() {
            DesignerCanvas.unselectAllItems();
            Rect rubberBand = new Rect((Point)StartPoint, (Point)EndPoint);

            foreach (FrameworkElement child in DesignerCanvas.Children) {
                Interfaces.ISelectable item = child as Interfaces.ISelectable;
                Rect itemRect = VisualTreeHelper.GetDescendantBounds(child);
                Rect itemBounds = child.TransformToAncestor(DesignerCanvas).TransformBounds(itemRect);

                if (item != null && rubberBand.Contains(itemBounds)) {
                    DesignerCanvas.selectItem(item);
                }
            }
        }
    }
}
