using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace BriviTor
{
    /// <summary>
    /// Импорт одной команды из лога (MATCHINFO/TEAM, как в LoadInfoFromLog) в таблицы команды и
    /// игроков; папка команды для CSV и папка фотографий игроков (файлы "номер.*")
    /// </summary>
    public class ImportOrad : Form
    {
        private TextBox tbLog = new TextBox();
        private ComboBox cbTeam = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private TextBox tbTeamFolder = new TextBox();
        private TextBox tbPhoto = new TextBox();
        private List<XmlNode> teams = new List<XmlNode>();
        private string dbDir;
        private DataGridView info;
        private DataGridView players;

        /// <summary>
        /// Folder that receives the team's TeamInfo.csv and TeamPlayers.csv.
        /// </summary>
        public string PathToTeamFolder
        {
            get { return tbTeamFolder.Text.Trim(); }
        }

        /// <summary>
        /// Folder of the players' photos, named by player number.
        /// </summary>
        public string PathToPhoto
        {
            get { return tbPhoto.Text.Trim(); }
        }

        public ImportOrad(string source, string dbFile, string pathToLog, DataGridView info, DataGridView players)
        {
            this.info = info;
            this.players = players;
            dbDir = String.IsNullOrEmpty(dbFile) ? "" : Path.GetDirectoryName(dbFile);
            Text = "Import team";
            // The handlers are attached before tbLog.Text is set at the end, so that assignment
            // reads the teams, selects the first one and fills both folders.
            tbLog.TextChanged += (s, e) => ReadTeams();
            cbTeam.SelectedIndexChanged += (s, e) =>
            {
                // Shortname is preferred for the folder name, then Name, then "Team" plus the
                // index. With dbDir "C:\db" and Shortname "ABC" this gives "C:\db\ABC" and
                // "C:\db\ABC\Photo".
                var teamName = teams[cbTeam.SelectedIndex].Attributes["Shortname"] ?? teams[cbTeam.SelectedIndex].Attributes["Name"];
                tbTeamFolder.Text = Path.Combine(dbDir, teamName == null ? "Team" + cbTeam.SelectedIndex : teamName.Value);
                tbPhoto.Text = Path.Combine(tbTeamFolder.Text, "Photo");
            };
            DialogLayout.AddRow(this, "Log file:", tbLog, DialogLayout.BrowseFile(tbLog, "XML files (*.xml)|*.xml|All files (*.*)|*.*", false));
            DialogLayout.AddRow(this, "Team:", cbTeam, null);
            DialogLayout.AddRow(this, "Team folder:", tbTeamFolder, DialogLayout.BrowseFolder(tbTeamFolder));
            DialogLayout.AddRow(this, "Photo folder:", tbPhoto, DialogLayout.BrowseFolder(tbPhoto));
            DialogLayout.AddButtons(this);
            tbLog.Text = String.IsNullOrEmpty(source) ? pathToLog : source;
            FormClosing += (s, e) => e.Cancel = (DialogResult == DialogResult.OK) && !Import();
        }

        /// <summary>
        /// Runs on every change of the path text, so partial paths fail and leave an empty list.
        /// </summary>
        private void ReadTeams()
        {
            teams.Clear();
            cbTeam.Items.Clear();
            try
            {
                var log = new XmlDocument();
                // FileShare.ReadWrite lets the log open while another process is still writing it.
                using (var fs = new FileStream(tbLog.Text.Trim(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    log.Load(fs);
                }
                foreach (XmlNode team in log.SelectNodes("//MATCHINFO/TEAM"))
                {
                    teams.Add(team);
                    // "?" keeps one combo item per team, so item i is always teams[i].
                    cbTeam.Items.Add(team.Attributes["Name"] == null ? "?" : team.Attributes["Name"].Value);
                }
                if (cbTeam.Items.Count > 0)
                    cbTeam.SelectedIndex = 0;
            }
            catch
            {
                // no log yet, or not a log
            }
        }

        /// <summary>
        /// Fills the team row and replaces the players with those of the chosen team.
        /// </summary>
        private bool Import()
        {
            // SelectedIndex is -1 when no log has been read.
            if (cbTeam.SelectedIndex < 0 || String.IsNullOrEmpty(PathToTeamFolder))
            {
                MessageBox.Show(this, "Choose a log file with MATCHINFO, a team and a team folder.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            XmlNode team = teams[cbTeam.SelectedIndex];
            // Unlike ImportJson, no row is added here. With an empty grid, TeamID gives 0.
            if (info.RowCount > 0)
            {
                // The log's attribute names differ from the column names: Shortname and Coach.
                Put(info, 0, "Name", team, "Name");
                Put(info, 0, "ShortName", team, "Shortname");
                Put(info, 0, "CoachName", team, "Coach");
            }
            long teamID = DialogLayout.TeamID(info);
            players.Rows.Clear();
            foreach (XmlNode player in team.SelectNodes("PLAYER"))
            {
                // Players without an ID are skipped and get no row.
                if (player.Attributes["ID"] == null || String.IsNullOrEmpty(player.Attributes["ID"].Value))
                    continue;
                string number = player.Attributes["Number"] == null ? "" : player.Attributes["Number"].Value;
                int row = DialogLayout.AddPlayer(players, teamID, number);
                Put(players, row, "Number", player, "Number");
                Put(players, row, "FirstName", player, "Name");
                Put(players, row, "ShortName", player, "Surname");
                // Photos are named by number, e.g. "7.png". If several match, the first returned
                // is put into every "p" column.
                string[] photo = Directory.Exists(PathToPhoto) ? Directory.GetFiles(PathToPhoto, number + ".*") : new string[0];
                if (photo.Length > 0)
                {
                    foreach (DataGridViewColumn c in players.Columns)
                    {
                        if ((c.Tag is TypeOfColumn) && ((TypeOfColumn)c.Tag).CsvType == "p")
                            DialogLayout.Put(players, c.Index, row, Path.GetFileName(photo[0]), PathToPhoto, dbDir);
                    }
                }
            }
            // Saved only on success.
            BriviTor.Properties.Settings.Default.PathToLog = tbLog.Text.Trim();
            BriviTor.Properties.Settings.Default.Save();
            return true;
        }

        /// <summary>
        /// A missing attribute leaves the cell unchanged.
        /// </summary>
        private static void Put(DataGridView g, int row, string column, XmlNode node, string attribute)
        {
            if (node.Attributes[attribute] != null)
                DialogLayout.Put(g, DialogLayout.Column(g, column), row, node.Attributes[attribute].Value, null, null);
        }
    }
}
