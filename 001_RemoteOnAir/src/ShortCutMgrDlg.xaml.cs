using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using RemoteOnAir.ShortCuts;

namespace RemoteOnAir
{
    /// <summary>
    /// Lists the actions of the shortcut manager's action provider with their keys; a key pressed
    /// in the key box goes to the selected action. OK writes the keys back to the manager and
    /// marks the project modified; Cancel leaves the manager as it was.
    /// </summary>
    public partial class ShortCutMgrDlg : Window
    {
        private static readonly string s_width = "Width";
        private static readonly string s_height = "Height";

        private string FullRegPath { get; set; }
        private readonly RemoteOnAirWindow _mainWindow;
        private readonly ShortCutMgr _shortCutMgr;
        private readonly List<ShortCutDesc> _rows = new List<ShortCutDesc>();

        /// <summary>
        /// The dialog size is kept under regPath\ShortCutMgrDlg, as GeneralOptionsDlg keeps its own.
        /// </summary>
        public ShortCutMgrDlg(string regPath, RemoteOnAirWindow owner, ShortCutMgr shortCutMgr)
        {
            InitializeComponent();

            if (string.IsNullOrEmpty(regPath))
            {
                throw new ArgumentException();
            }

            _mainWindow = owner;
            _shortCutMgr = shortCutMgr;
            this.FullRegPath = Path.Combine(regPath, typeof(ShortCutMgrDlg).Name);

            double d;
            if (double.TryParse(Convert.ToString(Registry.GetValue(FullRegPath, s_width, null)), out d))
            {
                this.Width = d;
            }
            if (double.TryParse(Convert.ToString(Registry.GetValue(FullRegPath, s_height, null)), out d))
            {
                this.Height = d;
            }

            // One row per action; an action without a key gets an empty one.
            if (_shortCutMgr.ActionProvider != null)
            {
                foreach (Interfaces.ActionDesc action in _shortCutMgr.ActionProvider.getActionsList())
                {
                    ShortCutKey key = new ShortCutKey();
                    foreach (KeyValuePair<ShortCutKey, string> pair in _shortCutMgr.ShortCuts)
                    {
                        if (pair.Value == action.Name)
                        {
                            key = (ShortCutKey)pair.Key.Clone();
                        }
                    }
                    _rows.Add(new ShortCutDesc(key, action));
                }
            }
            m_actionsList.ItemsSource = _rows;
        }

        private void ActionsList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ShortCutDesc row = m_actionsList.SelectedItem as ShortCutDesc;
            m_keyBox.Text = (row != null) ? row.ShortCutString : string.Empty;
        }

        private void KeyBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt combinations arrive as Key.System; modifiers alone wait for the key they modify,
            // Tab and Escape keep their meaning in the dialog.
            Key key = (e.Key == Key.System) ? e.SystemKey : e.Key;
            if ((key >= Key.LeftShift && key <= Key.RightAlt) || key == Key.Tab || key == Key.Escape)
            {
                return;
            }

            e.Handled = true;
            ShortCutDesc row = m_actionsList.SelectedItem as ShortCutDesc;
            ShortCutKey shortCutKey = new ShortCutKey(key, Keyboard.Modifiers);
            if (row == null || _shortCutMgr.NotAssignableKeys.Contains(shortCutKey))
            {
                return;
            }

            // A key starts one action only, so the row that had it loses it.
            foreach (ShortCutDesc other in _rows)
            {
                if (other.Key == shortCutKey)
                {
                    other.Key = new ShortCutKey();
                }
            }
            row.Key = shortCutKey;
            m_keyBox.Text = row.ShortCutString;
            m_actionsList.Items.Refresh();
        }

        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            ShortCutDesc row = m_actionsList.SelectedItem as ShortCutDesc;
            if (row != null)
            {
                row.Key = new ShortCutKey();
                m_keyBox.Text = string.Empty;
                m_actionsList.Items.Refresh();
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var shortCuts = new Dictionary<ShortCutKey, string>();
            foreach (ShortCutDesc row in _rows)
            {
                if (row.Key.Key != Key.None)
                {
                    shortCuts[row.Key] = row.ActionDesc.Name;
                }
            }

            bool bChanged = shortCuts.Count != _shortCutMgr.ShortCuts.Count;
            foreach (KeyValuePair<ShortCutKey, string> pair in shortCuts)
            {
                string action;
                if (!_shortCutMgr.ShortCuts.TryGetValue(pair.Key, out action) || action != pair.Value)
                {
                    bChanged = true;
                }
            }

            if (bChanged)
            {
                _shortCutMgr.ShortCuts.Clear();
                foreach (KeyValuePair<ShortCutKey, string> pair in shortCuts)
                {
                    _shortCutMgr.ShortCuts.Add(pair.Key, pair.Value);
                }
                _mainWindow.Modified = true;
            }

            DialogResult = true;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Registry.SetValue(FullRegPath, s_width, this.ActualWidth, RegistryValueKind.DWord);
            Registry.SetValue(FullRegPath, s_height, this.ActualHeight, RegistryValueKind.DWord);
        }
    }
}
