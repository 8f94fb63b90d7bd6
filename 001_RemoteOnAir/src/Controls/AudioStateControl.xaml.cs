/*
 * One audio line: a slider for volume, a progress bar for peak level and a text box whose
 * background shows input state. Incoming values only take effect while the control is enabled, and
 * volume is reported through OnVolumeChanged only when the user releases the slider.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// Interaction logic for AudioStateControl.xaml
    /// </summary>
    public partial class AudioStateControl : UserControl
    {
        /// <summary>
        /// Sent with OnVolumeChanged; it stays -1 until set from outside.
        /// </summary>
        private int m_lineNum = -1;
        /// <summary>
        /// True while the left button is held on the slider, so incoming volume updates do not move
        /// it under the user.
        /// </summary>
        private bool m_bLeftMouseButtonState = false;
        
        /// <summary>
        /// Floor for the peak display; it defaults to -72, and AudioBlock sets -48, -72 or -96.
        /// </summary>
        public static readonly DependencyProperty MinVolumeProperty
            = DependencyProperty.Register("MinVolume", typeof(double), typeof(AudioStateControl),
            new PropertyMetadata(-72.0));

        public double MinVolume
        {
            get { return (double)GetValue(MinVolumeProperty); }
            set { SetValue(MinVolumeProperty, value); }
        }
        
        public int LineNum
        {
            get { return m_lineNum; }
            set { m_lineNum = value; }
        }

        public delegate void OnVolumeChangedDelegate(int lineNum, double newVal);

        public double Volume
        {
            get {return m_slider.Value;}
            set {
                // A disabled line always shows a volume of 0.
                if(this.IsEnabled == false)
                {
                    m_slider.Value = 0;
                }
                else if (m_slider.Value != value && m_bLeftMouseButtonState == false)
                {
                    m_slider.Value = value;
                }
            }
        }

        public double Peak
        {
            get { return m_progressBar.Value; }
            set
            {
                if (this.IsEnabled == true)
                {
                    // The bar shows the floor minus the peak. For example, MinVolume -72 and a
                    // peak of -20 give -52.
                    m_progressBar.Value = MinVolume - value;
                }
            }
        }

        public bool InputState
        {
            set
            {
                if (value == true)
                {
                    m_textBox.Background = Brushes.Green;
                }
                else
                {
                    // The brush must exist in application resources, or FindResource throws.
                    m_textBox.Background = (Brush)Application.Current.FindResource("OnAirDisabledBackgroundBrush");
                }
            }
        }

        public event OnVolumeChangedDelegate OnVolumeChanged;


        public AudioStateControl()
        {
            InitializeComponent();
        }

        private void OnSliderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_bLeftMouseButtonState = true;
        }

        private void OnSliderMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Once the drag ends, the final slider value is reported together with LineNum.
            m_bLeftMouseButtonState = false;
            if (OnVolumeChanged != null)
            {
                OnVolumeChanged(m_lineNum, m_slider.Value);
            }
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Disabling a line also clears its peak bar.
            if ((bool)e.NewValue == false)
            {
                m_progressBar.Value = 0;
            }
        }
    }
}
