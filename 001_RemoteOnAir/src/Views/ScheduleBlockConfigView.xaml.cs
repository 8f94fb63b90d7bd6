/*
 * Dialog window bound to a ScheduleBlockConfigModel. The model becomes DataContext before
 * InitializeComponent so XAML bindings resolve against it, and OK reports true to the ShowDialog
 * caller before closing.
 */
using System.Windows;
using RemoteOnAir.ViewModel;

namespace RemoteOnAir.Views
{
    public partial class ScheduleBlockConfigView : Window
    {
        #region Properties
        private ScheduleBlockConfigModel _viewModel;
        public ScheduleBlockConfigModel ViewModel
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
        public ScheduleBlockConfigView(ScheduleBlockConfigModel viewModel)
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
