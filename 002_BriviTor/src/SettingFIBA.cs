using System;
using System.Windows.Forms;

namespace BriviTor
{
    /// <summary>
    /// Настройки режима FIBA: XML лог, однократный проход, загрузка команд из лога
    /// </summary>
    public class SettingFIBA : Form
    {
        private TextBox tbFile = new TextBox();
        private CheckBox cbSingle = new CheckBox();
        private CheckBox cbLoad = new CheckBox();

        /// <summary>
        /// XML log watched by the start button.
        /// </summary>
        public string FileName
        {
            get { return tbFile.Text.Trim(); }
            set { tbFile.Text = value; }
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
        /// Rebuild teams and players from the log's MATCHINFO when the dialog closes with OK.
        /// </summary>
        public bool LoadFromFile
        {
            get { return cbLoad.Checked; }
            set { cbLoad.Checked = value; }
        }

        public SettingFIBA()
        {
            Text = "Log settings";
            DialogLayout.AddRow(this, "XML log file:", tbFile, DialogLayout.BrowseFile(tbFile, "XML files (*.xml)|*.xml|All files (*.*)|*.*", false));
            DialogLayout.AddCheck(this, cbSingle, "One pass only");
            DialogLayout.AddCheck(this, cbLoad, "Load teams and players from the log now");
            DialogLayout.AddButtons(this);
        }
    }
}
