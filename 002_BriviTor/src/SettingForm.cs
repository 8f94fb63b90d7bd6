using System;
using System.Windows.Forms;

namespace BriviTor
{
    /// <summary>
    /// Источник статистики (JSON) для режима КХЛ: путь к файлу или адрес
    /// </summary>
    public class SettingForm : Form
    {
        private TextBox tbSource = new TextBox();

        /// <summary>
        /// A local file path, a file:/// URI or an http URL of the JSON statistics.
        /// </summary>
        public string Sourcer
        {
            get { return tbSource.Text.Trim(); }
        }

        public SettingForm()
        {
            Text = "Statistics source";
            DialogLayout.AddRow(this, "File or URL:", tbSource, DialogLayout.BrowseFile(tbSource, "JSON files (*.json)|*.json|All files (*.*)|*.*", false));
            DialogLayout.AddButtons(this);
        }
    }
}
