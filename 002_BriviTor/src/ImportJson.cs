using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace BriviTor
{
    /// <summary>
    /// Импорт игры, команд и игроков из JSON файла статистики:
    /// {"game":{..},"teams":{"A":{..},"B":{..}},"players":{"A":{"номер":{..}},"B":{..}}}.
    /// Колонка Name или _Name берёт значение ключа Name; колонки путей ("p") - файл в папке фото
    /// </summary>
    public class ImportJson : Form
    {
        private TextBox tbSource = new TextBox();
        private TextBox tbPhoto = new TextBox();
        private string login;
        private string password;
        private string dbDir;
        private DataGridView gameInfo, fTeamInfo, sTeamInfo, fPlayers, sPlayers;

        public ImportJson(string uri, string dbFile, string pathToLog, string photoFolder, string login, string password,
            DataGridView gameInfo, DataGridView fTeamInfo, DataGridView sTeamInfo, DataGridView fPlayers, DataGridView sPlayers)
        {
            this.login = login;
            this.password = password;
            this.gameInfo = gameInfo;
            this.fTeamInfo = fTeamInfo;
            this.sTeamInfo = sTeamInfo;
            this.fPlayers = fPlayers;
            this.sPlayers = sPlayers;
            dbDir = String.IsNullOrEmpty(dbFile) ? "" : Path.GetDirectoryName(dbFile);
            Text = "Import JSON";
            DialogLayout.AddRow(this, "JSON file or URL:", tbSource, DialogLayout.BrowseFile(tbSource, "JSON files (*.json)|*.json|All files (*.*)|*.*", false));
            DialogLayout.AddRow(this, "Photo folder:", tbPhoto, DialogLayout.BrowseFolder(tbPhoto));
            DialogLayout.AddButtons(this);
            tbSource.Text = String.IsNullOrEmpty(uri) ? pathToLog : uri;
            tbPhoto.Text = photoFolder;
            // Only an OK close imports. A failed import cancels the close, so the dialog stays
            // open with its input.
            FormClosing += (s, e) => e.Cancel = (DialogResult == DialogResult.OK) && !Import();
        }

        private bool Import()
        {
            string src = tbSource.Text.Trim();
            JToken feed;
            try
            {
                if (src.Contains("://"))
                {
                    using (var wc = new System.Net.WebClient())
                    {
                        wc.Credentials = new System.Net.NetworkCredential(login, password);
                        // UTF-8 instead of WebClient's default Encoding.Default, so non-ASCII
                        // names decode correctly.
                        wc.Encoding = System.Text.Encoding.UTF8;
                        feed = JToken.Parse(wc.DownloadString(src));
                    }
                }
                else
                {
                    feed = JToken.Parse(File.ReadAllText(src));
                }
                // The team grids are filled before the players because FillPlayers takes each
                // team's ID from its filled grid. A missing "teams" or "players" key throws here
                // and is reported below.
                Fill(gameInfo, 0, feed["game"]);
                Fill(fTeamInfo, 0, feed["teams"]["A"]);
                Fill(sTeamInfo, 0, feed["teams"]["B"]);
                FillPlayers(fPlayers, DialogLayout.TeamID(fTeamInfo), feed["players"]["A"]);
                FillPlayers(sPlayers, DialogLayout.TeamID(sTeamInfo), feed["players"]["B"]);
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Only a local path is remembered. Settings are saved only after a successful import.
            if (!src.Contains("://"))
                BriviTor.Properties.Settings.Default.PathToLog = src;
            BriviTor.Properties.Settings.Default.PhotoFolder = tbPhoto.Text.Trim();
            BriviTor.Properties.Settings.Default.Save();
            return true;
        }

        private void FillPlayers(DataGridView g, long teamID, JToken list)
        {
            // Replaces all players. Each property name is a player number.
            g.Rows.Clear();
            foreach (JProperty player in list.Children<JProperty>())
            {
                int row = DialogLayout.AddPlayer(g, teamID, player.Name);
                DialogLayout.Put(g, DialogLayout.Column(g, "Number"), row, player.Name, null, null);
                DialogLayout.Put(g, DialogLayout.Column(g, "_json"), row, "1", null, null);
                Fill(g, row, player.Value);
            }
        }

        /// <summary>
        /// Each column takes the value of the key of its name, "_" dropped as in the feed.
        /// </summary>
        private void Fill(DataGridView g, int row, JToken obj)
        {
            // A missing key leaves the grid as it was.
            if (obj == null || g.ColumnCount == 0)
                return;
            // Game and team grids use row 0 only, so one is created when the grid is empty.
            if (g.RowCount == 0)
                g.Rows.Add();
            // ID, TeamID and ROrd lead the team and player grids and are not taken from the file
            int first = g.Name.EndsWith("TeamPlayers") ? 3 : (g.Name.EndsWith("TeamInfo") ? 1 : 0);
            foreach (DataGridViewColumn c in g.Columns)
            {
                if (!(c.Tag is TypeOfColumn) || c.Index < first)
                    continue;
                string name = ((TypeOfColumn)c.Tag).Name;
                // Only scalar values are taken; objects and arrays are skipped.
                var value = obj[name.StartsWith("_") ? name.Substring(1) : name] as JValue;
                if (value != null)
                    DialogLayout.Put(g, c.Index, row, value.Value == null ? "" : Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture), tbPhoto.Text.Trim(), dbDir);
            }
        }
    }
}
