/*
 * Provides a canvas whose desired size covers its children's placed extents, unlike the base
 * Canvas, which asks for no space, so a parent can allot room for positioned content.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace RemoteOnAir {
    class ViewCanvas : System.Windows.Controls.Canvas {
        protected override Size MeasureOverride(Size constraint) {
            Size desiredSize = new Size();
            foreach (UIElement element in this.Children) {
                // Canvasのプロパティからこのエレメントの座標を取り出しています
                double left = Canvas.GetLeft(element);
                double top = Canvas.GetTop(element);
                // NaNの場合は0に置き換えます
                double numLeft = double.IsNaN(left) ? 0.0 : left;
                double numTop = double.IsNaN(top) ? 0.0 : top;
                // 子供の大きさを計算して
                element.Measure(constraint);
                // 計算した大きさを取得して(エレメントの大きさを算出)
                Size size = element.DesiredSize;
                // For example, a child at Left 100 and Top 20 that measures 50 by 30 pushes the
                // size to at least 150 by 50; Canvas.Right and Canvas.Bottom are not considered.
                if (!double.IsNaN(size.Width) && !double.IsNaN(size.Height)) {
                    // このキャンバスに対して、要求サイズをエレメント外まで広く取ります
                    desiredSize.Width = Math.Max(desiredSize.Width, numLeft + size.Width);
                    desiredSize.Height = Math.Max(desiredSize.Height, numTop + size.Height);
                }
            }
            // 計算サイズを返します
            desiredSize.Width += 10;
            // A fixed 10-unit margin is added on both axes, giving 160 by 60 for the single child
            // above.
            desiredSize.Height += 10;
            return desiredSize;
        }
    }
}
