/*
 * Lets the user pick the crossfade display unit with three radio buttons and remembers the
 * dialog's size and position in the registry. The caller passes a registry path and must set
 * GeneralOptions before the window loads. The buttons are set from that object on load, and OK
 * writes the choice back into the same object. Geometry is read in the constructor and written on
 * every close, whether the dialog ends through OK, Cancel or the title bar.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace RemoteOnAir
{
    /// <summary>
    /// GeneralOptionsDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GeneralOptionsDlg : Window
    {
        /// <summary>
        /// Value names for the saved geometry, all stored under the GeneralOptionsDlg subkey of the
        /// caller's path.
        /// </summary>
        private static readonly string s_left = "Left";
        private static readonly string s_top = "Top";
        private static readonly string s_width = "Width";
        private static readonly string s_height = "Height";

        private string FullRegPath { get; set; }

        public GeneralOptions GeneralOptions { get; set; }

        /// <summary>
        /// An empty path throws after InitializeComponent; Load then sets Width, Height, Top and
        /// Left before the window is shown.
        /// </summary>
        public GeneralOptionsDlg(string regPath)
        {
            InitializeComponent();

            if (string.IsNullOrEmpty(regPath))
            {
                throw new ArgumentException();
            }

            this.FullRegPath = Path.Combine(regPath, typeof(GeneralOptionsDlg).Name);
            Load();
        }

        /// <summary>
        /// Changes the caller's GeneralOptions in place; if no button is checked, the previous
        /// value stays.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (m_btnMS.IsChecked == true)
            {
                this.GeneralOptions.DisplayCrossfadeAs = GeneralOptions.enumTimeOption.MilliSecond;
                
            }
            else if (m_btnPAL.IsChecked == true)
            {
                this.GeneralOptions.DisplayCrossfadeAs = GeneralOptions.enumTimeOption.PAL_Frames;
                
            }
            else if (m_btnNTSC.IsChecked == true)
            {
                this.GeneralOptions.DisplayCrossfadeAs = GeneralOptions.enumTimeOption.NTSC_Frames;
                
            }

            DialogResult = true;
            Close();
        }
        /// <summary>
        /// Leaves GeneralOptions untouched and DialogResult unset, so ShowDialog returns false.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Throws when the caller has not set GeneralOptions; each button is checked only when the
        /// stored value equals its enum member.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.GeneralOptions == null)
            {
                throw new InvalidOperationException();
            }

            m_btnMS.IsChecked = (this.GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.MilliSecond);
            m_btnPAL.IsChecked = (this.GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.PAL_Frames);
            m_btnNTSC.IsChecked = (this.GeneralOptions.DisplayCrossfadeAs == GeneralOptions.enumTimeOption.NTSC_Frames);
        }

        /// <summary>
        /// Runs on every close, so the geometry is saved even when the user cancels.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Registry.GetValue returns null when the key does not exist, and nothing changes then;
        /// when only the value is missing it returns the given default. Width and Height start at
        /// MinWidth and MinHeight and are replaced by a parsed value, so a stored 640 gives a width
        /// of 640, while unparsable text keeps the minimum. Top and Left keep their current values
        /// unless a number parses.
        /// </summary>
        private void Load()
        {
            double d;
            object width = Registry.GetValue(FullRegPath, s_width, this.MinWidth);
            if (width != null)
            {
                this.Width = this.MinWidth;

                if (double.TryParse(width.ToString(), out d))
                {
                    this.Width = d;
                }
            }

            object height = Registry.GetValue(FullRegPath, s_height, this.MinHeight);
            if (height != null)
            {
                this.Height = this.MinHeight;

                if (double.TryParse(height.ToString(), out d))
                {
                    this.Height = d;
                }
            }

            object top = Registry.GetValue(FullRegPath, s_top, this.Top);
            if (top != null)
            {
                if (double.TryParse(top.ToString(), out d))
                {
                    this.Top = d;
                }
            }

            object left = Registry.GetValue(FullRegPath, s_left, this.Left);
            if (left != null)
            {
                if (double.TryParse(left.ToString(), out d))
                {
                    this.Left = d;
                }
            }
        }
        /// <summary>
        /// Stores ActualWidth and ActualHeight, the rendered size, rather than the requested Width
        /// and Height.
        /// </summary>
        private void Save()
        {
            Registry.SetValue(FullRegPath, s_width, this.ActualWidth, RegistryValueKind.DWord);
            Registry.SetValue(FullRegPath, s_height, this.ActualHeight, RegistryValueKind.DWord);
            Registry.SetValue(FullRegPath, s_top, this.Top, RegistryValueKind.DWord);
            Registry.SetValue(FullRegPath, s_left, this.Left, RegistryValueKind.DWord);
        }
    }
}
