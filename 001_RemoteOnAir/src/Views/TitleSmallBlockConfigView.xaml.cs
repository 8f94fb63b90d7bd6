/*
 * Dialog window for a TitleSmallBlockConfigModel. The constructor assigns the model as DataContext
 * before InitializeComponent so XAML bindings resolve against it, and OK reports true to the
 * ShowDialog caller and closes.
 */
using System.Windows;
using RemoteOnAir.ViewModels;

namespace RemoteOnAir.Views
{
    public partial class TitleSmallBlockConfigView : Window
    {
        #region Properties
        private TitleSmallBlockConfigModel _viewModel;
        public TitleSmallBlockConfigModel ViewModel
        {
            get { return _viewModel; }
            private set
            {
                _viewModel = value;
                DataContext = _viewModel;
            }
        }
        #endregion Properties

        #region Constructor
        public TitleSmallBlockConfigView(TitleSmallBlockConfigModel viewModel)
        {
            ViewModel = viewModel;
            InitializeComponent();
        }
        #endregion Constructor

        #region Events
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // This true becomes the return value of the caller's ShowDialog.
            DialogResult = true;
            Close();
        }
        #endregion Events
    }
}
