/*
 * Drives the editor through the Ui helper. Each test builds its own Ui under a distinct name,
 * edits grid cells or presses named menu items and buttons, and then checks the form's fields, the
 * files under ui.Dir, the registry and the SQLite tables through Query. A file dialog is primed
 * with OnFileDialog before the press or Call that opens it. Handlers without a menu are reached by
 * name through Call, and private fields are read or set through Get, Set and Field.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace BriviTor.Tests
{
    /// <summary>The editor's jobs, each through Form1's own menus and handlers.</summary>
    public class EditorJobTests
    {
        /// <summary>
        /// Orders the rows by the third column's value as a long rather than by grid position, so
        /// the result shows the numbering the editor keeps and not the row order. Convert.ToInt64
        /// turns a null cell into 0, which sorts first.
        /// </summary>
        static string[] Names(Ui ui, string grid)
        {
            var g = ui.Grid(grid);
            // Column names are the grid name plus the field, for example dgvFTeamPlayers plus
            // FirstName gives dgvFTeamPlayersFirstName.
            return g.Rows.Cast<DataGridViewRow>().OrderBy(r => Convert.ToInt64(r.Cells[2].Value))
                .Select(r => (string)r.Cells[grid + "FirstName"].Value).ToArray();
        }

        [Fact]
        public void FirstStart_AsksWhereTheDatabaseGoes_AndMakesItsCsvFolder()
        {
            // With storeDb false the Ui starts with no stored database path. The test expects the
            // form to take ui.Db as its database, create a CSV folder in ui.Dir and record the
            // path in the registry.
            using (var ui = new Ui("first", storeDb: false))
            {
                Assert.Equal(ui.Db, ui.DbFile);
                Assert.True(Directory.Exists(Path.Combine(ui.Dir, "CSV")));
                // The key is SLLocalMachineKeyClass's Root plus HockeyDataBase, which is where a
                // Create("HockeyDataBase") followed by SetStringValue puts the value named by
                // ui.Key.
                using (var reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SLRegService\HockeyDataBase"))
                    Assert.Equal(ui.Db, reg.GetValue(ui.Key));
            }
        }

        [Fact]
        public void FileNew_MakesTheDatabaseWithItsFolders()
        {
            using (var ui = new Ui("new"))
            {
                string db = Path.Combine(ui.Dir, "cup.TitleDB");
                // The path handed to OnFileDialog is the one the New handler is expected to adopt
                // as DbFile and build the BASE folder beside.
                ui.OnFileDialog(db);
                ui.Press("newToolStripMenuItem");
                Assert.Equal(db, ui.DbFile);
                Assert.True(Directory.Exists(Path.Combine(ui.Dir, "BASE")));
                Assert.Empty(ui.Query("SELECT * FROM GameEvent", db));
                Assert.Equal(6, ui.Query("PRAGMA table_info(GameEvent)", db).Count);
                // ORDER BY name makes the comparison independent of the order the four tables were
                // created in.
                var tables = ui.Query("SELECT name FROM sqlite_master WHERE type='table' ORDER BY name", db).Select(r => (string)r["name"]);
                Assert.Equal(new[] { "GameEvent", "GameInfo", "Players", "Teams" }, tables);
            }
        }

        [Fact]
        public void EditGameTeamsAndPlayers_AddRemoveRenumber_ThenSave()
        {
            using (var ui = new Ui("edit"))
            {
                ui.Grid("dgvGameInfo")["dgvGameInfoArena", 0].Value = "Ice Palace";
                ui.Grid("dgvFTeamInfo")["dgvFTeamInfoName", 0].Value = "Lions";
                ui.Grid("dgvSTeamInfo")["dgvSTeamInfoName", 0].Value = "Bears";
                // The four names go to the first team through button 3 and Eve to the second
                // through button 4. The save below shows this as TeamID 0 for the first four and 1
                // for Eve.
                foreach (var n in new[] { "Ann", "Bob", "Cid", "Dan" }) ui.AddPlayer("addToolStripButton3", "FirstName", n);
                ui.AddPlayer("addToolStripButton4", "FirstName", "Eve");

                // remove Bob: the later positions move up
                var g = ui.Grid("dgvFTeamPlayers");
                // Selection left over from the adds is cleared, so the remove button acts only on
                // Bob's cell.
                g.ClearSelection();
                // Indices are looked up again at each use because removing and renumbering shift
                // the rows.
                Func<string, int> row = n => g.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["dgvFTeamPlayersFirstName"].Value == n).Index;
                g[3, row("Bob")].Selected = true;
                ui.Press("removeToolStripButton3");
                Assert.Equal(new[] { "Ann", "Cid", "Dan" }, Names(ui, "dgvFTeamPlayers"));

                // type 1 into Dan's "#" cell
                g.CurrentCell = g["dgvFTeamPlayersROrd", row("Dan")];
                // The value goes through the editing control and EndEdit, the same commit path
                // typing takes. EndEdit returns false if the value is rejected.
                g.BeginEdit(true);
                g.EditingControl.Text = "1";
                Assert.True(g.EndEdit());
                // Giving Dan 1 moves him to the front and pushes Ann and Cid down to 2 and 3.
                Assert.Equal(new[] { "Dan", "Ann", "Cid" }, Names(ui, "dgvFTeamPlayers"));

                ui.Press("saveToolStripMenuItem");
                Assert.Equal(6, ui.Query("PRAGMA table_info(GameEvent)").Count);
                Assert.Equal("Ice Palace", ui.Query("SELECT Value FROM GameInfo WHERE Key='Arena'")[0]["Value"]);
                Assert.Equal(new object[] { "Lions", "Bears" }, ui.Query("SELECT Name FROM Teams ORDER BY ID").Select(r => r["Name"]));
                var players = ui.Query("SELECT ID, TeamID, FirstName FROM Players");
                Assert.Equal(new object[] { "Dan", "Ann", "Cid", "Eve" }, players.Select(r => r["FirstName"]));
                // IDs stay distinct across both teams, even though Eve was added in the other
                // grid.
                Assert.Equal(4, players.Select(r => r["ID"]).Distinct().Count());
                Assert.Equal(new object[] { 0, 0, 0, 1 }, players.Select(r => r["TeamID"]));
            }
        }

        [Fact]
        public void Save_WithNoDatabaseSet_AsksForAFileInAFolderWithoutCsv()
        {
            using (var ui = new Ui("nodb"))
            {
                ui.Grid("dgvFTeamInfo")["dgvFTeamInfoName", 0].Value = "Lions";
                // Blanking the private dbfile field makes Save act as if no database had been
                // chosen, so it has to ask through the file dialog.
                Ui.Set(ui.F, "dbfile", "");
                // The test never creates the fresh folder or a CSV folder inside it, yet Save is
                // expected to write the database there.
                string db = Path.Combine(ui.Dir, "fresh", "fresh.TitleDB");
                ui.OnFileDialog(db);
                ui.Press("saveToolStripMenuItem");
                Assert.Equal(db, ui.DbFile);
                Assert.Equal("Lions", ui.Query("SELECT Name FROM Teams ORDER BY ID", db)[0]["Name"]);
            }
        }

        [Fact]
        public void SaveAs_ThenOpen_SwitchesBetweenTheFiles()
        {
            using (var ui = new Ui("saveas"))
            {
                ui.Grid("dgvFTeamInfo")["dgvFTeamInfoName", 0].Value = "Lions";
                // The logo path is relative to ui.Dir. After Save As into ui.Dir/copy, the same
                // file is reached as ../img/logo.png, which is the value asserted below with the
                // platform's separator.
                ui.Grid("dgvGameInfo")["dgvGameInfoLogo", 0].Value = "img/logo.png";
                ui.Press("saveToolStripMenuItem");
                // This row is written straight into the original file after the first save. The
                // Save As copy is expected to carry it over as 'old'.
                ui.Query("INSERT INTO GameEvent (ID, Event) VALUES (0, 'old')");

                string copy = Path.Combine(ui.Dir, "copy", "copy.TitleDB");
                // Tigers is typed only after the original was saved with Lions, so reopening the
                // original at the end must show Lions again.
                ui.Grid("dgvFTeamInfo")["dgvFTeamInfoName", 0].Value = "Tigers";
                ui.OnFileDialog(copy);
                ui.Press("saveAsToolStripMenuItem");
                Assert.Equal(copy, ui.DbFile);
                // Save As also writes the CSV files, such as TeamInfo.csv, into a CSV folder
                // beside the new database.
                Assert.True(File.Exists(Path.Combine(ui.Dir, "copy", "CSV", "TeamInfo.csv")));
                // the path cell follows the database into its new folder
                Assert.Equal(Path.Combine("..", "img", "logo.png"), ui.Query("SELECT Value FROM GameInfo WHERE Key='Logo'", copy)[0]["Value"]);
                Assert.Equal("Tigers", ui.Query("SELECT Name FROM Teams ORDER BY ID", copy)[0]["Name"]);
                // Save now copies GameEvent from the new file
                ui.Query("INSERT INTO GameEvent (ID, Event) VALUES (1, 'new')", copy);
                ui.Press("saveToolStripMenuItem");
                Assert.Equal(new object[] { "old", "new" }, ui.Query("SELECT Event FROM GameEvent ORDER BY ID", copy).Select(r => r["Event"]));

                // Opening the first database through the Open menu switches DbFile back and
                // reloads its grids.
                ui.OnFileDialog(ui.Db);
                ui.Press("openToolStripMenuItem");
                Assert.Equal(ui.Db, ui.DbFile);
                Assert.Equal("Lions", ui.Grid("dgvFTeamInfo")["dgvFTeamInfoName", 0].Value);
            }
        }

        [Fact]
        public void Reload_TakesTheGridsBackFromTheFile()
        {
            using (var ui = new Ui("reload"))
            {
                ui.AddPlayer("addToolStripButton3", "FirstName", "Ann");
                ui.Press("saveToolStripMenuItem");
                ui.Grid("dgvFTeamPlayers")["dgvFTeamPlayersFirstName", 0].Value = "Zed";
                // Editing a cell after the save is expected to enable toolStripButton6, which
                // reloads the grids from the file.
                Assert.True(ui.Field<ToolStripButton>("toolStripButton6").Enabled);
                ui.Press("toolStripButton6");
                Assert.Equal("Ann", ui.Grid("dgvFTeamPlayers")["dgvFTeamPlayersFirstName", 0].Value);
            }
        }

        [Fact]
        public void ResetGameEvents_EmptiesTheTableAndSaveKeepsItsRows()
        {
            using (var ui = new Ui("events"))
            {
                ui.OnFileDialog(ui.Db);
                // File New is pointed at ui.Db itself, so the tables are rebuilt at the path the
                // rest of the test queries.
                ui.Press("newToolStripMenuItem");
                ui.Query("INSERT INTO GameEvent (ID, Period, Time, Event) VALUES (7, 1, '12:00', 'Goal')");
                // OpenDB is needed after the direct insert so the form reads the row. Save then
                // writes it back, which the Goal check confirms.
                ui.Call("OpenDB", ui.Db);
                ui.Press("saveToolStripMenuItem");
                Assert.Equal("Goal", ui.Query("SELECT Event FROM GameEvent WHERE ID=7")[0]["Event"]);

                ui.Press("resetTimeInfoToolStripMenuItem");
                Assert.Empty(ui.Query("SELECT * FROM GameEvent"));
                // The reset deletes GameEvent's rows but keeps the table, so sqlite_master still
                // lists it exactly once.
                Assert.Single(ui.Query("SELECT name FROM sqlite_master WHERE name='GameEvent'"));
            }
        }

        [Fact]
        public void GridCsv_ExportThenImport()
        {
            using (var ui = new Ui("csv"))
            {
                // The quotes and comma force CSV quoting, and the import must undo it to give back
                // the same string.
                ui.AddPlayer("addToolStripButton3", "FirstName", "Ann \"the\" First, Jr.");
                ui.Grid("dgvFTeamPlayers")["dgvFTeamPlayersNumber", 0].Value = 17L;
                string csv = Path.Combine(ui.Dir, "players.csv");
                ui.OnFileDialog(csv);
                ui.Press("saveToolStripButton3");
                // The header carries a type prefix per column (i: for Number, s: for FirstName).
                // TrimStart drops a leading byte order mark if the writer added one.
                Assert.StartsWith("i:Number,s:FirstName", File.ReadAllLines(csv)[0].TrimStart('\uFEFF'));

                ui.OnFileDialog(csv);
                // The file is imported into the second team's grid, so the round trip crosses
                // grids.
                ui.Press("openToolStripButton4");
                var g = ui.Grid("dgvSTeamPlayers");
                Assert.Equal(1, g.RowCount);
                Assert.Equal("Ann \"the\" First, Jr.", g["dgvSTeamPlayersFirstName", 0].Value);
                // The i: prefix restores Number as a long 17, not as the text "17".
                Assert.Equal(17L, g["dgvSTeamPlayersNumber", 0].Value);
                Assert.True((bool)Ui.Get(ui.F, "Changed"));
            }
        }

        [Fact]
        public void ColumnHeader_ChooserHidesColumns_MiddleClickCyclesCase()
        {
            using (var ui = new Ui("header"))
            {
                var g = ui.Grid("dgvFTeamInfo");
                int city = g.Columns["dgvFTeamInfoCity"].Index;
                g[city, 0].Value = "new york";
                // Row index -1 addresses the column header. Only the mouse button changes between
                // calls.
                Action<MouseButtons> click = b => ui.Call("dgvFTeamInfo_ColumnHeaderMouseClick", g, new DataGridViewCellMouseEventArgs(city, -1, 0, 0, new MouseEventArgs(b, 1, 0, 0, 0)));
                // Each middle click steps the case: "new york" becomes "NEW YORK", then "new
                // york", then "New york".
                foreach (var expected in new[] { "NEW YORK", "new york", "New york" })
                {
                    click(MouseButtons.Middle);
                    Assert.Equal(expected, g[city, 0].Value);
                }

                // A right click adds a CustomCheckedListBox to the form with one checked item for
                // each visible column.
                click(MouseButtons.Right);
                var chooser = ui.F.Controls.OfType<CustomCheckedListBox>().Single();
                Assert.Equal(g.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible), chooser.CheckedItems.Count);
                // Items are matched by display text, and "City" is unchecked.
                chooser.SetItemChecked(chooser.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "City"), false);
                // Leave applies the choice by hiding City and removes the chooser from the form.
                ui.Call("columnSel_Leave", chooser, EventArgs.Empty);
                Assert.False(g.Columns[city].Visible);
                Assert.Empty(ui.F.Controls.OfType<CustomCheckedListBox>());
            }
        }

        [Fact]
        public void PathCell_TakesAFileRelativeToTheDatabase()
        {
            using (var ui = new Ui("path"))
            {
                string photo = Path.Combine(ui.Dir, "photo", "7.png");
                Directory.CreateDirectory(Path.GetDirectoryName(photo));
                // An empty file is enough, because only the path is checked.
                File.WriteAllText(photo, "");
                ui.AddPlayer("addToolStripButton3", "FirstName", "Ann");
                var g = ui.Grid("dgvFTeamPlayers");
                int col = g.Columns["dgvFTeamPlayersPhoto"].Index;
                ui.OnFileDialog(photo);
                // The handler named for dgvGameInfo is sent the players grid and a two-click left
                // button, so it acts on whichever grid sends the event.
                ui.Call("dgvGameInfo_CellMouseDoubleClick", g, new DataGridViewCellMouseEventArgs(col, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                // The chosen file is stored relative to ui.Dir as photo/7.png, with the platform's
                // separator.
                Assert.Equal(Path.Combine("photo", "7.png"), g[col, 0].Value);
            }
        }

        [Fact]
        public void Restart_BringsBackPlaceSizeAndSplitter()
        {
            using (var ui = new Ui("place"))
            {
                ui.F.Location = new Point(40, 30);
                ui.F.Size = new Size(900, 700);
                var split = ui.Field<SplitContainer>("splitContainer2");
                split.SplitterDistance = 300;
                // Pump lets pending window messages run, so the new place, size and splitter
                // distance settle before the form is rebuilt.
                Ui.Pump();
                // Start builds a new form, which must restore all three values from what the
                // previous one stored.
                ui.Start();
                Assert.Equal(new Point(40, 30), ui.F.Location);
                Assert.Equal(new Size(900, 700), ui.F.Size);
                Assert.Equal(300, ui.Field<SplitContainer>("splitContainer2").SplitterDistance);
            }
        }
    }
}
