using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriviTor;
using Xunit;

namespace BriviTor.Tests
{
    /// <summary>
    /// The language switch, player IDs and OpenDB's GameEvent fallback, driven through
    /// Form1 as Program starts it (the first save of a new start writing GameEvent is
    /// EditorJobTests' edit-and-save test, Save As then Save its Save As test).
    /// </summary>
    public class LanguageAndSaveTests
    {
        [Fact]
        public void LanguageSwitchKeepsGridsNameAndGameEvent()
        {
            using (var ui = new Ui("lang"))
            {
                ui.Settings["Language"] = 1033;
                ui.Press("saveToolStripMenuItem");
                ui.Query("INSERT INTO GameEvent (ID, Event) VALUES (0, 'goal')");
                ui.Call("OpenDB", ui.Db);
                ui.Press("addToolStripButton3");
                ui.Grid("dgvFTeamInfo")[1, 0].Value = "Edited";
                Ui.Set(ui.F, "Changed", true);

                // Russian and back, each a restart as Program's loop makes it.
                foreach (string item in new[] { "русскийToolStripMenuItem", "englishToolStripMenuItem" })
                {
                    ui.Call("englishToolStripMenuItem_Click", ui.Field<ToolStripMenuItem>(item), EventArgs.Empty);
                    Assert.True(ui.F.IsDisposed && DataSaver.CanDeserialize("dgvGameInfo"));
                    ui.Start();
                    Assert.Equal(item[0] == 'р' ? "&Файл" : "&File", ui.Field<ToolStripMenuItem>("fileToolStripMenuItem").Text);
                }

                Assert.Equal("Edited", ui.Grid("dgvFTeamInfo")[1, 0].Value);
                Assert.Equal(ui.Db, ui.DbFile);
                Assert.True((bool)Ui.Get(ui.F, "Changed"));
                var players = ui.Grid("dgvFTeamPlayers");
                Assert.Equal(1, players.RowCount);
                ui.Press("addToolStripButton3");
                ui.Press("saveToolStripMenuItem");
                Assert.Equal(new object[] { "goal" }, ui.Query("SELECT Event FROM GameEvent").Select(r => r["Event"]));
                Assert.Equal(2, ui.Query("SELECT ID FROM Players").Count);
            }
        }

        [Fact]
        public void NewPlayerTakesAFreeIdAfterOpeningADatabase()
        {
            using (var ui = new Ui("langids"))
            {
                var first = ui.Grid("dgvFTeamPlayers");
                ui.Press("addToolStripButton3");
                ui.Press("addToolStripButton3");
                first[0, 0].Value = 1L;
                first[0, 1].Value = 2L;
                ui.Press("saveToolStripMenuItem");
                ui.Call("OpenDB", ui.Db);
                // Import of the second team's players from CSV, then one more player.
                string csv = Path.Combine(ui.Dir, "players.csv");
                File.WriteAllText(csv, "i:Number,s:FirstName\r\n7,Seven\r\n");
                ui.Call("ReadCSV", csv, ui.Grid("dgvSTeamPlayers"));
                ui.Press("addToolStripButton4");
                var ids = new[] { first, ui.Grid("dgvSTeamPlayers") }
                    .SelectMany(g => g.Rows.Cast<DataGridViewRow>()).Select(r => Convert.ToInt64(r.Cells[0].Value)).ToList();
                Assert.Equal(4, ids.Count);
                Assert.Equal(ids.Count, ids.Distinct().Count());
            }
        }

        [Fact]
        public void OpenDbFallsBackToTheTemplatesBesideTheOpenedFile()
        {
            using (var ui = new Ui("langfallback"))
            {
                // a second database folder with the program's CSV templates, as File > New makes it
                Ui.Templates(Path.Combine(ui.Dir, "b"));
                string a = Path.Combine(ui.Dir, "b", "b.TitleDB");
                File.AppendAllText(Path.Combine(ui.Dir, "CSV", "GameEvent.csv"), "Extra,INTEGER\r\n");
                Assert.True((bool)ui.Call("SaveDB", a));
                ui.Query("DROP TABLE GameEvent", a);
                ui.Call("OpenDB", a);
                Assert.Equal(a, ui.DbFile);
                Assert.DoesNotContain("Extra", ui.Grid("dgvGameEvent").Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            }
        }
    }
}
