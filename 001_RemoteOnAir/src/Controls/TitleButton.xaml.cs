/*
 * Shows the state of one title slot and reports the user's clicks on it. Other code pushes state
 * in through the setters, which update child visuals: the loop indicator, the name, file and time
 * texts, the progress bar, and the main and property buttons. User input goes back out through two
 * events that carry ButtonNum. A main-button click raises OnMainBtnClick. The property button
 * opens a menu whose three items raise OnPropertyBtnClick with an action, and a double-click on
 * the main button raises the same event with Abort.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace RemoteOnAir.Controls
{
    public partial class TitleButton
    {
        /// <summary>
        /// -1 is the starting value, so the refresh image is the expected initial indicator rather
        /// than a count.
        /// </summary>
        private int m_loopCount = -1;
        public int LoopCount
        {
            get
            {
                return m_loopCount;
            }
            set
            {
                // Any value of -1 or below shows the refresh image in place of a number; for
                // example -1 shows the image, while 3 hides it and shows the text "3". The visuals
                // update on every assignment, even when the value has not changed.
                if (value <= -1)
                {
                    m_refreshImg.Visibility = Visibility.Visible;
                    m_loopCountText.Visibility = Visibility.Hidden;
                }
                else
                {
                    m_refreshImg.Visibility = Visibility.Hidden;
                    m_loopCountText.Visibility = Visibility.Visible;
                    m_loopCountText.TB.Text = value.ToString(); 
                }
                m_loopCount = value;
            }
        }

        /// <summary>
        /// Only stored and returned; setting it changes nothing on screen.
        /// </summary>
        private bool m_bRunState = false;
        public bool RunState
        {
            get
            {
                return m_bRunState;
            }
            set
            {
                m_bRunState = value;
            }
        }

        /// <summary>
        /// Sent as the first argument of both events; it stays -1 until the owner assigns it, and
        /// TitleLargeBlock ignores numbers below 1.
        /// </summary>
        private int m_buttonNum = -1;
        public int ButtonNum
        {
            get
            {
                return m_buttonNum;
            }
            set
            {
                m_buttonNum = value;
            }
        }

        public TitleButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler receives the slot's ButtonNum and which menu action was chosen, so one
        /// handler can serve several buttons.
        /// </summary>
        public delegate void OnPropertyBtnClickDelegate(int buttonNum, TitleActionType actionType);
        public event OnPropertyBtnClickDelegate OnPropertyBtnClick;
        public delegate void OnMainBtnClickDelegate(int buttonNum);
        public event OnMainBtnClickDelegate OnMainBtnClick;
        public enum TitleActionType
        {
            Abort,
            Clear,
            Reload
        }
        
	    public string NameText
        {
            get
            {
                return m_nameText.Text;
            }
            set 
            {
                m_nameText.Text = value;
            }
        }

        public string TitleNameText
        {
            get
            {
                return m_titleNameText.TB.Text;
            }
            set
            {
                m_titleNameText.TB.Text = value;
            }
        }

        public string FileNameText
        {
            get
            {
                return m_fileNameText.TB.Text;
            }
            set
            {
                m_fileNameText.TB.Text = value;
            }
        }

        public string TimeText
        {
            get
            {
                return m_timeText.Text;
            }
            set
            {
                m_timeText.Text = value;
            }
        }

        public ProgressBar ProgressBar
        {
            get
            {
                return m_progressBar;
            }
        }

        public bool BtnMainState
        {
            get
            {
                return m_btnMain.ButtonState;
            }
            set
            {
                m_btnMain.ButtonState = value;
            }
        }

        /// <summary>
        /// Besides forwarding to the inner button, the setter swaps two images: true shows m_img
        /// and hides m_silverImg, false does the reverse.
        /// </summary>
        public bool BtnPropertyState
        {
            get
            {
                return m_btnProperty.ButtonState;
            }
            set
            {
                if (value == true)
                {
                    m_img.Visibility = Visibility.Visible;
                    m_silverImg.Visibility = Visibility.Hidden;
                }
                else 
                {
                    m_img.Visibility = Visibility.Hidden;
                    m_silverImg.Visibility = Visibility.Visible;
                }
                m_btnProperty.ButtonState = value;
            }
        }

        /// <summary>
        /// A new ContextMenu is built on every click and opened at once. Items are added in Abort,
        /// Clear, Reload order, which matches onMI1Click, onMI2Click and onMI3Click.
        /// </summary>
        private void BtnPropertyClick(object sender, RoutedEventArgs e)
        {
            ContextMenu conMenu = new ContextMenu();
            MenuItem mi1 = new MenuItem();
            mi1.FontWeight = FontWeights.Bold; // MEMO: 「中断」はフォント強調
            mi1.Header = StringResources.Header_TitleBtn_1;
            mi1.Click += new RoutedEventHandler(onMI1Click);
            conMenu.Items.Add(mi1);
            MenuItem mi2 = new MenuItem();
            mi2.Header = StringResources.Header_TitleBtn_2;
            mi2.Click += new RoutedEventHandler(onMI2Click);
            conMenu.Items.Add(mi2);
            MenuItem mi3 = new MenuItem();      
            mi3.Header = StringResources.Header_TitleBtn_3;
            mi3.Click += new RoutedEventHandler(onMI3Click);
            conMenu.Items.Add(mi3);
            conMenu.IsOpen = true;
        }

        /// <summary>
        /// Each menu handler checks for subscribers first, because raising an event with no
        /// subscribers would throw.
        /// </summary>
        private void onMI1Click(object sender, RoutedEventArgs e)
        {
            if (OnPropertyBtnClick != null)
            {
                OnPropertyBtnClick(m_buttonNum, TitleActionType.Abort);
            }
        }

        private void onMI2Click(object sender, RoutedEventArgs e)
        {
            if (OnPropertyBtnClick != null)
            {
                OnPropertyBtnClick(m_buttonNum, TitleActionType.Clear);
            }
        }

        private void onMI3Click(object sender, RoutedEventArgs e)
        {
            if (OnPropertyBtnClick != null)
            {
                OnPropertyBtnClick(m_buttonNum, TitleActionType.Reload);
            }
        }

        private void BtnMainClick(object sender, RoutedEventArgs e)
        {
            if (OnMainBtnClick != null)
            {
                OnMainBtnClick(m_buttonNum);
            }
        }
        
        /// <summary>
        /// A double-click on the main button raises the property event with Abort, the same as the
        /// first menu item, not OnMainBtnClick.
        /// </summary>
        private void BtnMainDblClick(object sender, MouseButtonEventArgs e)
        {
            if (OnPropertyBtnClick != null)
            {
                OnPropertyBtnClick(m_buttonNum, TitleActionType.Abort);
            }
        }

        /// <summary>
        /// When disabled, the time shows a blank "  :  :  " pattern, both loop indicators are
        /// hidden, the texts are cleared and progress drops to 0. Re-enabling only sets the time to
        /// "00:00:00"; the loop indicator stays hidden until LoopCount is assigned again.
        /// </summary>
        private void UserControlIsEnableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                m_timeText.Text = "  :  :  ";
                m_refreshImg.Visibility = Visibility.Hidden;
                m_loopCountText.Visibility = Visibility.Hidden;
                TitleNameText = "";
                FileNameText = "";
                ProgressBar.Value = 0.0;
            }
            else
            {
                m_timeText.Text = "00:00:00";
            }
        }
    }
}
