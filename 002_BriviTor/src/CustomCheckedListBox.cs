using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriviTor
{
    /// <summary>
    /// The column chooser: a CheckedListBox that fits its size to its items.
    /// </summary>
    public class CustomCheckedListBox : CheckedListBox
    {
        /// <summary>
        /// Sizes the list to show every item in full, no taller than its parent.
        /// </summary>
        public void Stretch()
        {
            int width = 0;
            foreach (object item in Items)
            {
                width = Math.Max(width, TextRenderer.MeasureText(GetItemText(item), Font).Width);
            }
            int height = ItemHeight * Math.Max(Items.Count, 1);
            if ((Parent != null) && (height > Parent.ClientSize.Height))
            {
                height = Parent.ClientSize.Height;
                width += SystemInformation.VerticalScrollBarWidth;
            }
            ClientSize = new Size(width + ItemHeight + 8, height + 2);
        }
    }
}
