/*
 * Settings dialog window bound to a ConfigurationSettingsViewModel. It lets the user pick or clear
 * an icon file and confirm with OK, and the window itself copies nothing back.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using RemoteOnAir.Helpers;
using RemoteOnAir.ViewModels;

namespace RemoteOnAir.Views
{
    public partial class ConfigurationSettingsView : Window
    {
        #region Properties
        private ConfigurationSettingsViewModel _viewModel;
        public ConfigurationSettingsViewModel ViewModel
        {
            get { return _viewModel; }
            private set
            {
                _viewModel = value;
                // The constructor sets this before InitializeComponent, so XAML bindings have
                // their source as soon as they are created.
                DataContext = _viewModel;
            }
        }
        #endregion Properties

        #region Constructor
        public ConfigurationSettingsView(ConfigurationSettingsViewModel viewModel)
        {
            ViewModel = viewModel;
            InitializeComponent();
        }
        #endregion Constructor

        #region Events
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult true makes the caller's ShowDialog return true.
            DialogResult = true;
            Close();
        }

        private void btnSelectIconFile_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                InitialDirectory = DirectoryPathHelper.GetInitialDirectory(ViewModel.IconFileName),
                Filter = StringResources.FileDlg_Icon_Filter
            };
            // ShowDialog returns a nullable bool; null or false leaves the icon path unchanged.
            if (dlg.ShowDialog() ?? false)
                ViewModel.IconFileName = dlg.FileName;
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // The empty string turns CanClear false through the view model's setter.
            ViewModel.IconFileName = String.Empty;
        }
        #endregion Events
    }
}
