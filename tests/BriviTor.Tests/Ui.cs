using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BriviTor.Tests
{
    /// <summary>
    /// Starts Form1 as Program does (its own registry value name, a database path stored there
    /// so the first-start prompt is not shown), reaches its members by reflection, answers the
    /// modal dialogs a handler opens, and removes the temp folder and registry values at the end.
    /// </summary>
    sealed class Ui : IDisposable
    {
        const string RegPath = @"SOFTWARE\SLRegService\HockeyDataBase";
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        public Form1 F;
        public readonly string Dir, Key, Db;
        readonly string oldDefault;
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        readonly Queue<Tuple<Func<Form, bool>, Action<Form>>> answers = new Queue<Tuple<Func<Form, bool>, Action<Form>>>();
        readonly HashSet<Form> answered = new HashSet<Form>();
        readonly string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        readonly bool madeDesktop;
        public readonly List<string> Unexpected = new List<string>();

        public Ui(string key, bool fiba = false, bool storeDb = true)
        {
            var settings = (System.Configuration.ApplicationSettingsBase)typeof(Form1).Assembly
                .GetType("BriviTor.Properties.Settings").GetProperty("Default").GetValue(null);
            foreach (System.Configuration.SettingsProperty p in settings.Properties) savedSettings[p.Name] = settings[p.Name];
            Settings = settings;
            Key = "bttest_" + key;
            Dir = Path.Combine(Path.GetTempPath(), Key + "_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Db = Path.Combine(Dir, "game.TitleDB");
            // Mono's file dialog opens on the desktop folder and warns when there is none
            madeDesktop = !Directory.Exists(desktop);
            Directory.CreateDirectory(desktop);
            // Under the test host the program folder is the host's, so the database folder gets
            // the templates the build puts beside the exe (and here) as its CSV folder.
            if (storeDb) Templates(Dir);
            using (var reg = Registry.LocalMachine.CreateSubKey(RegPath))
            {
                oldDefault = reg.GetValue("DataBaseFileName") as string;
                if (storeDb) reg.SetValue(Key, Db);
            }
            timer.Tick += (s, e) => Answer();
            timer.Start();
            if (!storeDb) OnFileDialog(Db); // the first start asks where the database goes
            Start(fiba);
        }

        public readonly System.Configuration.ApplicationSettingsBase Settings;
        readonly Dictionary<string, object> savedSettings = new Dictionary<string, object>();
        readonly System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;

        /// <summary>Gives folder a CSV folder with the templates, as File > New does.</summary>
        public static void Templates(string folder)
        {
            Directory.CreateDirectory(Path.Combine(folder, "CSV"));
            foreach (var csv in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.csv"))
                File.Copy(csv, Path.Combine(folder, "CSV", Path.GetFileName(csv)));
        }

        /// <summary>Starts the form as Program.Main does; closing it first makes this a restart,
        /// while a form that closed itself for a language switch leaves its snapshot.</summary>
        public void Start(bool fiba = false)
        {
            if (F != null && !F.IsDisposed) Close();
            F = new Form1(Key, fiba);
            F.Show();
            Pump();
            Assert.Equal(Db, DbFile);
        }

        /// <summary>Closes the form as the user would after a save (no prompt), so FormClosing
        /// stores its place; the static snapshot is dropped as at a new process.</summary>
        public void Close()
        {
            Set(F, "Changed", false);
            F.Close();
            F.Dispose();
            Pump();
            DataSaver.Clear();
        }

        /// <summary>Clicks a menu item or tool button of the form.</summary>
        public void Press(string item)
        {
            ((ToolStripItem)Get(F, item)).PerformClick();
            Pump();
        }

        /// <summary>Adds a player with a team's add button and sets one cell of the new row, the
        /// one with the highest ID.</summary>
        public void AddPlayer(string button, string column, object value)
        {
            Press(button);
            var g = Grid(button.EndsWith("4") ? "dgvSTeamPlayers" : "dgvFTeamPlayers");
            g.EndEdit();
            g.Rows.Cast<DataGridViewRow>().OrderBy(r => Convert.ToInt64(r.Cells[0].Value)).Last().Cells[g.Name + column].Value = value;
        }

        /// <summary>The next modal form (dialog, file dialog or message box) that match accepts is
        /// handed to act, posted so that a dialog act opens in turn is answered too.</summary>
        public void OnDialog(Func<Form, bool> match, Action<Form> act) { answers.Enqueue(Tuple.Create(match, act)); }

        public void OnDialog<T>(Action<T> act) where T : Form
        {
            OnDialog(f => f is T, f => { act((T)f); f.DialogResult = DialogResult.OK; });
        }

        /// <summary>Answers a file dialog with the given path, as a user typing it and pressing
        /// Open or Save (Mono's dialog form keeps its FileDialog in "owner").</summary>
        public void OnFileDialog(string path)
        {
            OnDialog(f => f.GetType().Name == "DialogForm" && Get(f, "owner") is FileDialog, f =>
            {
                var dlg = Get(f, "owner");
                ((ComboBox)Get(dlg, "fileNameComboBox")).Text = path;
                ((Button)Get(dlg, "openSaveButton")).PerformClick();
            });
        }

        void Answer()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f == F || !f.Visible || !f.Modal || answered.Contains(f)) continue;
                answered.Add(f);
                if (answers.Count > 0 && answers.Peek().Item1(f))
                {
                    var act = answers.Dequeue().Item2;
                    f.BeginInvoke(new Action(() => act(f)));
                    return;
                }
                Unexpected.Add(f.GetType().Name + ": " + f.Text + " " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
                f.BeginInvoke(new Action(() => { f.DialogResult = DialogResult.Cancel; f.Close(); }));
            }
        }

        public static void Pump(int ms = 50)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < end);
        }

        /// <summary>Pumps the UI until cond holds (worker threads Invoke into it), 15 s at most.</summary>
        public void WaitFor(Func<bool> cond)
        {
            var end = DateTime.Now.AddSeconds(15);
            while (!cond() && DateTime.Now < end) Pump(20);
            Assert.True(cond(), "timed out");
        }

        /// <summary>Waits until the live statistics loop has stopped and its start button is up.</summary>
        public void WaitStopped()
        {
            WaitFor(() => (bool)Get(F, "Stopped") && !((Thread)Get(F, "thrd")).IsAlive);
            Assert.False(Field<ToolStripButton>("toolStripButton3").Checked);
        }

        /// <summary>An http address on 127.0.0.1 at a port that was free a moment ago.</summary>
        public static string FreeHttpUri(string path)
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            string uri = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + path;
            l.Stop();
            return uri;
        }

        public static object Get(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) return f.GetValue(o);
                var p = t.GetProperty(name, All);
                if (p != null) return p.GetValue(o);
            }
            throw new MissingMemberException(o.GetType().Name, name);
        }

        public static void Set(object o, string name, object value)
        {
            var f = o.GetType().GetField(name, All);
            if (f != null) f.SetValue(o, value); else o.GetType().GetProperty(name, All).SetValue(o, value);
        }

        public object Call(string name, params object[] args)
        {
            try { return typeof(Form1).GetMethod(name, All).Invoke(F, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static string Resource(string name)
        {
            return (string)typeof(Form1).Assembly.GetType("BriviTor.Properties.Resources").GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
        }

        public T Field<T>(string name) { return (T)Get(F, name); }
        public DataGridView Grid(string name) { return Field<DataGridView>(name); }
        public string DbFile { get { return (string)Get(F, "dbfile"); } }

        public List<Dictionary<string, object>> Query(string sql, string db = null)
        {
            var rows = new List<Dictionary<string, object>>();
            using (var con = new Community.CsharpSqlite.SQLiteClient.SqliteConnection("Version=3, uri=file:" + (db ?? Db)))
            {
                con.Open();
                var r = new Community.CsharpSqlite.SQLiteClient.SqliteCommand(sql, con).ExecuteReader();
                while (r.Read())
                {
                    var row = new Dictionary<string, object>();
                    for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r[i];
                    rows.Add(row);
                }
                con.Close();
            }
            return rows;
        }

        public void Dispose()
        {
            try
            {
                Set(F, "DoCircle", false);
                var t = Get(F, "thrd") as Thread;
                if (t != null && t.IsAlive) { t.Abort(); WaitFor(() => !t.IsAlive); }
                Close();
            }
            finally
            {
                timer.Dispose();
                foreach (var kv in savedSettings) Settings[kv.Key] = kv.Value;
                Settings.Save();
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                using (var reg = Registry.LocalMachine.CreateSubKey(RegPath))
                {
                    reg.DeleteValue(Key, false);
                    if (oldDefault == null) reg.DeleteValue("DataBaseFileName", false);
                    else reg.SetValue("DataBaseFileName", oldDefault);
                }
                try { Directory.Delete(Dir, true); } catch (IOException) { }
                if (madeDesktop) Directory.Delete(desktop);
            }
            Assert.Empty(Unexpected);
        }
    }
}
