/*
 * Tests live statistics and imports. Most tests first save players with known numbers, write the
 * fixed XML Log or JSON Feed into ui.Dir, script the settings or import dialog with OnDialog, and
 * press a toolbar button. They then check the grids and the Players and Teams tables. Cell finds
 * values by jersey number, so the checks do not depend on row order. Live runs poll in the
 * background, so the tests wait with WaitStopped or WaitFor before asserting. The HTTP case serves
 * Feed from a local HttpListener through Serve.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace BriviTor.Tests
{
    /// <summary>Live statistics and team/JSON import, through Form1's buttons and the
    /// dialogs they open.</summary>
    public class LiveJobTests
    {
        /// <summary>
        /// MATCHINFO gives each team a name, short name and coach, and BOXSCORE gives PTS and PF
        /// per player by ID and Number. Lions' row with an empty ID and Number 0 is not expected as
        /// a player: the import test counts two Lions rows.
        /// </summary>
        const string Log = @"<LOG>
 <MATCHINFO>
  <TEAM Name=""Lions"" Shortname=""LIO"" Coach=""Kim"">
   <PLAYER ID=""1"" Number=""7"" Name=""Ann"" Surname=""ALPHA""/>
   <PLAYER ID=""2"" Number=""9"" Name=""Bob"" Surname=""BETA""/>
   <PLAYER ID="""" Number=""0"" Name=""Team"" Surname=""""/>
  </TEAM>
  <TEAM Name=""Bears"" Shortname=""BEA"" Coach=""Lee"">
   <PLAYER ID=""3"" Number=""4"" Name=""Cid"" Surname=""GAMMA""/>
  </TEAM>
 </MATCHINFO>
 <BOXSCORE>
  <TEAM><PLAYER ID=""1"" Number=""7"" PTS=""12"" PF=""2""/><PLAYER ID=""2"" Number=""9"" PTS=""3"" PF=""4""/></TEAM>
  <TEAM><PLAYER ID=""3"" Number=""4"" PTS=""20"" PF=""1""/></TEAM>
 </BOXSCORE>
</LOG>";

        /// <summary>
        /// Teams are keyed A and B and players by jersey number ("7", "4"), with every figure
        /// stored as a string.
        /// </summary>
        const string Feed = @"{""game"":{""period"":""2"",""time"":""10:00""},
 ""teams"":{""A"":{""score"":""3"",""shots"":""20""},""B"":{""score"":""1""}},
 ""players"":{""A"":{""7"":{""goals"":""2"",""assists"":""1""}},""B"":{""4"":{""goals"":""1""}}}}";

        /// <summary>
        /// Each call overwrites the file, so writing log.xml a second time replaces the half log
        /// with the whole one.
        /// </summary>
        static string Write(Ui ui, string name, string text)
        {
            string path = Path.Combine(ui.Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A saved database with players 7 and 9 in the first team and 4 in the second.</summary>
        static void SaveTeams(Ui ui)
        {
            // Item1 picks the add button (3 for the first team, 4 for the second) and Item2 the
            // number, giving 7 and 9 against 4.
            foreach (var p in new[] { Tuple.Create(3, 7L), Tuple.Create(3, 9L), Tuple.Create(4, 4L) })
                ui.AddPlayer("addToolStripButton" + p.Item1, "Number", p.Item2);
            ui.Press("saveToolStripMenuItem");
        }

        static object Cell(Ui ui, string grid, long number, string column)
        {
            var g = ui.Grid(grid);
            // Single throws unless exactly one row in the grid has that number.
            return g.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt64(r.Cells[grid + "Number"].Value) == number).Cells[grid + column].Value;
        }

        [Fact]
        public void FibaLog_OnePass_WritesFiguresIntoDatabaseAndGrids()
        {
            using (var ui = new Ui("fiba", fiba: true))
            {
                SaveTeams(ui);
                // the log is caught half-written first, then read again once it is whole
                string log = Write(ui, "log.xml", Log.Substring(0, Log.Length / 2));
                ui.OnDialog<SettingFIBA>(d => { d.FileName = log; d.Single = true; });
                ui.Press("toolStripButton3");
                Ui.Pump(1000);
                Write(ui, "log.xml", Log);
                ui.WaitStopped();
                // The order TeamID, Number gives 7→12 and 9→3 for Lions, then 4→20 for Bears.
                Assert.Equal(new object[] { "12", "3", "20" }, ui.Query("SELECT Points FROM Players ORDER BY TeamID, Number").Select(r => r["Points"].ToString()));
                Assert.Equal("12", Cell(ui, "dgvFTeamPlayers", 7, "Points").ToString());
                // Fouls come from PF, which is 1 for number 4.
                Assert.Equal("1", Cell(ui, "dgvSTeamPlayers", 4, "Fouls").ToString());
            }
        }

        [Fact]
        public void FibaSettings_LoadNow_RebuildsTeamsAndPlayersFromMatchInfo()
        {
            using (var ui = new Ui("fibaload", fiba: true))
            {
                SaveTeams(ui);
                string log = Write(ui, "log.xml", Log);
                // LoadFromFile makes the settings dialog rebuild teams and players from MATCHINFO,
                // not only from the box score.
                ui.OnDialog<SettingFIBA>(d => { d.FileName = log; d.LoadFromFile = true; });
                ui.Press("settingsToolStripMenuItem");
                Assert.Equal(new object[] { "Lions", "Bears" }, ui.Query("SELECT Name FROM Teams ORDER BY ID").Select(r => r["Name"]));
                Assert.Equal("Kim", ui.Grid("dgvFTeamInfo")["dgvFTeamInfoCoachName", 0].Value);
                Assert.Equal("GAMMA", Cell(ui, "dgvSTeamPlayers", 4, "ShortName"));
                // The expected IDs are 10000 times the team (1 or 2) plus the number: 10007, 10009
                // and 20004.
                Assert.Equal(new long[] { 10007, 10009, 20004 }, ui.Query("SELECT ID FROM Players ORDER BY ID").Select(r => Convert.ToInt64(r["ID"])));
            }
        }

        [Theory]
        [InlineData("file")]
        [InlineData("http")]
        public void Feed_OnePass_FillsTheGridsAndSaves(string source)
        {
            using (var ui = new Ui("feed" + source))
            using (var http = new HttpListener())
            {
                SaveTeams(ui);
                // This numberless player is still saved. Its empty _goals sorts ahead of number 7
                // in the query below.
                ui.Press("addToolStripButton3"); // a player with no number yet
                bool offThread = false;
                foreach (var g in new[] { "dgvGameInfo", "dgvFTeamInfo", "dgvSTeamInfo", "dgvFTeamPlayers", "dgvSTeamPlayers" })
                    ui.Grid(g).CellValueChanged += (s, e) => offThread |= ((Control)s).InvokeRequired;
                // For the file case the feed is given as a file URI built from the written path.
                string uri = new Uri(Write(ui, "feed.json", Feed)).AbsoluteUri;
                if (source == "http")
                {
                    uri = Ui.FreeHttpUri("/stat/");
                    http.Prefixes.Add(uri);
                    http.Start();
                    // Serve answers each request with Feed, so polling over HTTP sees the same
                    // data as the file case.
                    http.BeginGetContext(Serve, http);
                }
                // Single asks for one pass, so WaitStopped returns after one read.
                ui.OnDialog<SettingKHLStat>(d => { d.URI = uri; d.Single = true; });
                ui.Press("toolStripButton3");
                ui.WaitStopped();
                Assert.Equal("2", ui.Grid("dgvGameInfo")["dgvGameInfo_period", 0].Value);
                Assert.Equal("3", ui.Grid("dgvFTeamInfo")["dgvFTeamInfo_score", 0].Value);
                Assert.Equal("1", Cell(ui, "dgvFTeamPlayers", 7, "_assists"));
                Assert.Equal("1", Cell(ui, "dgvFTeamPlayers", 7, "_json"));
                Assert.Null(Cell(ui, "dgvFTeamPlayers", 9, "_goals"));
                // The rows are the numberless player, 7 (2 goals), 9 (none, stored as "") and 4 (1
                // goal). Number 9's cell stays null in the grid.
                Assert.Equal(new object[] { "", "2", "", "1" }, ui.Query("SELECT _goals FROM Players ORDER BY TeamID, Number").Select(r => r["_goals"]));
                // The feed's values are saved with the pass, so no unsaved change remains.
                Assert.False((bool)Ui.Get(ui.F, "Changed"));
                Assert.False(offThread, "a cell was written off the UI thread");
            }
        }

        [Fact]
        public void FeedSource_FromEditSettings_IsPolledUntilStopped()
        {
            using (var ui = new Ui("feedsource"))
            {
                SaveTeams(ui);
                string feed = Write(ui, "feed.json", Feed);
                // The feed path typed into tbSource of the settings dialog becomes the source the
                // run button polls.
                ui.OnDialog<SettingForm>(d => ((TextBox)Ui.Get(d, "tbSource")).Text = feed);
                ui.Press("settingsToolStripMenuItem");
                ui.Press("toolStripButton3");
                // the feed saves what it read, then waits for the next minute
                ui.WaitFor(() => "2".Equals(ui.Query("SELECT _goals FROM Players WHERE Number=7")[0]["_goals"]));
                Assert.Equal("3", ui.Grid("dgvFTeamInfo")["dgvFTeamInfo_score", 0].Value);
                // A second press on the same button stops the polling.
                ui.Press("toolStripButton3");
                ui.WaitStopped();
            }
        }

        /// <summary>
        /// The next BeginGetContext is armed before answering, so every poll gets a reply. Once the
        /// using block closes the listener, EndGetContext throws and the catch ends the chain.
        /// </summary>
        static void Serve(IAsyncResult ar)
        {
            var http = (HttpListener)ar.AsyncState;
            try
            {
                var c = http.EndGetContext(ar);
                http.BeginGetContext(Serve, http);
                byte[] b = Encoding.UTF8.GetBytes(Feed);
                c.Response.ContentType = "application/json";
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            }
            catch (Exception) { } // listener closed
        }

        [Fact]
        public void ImportFirstAndSecondTeam_FillsTheGridsAndWritesTheTeamFolders()
        {
            using (var ui = new Ui("orad"))
            {
                // The import reads the file named by the PathToLog setting.
                ui.Settings["PathToLog"] = Write(ui, "log.xml", Log);
                // The photo sits in a folder named after the team's Shortname (LIO), and the
                // import is expected to find it there and store LIO/Photo/7.png.
                Directory.CreateDirectory(Path.Combine(ui.Dir, "LIO", "Photo"));
                File.WriteAllText(Path.Combine(ui.Dir, "LIO", "Photo", "7.png"), "");
                ui.OnDialog<ImportOrad>(d => { });
                ui.Press("toolStripButton1");
                Assert.Equal("Lions", ui.Grid("dgvFTeamInfo")["dgvFTeamInfoName", 0].Value);
                Assert.Equal(Path.Combine("LIO", "Photo", "7.png"), Cell(ui, "dgvFTeamPlayers", 7, "Photo"));
                Assert.Equal(2, ui.Grid("dgvFTeamPlayers").RowCount);
                // The import writes the team's players to a CSV in that same LIO folder.
                Assert.Contains("ALPHA", File.ReadAllText(Path.Combine(ui.Dir, "LIO", "TeamPlayers.csv")));

                // Index 1 in cbTeam picks the second TEAM, Bears, which gets its own BEA folder.
                ui.OnDialog<ImportOrad>(d => ((ComboBox)Ui.Get(d, "cbTeam")).SelectedIndex = 1);
                ui.Press("toolStripButton2");
                Assert.Equal("Bears", ui.Grid("dgvSTeamInfo")["dgvSTeamInfoName", 0].Value);
                Assert.Equal(20004L, Convert.ToInt64(ui.Grid("dgvSTeamPlayers")[0, 0].Value));
                Assert.Contains("Bears", File.ReadAllText(Path.Combine(ui.Dir, "BEA", "TeamInfo.csv")));
                Assert.True((bool)Ui.Get(ui.F, "Changed"));
            }
        }

        [Fact]
        public void JsonImport_FillsTheFiveGrids()
        {
            using (var ui = new Ui("json"))
            {
                // Besides the live figures, keys such as Arena, Name, FirstName and Photo fill the
                // matching grid columns.
                ui.Settings["PathToLog"] = Write(ui, "game.json", @"{""game"":{""Arena"":""Ice Palace"",""period"":""1""},
 ""teams"":{""A"":{""Name"":""Lions""},""B"":{""Name"":""Bears"",""score"":""0""}},
 ""players"":{""A"":{""7"":{""FirstName"":""Ann"",""Photo"":""7.png"",""goals"":""1""}},""B"":{""4"":{""FirstName"":""Cid""}}}}");
                // Photo file names are joined to PhotoFolder and stored relative to ui.Dir, giving
                // photo/7.png.
                ui.Settings["PhotoFolder"] = Path.Combine(ui.Dir, "photo");
                ui.OnDialog<ImportJson>(d => { });
                ui.Press("toolStripButton5");
                Assert.Equal("Ice Palace", ui.Grid("dgvGameInfo")["dgvGameInfoArena", 0].Value);
                Assert.Equal("1", ui.Grid("dgvGameInfo")["dgvGameInfo_period", 0].Value);
                Assert.Equal("Bears", ui.Grid("dgvSTeamInfo")["dgvSTeamInfoName", 0].Value);
                Assert.Equal("Ann", Cell(ui, "dgvFTeamPlayers", 7, "FirstName"));
                Assert.Equal("1", Cell(ui, "dgvFTeamPlayers", 7, "_goals"));
                Assert.Equal(Path.Combine("photo", "7.png"), Cell(ui, "dgvFTeamPlayers", 7, "Photo"));
                Assert.Equal("Cid", Cell(ui, "dgvSTeamPlayers", 4, "FirstName"));
                Assert.True((bool)Ui.Get(ui.F, "Changed"));

                // a cancelled import leaves the edits unsaved
                ui.OnDialog(f => f is ImportJson, f => f.DialogResult = DialogResult.Cancel);
                ui.Press("toolStripButton5");
                Assert.True((bool)Ui.Get(ui.F, "Changed"));
            }
        }
    }
}
