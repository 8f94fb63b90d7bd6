/*
 * A user control wrapping a TextBlock whose text is not allowed to widen the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// Interaction logic for FixedSizeTextBlock.xaml
    /// </summary>
    public partial class FixedSizeTextBlock : UserControl
    {
        public TextBlock TB { get { return m_textBlock; } }

        public FixedSizeTextBlock()
        {
            InitializeComponent();
            
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Children are measured as if no width were available, so long text does not ask the
            // parent for more width; the height constraint passes through unchanged.
            return base.MeasureOverride(new Size(0, constraint.Height));
        }
    
    }
}
