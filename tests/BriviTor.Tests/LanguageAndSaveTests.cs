using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriviTor;
using Community.CsharpSqlite.SQLiteClient;
using Microsoft.Win32;
using Xunit;

namespace BriviTor.Tests
{
    /// <summary>
    /// Issue 4: the language switch, Save As then Save, player IDs and OpenDB's GameEvent
    /// fallback, driven through Form1 as Program starts it, each test with its own registry value
    /// and folder.
    /// </summary>
    [Collection("Form1")]
    public class LanguageAndSaveTests : IDisposable
    {
        const string RegPath = @"SOFTWARE\SLRegService\HockeyDataBase";
        readonly string dir = Path.Combine(Path.GetTempPath(), "bt-lang-" + Guid.NewGuid().ToString("N"));
        readonly string key = "BtLangTest" + Guid.NewGuid().ToString("N");
        readonly object defaultDb;
        // Properties.Settings is internal: its Language is reached by reflection.
        static readonly System.Configuration.ApplicationSettingsBase settings = (System.Configuration.ApplicationSettingsBase)typeof(Form1).Assembly
            .GetType("BriviTor.Properties.Settings").GetProperty("Default").GetValue(null);
        readonly object language = settings["Language"];
        readonly System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        readonly System.Globalization.CultureInfo uiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
        readonly List<Form1> forms = new List<Form1>();

        public LanguageAndSaveTests()
        {
            using (var k = Registry.LocalMachine.CreateSubKey(RegPath)) defaultDb = k.GetValue("DataBaseFileName");
            settings["Language"] = 1033;
        }

        public void Dispose()
        {
            foreach (var f in forms.Where(f => !f.IsDisposed)) { Set(f, "Changed", false); f.Close(); }
            DataSaver.Clear();
            settings["Language"] = language;
            settings.Save();
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = uiCulture;
            using (var k = Registry.LocalMachine.CreateSubKey(RegPath))
            {
                k.DeleteValue(key, false);
                if (defaultDb != null) k.SetValue("DataBaseFileName", defaultDb); else k.DeleteValue("DataBaseFileName", false);
            }
            Directory.Delete(dir, true);
        }

        // A folder with the program's CSV templates, as File > New makes it.
        string Db(string sub)
        {
            string csv = Path.Combine(dir, sub, "CSV");
            Directory.CreateDirectory(csv);
            foreach (string f in Directory.GetFiles(Path.GetDirectoryName(new Uri(typeof(Form1).Assembly.CodeBase).LocalPath), "*.csv"))
                File.Copy(f, Path.Combine(csv, Path.GetFileName(f)));
            return Path.Combine(dir, sub, sub + ".TitleDB");
        }

        // Starts Form1 as Program does, with the registry value naming the database.
        Form1 Start(string db)
        {
            using (var k = Registry.LocalMachine.CreateSubKey(RegPath)) k.SetValue(key, db);
            var f = new Form1(key, false);
            forms.Add(f);
            f.Show();
            Application.DoEvents();
            Assert.Equal(db, Get<string>(f, "dbfile"));
            return f;
        }

        static object Call(Form1 f, string name, params object[] args) =>
            typeof(Form1).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, args);
        static T Get<T>(Form1 f, string name) =>
            (T)(typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f)
                ?? typeof(Form1).GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
        static void Set(Form1 f, string name, object value) =>
            typeof(Form1).GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, value);
        static void Save(Form1 f) => Call(f, "saveToolStripMenuItem_Click", f, EventArgs.Empty);
        static void AddPlayer(Form1 f, string button) => Call(f, "addToolStripButton3_Click", Get<ToolStripButton>(f, button), EventArgs.Empty);

        static List<object> Sql(string db, string sql)
        {
            var rows = new List<object>();
            using (var con = new SqliteConnection($"Version=3, uri=file:{db}"))
            {
                con.Open();
                using (var cmd = (SqliteCommand)con.CreateCommand())
                {
                    cmd.CommandText = sql;
                    var r = cmd.ExecuteReader();
                    while (r.Read()) rows.Add(r[0]);
                }
            }
            return rows;
        }

        static void AddEvent(string db, string text) =>
            Sql(db, $"INSERT INTO GameEvent (ID, Event) VALUES ((SELECT COUNT(*) FROM GameEvent), '{text}')");

        [Fact]
        public void FirstStartSaveWritesGameEvent()
        {
            string db = Db("a");
            Save(Start(db));
            Assert.Single(Sql(db, "SELECT name FROM sqlite_master WHERE name='GameEvent'"));
        }

        [Fact]
        public void LanguageSwitchKeepsGridsNameAndGameEvent()
        {
            string db = Db("a");
            var f = Start(db);
            Save(f);
            AddEvent(db, "goal");
            Call(f, "OpenDB", db);
            AddPlayer(f, "addToolStripButton3");
            Get<DataGridView>(f, "dgvFTeamInfo")[1, 0].Value = "Edited";
            Set(f, "Changed", true);

            // Russian and back, each a restart as Program's loop makes it.
            foreach (string item in new[] { "русскийToolStripMenuItem", "englishToolStripMenuItem" })
            {
                Call(f, "englishToolStripMenuItem_Click", Get<ToolStripMenuItem>(f, item), EventArgs.Empty);
                Assert.True(f.IsDisposed && DataSaver.CanDeserialize("dgvGameInfo"));
                f = Start(db);
                Assert.Equal(item[0] == 'р' ? "&Файл" : "&File", Get<ToolStripMenuItem>(f, "fileToolStripMenuItem").Text);
            }

            Assert.Equal("Edited", Get<DataGridView>(f, "dgvFTeamInfo")[1, 0].Value);
            Assert.Equal(db, Get<string>(f, "dbfile"));
            Assert.True(Get<bool>(f, "Changed"));
            var players = Get<DataGridView>(f, "dgvFTeamPlayers");
            Assert.Equal(1, players.RowCount);
            AddPlayer(f, "addToolStripButton3");
            Assert.NotEqual(players[0, 0].Value.ToString(), players[0, 1].Value.ToString());
            Save(f);
            Assert.Equal(new object[] { "goal" }, Sql(db, "SELECT Event FROM GameEvent"));
            Assert.Equal(2, Sql(db, "SELECT ID FROM Players").Count);
        }

        [Fact]
        public void SaveAsThenSaveCopiesGameEventFromTheNewFile()
        {
            string a = Db("a"), b = Db("b");
            var f = Start(a);
            Save(f);
            AddEvent(a, "old");
            Call(f, "OpenDB", a);
            // Save As: SaveDB writes the new file, then the caller points the form at it.
            Assert.True((bool)Call(f, "SaveDB", b));
            Set(f, "dbfile", b);
            AddEvent(b, "new");
            Save(f);
            Assert.Equal(new object[] { "old", "new" }, Sql(b, "SELECT Event FROM GameEvent ORDER BY ID"));
        }

        [Fact]
        public void NewPlayerTakesAFreeIdAfterOpeningADatabase()
        {
            string db = Db("a");
            var f = Start(db);
            var first = Get<DataGridView>(f, "dgvFTeamPlayers");
            AddPlayer(f, "addToolStripButton3");
            AddPlayer(f, "addToolStripButton3");
            first[0, 0].Value = 1L;
            first[0, 1].Value = 2L;
            Save(f);
            Call(f, "OpenDB", db);
            // Import of the second team's players from CSV, then one more player.
            string csv = Path.Combine(dir, "players.csv");
            File.WriteAllText(csv, "i:Number,s:FirstName\r\n7,Seven\r\n");
            Call(f, "ReadCSV", csv, Get<DataGridView>(f, "dgvSTeamPlayers"));
            AddPlayer(f, "addToolStripButton4");
            var ids = new[] { first, Get<DataGridView>(f, "dgvSTeamPlayers") }
                .SelectMany(g => g.Rows.Cast<DataGridViewRow>()).Select(r => Convert.ToInt64(r.Cells[0].Value)).ToList();
            Assert.Equal(4, ids.Count);
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }

        [Fact]
        public void OpenDbFallsBackToTheTemplatesBesideTheOpenedFile()
        {
            string a = Db("a"), b = Db("b");
            File.AppendAllText(Path.Combine(dir, "b", "CSV", "GameEvent.csv"), "Extra,INTEGER\r\n");
            var f = Start(b);
            Assert.True((bool)Call(f, "SaveDB", a));
            Sql(a, "DROP TABLE GameEvent");
            Call(f, "OpenDB", a);
            Assert.Equal(a, Get<string>(f, "dbfile"));
            Assert.DoesNotContain("Extra", Get<DataGridView>(f, "dgvGameEvent").Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
        }
    }
}
