using System;
using System.Windows.Forms;

namespace BriviTor
{
    /// <summary>
    /// Настройки получения статистики КХЛ (JSON): адрес, учетные данные, режимы
    /// </summary>
    public class SettingKHLStat : Form
    {
        private TextBox tbUri = new TextBox();
        private TextBox tbLogin = new TextBox();
        private TextBox tbPassword = new TextBox { UseSystemPasswordChar = true };
        private CheckBox cbSingle = new CheckBox();
        private CheckBox cbClear = new CheckBox();

        /// <summary>
        /// file:/// path or http URL of the JSON statistics.
        /// </summary>
        public string URI
        {
            get { return tbUri.Text.Trim(); }
            set { tbUri.Text = value; }
        }

        public string Login
        {
            get { return tbLogin.Text; }
            set { tbLogin.Text = value; }
        }

        public string Password
        {
            get { return tbPassword.Text; }
            set { tbPassword.Text = value; }
        }

        /// <summary>
        /// Stop after one pass.
        /// </summary>
        public bool Single
        {
            get { return cbSingle.Checked; }
            set { cbSingle.Checked = value; }
        }

        /// <summary>
        /// Clear the feed's columns before polling starts.
        /// </summary>
        public bool ClearStat
        {
            get { return cbClear.Checked; }
            set { cbClear.Checked = value; }
        }

        public SettingKHLStat()
        {
            Text = "Statistics source";
            DialogLayout.AddRow(this, "URI (file:/// or http):", tbUri, DialogLayout.BrowseFile(tbUri, "JSON files (*.json)|*.json|All files (*.*)|*.*", true));
            DialogLayout.AddRow(this, "Login:", tbLogin, null);
            DialogLayout.AddRow(this, "Password:", tbPassword, null);
            DialogLayout.AddCheck(this, cbSingle, "One pass only");
            DialogLayout.AddCheck(this, cbClear, "Clear the statistics columns first");
            DialogLayout.AddButtons(this);
        }
    }
}
