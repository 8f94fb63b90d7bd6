/*
 * Drives a live Form1 through the Ui helper to check CSV import, edits to player positions, NULL
 * text coming from the database, failed opens and saves, and a statistics feed that cannot reach
 * its source. Each test uses its own Ui key, so its temp folder and registry value belong to it
 * alone. Disposing the Ui stops any feed thread, restores the settings, and fails the test if an
 * unanswered modal form appeared. Private members are reached by name, so renaming one breaks
 * these tests only at run time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace BriviTor.Tests
{
    /// <summary>The rules, branches and error paths the jobs rest on, through Form1's code.</summary>
    public class RuleTests
    {
        static bool IsMessageBox(Form f) { return f.GetType().Name == "MessageBoxForm"; }

        [Fact]
        public void ReadCsv_KeyValueAndDataLayouts_WithQuotedFields()
        {
            using (var ui = new Ui("readcsv"))
            {
                var gi = ui.Grid("dgvGameInfo");
                string kv = Path.Combine(ui.Dir, "kv.csv");
                // The Key,Value header makes each later line one column. The prefix before the
                // colon sets the type, s:Arena with no value gives an empty cell, and the quoted
                // pair with a doubled quote and a comma reads as the single value a, "b".
                File.WriteAllText(kv, "Key,Value\ni:Round,3\ns:Arena\n\"s:Note\",\"a, \"\"b\"\"\"\n");
                Assert.True((bool)ui.Call("ReadCSV", kv, gi));
                Assert.Equal(new[] { "Round", "Arena", "Note" }, gi.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                // The i: prefix types the column as long, yet the next assert shows the imported
                // cell still holds the text "3".
                Assert.Equal(typeof(long), gi.Columns["dgvGameInfoRound"].ValueType);
                Assert.Equal(new object[] { "3", "", "a, \"b\"" }, gi.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));

                var fp = ui.Grid("dgvFTeamPlayers");
                string data = Path.Combine(ui.Dir, "data.csv");
                // a field past the header's is dropped
                File.WriteAllText(data, "i:Number,s:FirstName,i:Points<PTS\r\n5,\"two\r\nlines\",x\r\n\r\n6,Bo,7,extra\r\n");
                Assert.True((bool)ui.Call("ReadCSV", data, fp));
                // Without a Key,Value header, the first line names the columns and each later line
                // is a row. The grid's own ID, TeamID and # columns stay in front, and the text
                // after < in Points<PTS is not part of the title.
                Assert.Equal(new[] { "ID", "TeamID", "#", "Number", "FirstName", "Points" }, fp.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                // The CRLF inside the quoted field stays in the value, and the blank line is
                // skipped, which leaves two rows.
                Assert.Equal(2, fp.RowCount);
                Assert.Equal("two\r\nlines", fp["dgvFTeamPlayersFirstName", 0].Value);
                // The text x cannot fill the long Points column, so that cell stays null instead
                // of failing the import.
                Assert.Null(fp["dgvFTeamPlayersPoints", 0].Value);
                Assert.Equal(7L, fp["dgvFTeamPlayersPoints", 1].Value);
                // The # column, which the file does not have, is numbered 1 and 2 in row order.
                Assert.Equal(new object[] { 1, 2 }, fp.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));

                Assert.False((bool)ui.Call("ReadCSV", Path.Combine(ui.Dir, "none.csv"), fp));
            }
        }

        [Fact]
        public void RenumberRejectsPositionsOutsideTheTeam()
        {
            using (var ui = new Ui("rord"))
            {
                var g = ui.Grid("dgvFTeamPlayers");
                // Two players on the first team make 1 and 2 the only valid positions.
                ui.Press("addToolStripButton3");
                ui.Press("addToolStripButton3");
                g.EndEdit();
                // Each typed text is outside 1..2, not a number, or blank. EndEdit returning false
                // shows the validation refused it, and CancelEdit puts the old value back before
                // the next try.
                foreach (var typed in new[] { "0", "3", "x", " " })
                {
                    g.CurrentCell = g["dgvFTeamPlayersROrd", 0];
                    g.BeginEdit(true);
                    g.EditingControl.Text = typed;
                    Assert.False(g.EndEdit(), typed);
                    g.CancelEdit();
                }
                Assert.Equal(new object[] { 1, 2 }, g.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToInt32(r.Cells[2].Value)).OrderBy(v => v).Cast<object>());
            }
        }

        [Fact]
        public void NullFromTheDatabase_IsAnEmptyCell_ForCaseCycleAndSave()
        {
            using (var ui = new Ui("null"))
            {
                ui.Press("addToolStripButton3");
                ui.Press("addToolStripButton3");
                var g = ui.Grid("dgvFTeamPlayers");
                g.EndEdit();
                // The other player keeps an empty ShortName, which the save writes as an empty
                // string for the UPDATE below to find.
                g["dgvFTeamPlayersShortName", 0].Value = "smith";
                ui.Press("saveToolStripMenuItem");
                // The empty text is set to NULL directly in the file, so the reload reads a real
                // database NULL.
                ui.Query("UPDATE Players SET ShortName=NULL WHERE ShortName=''");
                ui.Press("toolStripButton6");
                g = ui.Grid("dgvFTeamPlayers");
                int col = g.Columns["dgvFTeamPlayersShortName"].Index;
                // A middle-button click on the ShortName header goes straight to the handler, with
                // row index -1 marking the header. It upper-cases smith to SMITH and must not fail
                // on the NULL cell.
                ui.Call("dgvFTeamInfo_ColumnHeaderMouseClick", g, new DataGridViewCellMouseEventArgs(col, -1, 0, 0, new MouseEventArgs(MouseButtons.Middle, 1, 0, 0, 0)));
                Assert.Contains(g.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells[col].Value == "SMITH");
                ui.Press("saveToolStripMenuItem");
                // The NULL comes back from the save as an empty string, which sorts before SMITH.
                Assert.Equal(new object[] { "", "SMITH" }, ui.Query("SELECT ShortName FROM Players ORDER BY ShortName").Select(r => r["ShortName"]));
            }
        }

        [Fact]
        public void OpenOfANonDatabase_ReportsAndKeepsTheCurrentFile()
        {
            using (var ui = new Ui("badopen"))
            {
                ui.Press("saveToolStripMenuItem");
                string bad = Path.Combine(ui.Dir, "bad.TitleDB");
                File.WriteAllText(bad, "not a database, just some text that is long enough to be no sqlite header at all");
                string caption = null;
                // This is queued before OpenDB because the box opens inside that call; the
                // helper's timer answers it while the modal loop runs.
                ui.OnDialog(IsMessageBox, f => { caption = f.Text; f.Close(); });
                ui.Call("OpenDB", bad);
                ui.WaitFor(() => caption != null);
                Assert.Equal(Ui.Resource("OpenTitleDatabase"), caption);
                // After the failed open, both the form and the registry value under this test's
                // key still name the old file.
                Assert.Equal(ui.Db, ui.DbFile);
                using (var reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SLRegService\HockeyDataBase"))
                    Assert.Equal(ui.Db, reg.GetValue(ui.Key));
            }
        }

        [Fact]
        public void SaveAsIntoAnImpossibleFolder_ReportsAndKeepsTheCurrentFile()
        {
            using (var ui = new Ui("badsave"))
            {
                ui.Grid("dgvFTeamInfo")["dgvFTeamInfoName", 0].Value = "Lions";
                Ui.Set(ui.F, "Changed", true);
                string blocker = Path.Combine(ui.Dir, "file");
                File.WriteAllText(blocker, "");
                bool reported = false;
                // A plain file named file stands where a folder is needed, so nothing can be
                // created at this path.
                ui.OnFileDialog(Path.Combine(blocker, "x.TitleDB"));
                ui.OnDialog(IsMessageBox, f => { reported = true; f.Close(); });
                ui.Press("saveAsToolStripMenuItem");
                ui.WaitFor(() => reported);
                Assert.Equal(ui.Db, ui.DbFile);
                // The failure leaves the edits unsaved and writes nothing to the current file
                // either.
                Assert.True((bool)Ui.Get(ui.F, "Changed"));
                Assert.False(File.Exists(ui.Db));

                // an old file that cannot be deleted (a folder here) is reported as such
                string locked = Path.Combine(ui.Dir, "locked.TitleDB");
                Directory.CreateDirectory(locked);
                string text = null;
                ui.OnDialog(IsMessageBox, f => { text = (string)Ui.Get(f, "msgbox_text"); f.Close(); });
                // SaveDB is called directly and returns false; the queued answer reads the box's
                // text from its msgbox_text member.
                Assert.False((bool)ui.Call("SaveDB", locked));
                ui.WaitFor(() => text != null);
                Assert.Equal("Can't delete old file.", text);
            }
        }

        [Fact]
        public void Feed_ClearFirst_ThenAnUnreachableSource_LeavesTheColumnsEmptyAndStops()
        {
            using (var ui = new Ui("feedclear"))
            {
                ui.Press("addToolStripButton3");
                var g = ui.Grid("dgvFTeamPlayers");
                g.EndEdit();
                g["dgvFTeamPlayersNumber", 0].Value = 7L;
                g["dgvFTeamPlayers_goals", 0].Value = "5";
                g["dgvFTeamPlayers_json", 0].Value = "1";
                ui.Grid("dgvFTeamInfo")["dgvFTeamInfo_score", 0].Value = "9";
                // This port was free a moment ago, so nothing should answer the feed's request.
                string uri = Ui.FreeHttpUri("/none");
                ui.OnDialog<SettingKHLStat>(d => { d.URI = uri; d.Single = true; d.ClearStat = true; });
                ui.Press("toolStripButton3");
                ui.WaitStopped();
                // Clearing empties the goals and score cells but sets _json to "0"; after the
                // failed fetch the loop stops without writing the database.
                Assert.Null(g["dgvFTeamPlayers_goals", 0].Value);
                Assert.Equal("0", g["dgvFTeamPlayers_json", 0].Value);
                Assert.Null(ui.Grid("dgvFTeamInfo")["dgvFTeamInfo_score", 0].Value);
                Assert.False(File.Exists(ui.Db));
            }
        }
    }
}
