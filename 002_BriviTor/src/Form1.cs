/*
 * Edits the data for one game: game settings, translation terms, and each team's info and roster,
 * held in six DataGridViews. The grids can be loaded from CSV templates or from an SQLite database
 * file. ReadCSV builds a grid's columns from a CSV header and WriteCSV writes them back out, while
 * OpenDB fills the grids from the database. SaveDB rebuilds the whole database into "path.$$$" and
 * then moves that file over the original. A worker thread can poll either a FIBA XML log
 * (FIBAScope) or a JSON feed (GetKHLStat) and push updates, reaching the grids only through
 * Invoke. DoCircle and Stopped are the flags that thread shares with the UI. Toolbar buttons and
 * menu items share handlers, which pick the target grid from the last character of the sender's
 * Name.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using Community.CsharpSqlite.SQLiteClient;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace BriviTor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Chooses between FIBA log mode and the JSON feed mode. It changes what the settings item,
        /// the start button (toolStripButton3) and toolStripButton4 do, and Form1_Load hides
        /// toolStripButton5 when it is true.
        /// </summary>
        private bool IsFIBA = false;

        /// <summary>
        /// Path of the XML log that FIBAScope polls and LoadInfoFromLog imports. It is set only
        /// from SettingFIBA dialogs.
        /// </summary>
        private string FibaLogFile = "";
        private string KHLInputPath = "";
        private string KHLInputLogin = "";
        private string KHLInputPassword = "";
        private string KHLStatFile = "";
        private string KHLStatLogin = "";
        private string KHLStatPassword = "";

        /// <summary>
        /// Set by every column header click; columnSel_Leave later applies the chooser's checkboxes
        /// to this grid.
        /// </summary>
        private DataGridView clickedGrid;
        private int clickedColumn;
        /// <summary>
        /// Middle-click case step, cycling 0 (upper), 1 (lower), 2 (first letter upper, rest
        /// lower). It is one counter shared by every grid and column, so the next middle-click on
        /// any column continues the cycle.
        /// </summary>
        private int caseStep;
        /// <summary>
        /// When true, a worker makes one pass and then switches the start button off through the UI
        /// thread instead of looping.
        /// </summary>
        private bool SingleCircle;

        /// <summary>
        /// Text of the last feed GetKHLStat applied; a download identical to it is skipped, so
        /// unchanged data is not re-saved every minute.
        /// </summary>
        private string oldJson = "";
        /// <summary>
        /// Loop flag the worker threads read between steps. The UI thread writes it from the start
        /// button and from FormClosing.
        /// </summary>
        private bool DoCircle = true;
        /// <summary>
        /// True whenever no worker loop is running. Workers set it false on entry and true in their
        /// finally block, and FormClosing polls it.
        /// </summary>
        private bool Stopped = true;

        /// <summary>
        /// True while the form is closing for a language switch, so FormClosing skips the
        /// unsaved-data prompt; the grids have already been serialized by then.
        /// </summary>
        private bool LangCh = false;

        // Для сохранения положения формы при переключении языка
        public Point BeginLocation { get; set; }
        /// <summary>
        /// Like BeginLocation, this is updated only in the Normal window state, so FormClosing
        /// saves the restored bounds even when the window is maximized.
        /// </summary>
        public Size BeginSize { get; set; }

        // Ширины колонок между таблицами
        double posv = 0.50d;

        private int bgvl = 0;

        /// <summary>
        /// Next free player ID across both roster grids. ReadCSV, OpenDB, Form1_Load and the
        /// add-player handler raise it; for example, rows with IDs 4 and 9 give 10.
        /// </summary>
        private long MaxNum = 0;

        /// <summary>
        /// Current worker thread; the stop button and FormClosing call Abort on it.
        /// </summary>
        private Thread thrd;

        private bool _ch;
        /// <summary>
        /// Set from SettingKHLStat. When true, starting the feed first blanks every column whose
        /// name begins with the grid name plus "_" and resets each roster row's "_json" cell to
        /// "0".
        /// </summary>
        private bool ClearStat;
        /// <summary>
        /// Ctrl+Z in a roster grid makes the row at this index visible again and sets it to -1;
        /// Insert also resets it to -1.
        /// </summary>
        private int DeletedRowIndex;

        // Ключ в реестре
        string Key = "";

        // Column name by the source name in the CSV header
        Dictionary<string, string> columnBySource = new Dictionary<string, string>();

        // Event DataGridView
        DataGridView dgvGameEvent = new DataGridView() { AllowUserToAddRows = false };

        private int[] cmdprf = new int[] { 1000, 2000 };

        private string _dbf = "";
        /// <summary>
        /// Database whose GameEvent table SaveDB copies into the file it writes. OpenDB and a
        /// successful save set it, and a new database clears it so GameEvent is declared from the
        /// template instead.
        /// </summary>
        private string _olddbf = "";

        /// <summary>
        /// Имя файла базы данных, выводится в строке состояния
        /// </summary>
        private string dbfile
        {
            get { return _dbf; }
            set
            {
                _dbf = value;
                // Every assignment also shows the path in the first status label, so the display
                // always matches the field.
                toolStripStatusLabel1.Text = value;
            }
        }

        /// <summary>
        /// Признак изменения данных
        /// </summary>
        private bool Changed
        {
            get { return _ch; }
            set
            {
                // Assigns the backing field and disables the refresh button (toolStripButton6) in
                // one step, so reloading from the database is unavailable while edits are unsaved.
                toolStripButton6.Enabled = !(_ch = value);
                if (value)
                {
                    toolStripStatusLabel2.Text = "*";
                    // The check keeps repeated Changed = true from stacking markers such as "Title
                    // [*] [*]".
                    if (!this.Text.EndsWith(" [*]", StringComparison.CurrentCultureIgnoreCase))
                    {
                        this.Text = this.Text + " [*]";
                    }
                    toolStripStatusLabel2.ToolTipText = BriviTor.Properties.Resources.DataWasBeChanged;
                    return;
                }
                if (this.Text.EndsWith(" [*]", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Removes the four characters of " [*]"; for example, "Editor [*]" becomes
                    // "Editor".
                    this.Text = this.Text.Substring(0, this.Text.Length - 4);
                }
                toolStripStatusLabel2.Text = " ";
                toolStripStatusLabel2.ToolTipText = "";
            }
        }

        public Form1(bool IsFIBA)
        {
            // Stored before anything else because Form1_Load and the worker handlers branch on it.
            this.IsFIBA = IsFIBA;
            // Name of the registry value that holds the database path; Form1_Load and SaveDB read
            // and write it under "HockeyDataBase".
            this.Key = "DataBaseFileName";

            try
            {
                // Only Russian (1049) and English (1033) are applied. Any other stored value
                // leaves the system culture in place, and a failing lookup is ignored. This runs
                // before InitializeComponent because ApplyResources loads strings for the current
                // UI culture.
                if ((BriviTor.Properties.Settings.Default.Language == 1049) || (BriviTor.Properties.Settings.Default.Language == 1033))
                {
                    Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(BriviTor.Properties.Settings.Default.Language);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(
                        BriviTor.Properties.Settings.Default.Language);
                }
            }

            catch
            {
            }

            // Builds every control and wires the shared handlers. BeginLocation and BeginSize are
            // captured only afterwards, once the form has its designed bounds.
            InitializeComponent();
            try
            {
                this.BeginLocation = new Point(this.Location.X, this.Location.Y);
                this.BeginSize = new Size(this.Size.Width, this.Size.Height);
            }
            catch { }
        }

        // Инициализация с ключом реестра, в котором хранится имя базы.

        public Form1(string key, bool IsFIBA)
        {
            this.IsFIBA = IsFIBA;
            // A caller-supplied key lets several instances keep separate database paths.
            // Form1_Load also appends it to the window title.
            this.Key = key;

            try
            {
                if ((BriviTor.Properties.Settings.Default.Language == 1049) || (BriviTor.Properties.Settings.Default.Language == 1033))
                {
                    Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(BriviTor.Properties.Settings.Default.Language);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(
                        BriviTor.Properties.Settings.Default.Language);
                }
            }

            catch
            {
            }

            InitializeComponent();

            // Unlike the other constructor, these captures are not wrapped in try/catch.
            this.BeginLocation = new Point(this.Location.X, this.Location.Y);
            this.BeginSize = new Size(this.Size.Width, this.Size.Height);
        }

        /// <summary>
        /// Сохранение положения разделителя на форме
        /// Потом будем восстанавливать при загрузке
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Stores the splitter position as a fraction of the width; for example, a distance of
            // 300 on a width of 1000 gives 0.30.
            posv = splitContainer2.SplitterDistance * 1.0d / splitContainer2.Width;
        }

        /// <summary>
        /// Восстановление точки разделения на форме
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitContainer2_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Reapplies the saved fraction after a resize; for example, width 800 × 0.30 gives
                // 240. The setter throws when the value is out of range, for example on a tiny
                // window, and that is ignored.
                splitContainer2.SplitterDistance = (int)Math.Round(splitContainer2.Width * posv);
            }
            catch
            {
            }
        }

        private void openToolStripButton_Click(object sender, EventArgs e)
        {
            DataGridView dgv = null;
            string obj = "";

            // Types are compared exactly, so only these two sender types get through. The last
            // character of the Name maps to a grid: 0 game info, 1 first team, 2 second team, 3
            // first roster, 4 second roster, 5 translations.
            if (sender.GetType() == typeof(ToolStripButton))
            {
                obj = ((ToolStripButton)sender).Name.Substring(((ToolStripButton)sender).Name.Length - 1);
            }
            else if (sender.GetType() == typeof(ToolStripMenuItem))
            {
                obj = ((ToolStripMenuItem)sender).Name.Substring(((ToolStripMenuItem)sender).Name.Length - 1);
            }
            else
            {
                return;
            }

            // A trailing character outside 0–5 leaves dgv null.
            switch (obj)
            {
                case "0":
                    dgv = dgvGameInfo;
                    this.ofd.Title = BriviTor.Properties.Resources.OpenGameInfo;
                    break;

                case "1":
                    dgv = dgvFTeamInfo;
                    this.ofd.Title = BriviTor.Properties.Resources.OpenFirstTeamInfo;
                    break;

                case "2":
                    dgv = dgvSTeamInfo;
                    this.ofd.Title = BriviTor.Properties.Resources.OpenSecondTeamInfo;
                    break;

                case "3":
                    dgv = dgvFTeamPlayers;
                    this.ofd.Title = BriviTor.Properties.Resources.OpenFPlayers;
                    break;

                case "4":
                    dgv = dgvSTeamPlayers;
                    this.ofd.Title = BriviTor.Properties.Resources.OpenSPlayers;
                    break;

                case "5":
                    dgv = dgvTrans;
                    this.ofd.Title = BriviTor.Properties.Resources.OpenTranslate;
                    break;
            }

            // Uses the designer's ofd, whose DefaultExt is csv, with a title chosen by the switch
            // above.
            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                // The file name is remembered and Changed set only when ReadCSV found the file. A
                // missing file leaves the grid untouched.
                if (ReadCSV(ofd.FileNames[0], dgv))
                {
                    switch (obj)
                    {
                        case "0":
                            this.giFile = ofd.FileNames[0];
                            break;

                        case "1":
                            this.ftiFile = ofd.FileNames[0];
                            break;

                        case "2":
                            this.stiFile = ofd.FileNames[0];
                            break;

                        case "3":
                            this.ftpFile = ofd.FileNames[0];
                            break;

                        case "4":
                            this.stpFile = ofd.FileNames[0];
                            break;

                        case "5":
                            this.trFile = ofd.FileNames[0];
                            break;
                    }

                    // CSV imports are not written to the database until the user saves, so the
                    // form is marked dirty.
                    this.Changed = true;
                }
            }
        }

        /// <summary>
        /// Last CSV file loaded into each grid. newToolStripButton_Click clears them, except
        /// trFile, which it sets to the translation template's name.
        /// </summary>
        private string giFile = "";
        private string ftiFile = "";
        private string stiFile = "";
        private string ftpFile = "";
        private string stpFile = "";
        private string trFile = "";

        /// <summary>
        /// Вывод данных из библиотеки по умолчанию в таблицу
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newToolStripButton_Click(object sender, EventArgs e)
        {
            DataGridView dgv = null;
            string obj = "";

            if (sender.GetType() == typeof(ToolStripButton))
            {
                obj = ((ToolStripButton)sender).Name.Substring(((ToolStripButton)sender).Name.Length - 1);
            }
            else if (sender.GetType() == typeof(ToolStripMenuItem))
            {
                obj = ((ToolStripMenuItem)sender).Name.Substring(((ToolStripMenuItem)sender).Name.Length - 1);
            }
            else
                return;

            // Templates come from the executable's folder by default. When a database is set and a
            // "CSV" folder exists beside it, that folder is used instead, so each database can
            // carry its own templates.
            string templatePath = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            if (!string.IsNullOrEmpty(_dbf))
            {
                string csvp = Path.Combine(Path.GetDirectoryName(_dbf), "CSV");
                if (Directory.Exists(csvp))
                {
                    templatePath = csvp;
                }
            }

            // Path of an extra SQL script for team or roster grids. It is stored in the grid's
            // Tag, and SaveDB runs dgvFTeamInfo.Tag and dgvFTeamPlayers.Tag after creating their
            // tables.
            string appendSql = "";

            switch (obj)
            {
                case "0":

                    dgv = dgvGameInfo;
                    giFile = "";
                    templatePath = Path.Combine(templatePath, "GameInfo.csv");

                    break;

                case "1":
                    dgv = dgvFTeamInfo;
                    ftiFile = "";

                    appendSql = Path.Combine(templatePath, "TeamAppend.sql");

                    templatePath = Path.Combine(templatePath, "TeamInfo.csv");

                    break;

                case "2":
                    dgv = dgvSTeamInfo;
                    stiFile = "";

                    appendSql = Path.Combine(templatePath, "TeamAppend.sql");

                    templatePath = Path.Combine(templatePath, "TeamInfo.csv");

                    break;

                case "3":
                    dgv = dgvFTeamPlayers;
                    ftpFile = "";

                    appendSql = Path.Combine(templatePath, "PlayersAppend.sql");

                    templatePath = Path.Combine(templatePath, "TeamPlayers.csv");

                    break;

                case "4":
                    dgv = dgvSTeamPlayers;
                    stpFile = "";

                    appendSql = Path.Combine(templatePath, "PlayersAppend.sql");

                    templatePath = Path.Combine(templatePath, "TeamPlayers.csv");

                    break;

                case "5":
                    dgv = dgvTrans;
                    // TranslateRus.csv when the UI culture is Russian (LCID 1049), otherwise
                    // TranslateEng.csv.
                    trFile = "Translate" + (System.Threading.Thread.CurrentThread.CurrentUICulture.LCID == 1049 ? "Rus.csv" : "Eng.csv");

                    templatePath = Path.Combine(templatePath, trFile);

                    break;
            }

            // A missing template empties the grid completely. Roster grids keep their columns but
            // lose any template rows, so a new roster has headers and no players.
            if (!ReadCSV(templatePath, dgv))
            {
                dgv.Rows.Clear();
                dgv.Columns.Clear();
            }
            else
            {
                if (dgv.Equals(dgvFTeamPlayers) || dgv.Equals(dgvSTeamPlayers))
                {
                    dgv.Rows.Clear();
                }
            }

            // Tag is replaced only when the script exists; otherwise the grid keeps whatever
            // script it had. Both team grids use TeamAppend.sql and both rosters use
            // PlayersAppend.sql.
            if (!string.IsNullOrEmpty(appendSql) && File.Exists(appendSql))
            {
                var sr = File.OpenText(appendSql);
                dgv.Tag = sr.ReadToEnd();
                sr.Close();
            }
        }

        /// <summary>
        /// Чтение CSV файла и вывод его на экран
        /// </summary>
        /// <param name="FileName">имя файла для чтения</param>
        /// <param name="dgv">объект DataGridView</param>
        /// <returns></returns>
        private bool ReadCSV(string FileName, DataGridView dgv)
        {
            // Returns false without touching the grid when the file is missing. Otherwise the
            // grid's rows and columns are rebuilt, exceptions from reading propagate, and the
            // result is true.
            if (!System.IO.File.Exists(FileName))
                return false;

            // Both rows and columns are cleared because the header alone decides the layout;
            // re-reading the same file rebuilds it identically.
            dgv.Rows.Clear();
            dgv.Columns.Clear();

            using (CsvReader csv = new CsvReader(FileName)) // Имя файла
            {
                // Fields keep their leading and trailing spaces.
                csv.TrimColumns = false;
                // Читаем первую строку - список колонок
                csv.ReadNextRecord();
                // The first record picks one of four layouts: "Field,Type" declares columns only
                // (used for GameEvent), "Key,Value" and "Term,Translate" turn each record into a
                // column with one row of values, and any other header is a normal table with one
                // column per field.
                if ((csv.FieldCount == 2) && (csv.Fields[0].Equals("Field", StringComparison.InvariantCultureIgnoreCase))
                        && (csv.Fields[1].Equals("Type", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Это файл списка колонок для динамической настройки
                    while (csv.ReadNextRecord())
                    {
                        string name = "";
                        // Only the part after the first colon names the column; for example,
                        // "i:Number" gives Number, and a field with no colon is used whole.
                        int index = csv.Fields[0].IndexOf(':');
                        // Проверка заголовка колонки - должен быть в формате "i:xxxxx"
                        if (index == -1) name = csv.Fields[0];
                        else
                        {
                            name = csv.Fields[0].Substring(index + 1);
                        }
                        //
                        DataGridViewTextBoxColumn dgvc = new DataGridViewTextBoxColumn();
                        // Column names carry the grid name as a prefix, for example "dgvGameEvent"
                        // + "ID". OpenDB finds columns through this prefix, and the feed code
                        // matches names that continue with "_".
                        dgvc.Name = dgv.Name + name; // имя с префиксом
                        dgvc.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                        dgvc.HeaderText = name; // и тут тоже
                        // The raw second field is kept as a string. SaveDB and
                        // resetTimeInfoToolStripMenuItem_Click put "HeaderText Tag" into CREATE
                        // TABLE, so it must be an SQL type.
                        dgvc.Tag = csv.Fields[1];
                        dgv.Columns.Add(dgvc);
                    }
                }
                else if ((csv.FieldCount == 2) && (csv.Fields[0].Equals("Key", StringComparison.InvariantCultureIgnoreCase))
                    && (csv.Fields[1].Equals("Value", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Это файл параметров игры
                    // Значения единственной строки
                    string[] values = new string[0];
                    while (csv.ReadNextRecord())
                    {
                        // Each key goes through TypeOfColumn. Its Name becomes the header and name
                        // suffix, and its CsvType picks the alignment and value type below.
                        TypeOfColumn colType = new TypeOfColumn(csv.Fields[0], true);

                        // итого
                        DataGridViewTextBoxColumn dgvc = new DataGridViewTextBoxColumn();
                        dgvc.Name = dgv.Name + colType.Name; // имя с префиксом
                        dgvc.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                        dgvc.Tag = colType;
                        dgvc.HeaderText = colType.Name;

                        // типы
                        if (colType.CsvType.Equals("i"))
                        {
                            // Columns of CSV type "i" are right-aligned and typed from
                            // TypeOfColumn.ColumnType; all others hold strings.
                            dgvc.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                            dgvc.ValueType = colType.ColumnType;
                        }
                        else dgvc.ValueType = typeof(string);

                        dgv.Columns.Add(dgvc);
                        //
                        Array.Resize<string>(ref values, values.Length + 1);
                        // A record with only a key contributes an empty value. The array grows by
                        // one per record to stay parallel to the columns.
                        values[values.Length - 1] = (csv.FieldCount < 2) ? "" : csv.Fields[1];
                    }

                    // All values go into one row. For example, three key records give three
                    // columns and a single row, which WriteCSV and SaveDB read as row 0.
                    dgv.Rows.Add(values);
                }
                else if ((csv.FieldCount == 2) && (csv.Fields[0].Equals("Term", StringComparison.InvariantCultureIgnoreCase))
                    && (csv.Fields[1].Equals("Translate", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Это файл перевода
                    // Значения единственной строки
                    string[] values = new string[0];
                    while (csv.ReadNextRecord())
                    {
                        // Same handling as the Key/Value branch; only the header words differ.
                        TypeOfColumn colType = new TypeOfColumn(csv.Fields[0], true);

                        // итого
                        DataGridViewTextBoxColumn dgvc = new DataGridViewTextBoxColumn()
                        {
                            Name = dgv.Name + colType.Name, // имя с префиксом
                            AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                            Tag = colType,
                            HeaderText = colType.Name
                        };

                        // типы
                        if (colType.CsvType.Equals("i"))
                        {
                            dgvc.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                            dgvc.ValueType = colType.ColumnType;
                        }
                        else dgvc.ValueType = typeof(string);

                        dgv.Columns.Add(dgvc);
                        //
                        Array.Resize<string>(ref values, values.Length + 1);
                        values[values.Length - 1] = (csv.FieldCount < 2) ? "" : csv.Fields[1];
                    }

                    dgv.Rows.Add(values);
                }
                else
                {
                    // Это обычный файл, т.е. его надо загружать с динамической подставлением заголовков
                    // Создадим ID
                    //
                    DataGridViewColumn dgvc = new DataGridViewTextBoxColumn();
                    // Normal tables get a hidden ID column at index 0 ahead of the CSV fields.
                    // Team info grids later fix it to 0 or 1, and rosters fill it from MaxNum.
                    dgvc.Name = dgv.Name + "ID";
                    dgvc.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                    dgvc.HeaderText = "ID";
                    dgvc.Visible = false;
                    dgvc.Tag = new TypeOfColumn("i:ID", false);
                    dgv.Columns.Add(dgvc);

                    // Grids whose name ends in TeamPlayers also get a hidden TeamID (index 1) and
                    // a visible "#" order column ROrd (index 2). CSV data therefore starts at
                    // column 3 in rosters and at column 1 elsewhere.
                    if (dgv.Name.EndsWith("TeamPlayers", StringComparison.CurrentCultureIgnoreCase))
                    {
                        dgvc = new DataGridViewTextBoxColumn();
                        dgvc.Name = dgv.Name + "TeamID";
                        dgvc.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                        dgvc.HeaderText = "TeamID";
                        dgvc.Visible = false;
                        dgvc.Tag = new TypeOfColumn("i:TeamID", false);
                        dgv.Columns.Add(dgvc);

                        // ROrd is the player's 1-based position in the team. The validator, the
                        // remove handler and SaveDB all rely on its values running 1..RowCount.
                        dgvc = new DataGridViewTextBoxColumn();
                        dgvc.Name = dgv.Name + "ROrd";
                        dgvc.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                        dgvc.ValueType = typeof(long);
                        dgvc.HeaderText = "#";
                        dgvc.Visible = true;
                        dgvc.Tag = new TypeOfColumn("i:ROrd", false);
                        dgv.Columns.Add(dgvc);
                    }

                    // Остальные колонки
                    for (int i = 0; i < csv.FieldCount; i++)
                    {
                        TypeOfColumn colType = new TypeOfColumn(csv.Fields[i], true);

                        // итого
                        dgvc = new DataGridViewTextBoxColumn()
                        {
                            Name = dgv.Name + colType.Name, // имя с префиксом
                            AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                            Tag = colType,
                            HeaderText = colType.Name
                        };

                        // The map from a header's source name to its column name is shared by all
                        // grids and all reads, and the first mapping seen for a source stays.
                        // FIBAScope uses it to turn XML attribute names into Players column names.
                        if (!columnBySource.ContainsKey(colType.Source))
                        {
                            columnBySource.Add(colType.Source, colType.Name);
                        }

                        // типы
                        if (colType.CsvType.Equals("i"))
                        {
                            dgvc.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                            dgvc.ValueType = colType.ColumnType;
                        }
                        else dgvc.ValueType = typeof(string);

                        dgv.Columns.Add(dgvc);
                    }

                    // Найдем максимальный ID

                    if (dgv.Name.EndsWith("TeamPlayers", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Recomputed from both roster grids. The grid being loaded was just
                        // cleared, so only the other roster counts; for example, if the second
                        // roster holds IDs 0–11, loading the first starts at 12. Conversion errors
                        // are shown rather than stopping the load.
                        MaxNum = 0;
                        foreach (DataGridViewRow dr in dgvFTeamPlayers.Rows)
                        {
                            try
                            {
                                // A null cell converts to 0, which still counts toward the
                                // maximum.
                                int id = Convert.ToInt32(dr.Cells[0].Value);
                                if (id >= MaxNum)
                                {
                                    MaxNum = id + 1;
                                }
                            }

                            catch (Exception exc)
                            {
                                MessageBox.Show(exc.Message);
                            }
                        }

                        foreach (DataGridViewRow dr in dgvSTeamPlayers.Rows)
                        {
                            try
                            {
                                int id = Convert.ToInt32(dr.Cells[0].Value);
                                if (id >= MaxNum)
                                {
                                    MaxNum = id + 1;
                                }
                            }

                            catch (Exception exc)
                            {
                                MessageBox.Show(exc.Message);
                            }
                        }
                    }

                    // Each remaining record becomes a new row; the fixed leading columns are
                    // filled before the CSV fields.
                    while (csv.ReadNextRecord())
                    {
                        dgv.Rows.Add();

                        // Team info grids get fixed IDs, 0 for the first team and 1 for the
                        // second.
                        if (dgv.Equals(dgvFTeamInfo))
                        {
                            dgv[0, dgv.RowCount - 1].Value = 0;
                        }

                        if (dgv.Equals(dgvSTeamInfo))
                        {
                            dgv[0, dgv.RowCount - 1].Value = 1;
                        }

                        // A roster row gets the next free ID, the team ID from cell [0,0] of its
                        // team info grid, and ROrd equal to the new row count; for example, the
                        // third data row gets 3.
                        if (dgv.Equals(dgvFTeamPlayers))
                        {
                            dgv[0, dgv.RowCount - 1].Value = MaxNum;
                            dgv[1, dgv.RowCount - 1].Value = GetLong(dgvFTeamInfo[0, 0].Value);
                            dgv[2, dgv.RowCount - 1].Value = dgvFTeamPlayers.RowCount;
                        }

                        if (dgv.Equals(dgvSTeamPlayers))
                        {
                            dgv[0, dgv.RowCount - 1].Value = MaxNum;
                            dgv[1, dgv.RowCount - 1].Value = GetLong(dgvSTeamInfo[0, 0].Value);
                            dgv[2, dgv.RowCount - 1].Value = dgvSTeamPlayers.RowCount;
                        }

                        // корректировка типов
                        // CSV field i lands in column i+3 in player grids and i+1 elsewhere,
                        // skipping the leading columns; fields past the last column are dropped.
                        int first = dgv.Name.EndsWith("TeamPlayers") ? 3 : 1;
                        for (int i = 0; (i < csv.FieldCount) && (i + first < dgv.Columns.Count); i++)
                        {
                            int col = i + first;

                            // Integer and long columns are parsed with Convert.ToInt64, and text
                            // that will not parse leaves the cell null; continue then skips the
                            // plain text assignment.
                            if (dgv.Columns[col].ValueType != null)
                            {
                                if (dgv.Columns[col].ValueType.Equals(typeof(int)) || dgv.Columns[col].ValueType.Equals(typeof(long)))
                                {
                                    try
                                    {
                                        dgv[col, dgv.RowCount - 1].Value = Convert.ToInt64(csv.Fields[i]);
                                    }
                                    catch
                                    {
                                        dgv[col, dgv.RowCount - 1].Value = null;
                                    }
                                    continue;
                                }
                            }

                            // Other columns take the raw field text, and a failed assignment
                            // leaves the cell null.
                            try
                            {
                                dgv[col, dgv.RowCount - 1].Value = csv.Fields[i];
                            }
                            catch
                            {
                                dgv[col, dgv.RowCount - 1].Value = null;
                            }
                        }

                        // Incremented for every data row of a normal table, not only for rosters,
                        // so the IDs within one file are consecutive.
                        MaxNum++;
                    }
                }
            }

            // Reached for any existing file, even one with only a header.
            return true;
        }

        /// <summary>
        /// Сохранение данных из таблицы в файл CSV
        /// </summary>
        /// <param name="FileName">имя файла для чтения</param>
        /// <param name="dgv">объект DataGridView</param>
        private bool WriteCSV(string FileName, DataGridView dgv)
        {
            CsvFile csvFile = new CsvFile();

            // Mirrors ReadCSV's layouts. Game info and translations are written as a header
            // ("Key,Value" or "Term,Translate") followed by one (CsvName, value) record per
            // visible column, taken from row 0. Other grids are written as one header record of
            // CsvNames followed by one record per row.
            if (dgv.Equals(dgvGameInfo) || dgv.Equals(dgvTrans))
            {
                CsvRecord newRecord = new CsvRecord();

                if (dgv.Equals(dgvGameInfo))
                {
                    newRecord.Fields.AddRange(new[] { "Key", "Value" });
                }
                else
                {
                    newRecord.Fields.AddRange(new[] { "Term", "Translate" });
                }

                csvFile.Records.Add(newRecord);

                for (int i = 0; i < dgv.ColumnCount; i++)
                {
                    if ((dgv.Columns[i] != null) && (dgv.Columns[i].Tag.GetType().Equals(typeof(TypeOfColumn))) && ((TypeOfColumn)(dgv.Columns[i].Tag)).Visible)
                    {
                        newRecord = new CsvRecord();
                        // Only row 0 is read, since these grids hold a single row; a null cell is
                        // written as "".
                        newRecord.Fields.AddRange(new[] { ((TypeOfColumn)(dgv.Columns[i].Tag)).CsvName, dgv[i, 0].Value == null ? "" : dgv[i, 0].Value.ToString() });
                        csvFile.Records.Add(newRecord);
                    }
                }
            }
            else
            {
                // Заголовок
                CsvRecord newRecord = new CsvRecord();
                // Only columns whose Tag is a TypeOfColumn with Visible set are written, so
                // columns without that flag, such as the added ID, TeamID or ROrd columns if their
                // flag is off, stay out of the file.
                for (int i = 0; i < dgv.ColumnCount; i++)
                {
                    if ((dgv.Columns[i].Tag != null) && (dgv.Columns[i].Tag.GetType().Equals(typeof(TypeOfColumn))) && ((TypeOfColumn)(dgv.Columns[i].Tag)).Visible)
                    {
                        newRecord.Fields.Add(((TypeOfColumn)(dgv.Columns[i].Tag)).CsvName);
                    }
                }

                // With no visible typed columns nothing is added, and CsvWriter receives an empty
                // record list.
                if (newRecord.Fields.Count > 0)
                {
                    csvFile.Records.Add(newRecord);
                    // Данные
                    for (int row = 0; row < dgv.RowCount; row++)
                    {
                        newRecord = new CsvRecord();
                        for (int i = 0; i < dgv.ColumnCount; i++)
                        {
                            if ((dgv.Columns[i].Tag != null) && (dgv.Columns[i].Tag.GetType().Equals(typeof(TypeOfColumn))) && ((TypeOfColumn)(dgv.Columns[i].Tag)).Visible)
                            {
                                // Null and DBNull cells are both written as "", so the two are
                                // indistinguishable once saved.
                                newRecord.Fields.Add(dgv[i, row].Value == null || dgv[i, row].Value == DBNull.Value ? "" : dgv[i, row].Value.ToString());
                            }
                        }
                        csvFile.Records.Add(newRecord);
                    }
                }
            }

            // The result is always true; errors from the writer propagate to the caller.
            using (CsvWriter x = new CsvWriter())
            {
                x.WriteCsv(csvFile, FileName);
            }

            return true;
        }

        /// <summary>
        /// Changed while edit cell datagridview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Wired to the game info, team info and roster grids; any completed cell edit marks
            // the data unsaved.
            bgvl = 0;
            this.Changed = true;
        }

        /// <summary>
        /// Загрузка с восстановлением положения - это для остальных форм
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            FormWindowState wState; Point wLocation; Size wSize; int wColDistance; int wSplitDistance;
            string wDataBase; bool wChanged;
            // DataSaver restores the window state, bounds, splitter, database name and Changed
            // flag that FormClosing stored.
            DataSaver.FormDeserialize(this.Name, out wState, out wLocation, out wSize, out wColDistance, out wSplitDistance, out wDataBase, out wChanged);
            this.Size = wSize;
            this.Location = wLocation;
            this.WindowState = wState;
            this.dbfile = wDataBase; this.Changed = wChanged;

            // The JSON import button is offered only in the non-FIBA mode.
            this.toolStripButton5.Visible = !IsFIBA;

            // A stored distance that no longer fits the splitter throws, and is ignored.
            try
            {
                this.splitContainer2.SplitterDistance = wSplitDistance;
            }
            catch
            {
            }

            bool loaded = false;

            #region Попытка взять имя базы из реестра
            try
            {
                // The registry path overrides the name from DataSaver when it can be read. It is
                // the value named by Key, or "DataBaseFileName" when Key is empty, under
                // "HockeyDataBase". Any failure keeps the earlier name.
                SLRegServiceLib.SLLocalMachineKey reg = new SLRegServiceLib.SLLocalMachineKeyClass();
                string regPath = "";
                reg.Create("HockeyDataBase");
                reg.QueryStringValue((String.IsNullOrEmpty(this.Key)) ? "DataBaseFileName" : this.Key, out regPath);
                reg.Close();

                this.dbfile = regPath;
            }
            catch
            {
            }
            #endregion

            #region Пробуем читать DGV из реестра
            // A grid with a saved snapshot, which the language switch writes, is restored from it;
            // otherwise its template is loaded. loaded becomes true if any snapshot existed, and
            // that skips the database prompt below.
            if (DataSaver.CanDeserialize(this.dgvGameInfo.Name))
            {
                loaded = true;
                DataSaver.DataGridViewDeserialize(ref this.dgvGameInfo);
            }
            else
            {
                newToolStripButton_Click(this.newToolStripButton0, new EventArgs());
            }

            if (DataSaver.CanDeserialize(this.dgvTrans.Name))
            {
                loaded = true;
                DataSaver.DataGridViewDeserialize(ref this.dgvTrans);
            }
            else
            {
                // openToolStripButton5's name also ends in "5", so newToolStripButton_Click loads
                // the translation template for it.
                newToolStripButton_Click(this.openToolStripButton5, new EventArgs());
            }

            if (DataSaver.CanDeserialize(this.dgvFTeamInfo.Name))
            {
                loaded = true;
                DataSaver.DataGridViewDeserialize(ref this.dgvFTeamInfo);
            }
            else
            {
                newToolStripButton_Click(this.newToolStripButton1, new EventArgs());
            }

            if (DataSaver.CanDeserialize(this.dgvSTeamInfo.Name))
            {
                loaded = true;
                DataSaver.DataGridViewDeserialize(ref this.dgvSTeamInfo);
            }
            else
            {
                newToolStripButton_Click(this.newToolStripButton2, new EventArgs());
            }

            if (DataSaver.CanDeserialize(this.dgvFTeamPlayers.Name))
            {
                loaded = true;
                DataSaver.DataGridViewDeserialize(ref this.dgvFTeamPlayers);
            }
            else
            {
                newToolStripButton_Click(this.newToolStripButton3, new EventArgs());
            }

            if (DataSaver.CanDeserialize(this.dgvSTeamPlayers.Name))
            {
                loaded = true;
                DataSaver.DataGridViewDeserialize(ref this.dgvSTeamPlayers);
                
            }
            else
            {
                newToolStripButton_Click(this.newToolStripButton4, new EventArgs());
            }
            // Runs only after all six grids have been checked.
            DataSaver.Clear();
            #endregion

            #region Код проверки языка
            // The status button shows "RU" when the current culture is Russian and "EN" otherwise.
            toolStripSplitButton1.Text = Application.CurrentCulture.LCID == 1049 ? "RU" : "EN";
            #endregion

            // A non-empty Key is shown in the title, so windows that use different registry values
            // can be told apart.
            if (!String.IsNullOrEmpty(Key))
                this.Text = this.Text + " -- " + Key;

            // Without snapshots the database path comes from the registry. If the value cannot be
            // read, the user must pick a file, and refusing closes the form.
            if (!loaded)
            {
                #region Запрос имени базы
                try
                {
                    SLRegServiceLib.SLLocalMachineKey reg = new SLRegServiceLib.SLLocalMachineKeyClass();
                    string regPath = "";

                    reg.Create("HockeyDataBase");
                    try
                    {
                        // A failing query is the signal that no path is stored yet, and the catch
                        // block then asks for one.
                        reg.QueryStringValue((String.IsNullOrEmpty(this.Key)) ? "DataBaseFileName" : this.Key, out regPath);
                    }
                    catch
                    {
                        string regDir;
                        while (true)
                        {
                            // A cancelled dialog triggers a warning. OK on the warning shows the
                            // dialog again, and Cancel closes the form.
                            if (sfd.ShowDialog(this) != DialogResult.OK)
                            {
                                if (MessageBox.Show(this, BriviTor.Properties.Resources.MastDBPath, this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.Cancel)
                                {
                                    continue;
                                }
                                // выйти и закрыть форму
                                reg.Close();
                                // Both flags are cleared so FormClosing closes without asking to
                                // save.
                                this.LangCh = false;
                                this.Changed = false;
                                this.Close();
                                return;
                            }
                            
                            regPath = sfd.FileName;
                            regDir = System.IO.Path.GetDirectoryName(regPath);
                            // The loop ends once the chosen file's folder exists or can be
                            // created; a folder that cannot be created brings the dialog back.
                            if (Directory.Exists(regDir))
                                break;
                            
                            try
                            {
                                Directory.CreateDirectory(regDir);
                                break;
                            }
                            catch
                            {
                            }
                        }

                        // A new database folder gets a "CSV" subfolder seeded with every .csv file
                        // next to the executable. An existing one is left as is.
                        string dbDir = System.IO.Path.Combine(regDir, "CSV");
                        if (!Directory.Exists(dbDir))
                        {
                            Directory.CreateDirectory(dbDir);
                            string[] csvs = Directory.GetFiles(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "*.csv");
                            foreach (string csv in csvs)
                            {
                                File.Copy(csv, System.IO.Path.Combine(dbDir, System.IO.Path.GetFileName(csv)));
                            }
                        }
                        // The path is stored under Key, which is "DataBaseFileName" when the
                        // one-argument constructor was used.
                        reg.SetStringValue(Key, regPath, 1);
                    }
                    reg.Close();
                    dbfile = regPath;
                    // A chosen path with no file yet keeps the template grids until the first save
                    // creates the file.
                    if (File.Exists(regPath))
                    {
                        OpenDB(regPath);
                    }
                    Changed = false;
                }
                catch
                {
                }
                #endregion
            }

            // The snapshot holds no GameEvent and no MaxNum, and a database not saved yet has no
            // file: the next save copies GameEvent from this file or declares it from its template.
            if (loaded)
            {
                // After a language switch the grids come from snapshots, so the current file is
                // marked as the GameEvent source for the next SaveDB.
                _olddbf = dbfile;
                foreach (DataGridView grid in new[] { dgvFTeamPlayers, dgvSTeamPlayers })
                {
                    foreach (DataGridViewRow r in grid.Rows)
                    {
                        // MaxNum is rebuilt from the restored rosters because the snapshots do not
                        // hold it; for example, IDs 3 and 7 give 8.
                        if (GetLong(r.Cells[0].Value) >= MaxNum)
                        {
                            MaxNum = GetLong(r.Cells[0].Value) + 1;
                        }
                    }
                }
            }
            // GameEvent columns are still needed for SaveDB when the database was not opened, so
            // they are read from the database's CSV folder.
            if (dgvGameEvent.ColumnCount == 0 && !String.IsNullOrEmpty(dbfile))
                ReadCSV(Path.Combine(Path.GetDirectoryName(dbfile), @"CSV\GameEvent.csv"), dgvGameEvent);
        }

        /// <summary>
        /// Создаём новый файл базы данных
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Yes saves first (asking for a name if there is none), No discards, and Cancel stops.
            // A failed save also stops before anything is replaced.
            if (Changed)
            {
                DialogResult answer = MessageBox.Show(this, BriviTor.Properties.Resources.DataNotSaved, BriviTor.Properties.Resources.CreateNew, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (answer == DialogResult.Cancel)
                    return;
                else
                    if (answer == DialogResult.Yes)
                    {
                        string newName = this.dbfile;
                        if (String.IsNullOrEmpty(newName))
                        {
                            // запросить файл у пользователя
                            using (SaveFileDialog sfd = new SaveFileDialog())
                            {
                                sfd.Title = BriviTor.Properties.Resources.SaveTitleDatabase;
                                sfd.Filter = BriviTor.Properties.Resources.SaveFilterDB;
                                sfd.FilterIndex = 0;
                                sfd.DefaultExt = ".TitleDB";
                                //
                                SLRegServiceLib.SLDefaultDirectories dd = new SLRegServiceLib.SLDefaultDirectoriesClass();
                                sfd.InitialDirectory = String.IsNullOrEmpty(this.dbfile) ? dd.GetDefaultDirectory() : Path.GetDirectoryName(this.dbfile);
                                // With no database yet, the dialog starts in the default directory
                                // with a yyyyMMdd date as the name and the .TitleDB extension.
                                sfd.FileName = String.IsNullOrEmpty(this.dbfile) ? DateTime.Now.ToString("yyyyMMdd") + ".TitleDB" : Path.GetFileName(this.dbfile);
                                if (sfd.ShowDialog(this) == DialogResult.OK)
                                {
                                    newName = sfd.FileNames[0];
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                        // Anything but a successful save aborts creating the new database.
                        if (!SaveDB(newName)) return;
                    }
            }

            // запросить файл у пользователя
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Title = BriviTor.Properties.Resources.SaveTitleDatabase;
                sfd.Filter = BriviTor.Properties.Resources.SaveFilterDB;
                sfd.FilterIndex = 0;
                sfd.DefaultExt = ".TitleDB";
                //
                SLRegServiceLib.SLDefaultDirectories dd = new SLRegServiceLib.SLDefaultDirectoriesClass();
                sfd.InitialDirectory = String.IsNullOrEmpty(this.dbfile) ? dd.GetDefaultDirectory() : Path.GetDirectoryName(this.dbfile);
                sfd.FileName = String.IsNullOrEmpty(this.dbfile) ? DateTime.Now.ToString("yyyyMMdd") + ".TitleDB" : Path.GetFileName(this.dbfile);
                // The new database location; cancelling here keeps the current data and file.
                if (sfd.ShowDialog(this) == DialogResult.OK)
                {
                    this.dbfile = sfd.FileNames[0];

                    string dbDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.dbfile), "CSV");
                    if (!Directory.Exists(dbDir))
                    {
                        Directory.CreateDirectory(dbDir);
                        string[] csvs = Directory.GetFiles(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "*.csv");
                        foreach (string csv in csvs)
                        {
                            File.Copy(csv, System.IO.Path.Combine(dbDir, System.IO.Path.GetFileName(csv)));
                        }
                    }

                    Changed = false;

                    // dbfile already points to the new folder, so GameEvent and all six templates
                    // are read from its freshly seeded CSV folder. The trailing digit of each
                    // button name selects the grid.
                    ReadCSV(System.IO.Path.Combine(Path.GetDirectoryName(this.dbfile), @"CSV\GameEvent.csv"), dgvGameEvent);
                    newToolStripButton_Click(this.newToolStripButton0, new EventArgs());
                    newToolStripButton_Click(this.newToolStripButton1, new EventArgs());
                    newToolStripButton_Click(this.newToolStripButton2, new EventArgs());
                    newToolStripButton_Click(this.newToolStripButton3, new EventArgs());
                    newToolStripButton_Click(this.newToolStripButton4, new EventArgs());
                    newToolStripButton_Click(this.newToolStripButton5, new EventArgs());

                    // Clearing the old path means SaveDB has no file to copy GameEvent from, so it
                    // declares the table from the dgvGameEvent columns.
                    _olddbf = "";
                    SaveDB(this.dbfile);

                    // A "BASE" folder is also created beside the new database.
                    string csvDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.dbfile), "BASE");
                    if (!Directory.Exists(csvDir))
                    {
                        Directory.CreateDirectory(csvDir);
                    }
                }
            }
        }

        /// <summary>
        /// Сохраняем базу в указанное место
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool SaveDB(String path)
        {
            try
            {
                // The save works in this order: make the folders, carry over the CSV templates,
                // rebase "p" paths if the directory changes, read GameEvent from the previous
                // file, build every table in "path.$$$", then replace the target and record it in
                // the registry. Any failure returns false, and the original file stays untouched.
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }

                // A new CSV folder is seeded from the current database's CSV folder, or from the
                // executable's folder when there is no current one. The two append scripts are
                // copied separately because the *.csv pattern does not include them.
                string dbDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "CSV");
                if (!Directory.Exists(dbDir))
                {
                    Directory.CreateDirectory(dbDir);
                    string srcDir = string.IsNullOrEmpty(dbfile) ? "" : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dbfile), "CSV");
                    if (!Directory.Exists(srcDir))
                    {
                        srcDir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                    }
                    string[] csvs = Directory.GetFiles(srcDir, "*.csv");
                    foreach (string csv in csvs)
                    {
                        File.Copy(csv, System.IO.Path.Combine(dbDir, System.IO.Path.GetFileName(csv)));
                    }
                    if (File.Exists(System.IO.Path.Combine(srcDir, "PlayersAppend.sql")))
                    {
                        File.Copy(System.IO.Path.Combine(srcDir, "PlayersAppend.sql"), System.IO.Path.Combine(dbDir, "PlayersAppend.sql"));
                    }
                    if (File.Exists(System.IO.Path.Combine(srcDir, "TeamAppend.sql")))
                    {
                        File.Copy(System.IO.Path.Combine(srcDir, "TeamAppend.sql"), System.IO.Path.Combine(dbDir, "TeamAppend.sql"));
                    }
                }

                var createGameEvent = "";
                Dictionary<int, object[]> data = new Dictionary<int, object[]>();
                string insertInto = "";
                string[,] columns = null;
                bool ok = true;
                int columnCount = 0;


                // When the target directory differs, "p" (file path) cells are re-expressed
                // relative to the new directory before anything is written.
                var oldpath = string.IsNullOrEmpty(dbfile) ? "" : System.IO.Path.GetDirectoryName(dbfile);
                var newpath = System.IO.Path.GetDirectoryName(path);
                var sql = "";

                if (!oldpath.Equals(newpath, StringComparison.CurrentCultureIgnoreCase))
                {
                    DgvChangePath(dgvGameEvent, oldpath, newpath);
                    DgvChangePath(dgvGameInfo, oldpath, newpath);
                    DgvChangePath(dgvFTeamInfo, oldpath, newpath);
                    DgvChangePath(dgvSTeamInfo, oldpath, newpath);
                    DgvChangePath(dgvFTeamPlayers, oldpath, newpath);
                    DgvChangePath(dgvSTeamPlayers, oldpath, newpath);
                }

                // GameEvent is not rebuilt from the grids. Its CREATE statement and all its rows
                // are copied from the previous file, keyed by ID. Any error clears insertInto and
                // ok, and then no rows are copied.
                if (File.Exists(_olddbf))
                    using (SqliteConnection oldcon = new SqliteConnection($"Version=3, uri=file:{_olddbf}"))
                {
                    // - открываем текущую базу
                    oldcon.Open();
                    //
                    using (SqliteCommand cmd = (SqliteCommand)oldcon.CreateCommand())
                    {
                        SqliteDataReader reader = null;
                        try
                        {
                            cmd.CommandText = "SELECT sql FROM sqlite_master WHERE type=\"table\" and name=\"GameEvent\"";
                            // A missing table makes ExecuteScalar return null, and ToString then
                            // throws into the catch below.
                            createGameEvent = cmd.ExecuteScalar().ToString();
                            // прочитать все данные из таблицы GameEvent в очередь
                            cmd.CommandText = "SELECT * FROM GameEvent ORDER BY ID";
                            reader = cmd.ExecuteReader();
                            // Parameter name and declared type are kept for each column. INTEGER
                            // becomes an Int64 parameter, and every other type a String.
                            columns = new string[reader.FieldCount, 2];
                            columnCount = reader.FieldCount;
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                columns[i, 0] = "@" + reader.GetName(i);
                                columns[i, 1] = reader.GetDataTypeName(i).ToUpper(Application.CurrentCulture);
                                insertInto += "@" + reader.GetName(i) + ", ";
                            }
                            // Removes the trailing comma and space; for example, "@a, @b, "
                            // becomes "@a, @b".
                            insertInto = insertInto.TrimEnd(", ".ToCharArray());
                        }
                        catch
                        {
                            ok = false;
                            insertInto = String.Empty;
                        }
                        if (ok)
                        {
                            // Gives INSERT INTO GameEvent VALUES (@a, @b, ...), with parameters in
                            // the table's column order.
                            insertInto = "INSERT INTO GameEvent VALUES (" + insertInto + ")";
                            while (reader.Read())
                            {
                                object[] row = new object[reader.FieldCount];
                                reader.GetValues(row);
                                // The ID column is cast to int to serve as the dictionary key.
                                data.Add((int)reader["ID"], row);
                            }
                        }
                    }
                    oldcon.Close();
                }

                // Everything is written into "path.$$$" so the existing database stays intact
                // until the new file is complete.
                using (SqliteConnection connection = new SqliteConnection($"Version=3, uri=file:{path}.$$$"))
                {
                    // The open is tried up to five times, 233 ms apart, and stops at the first
                    // success.
                    for (int i = 0; i < 5; i++)
                    {
                        if (i > 0)
                        {
                            Thread.Sleep(233);
                        }
                        connection.Open();
                        if (connection.State == System.Data.ConnectionState.Open)
                            break;
                    }

                    SLRegServiceLib.SLLocalMachineKey reg;

                    sql = "";
                    try
                    {
                        // Both inserts begin with fixed ID (and TeamID) parameters; the visible
                        // grid columns are appended below.
                        string insertTeam = "INSERT INTO Teams VALUES (@id, ";
                        string insertPlayer = "INSERT INTO Players VALUES (@id, @teamid, ";

                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // Clears any GameEvent left in a previous temporary file. The expected
                            // failure on a fresh file is recorded in sql and ignored.
                            cmd.CommandText = sql = "DROP TABLE GameEvent";
                            try
                            {
                                cmd.ExecuteNonQuery();
                                sql = "";
                            }
                            catch (Exception exc)
                            {
                                sql += "\r\n" + exc.Message;
                            }
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // Uses the old file's own CREATE statement when there is one.
                            // Otherwise GameEvent is declared from dgvGameEvent as "HeaderText
                            // Tag" pairs, for example "ID INTEGER".
                            if (String.IsNullOrEmpty(createGameEvent))
                            {
                                string columnList = "";
                                foreach (DataGridViewColumn c in dgvGameEvent.Columns)
                                {
                                    columnList += String.Format("{0} {1}, ", c.HeaderText, c.Tag);
                                }
                                cmd.CommandText = "CREATE TABLE GameEvent (" + columnList.TrimEnd(", ".ToCharArray()) + ")";
                            }
                            else
                            {
                                cmd.CommandText = createGameEvent;
                            }
                            try
                            {
                                cmd.ExecuteNonQuery();
                                sql = "";
                            }
                            catch (Exception exc)
                            {
                                sql += "\r\n" + exc.Message;
                            }
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // Rows are copied only when the old table was read successfully and
                            // had data. Parameters are created once and their values rebound for
                            // each row.
                            if (!String.IsNullOrEmpty(insertInto) && data.Count > 0)
                            {
                                cmd.CommandText = sql = insertInto;
                                for (int i = 0; i < columnCount; i++)
                                {
                                    cmd.Parameters.Add(new SqliteParameter(columns[i, 0], (columns[i, 1] == "INTEGER" ? System.Data.DbType.Int64 : System.Data.DbType.String)));
                                }
                                foreach (int key in data.Keys)
                                {
                                    for (int i = 0; i < columnCount; i++)
                                    {
                                        cmd.Parameters[columns[i, 0]].Value = data[key][i];
                                    }
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            cmd.CommandText = "DROP TABLE GameInfo";
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch { }
                            // GameInfo always has the same three columns and holds both the game
                            // settings and the translation terms as key/value rows.
                            cmd.CommandText = "CREATE TABLE GameInfo (ID INTEGER PRIMARY KEY,Key VARCHAR(100),Value VARCHAR(100))";
                            cmd.ExecuteNonQuery();
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            cmd.CommandText = "DROP TABLE Teams";
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch { }
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // Both teams share the layout of dgvFTeamInfo's visible columns. Type
                            // "i" becomes INTEGER and everything else VARCHAR(100), and insertTeam
                            // gets matching parameters in the same order.
                            sql = "CREATE TABLE Teams (ID INTEGER PRIMARY KEY, ";
                            foreach (DataGridViewColumn c in dgvFTeamInfo.Columns)
                            {
                                if ((c.Tag != null) && (c.Tag.GetType().Equals(typeof(TypeOfColumn))) && ((TypeOfColumn)c.Tag).Visible)
                                {
                                    sql += ((TypeOfColumn)c.Tag).Name + " " + (((TypeOfColumn)c.Tag).CsvType == "i" ? "INTEGER" : "VARCHAR(100)") + ", ";
                                    insertTeam += "@" + ((TypeOfColumn)c.Tag).Name + ", ";
                                }
                            }
                            insertTeam = insertTeam.TrimEnd(", ".ToCharArray()) + ")";
                            cmd.CommandText = sql.TrimEnd(", ".ToCharArray()) + ")";
                            cmd.ExecuteNonQuery();
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // TeamAppend.sql, loaded into the Tag, runs once the Teams table
                            // exists. Its errors are ignored.
                            if ((dgvFTeamInfo.Tag != null) && (dgvFTeamInfo.Tag.GetType().Equals(typeof(string))) && !String.IsNullOrEmpty((string)dgvFTeamInfo.Tag))
                            {
                                cmd.CommandText = (string)dgvFTeamInfo.Tag;
                                try
                                {
                                    cmd.ExecuteNonQuery();
                                }
                                catch { }
                            }
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            cmd.CommandText = "DROP TABLE Players";
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch { }
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // Players uses the composite key (ID, TeamID), so the same ID may
                            // appear once per team.
                            sql = "CREATE TABLE Players (ID INTEGER, TeamID INTEGER, ";
                            foreach (DataGridViewColumn c in dgvFTeamPlayers.Columns)
                            {
                                if ((c.Tag != null) && (c.Tag.GetType().Equals(typeof(TypeOfColumn))) && ((TypeOfColumn)c.Tag).Visible)
                                {
                                    sql += ((TypeOfColumn)c.Tag).Name + " " + (((TypeOfColumn)c.Tag).CsvType == "i" ? "INTETGER" : "VARCHAR(100)") + ", ";
                                    insertPlayer += "@" + ((TypeOfColumn)c.Tag).Name + ", ";
                                }
                            }
                            insertPlayer = insertPlayer.Substring(0, insertPlayer.Length - 2) + ")"; // обрезали запятую и пробел
                            // The trailing ", " is kept here because the PRIMARY KEY clause
                            // follows it; for example, "..., Name VARCHAR(100),  PRIMARY KEY (ID,
                            // TeamID))".
                            cmd.CommandText = sql + " PRIMARY KEY (ID, TeamID))"; // не обрезали, т.к. последним идёт PRIMARY KEY
                            cmd.ExecuteNonQuery();
                        }
                        // Создаем индексы
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // The index can be created unconditionally because dropping Players
                            // above also dropped any old index.
                            cmd.CommandText = "CREATE INDEX pl_team ON Players(TeamID);";
                            cmd.ExecuteNonQuery();
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            if ((dgvFTeamPlayers.Tag != null) && (dgvFTeamPlayers.Tag.GetType().Equals(typeof(string))) && !String.IsNullOrEmpty((string)dgvFTeamPlayers.Tag))
                            {
                                cmd.CommandText = (string)dgvFTeamPlayers.Tag;
                                try
                                {
                                    cmd.ExecuteNonQuery();
                                }
                                catch { }
                            }
                        }

                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // Game info columns get IDs 0, 1, ... and the translation columns
                            // continue the count; for example, ten game columns put the first term
                            // at ID 10. Null cells are stored as "".
                            cmd.CommandText = "INSERT INTO GameInfo VALUES (@id, @key, @value)";
                            cmd.Parameters.Add(new SqliteParameter("@id", System.Data.DbType.Int64));
                            cmd.Parameters.Add(new SqliteParameter("@key", System.Data.DbType.String));
                            cmd.Parameters.Add(new SqliteParameter("@value", System.Data.DbType.String));
                            int id = 0;
                            for (int i = 0; i < dgvGameInfo.Columns.Count; i++)
                            {
                                cmd.Parameters["@id"].Value = id++;
                                cmd.Parameters["@key"].Value = ((TypeOfColumn)dgvGameInfo.Columns[i].Tag).Name;
                                cmd.Parameters["@value"].Value = (dgvGameInfo[i, 0].Value == null) ? "" : dgvGameInfo[i, 0].Value.ToString();
                                cmd.ExecuteNonQuery();
                            }
                            for (int i = 0; i < dgvTrans.Columns.Count; i++)
                            {
                                cmd.Parameters["@id"].Value = id++;
                                cmd.Parameters["@key"].Value = ((TypeOfColumn)dgvTrans.Columns[i].Tag).Name;
                                cmd.Parameters["@value"].Value = (dgvTrans[i, 0].Value == null) ? "" : dgvTrans[i, 0].Value.ToString();
                                cmd.ExecuteNonQuery();
                            }
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // Both teams use one command. Parameters are added while binding the
                            // first team, from column 1 on (column 0 is @id), and are only rebound
                            // for the second, so both grids must have the same column names.
                            cmd.CommandText = insertTeam;
                            cmd.Parameters.Add(new SqliteParameter("@id", System.Data.DbType.Int64));
                            cmd.Parameters["@id"].Value = GetLong(dgvFTeamInfo[0, 0].Value);
                            for (int i = 1; i < dgvFTeamInfo.Columns.Count; i++)
                            {
                                cmd.Parameters.Add(new SqliteParameter("@" + ((TypeOfColumn)dgvFTeamInfo.Columns[i].Tag).Name,
                                    (((TypeOfColumn)dgvFTeamInfo.Columns[i].Tag).CsvType == "i" ? System.Data.DbType.Int64 : System.Data.DbType.String)));
                                cmd.Parameters["@" + ((TypeOfColumn)dgvFTeamInfo.Columns[i].Tag).Name].Value = dgvFTeamInfo[i, 0].Value == null ? (((TypeOfColumn)dgvFTeamInfo.Columns[i].Tag).CsvType == "i" ? (object)0 : ((object)"")) : dgvFTeamInfo[i, 0].Value;
                            }

                            cmd.ExecuteNonQuery();

                            // The second team reuses the same parameters. Empty cells become 0 for
                            // "i" columns and "" otherwise.
                            cmd.Parameters["@id"].Value = GetLong(dgvSTeamInfo[0, 0].Value);

                            for (int i = 1; i < dgvSTeamInfo.Columns.Count; i++)
                            {
                                cmd.Parameters["@" + ((TypeOfColumn)dgvSTeamInfo.Columns[i].Tag).Name].Value = dgvSTeamInfo[i, 0].Value == null ? (((TypeOfColumn)dgvSTeamInfo.Columns[i].Tag).CsvType == "i" ? (object)0 : ((object)"")) : dgvSTeamInfo[i, 0].Value;
                            }
                            cmd.ExecuteNonQuery();
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // One parameter is added per column from index 2 on, next to the fixed
                            // @id and @teamid.
                            cmd.CommandText = insertPlayer;
                            cmd.Parameters.Add(new SqliteParameter("@id", System.Data.DbType.Int64));
                            cmd.Parameters.Add(new SqliteParameter("@teamid", System.Data.DbType.Int64));
                            cmd.Parameters["@teamid"].Value = GetLong(dgvFTeamInfo[0, 0].Value);
                            for (int i = 2; i < dgvFTeamPlayers.Columns.Count; i++)
                            {
                                cmd.Parameters.Add(new SqliteParameter("@" + ((TypeOfColumn)dgvFTeamPlayers.Columns[i].Tag).Name,
                                    (((TypeOfColumn)dgvFTeamPlayers.Columns[i].Tag).CsvType == "i" ? System.Data.DbType.Int64 : System.Data.DbType.String)));
                            }
                            // Записываем игроков в порядке значений ROrd в обеих таблицах: т.е. игрок с ROrd=1, 2, ...

                            for (long pos = 1; pos <= dgvFTeamPlayers.RowCount; pos++)
                            {
                                // For each position 1..RowCount, the first row whose ROrd equals
                                // it is written, so players are stored in ROrd order rather than
                                // grid order. For example, ROrd values 2, 1, 3 write the grid's
                                // second row first. Positions with no matching row are skipped.
                                DataGridViewRow dr = null;
                                for (int i = 0; i < dgvFTeamPlayers.RowCount; i++)
                                {
                                    if (GetLong(dgvFTeamPlayers[2, i].Value) == pos)
                                    {
                                        dr = dgvFTeamPlayers.Rows[i];
                                        break;
                                    }
                                }
                                // Rows hidden in the first roster grid are not written.
                                if (dr != null && dr.Visible)
                                {

                                    cmd.Parameters["@id"].Value = dr.Cells[0].Value;
                                    for (int i = 3; i < dgvFTeamPlayers.Columns.Count; i++)
                                    {
                                        cmd.Parameters["@" + ((TypeOfColumn)dgvFTeamPlayers.Columns[i].Tag).Name].Value = dr.Cells[i].Value == null ? (((TypeOfColumn)dgvFTeamPlayers.Columns[i].Tag).CsvType == "i" ? (object)0 : ((object)"")) : dr.Cells[i].Value;
                                    }
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            // Same ordering pass for the second team under its own team ID.
                            cmd.Parameters["@teamid"].Value = GetLong(dgvSTeamInfo[0, 0].Value);
                            for (long pos = 1; pos <= dgvSTeamPlayers.RowCount; pos++)
                            {
                                DataGridViewRow dr = null;
                                for (int i = 0; i < dgvSTeamPlayers.RowCount; i++)
                                {
                                    if (GetLong(dgvSTeamPlayers[2, i].Value) == pos)
                                    {
                                        dr = dgvSTeamPlayers.Rows[i];
                                        break;
                                    }
                                }
                                if (dr != null)
                                {
                                    cmd.Parameters["@id"].Value = dr.Cells[0].Value;
                                    for (int i = 3; i < dgvSTeamPlayers.Columns.Count; i++)
                                    {
                                        cmd.Parameters["@" + ((TypeOfColumn)dgvSTeamPlayers.Columns[i].Tag).Name].Value = dr.Cells[i].Value == null ? (((TypeOfColumn)dgvSTeamPlayers.Columns[i].Tag).CsvType == "i" ? (object)0L : ((object)"")) : dr.Cells[i].Value;
                                    }
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        // The connection is closed before the file swap so the temporary file is
                        // released.
                        connection.Close();
                        bool locked = true;

                        // Deleting the original is tried up to 11 times, 10 ms apart, in case
                        // another process briefly holds it. A missing original deletes without
                        // error, so a first save also passes.
                        int tries = 10;
                        do
                        {
                            locked = false;
                            try
                            {
                                File.Delete(path);
                            }
                            catch
                            {
                                locked = true;
                                Thread.Sleep(10);
                            }
                            if (!locked) break;
                        }
                        while (tries-- > 0);

                        // If the original is still locked, the exception reaches the catch below,
                        // which discards the temporary file.
                        if (locked) throw new IOException("Can't delete old file.");

                        // The temporary file replaces the database only after every table was
                        // written.
                        File.Move(path + ".$$$", path);

                        // The file just written becomes the GameEvent source for the next save.
                        _olddbf = path;

                        reg = new SLRegServiceLib.SLLocalMachineKeyClass();
                        reg.Create("HockeyDataBase");
                        // The path always goes to "DataBaseFileName", and also to Key when Key
                        // names a different value (compared case-insensitively).
                        reg.SetStringValue("DataBaseFileName", path, 1);
                        if (Key.ToLower() != "databasefilename")
                            reg.SetStringValue(Key, path, 1);
                        reg.Close();
                    }
                    catch (Exception e)
                    {
                        // Any failure while building the new file shows the error, removes
                        // "path.$$$" and returns false. The original database is left as it was.
                        MessageBox.Show(this, e.Message, BriviTor.Properties.Resources.SaveTitleDatabase, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        connection.Close();
                        File.Delete(path + ".$$$");
                        return false;
                    }

                }
            }
            catch (Exception e)
            {
                // Failures before the temporary file is opened, such as folder creation or
                // template copying, end here.
                MessageBox.Show(this, e.Message, BriviTor.Properties.Resources.SaveTitleDatabase, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private long GetLong(object val)
        {
            // Converts through Convert.ToInt64. Null gives 0, and text that cannot be parsed or
            // overflows also gives 0, so 0 cannot be told apart from an error.
            long ret = 0;
            {
                try
                {
                    ret = Convert.ToInt64(val);
                }
                catch
                {
                    ret = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// Добавление именованного параметра команды
        /// </summary>
        private static void AddParam(SqliteCommand cmd, string name, System.Data.DbType type, object value)
        {
            // Adds a typed parameter and sets its value in one call; callers clear Parameters
            // themselves when reusing a command.
            cmd.Parameters.Add(new SqliteParameter(name, type));
            cmd.Parameters[name].Value = value;
        }

        /// <summary>
        /// Сохраняем базу данных на диск
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves to the current database, asking for a name only when there is none; dbfile and
            // Changed change only after SaveDB succeeds.
            string newName = this.dbfile;
            if (String.IsNullOrEmpty(newName))
            {
                // запросить файл у пользователя
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Title = BriviTor.Properties.Resources.SaveTitleDatabase;
                    sfd.Filter = BriviTor.Properties.Resources.SaveFilterDB;
                    sfd.FilterIndex = 0;
                    sfd.DefaultExt = ".TitleDB";
                    //
                    SLRegServiceLib.SLDefaultDirectories dd = new SLRegServiceLib.SLDefaultDirectoriesClass();
                    sfd.InitialDirectory = String.IsNullOrEmpty(this.dbfile) ? dd.GetDefaultDirectory() : Path.GetDirectoryName(this.dbfile);
                    sfd.FileName = String.IsNullOrEmpty(this.dbfile) ? DateTime.Now.ToString("yyyyMMdd") + ".TitleDB" : Path.GetFileName(this.dbfile);
                    if (sfd.ShowDialog(this) == DialogResult.OK)
                    {
                        newName = sfd.FileNames[0];
                    }
                    else
                    {
                        return;
                    }
                }
            }

            if (SaveDB(newName))
            {
                this.dbfile = newName;
                Changed = false;

                // After a successful save, ROrd is renumbered 1..n in the current grid order; for
                // example, a grid sorted so that ROrd reads 3, 1, 2 becomes 1, 2, 3. Save as does
                // not do this.
                string nameCol = dgvFTeamPlayers.Name + "ROrd";

                for (int row = 0; row < dgvFTeamPlayers.RowCount; row++)
                {
                    dgvFTeamPlayers[nameCol, row].Value = row + 1;
                }

                nameCol = dgvSTeamPlayers.Name + "ROrd";

                for (int row = 0; row < dgvSTeamPlayers.RowCount; row++)
                {
                    dgvSTeamPlayers[nameCol, row].Value = row + 1;
                }
                dgvFTeamPlayers.Refresh();
                dgvSTeamPlayers.Refresh();
            }

        }

        /// <summary>
        /// Сохраняем имеющуюся базу в новый файл
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string newName = this.dbfile;
            // запросить файл у пользователя
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Title = BriviTor.Properties.Resources.SaveTitleDatabase;
                sfd.Filter = BriviTor.Properties.Resources.SaveFilterDB;
                sfd.FilterIndex = 0;
                sfd.DefaultExt = ".TitleDB";
                //
                SLRegServiceLib.SLDefaultDirectories dd = new SLRegServiceLib.SLDefaultDirectoriesClass();
                sfd.InitialDirectory = String.IsNullOrEmpty(this.dbfile) ? dd.GetDefaultDirectory() : Path.GetDirectoryName(this.dbfile);
                sfd.FileName = String.IsNullOrEmpty(this.dbfile) ? DateTime.Now.ToString("yyyyMMdd") + ".TitleDB" : Path.GetFileName(this.dbfile);
                if (sfd.ShowDialog(this) == DialogResult.OK)
                {
                    newName = sfd.FileNames[0];
                }
                else
                {
                    return;
                }
            }

            // The form switches to the new file only if the save succeeded. Otherwise it keeps the
            // old name and the unsaved mark.
            if (SaveDB(newName))
            {
                this.dbfile = newName;
                Changed = false;
            }
        }

        /// <summary>
        /// Запрос на имя файла и открытие базы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = false;
                ofd.Title = BriviTor.Properties.Resources.OpenTitleDatabase;
                ofd.Filter = BriviTor.Properties.Resources.SaveFilterDB;
                ofd.FilterIndex = 0;
                ofd.DefaultExt = ".TitleDB";
                ofd.CheckFileExists = true;

                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    // OpenDB does all the loading, including updating dbfile, Changed and the
                    // registry.
                    OpenDB(ofd.FileNames[0]);
                }
            }
        }

        /// <summary>
        /// Добавление нового игрока
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addToolStripButton3_Click(object sender, EventArgs e)
        {
            DataGridView dgv = dgvFTeamPlayers;
            // The toolbar button or Insert key decides the grid: a sender name ending in "4" means
            // the second roster.
            if (((ToolStripButton)sender).Name.EndsWith("4"))
            {
                dgv = dgvSTeamPlayers;
            }
            int newRow;
            // With no rows or no selection the player is appended; otherwise it is inserted after
            // the selected cell's row.
            if ((dgv.Rows.Count == 0) || (dgv.SelectedCells.Count == 0))
            {
                newRow = dgv.Rows.Add();
            }
            else
            {
                newRow = dgv.SelectedCells[0].RowIndex + 1;
                dgv.Rows.Insert(newRow, 1);
            }
            dgv[0, newRow].Value = MaxNum++;
            dgv[1, newRow].Value = dgv.Equals(dgvFTeamPlayers) ? GetLong(dgvFTeamInfo[0, 0].Value) : GetLong(dgvSTeamInfo[0, 0].Value);
            // A new row's ROrd is the row count even when inserted in the middle; for example,
            // inserting into a five-row grid gives 6. The save then writes it last.
            dgv[2, newRow].Value = dgv.RowCount;
            dgv.Select();
            // Column 3 is the first CSV field, so editing starts in the player's first real
            // column.
            dgv[3, newRow].Selected = true;
            dgv.BeginEdit(false);// Выбрать ячейку с текстом
            Changed = true;
        }

        /// <summary>
        /// Удаляем игрока из списка
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removeToolStripButton3_Click(object sender, EventArgs e)
        {
            DataGridView dgv = dgvFTeamPlayers;
            if (((ToolStripButton)sender).Name.EndsWith("4"))
            {
                dgv = dgvSTeamPlayers;
            }

            // Removes the selected cell's row and closes the gap in ROrd numbering. Nothing
            // happens without a selection, but Changed is still set.
            if (dgv.SelectedCells.Count != 0)
            {
                int count = dgv.RowCount;
                //
                object delValue = dgv[2, dgv.SelectedCells[0].RowIndex].Value;
                // A null ROrd is treated as -1, so renumbering then starts from 0.
                long delRowNum = delValue == null ? -1 : GetLong(delValue);
                //
                int delRow = dgv.SelectedCells[0].RowIndex, delCol = dgv.SelectedCells[0].ColumnIndex;
                dgv.Rows.RemoveAt(delRow);
                // Each value above the deleted one moves down by one, the first matching row per
                // value. For example, deleting ROrd 2 of 5 turns 3, 4, 5 into 2, 3, 4. Going
                // upward means a row already lowered to i−1 is not met again.
                for (long i = delRowNum + 1; i <= count; i++)
                {
                    foreach (DataGridViewRow dr in dgv.Rows)
                    {
                        if ((dr.Cells[2].Value == null ? -1 : GetLong(dr.Cells[2].Value)) == i)
                        {
                            dr.Cells[2].Value = GetLong(dr.Cells[2].Value) - 1;
                            break;
                        }
                    }
                }
                // The selection stays in the same column on the same row index, or on the last row
                // if the deleted row was last.
                if (dgv.Rows.Count != 0)
                    dgv[delCol, delRow < dgv.Rows.Count ? delRow : dgv.Rows.Count - 1].Selected = true;
            }
            // Marks the data unsaved.
            Changed = true;
        }

        /// <summary>
        /// Событие закрытия формы Редактор игр
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clearing DoCircle ends the polling loop, and Abort takes the worker out of its sleep
            // as the stop button does. The form then waits up to 500 × 10 ms = 5 s for the worker
            // to report Stopped, running the calls the worker makes into the form meanwhile.
            DoCircle = false;
            if (thrd != null) thrd.Abort();
            // Ждем завершения потока
            int timer = 500;
            while ((!Stopped) && (timer-- > 0))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            // Closing is allowed unless the user cancels the prompt below.
            e.Cancel = false;

            // A language switch closes without asking, since the grids were already serialized for
            // the reopened form.
            if (!LangCh)
            {
                // A minimized window is restored before the prompt appears.
                if (WindowState == FormWindowState.Minimized)
                {
                    WindowState = FormWindowState.Normal;
                }
                if (Changed)
                {
                    DialogResult dlg = MessageBox.Show(this, BriviTor.Properties.Resources.DataNotSaved, BriviTor.Properties.Resources.Exit, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    if (dlg == DialogResult.Yes)
                    {
                        // Yes saves through the Save command. The close goes ahead even if that
                        // save fails or its name dialog is cancelled.
                        saveToolStripMenuItem_Click(saveToolStripMenuItem, new EventArgs());
                    }
                    else if (dlg == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            // The window state, normal-state bounds, splitter position, database name and Changed
            // flag are stored on every close attempt, including a cancelled one; Form1_Load reads
            // them back.
            DataSaver.FormSerialize(this.Name, this.WindowState, this.BeginLocation, this.BeginSize, 0, this.splitContainer2.SplitterDistance, this.dbfile, Changed);
        }

        /// <summary>
        /// Обработка события Выход
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Диалоговое окно "О программе"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SLAbout.Dialog dlg = new SLAbout.Dialog())
            {
                object[] att = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);
                if (att.Length > 0)
                {
                    // The product name comes from the assembly's AssemblyProduct attribute when
                    // one is present.
                    dlg.ProgramName = ((System.Reflection.AssemblyProductAttribute)att[0]).Product;
                }

                dlg.ProgramDescr = BriviTor.Properties.Resources.AppDescription;
                dlg.Show(this.FindForm().Handle, false);
            }

        }

        /// <summary>
        /// Изменение языка - запись в настройках и закрытие формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item's Tag holds a culture name ("ru-RU" or "en-US"). LangCh becomes true only
            // when its LCID differs from the saved language, so picking the current language does
            // nothing.
            LangCh = (BriviTor.Properties.Settings.Default.Language == System.Globalization.CultureInfo.GetCultureInfo(((ToolStripMenuItem)sender).Tag.ToString()).LCID) ? false : true;

            if (LangCh)
            {
                BriviTor.Properties.Settings.Default.Language = System.Globalization.CultureInfo.GetCultureInfo(((ToolStripMenuItem)sender).Tag.ToString()).LCID;
                BriviTor.Properties.Settings.Default.Save();

                // All six grids are serialized before closing so that Form1_Load can restore them
                // instead of reloading templates or the database. The new language takes effect
                // when a constructor runs next.
                DataSaver.DataGridViewSerialize(dgvGameInfo);
                DataSaver.DataGridViewSerialize(dgvTrans);
                DataSaver.DataGridViewSerialize(dgvFTeamInfo);
                DataSaver.DataGridViewSerialize(dgvSTeamInfo);
                DataSaver.DataGridViewSerialize(dgvFTeamPlayers);
                DataSaver.DataGridViewSerialize(dgvSTeamPlayers);
                this.Close();
            } 
        }

        /// <summary>
        /// Запоминаем положение при перемещении формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_LocationChanged(object sender, EventArgs e)
        {
            // Only the normal-state position is recorded, so a maximized or minimized window does
            // not overwrite it.
            if (this.WindowState == FormWindowState.Normal)
                this.BeginLocation = new Point(this.Location.X, this.Location.Y);
        }

        /// <summary>
        /// Контролируем размер при изменении размера формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Resize(object sender, EventArgs e)
        {
            // Same rule for size: only Normal-state sizes are kept for FormClosing to save.
            if (this.WindowState == FormWindowState.Normal)
                this.BeginSize = new Size(this.Size.Width, this.Size.Height);
        }

        /// <summary>
        /// Обработка события нажатия на заголовок таблицы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvFTeamInfo_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            clickedGrid = (DataGridView)sender;
            clickedColumn = e.ColumnIndex;

            // The middle button changes the case of a whole string column; the right button opens
            // a column-visibility chooser next to the cursor.
            if (e.Button == MouseButtons.Middle)
            {
                if ((clickedGrid.Columns[clickedColumn].Tag != null) && (((TypeOfColumn)clickedGrid.Columns[clickedColumn].Tag).CsvType.Equals("s")))
                {
                    for (int row = 0; row < clickedGrid.RowCount; row++)
                    {
                        if (!String.IsNullOrEmpty((string)clickedGrid[clickedColumn, row].Value))
                        {
                            // Every non-empty cell in the column gets the current step. Step 2
                            // capitalizes only the first character of the whole value; for
                            // example, "hELLO wORLD" becomes "Hello world".
                            clickedGrid[clickedColumn, row].Value = (caseStep == 0) ? ((string)(clickedGrid[clickedColumn, row].Value)).ToUpper() : ((caseStep == 1) ? ((string)(clickedGrid[clickedColumn, row].Value)).ToLower() :
                                ((string)(clickedGrid[clickedColumn, row].Value)).Substring(0, 1).ToUpper() + ((string)(clickedGrid[clickedColumn, row].Value)).Substring(1).ToLower());
                        }
                    }
                    // Advances 0→1→2→0 so the next middle-click applies the next case.
                    caseStep = (++caseStep) % 3;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                clickedGrid.ContextMenuStrip = null;

                CustomCheckedListBox chooser = new CustomCheckedListBox();
                chooser.Visible = false;
                chooser.Leave += columnSel_Leave;
                chooser.CheckOnClick = true;

                // The chooser opens 2 px right of the cursor, or to its left if it would reach
                // past the form's width, then the screen point is converted to form coordinates.
                Point ptTarget = new Point(Cursor.Position.X + ((Cursor.Position.X + 2 + chooser.Width < this.Width) ? 2 : -2 - chooser.Width),
                    Cursor.Position.Y + 2);
                this.Controls.Add(chooser);
                chooser.Parent = this;
                ptTarget = this.PointToClient(ptTarget);
                chooser.BringToFront();
                chooser.Items.Clear();
                foreach (DataGridViewColumn dgvc in clickedGrid.Columns)
                {
                    // Only columns whose TypeOfColumn is marked Visible are offered. Each item
                    // starts checked if its column is currently shown and carries the column index
                    // in ComItem.Ord.
                    if ((dgvc.Tag != null) && ((TypeOfColumn)dgvc.Tag).Visible)
                    {
                        chooser.Items.Add(new ComItem(dgvc.Index, dgvc.HeaderText), dgvc.Visible);
                    }
                }

                chooser.Sorted = false;
                chooser.Stretch();

                chooser.Location = ptTarget;
                chooser.IntegralHeight = true;
                chooser.Enabled = chooser.Visible = true;
                // Focus is needed so the chooser gets a Leave event when the user clicks
                // elsewhere; that event applies the choices.
                chooser.Focus();
            }
        }

        /// <summary>
        /// Событие выбора видимых колонок
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void columnSel_Leave(Object Sender, EventArgs e)
        {
            CustomCheckedListBox ccl = (CustomCheckedListBox)Sender;

            // At least one column must stay visible, so when everything is unchecked the first
            // item is forced on.
            if ((ccl.Items.Count > 0) && (ccl.CheckedItems.Count == 0))
            {
                ccl.SetItemChecked(0, true);
            }
            // Each listed column is shown exactly when its item is checked.
            foreach (ComItem item in ccl.Items)
            {
                clickedGrid.Columns[item.Ord].Visible = ccl.CheckedItems.Contains(item);
            }
            // The one-off chooser is unhooked, removed and disposed; the next right-click builds a
            // new one.
            ccl.Leave -= columnSel_Leave;
            
            ccl.Visible = false;
            this.Controls.Remove(ccl);
            ccl.Dispose();
            GC.Collect();
        }

        private void dgvGameInfo_ColumnHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {

        }

        /// <summary>
        /// Сохранение данных таблицы в CSV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveToolStripButtonGame_Click(object sender, EventArgs e)
        {
            string obj = "";

            // Exports one grid to a CSV file of the user's choice. The last character of the
            // sender's name picks the grid, as in openToolStripButton_Click.
            if (sender.GetType() == typeof(ToolStripButton))
            {
                obj = ((ToolStripButton)sender).Name.Substring(((ToolStripButton)sender).Name.Length - 1);
            }
            else if (sender.GetType() == typeof(ToolStripMenuItem))
            {
                obj = ((ToolStripMenuItem)sender).Name.Substring(((ToolStripMenuItem)sender).Name.Length - 1);
            }
            else
            {
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog();
            DataGridView dgv = null;

            switch (obj)
            {
                case "0": dgv = dgvGameInfo; sfd.Title = BriviTor.Properties.Resources.ExportGameInfo; break;
                case "1": dgv = dgvFTeamInfo; sfd.Title = BriviTor.Properties.Resources.ExportFirstTeamInfo; break;
                case "2": dgv = dgvSTeamInfo; sfd.Title = BriviTor.Properties.Resources.ExportSecondTeamInfo; break;
                case "3": dgv = dgvFTeamPlayers; sfd.Title = BriviTor.Properties.Resources.ExportFPlayers; break;
                case "4": dgv = dgvSTeamPlayers; sfd.Title = BriviTor.Properties.Resources.ExportSPlayers; break;
                case "5": dgv = dgvTrans; sfd.Title = BriviTor.Properties.Resources.ExportTranslate; break;
            }

            // Only .csv files are offered; the grid's file name fields are not updated by an
            // export.
            sfd.Filter = "File CSV (*.csv)|*.csv||";
            sfd.CheckPathExists = true;

            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
                WriteCSV(sfd.FileNames[0], dgv);
            }
        }

        /// <summary>
        /// Handler double click on cells of Game Info DataGridView
        /// Used only for import path to photo for audio infograph
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvGameInfo_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var dgv = (DataGridView)sender;

            // Only cells of CSV type "p" (a file path) in a data row react; a header double-click
            // has a row index of −1.
            if ((dgv.Columns[e.ColumnIndex].Tag != null) && (dgv.Columns[e.ColumnIndex].Tag.GetType().Equals(typeof(TypeOfColumn))) && (((TypeOfColumn)dgv.Columns[e.ColumnIndex].Tag).CsvType.Equals("p")) && (e.RowIndex >= 0) && (e.RowIndex < dgv.RowCount))
            {
                if (ofp.ShowDialog(this) == DialogResult.OK)
                {
                    // The picked file is stored relative to the database folder, and DgvChangePath
                    // keeps these values relative when the database moves.
                    dgv[e.ColumnIndex, e.RowIndex].Value = LoadFile.RelativePath(Path.GetDirectoryName(dbfile), ofp.FileNames[0]);
                    // A cell already in edit mode is reopened so its editor shows the new value
                    // instead of the old text.
                    if (dgv[e.ColumnIndex, e.RowIndex].IsInEditMode)
                    {
                        dgv.CancelEdit();
                        dgv.BeginEdit(false);
                    }
                    Changed = true;
                }
            }
        }

        private void dgvGameInfo_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Смена/зачистка путей
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="oldpath"></param>
        /// <param name="newpath"></param>
        private void DgvChangePath(DataGridView dgv, string oldpath, string newpath)
        {
            // Rebases every non-empty "p" cell. The stored value is made absolute against oldpath
            // (or used as is when oldpath is empty), then made relative to newpath. For example,
            // with old folder C:\A and value img\x.png, C:\A\img\x.png is passed to RelativePath
            // together with newpath.
            if (oldpath.Equals(newpath, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            for (int col = 0; col < dgv.ColumnCount; col++)
            {
                if ((dgv.Columns[col].Tag != null) && (dgv.Columns[col].Tag.GetType().Equals(typeof(TypeOfColumn))) && (((TypeOfColumn)dgv.Columns[col].Tag).CsvType == "p"))
                {
                    for (int row = 0; row < dgv.RowCount; row++)
                    {
                        if ((dgv[col, row].Value != null) && (dgv[col, row].Value != DBNull.Value) && !String.IsNullOrEmpty(dgv[col, row].Value.ToString()))
                        {
                            // Values are rewritten in place, so DgvChangePath must run once per
                            // move.
                            dgv[col, row].Value = LoadFile.RelativePath(newpath, (String.IsNullOrEmpty(oldpath) ? dgv[col, row].Value.ToString() : Path.Combine(oldpath, dgv[col, row].Value.ToString())));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Читаем базу данных и выводим её в таблицы
        /// </summary>
        /// <param name="fileDB">Файл базы данных</param>
        private void OpenDB(String fileDB)
        {
            string csvDir = Path.GetDirectoryName(fileDB);
            // The database folder is created if needed, and a creation failure is only reported.
            if (!Directory.Exists(csvDir))
            {
                // нет папки с базой
                try
                {
                    Directory.CreateDirectory(csvDir);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(this, exc.Message, this.Text);
                }
            }

            // A missing "CSV" folder is seeded from the executable's templates so the ReadCSV
            // calls below find their layouts.
            csvDir = System.IO.Path.Combine(Path.GetDirectoryName(fileDB), "CSV");
            if (!Directory.Exists(csvDir))
            {
                Directory.CreateDirectory(csvDir);

                string[] csvs = Directory.GetFiles(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "*.csv");
                foreach (string csv in csvs)
                {
                    File.Copy(csv, System.IO.Path.Combine(csvDir, System.IO.Path.GetFileName(csv)));
                }
            }
            // The append scripts are cleared first so a database without them does not keep the
            // previous database's scripts.
            dgvFTeamInfo.Tag = null; dgvSTeamInfo.Tag = null; dgvFTeamPlayers.Tag = null; dgvSTeamPlayers.Tag = null;

            string sqlFile = System.IO.Path.Combine(Path.GetDirectoryName(fileDB), @"CSV\PlayersAppend.sql");
            if (File.Exists(sqlFile))
            {
                var sr = File.OpenText(sqlFile);
                dgvFTeamPlayers.Tag = sr.ReadToEnd();
                // Both rosters share one script string, as do both team grids below.
                dgvSTeamPlayers.Tag = dgvFTeamPlayers.Tag;
                sr.Close();
            }

            sqlFile = System.IO.Path.Combine(Path.GetDirectoryName(fileDB), @"CSV\TeamAppend.sql");
            if (File.Exists(sqlFile))
            {
                var sr = File.OpenText(sqlFile);
                dgvFTeamInfo.Tag = sr.ReadToEnd();
                dgvSTeamInfo.Tag = dgvFTeamInfo.Tag;
                sr.Close();
            }

            // Column layouts always come from the templates. Both team grids use TeamInfo.csv and
            // both rosters use TeamPlayers.csv; template rows loaded here are cleared before the
            // database rows are added.
            ReadCSV(System.IO.Path.Combine(Path.GetDirectoryName(fileDB), @"CSV\GameEvent.csv"), dgvGameEvent);
            ReadCSV(System.IO.Path.Combine(Path.GetDirectoryName(fileDB), @"CSV\TeamInfo.csv"), dgvFTeamInfo);
            ReadCSV(System.IO.Path.Combine(Path.GetDirectoryName(fileDB), @"CSV\TeamInfo.csv"), dgvSTeamInfo);
            ReadCSV(System.IO.Path.Combine(Path.GetDirectoryName(fileDB), @"CSV\TeamPlayers.csv"), dgvFTeamPlayers);
            ReadCSV(System.IO.Path.Combine(Path.GetDirectoryName(fileDB), @"CSV\TeamPlayers.csv"), dgvSTeamPlayers);

            try
            {
                using (SqliteConnection connection = new SqliteConnection($"Version=3, uri=file:{fileDB}"))
                {
                    // - открываем базу
                    connection.Open();
                    //
                    using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                    {
                        // - считываем GameEvent
                        cmd.CommandText = "SELECT * FROM GameEvent ORDER BY id";
                        dgvGameEvent.Rows.Clear();
                        SqliteDataReader reader = null;
                        try
                        {
                            // GameEvent is read by column header. Any error, such as a missing
                            // table or column, falls back to the CSV layout with no rows.
                            reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                object[] row = new object[dgvGameEvent.ColumnCount];
                                reader.GetValues(row);
                                for (int i = 0; i < row.Length; i++)
                                {
                                    // Each value is looked up by the grid column's HeaderText,
                                    // which overwrites what GetValues returned, so the column
                                    // order in the table does not matter.
                                    row[i] = reader[dgvGameEvent.Columns[i].HeaderText];
                                }
                                dgvGameEvent.Rows.Add(row);
                            }
                        }
                        catch
                        {
                            // читаем из CSV
                            ReadCSV(Path.Combine(Path.GetDirectoryName(fileDB), @"CSV\GameEvent.csv"), dgvGameEvent);
                        }
                        
                        // -- читаем настройки вещания (GameInfo)
                        cmd.CommandText = "SELECT Key, Value FROM GameInfo ORDER BY id";
                        // Game info starts as one empty row. Each stored key fills the matching
                        // game info column if there is one, otherwise the matching translation
                        // column, and unknown keys are dropped.
                        dgvGameInfo.Rows.Clear();
                        dgvGameInfo.Rows.Add();
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            if (reader["key"] != DBNull.Value)
                            {
                                // Columns are found as grid name + key, the same prefix scheme
                                // ReadCSV uses when it names columns.
                                string sk = dgvGameInfo.Name + reader["Key"].ToString();
                                if (dgvGameInfo.Columns.Contains(sk))
                                {
                                    try
                                    {
                                        dgvGameInfo[sk, 0].Value = reader["Value"];
                                    }
                                    catch { }

                                    continue;
                                }
                                
                                sk = dgvTrans.Name + reader["Key"].ToString();
                                if (dgvTrans.Columns.Contains(sk))
                                {
                                    try
                                    {
                                        dgvTrans[sk, 0].Value = reader["Value"];
                                    }
                                    catch { }
                                }
                            }
                        }

                        // -- читаем информацию по командам
                        long[] TeamID = new long[] { 0, 1 };

                        // The first team row in ID order becomes the home team (first grid) and
                        // the second becomes the guest team.
                        cmd.CommandText = "SELECT * FROM Teams WHERE id IS NOT NULL ORDER BY id";
                        dgvFTeamInfo.Rows.Clear(); dgvSTeamInfo.Rows.Clear();
                        reader = cmd.ExecuteReader();
                        //
                        MaxNum = 0;

                        // Without a first team row, team 0 gets an empty row with ID 0.
                        if (reader.Read() && reader["id"] != DBNull.Value)
                        {
                            // первая запись - домашняя команда
                            TeamID[0] = GetLong(reader["id"]);
                            object[] row = new object[dgvFTeamInfo.ColumnCount];
                            row[0] = TeamID[0];
                            for (int i = 1; i < row.Length; i++)
                            {
                                TypeOfColumn colType = (TypeOfColumn)(dgvFTeamInfo.Columns[i].Tag);
                                try
                                {
                                    // Each column takes the stored column of the same name, and a
                                    // missing one leaves the cell empty.
                                    row[i] = reader[colType.Name];
                                }
                                catch { }
                            }
                            dgvFTeamInfo.Rows.Add(row);
                        }
                        else  { 
                            TeamID[0] = 0;
                            dgvFTeamInfo.Rows.Add();
                            dgvFTeamInfo[0, 0].Value = TeamID[0];
                        }

                        if (reader.Read() && reader["id"] != DBNull.Value)
                        {
                            // вторая запись - гостевая команда
                            TeamID[1] = GetLong(reader["id"]);
                            object[] row = new object[dgvSTeamInfo.ColumnCount];
                            row[0] = TeamID[1];
                            for (int i = 1; i < row.Length; i++)
                            {
                                TypeOfColumn colType = (TypeOfColumn)(dgvSTeamInfo.Columns[i].Tag);
                                try
                                {
                                    row[i] = reader[colType.Name];
                                }
                                catch { }
                            }
                            dgvSTeamInfo.Rows.Add(row);
                        }
                        else
                        {
                            // A missing second team gets the first team's ID + 1; for example, a
                            // home team 5 alone gives a guest ID of 6.
                            TeamID[1] = TeamID[0] + 1;

                            dgvSTeamInfo.Rows.Add();
                            dgvSTeamInfo[0, 0].Value = TeamID[1];
                        }

                        // -- читаем информацию по игрокам
                        cmd.CommandText = string.Format("SELECT * FROM Players WHERE id IS NOT NULL AND (teamid={0} OR teamid={1})", TeamID[0], TeamID[1]);
                        dgvFTeamPlayers.Rows.Clear(); dgvSTeamPlayers.Rows.Clear();
                        reader = cmd.ExecuteReader();
                        //
                        MaxNum = 0;
                        long fRORD = 1, sRORD = 1; // Нумерация внутри команд
                        while (reader.Read())
                        {
                            object[] row = new object[dgvFTeamPlayers.ColumnCount];

                            row[0] = GetLong(reader["id"]);
                            row[1] = GetLong(reader["teamid"]) == TeamID[0] ? TeamID[0] : TeamID[1];
                            // ROrd is numbered 1, 2, 3… separately for each team, in the order the
                            // reader returns the players.
                            row[2] = (GetLong(reader["teamid"]) != TeamID[0] ? sRORD++ : fRORD++);

                            for (int i = 3; i < dgvFTeamPlayers.ColumnCount; i++)
                            {
                                TypeOfColumn colType = (TypeOfColumn)(dgvFTeamPlayers.Columns[i].Tag);
                                try
                                {
                                    row[i] = reader[colType.Name];
                                }
                                catch { }
                            }

                            // MaxNum ends one above the highest player ID of either team.
                            if (GetLong(row[0]) >= MaxNum) MaxNum = GetLong(row[0]) + 1;

                            // Принадлежит ли игрок команде?
                            if (GetLong(reader["TeamID"]) == TeamID[0])
                            {
                                dgvFTeamPlayers.Rows.Add(row);
                            }
                            else if (GetLong(reader["TeamID"]) == TeamID[1])
                            {
                                dgvSTeamPlayers.Rows.Add(row);
                            }
                        }
                    }
                    // - закрываем базу
                    connection.Close();
                }

                // These are updated only after every read succeeded. _olddbf makes this file the
                // GameEvent source for the next save.
                this.dbfile = fileDB;
                this._olddbf = _dbf;
                Changed = false;
                // обновляем реестр
                SLRegServiceLib.SLLocalMachineKey reg = new SLRegServiceLib.SLLocalMachineKeyClass();
                reg.Create("HockeyDataBase");
                reg.SetStringValue("DataBaseFileName", this.dbfile, 1);
                if (Key.ToLower() != "databasefilename")
                    reg.SetStringValue(Key, this.dbfile, 1);
                reg.Close();
            }
            catch (Exception exc)
            {
                // On an error the grids keep whatever had been loaded before the failure, and
                // dbfile and the registry are not updated.
                MessageBox.Show(this, exc.Message, BriviTor.Properties.Resources.OpenTitleDatabase, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Меню Импорт из ОРАД
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void importFromOradToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Импорт первой команды - в папку команды (файлы TeamInfo.csv и TeamPlayers.csv)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // ImportOrad receives the first team's grids. On OK both grids are also written as
            // TeamInfo.csv and TeamPlayers.csv into the team folder the dialog reports.
            ImportOrad f = new ImportOrad("", _dbf, BriviTor.Properties.Settings.Default.PathToLog, dgvFTeamInfo, dgvFTeamPlayers);
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                string CSVDir = f.PathToTeamFolder;
                if (!Directory.Exists(CSVDir))
                {
                    Directory.CreateDirectory(CSVDir);
                }
                WriteCSV(Path.Combine(CSVDir, "TeamInfo.csv"), dgvFTeamInfo);
                WriteCSV(Path.Combine(CSVDir, "TeamPlayers.csv"), dgvFTeamPlayers);
                Changed = true;
            }
        }

        /// <summary>
        /// Импорт второй команды
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // Same import for the second team's grids.
            ImportOrad f = new ImportOrad("", _dbf, BriviTor.Properties.Settings.Default.PathToLog, dgvSTeamInfo, dgvSTeamPlayers);
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                string CSVPath = f.PathToTeamFolder;
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(CSVPath);
                WriteCSV(Path.Combine(CSVPath, "TeamInfo.csv"), dgvSTeamInfo);
                WriteCSV(Path.Combine(CSVPath, "TeamPlayers.csv"), dgvSTeamPlayers);
                Changed = true;
            }
        }

        /// <summary>
        /// Настройки источника данных
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // In FIBA mode the dialog sets the log file and single-pass flag, and can ask for an
            // immediate import of teams and players from the log.
            if (IsFIBA)
            {
                using (SettingFIBA f = new SettingFIBA())
                {
                    f.FileName = FibaLogFile;
                    f.Single = SingleCircle;
                    f.LoadFromFile = false;
                    if (f.ShowDialog(this) == DialogResult.OK)
                    {
                        FibaLogFile = f.FileName;
                        SingleCircle = f.Single;
                        // LoadInfoFromLog replaces the Teams and Players tables and then reloads
                        // the grids.
                        if (f.LoadFromFile)
                        {
                            LoadInfoFromLog();
                        }
                    }
                }
            }
            else
            {
                using (SettingForm f = new SettingForm())
                {
                    if (f.ShowDialog(this) == DialogResult.OK)
                    {
                        KHLStatFile = f.Sourcer;
                        KHLInputLogin = f.Sourcer;
                        KHLInputPassword = f.Sourcer;
                    }
                }
            }
        }

        /// <summary>
        /// Проверка и перенумерация порядкового номера игрока (ROrd)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvFTeamPlayers_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            e.Cancel = false;
            // Only a ROrd cell being edited is checked; other cells and programmatic changes pass.
            if (!((DataGridView)sender).IsCurrentCellInEditMode)
            {
                return;
            }
            DataGridView dgv = (DataGridView)sender;
            
            if (dgv.Columns[e.ColumnIndex].Equals(dgvFTeamPlayers.Equals(sender) ? dgvFTeamPlayers.Columns[dgvFTeamPlayers.Name + "ROrd"] : dgvSTeamPlayers.Columns[dgvSTeamPlayers.Name + "ROrd"]))
            {
                // An empty order number is rejected and keeps the cell in edit.
                if (e.FormattedValue == null || string.IsNullOrEmpty(e.FormattedValue.ToString().Trim()))
                {
                    e.Cancel = true;
                    return;
                }
                long val = 0;
                try
                {
                    val = Convert.ToInt64(e.FormattedValue.ToString().Trim());
                    // The value must be an integer from 1 to the row count; for example, 0 or 6 in
                    // a five-row roster is refused.
                    if (val < 1 || val > dgv.RowCount)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                catch
                {
                    e.Cancel = true;
                    return;
                }

                // Re-entering the old number changes nothing.
                long oldval = GetLong(dgv[e.ColumnIndex, e.RowIndex].Value);
                if (oldval == val)
                {
                    return;
                }

                // Moving up (for example from 5 to 2) raises rows 4, 3, 2 by one in that order,
                // giving 5, 4, 3.
                long first, last, shift;
                long step = -1;

                first = oldval - 1;
                last = val;
                shift = 1;

                // Moving down (for example from 2 to 5) lowers rows 3, 4, 5 to 2, 3, 4. The edited
                // cell then commits the new value, and the numbers stay 1..n with no duplicates.
                if (oldval < val)
                {
                    step = 1;

                    first = oldval + 1;
                    last = val;
                    shift = -1;
                }
                // Detached while renumbering and re-sorting so cells touched here do not run this
                // handler again; reattached at the end.
                dgv.CellValidating -= dgvFTeamPlayers_CellValidating;
                for (long j = first; (step > 0) ? j <= last : j >= last; j += step)
                {
                    foreach (DataGridViewRow dr in dgv.Rows)
                    {
                        if (GetLong(dr.Cells[dgv.Name + "ROrd"].Value) == j)
                        {
                            dr.Cells[dgv.Name + "ROrd"].Value = j + shift;
                            break;
                        }
                    }
                }
                // A grid sorted by ROrd is re-sorted, and the selection moves to the cell holding
                // the new number.
                if (dgv.SortedColumn != null && dgv.SortedColumn.Equals(dgv.Columns[dgv.Name + "ROrd"]))
                {
                    dgv.Sort(dgv.Columns[dgv.Name + "ROrd"], dgv.SortOrder == SortOrder.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending);
                    foreach (DataGridViewRow dr in dgv.Rows)
                    {
                        if (GetLong(dr.Cells[e.ColumnIndex].Value) == val)
                        {
                            dr.Cells[e.ColumnIndex].Selected = true;
                            break;
                        }
                    }
                }
                dgv.CellValidating += dgvFTeamPlayers_CellValidating;
            }
        }

        /// <summary>
        /// Обработка горячих клавиш в табицах игроков команд
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvFTeamPlayers_KeyUp(object sender, KeyEventArgs e)
        {
            // Insert, Delete and Ctrl+Z in a roster grid are ignored while a cell is being edited,
            // so they do not act on the text in the editor.
            e.SuppressKeyPress = true;

            if (((DataGridView)sender).IsCurrentCellInEditMode)
            {
                return;
            }

            if (sender.Equals(dgvFTeamPlayers))
            {
                // Insert and Delete call the toolbar handlers with that grid's buttons, whose
                // names select the grid; Ctrl+Z shows the row stored in DeletedRowIndex.
                if (e.KeyCode == Keys.Insert)
                {
                    addToolStripButton3_Click(addToolStripButton3, new EventArgs());
                    e.SuppressKeyPress = false;
                    DeletedRowIndex = -1;
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    removeToolStripButton3_Click(removeToolStripButton3, new EventArgs());
                    e.SuppressKeyPress = false;
                }
                else if((e.KeyCode==Keys.Z)&&(e.Control)&&(!e.Shift)&&(!e.Alt)&&(DeletedRowIndex>-1))
                {
                    ((DataGridView)sender).Rows[DeletedRowIndex].Visible = true;
                    DeletedRowIndex = -1;
                }
            }
            
            if (sender.Equals(dgvSTeamPlayers))
            {
                if (e.KeyCode == Keys.Insert)
                {
                    addToolStripButton3_Click(addToolStripButton4, new EventArgs());
                    e.SuppressKeyPress = false; DeletedRowIndex = -1;
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    removeToolStripButton3_Click(removeToolStripButton4, new EventArgs());
                    e.SuppressKeyPress = false;
                }
                else if ((e.KeyCode == Keys.Z) && (e.Control) && (!e.Shift) && (!e.Alt) && (DeletedRowIndex > -1))
                {
                    ((DataGridView)sender).Rows[DeletedRowIndex].Visible = true;
                    DeletedRowIndex = -1;
                }
            }
        }


        /// <summary>
        /// FIBA MODE - цикл считывания лога
        /// </summary>
        void FIBAScope()
        {
            // Runs on the worker thread. Stopped stays false until the finally block runs, and
            // FormClosing waits for that.
            Stopped = false;

            // The last seen write time and length; a change in either means new log data.
            DateTime dt = DateTime.MinValue;
            long length = 0;
            try
            {
                // Each pass waits for a log change, parses the XML, updates matching Players rows
                // in the database, then reloads the grids on the UI thread.
                while (DoCircle)
                {
                    // ожидание данных
                    SetLed(1);
                    //
                    FileInfo logFile = new FileInfo(FibaLogFile);

                    // При выходе будет или новая дата, или новая длина файла
                    // Waits until the log's write time or length changes, checking every 500 ms.
                    // For an existing file the first pass never waits, because dt and length start
                    // at MinValue and 0.
                    while ((logFile.LastWriteTime == dt) && (logFile.Length == length))
                    {
                        // новых данных нет
                        Thread.Sleep(500);
                        // обновить инфо о файле
                        logFile.Refresh();

                        if (!DoCircle) break; // отлавливаем закрытие формы
                    }

                    if (!DoCircle) break;
                    // Recorded before parsing, so a half-written log waits for its next change.
                    dt = logFile.LastWriteTime;
                    length = logFile.Length;

                    // новые данные
                    SetLed(2);

                    // загружаем файл и обновляем данные игроков
                    var fs = new FileStream(FibaLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                    var log = new System.Xml.XmlDocument();
                    // A log caught half-written is read again at its next change.
                    try { log.Load(fs); }
                    catch (System.Xml.XmlException) { continue; }
                    finally { fs.Close(); }

                    

                    // Сохраняем данные в базу - перед обновлением таблиц
                    using (SqliteConnection connection = new SqliteConnection($"Version=3, uri=file:{_dbf}"))
                    {
                        // Retries until the connection reports Open.
                        do
                        {
                            connection.Open();
                        }
                        while (connection.State != System.Data.ConnectionState.Open);

                        // The first two non-null team IDs as the reader returns them become the
                        // database IDs of log teams 0 and 1.
                        int[] teamIDs = new int[] { 0, 0 };

                        using (var com = new SqliteCommand("SELECT [ID] FROM Teams", connection))
                        {
                            var dr = com.ExecuteReader();
                            int k = 0;
                            while (dr.Read())
                            {
                                if (!dr[0].Equals(DBNull.Value))
                                    teamIDs[k++] = (int)dr[0];
                            }
                        }

                        // Only the first BOXSCORE element is used, and its first two TEAM nodes
                        // are taken as teams 0 and 1.
                        var boxScore = log.GetElementsByTagName("BOXSCORE");

                        if (boxScore.Count > 0)
                        {
                            var teams = boxScore[0].SelectNodes("TEAM");
                            for (var k = 0; k <= 1; k++)
                            {
                                // Only players with a non-empty ID attribute are updated, and only
                                // attributes named in columnBySource (the header map filled by
                                // ReadCSV) are written, each to its mapped column. A row is matched
                                // by team ID and the Number attribute, not by player ID.
                                foreach (System.Xml.XmlNode player in teams[k].SelectNodes("PLAYER"))
                                {
                                    var query = "UPDATE Players SET ";
                                    // Players with an empty ID attribute are not updated.
                                    if (!String.IsNullOrEmpty(player.Attributes["ID"].Value))
                                    {
                                        var values = new List<string>();
                                        foreach (System.Xml.XmlAttribute a in player.Attributes)
                                        {
                                            if (columnBySource.ContainsKey(a.Name))
                                            {
                                                // Builds, for example, "UPDATE Players SET ColA=@p0,
                                                // ColB=@p1, …" using mapped column names and
                                                // numbered parameters.
                                                query += $"{columnBySource[a.Name]}=@p{values.Count}, ";
                                                values.Add(a.Value);
                                            }
                                        }
                                        // Removes the trailing ", " before the WHERE clause, which
                                        // matches on team and shirt number.
                                        query = query.TrimEnd(" ,".ToCharArray()) + " WHERE TeamID=@teamid and Number=@number";
                                        using (var com = new SqliteCommand(query, connection))
                                        {
                                            for (int p = 0; p < values.Count; p++)
                                            {
                                                AddParam(com, "@p" + p, System.Data.DbType.String, values[p]);
                                            }
                                            // Team ID and number are both bound as strings.
                                            AddParam(com, "@teamid", System.Data.DbType.String, teamIDs[k].ToString());
                                            AddParam(com, "@number", System.Data.DbType.String, player.Attributes["Number"].Value);
                                            com.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                        }

                        connection.Close();
                    }
                    // The grids are reloaded from the database on the UI thread after every
                    // processed change.
                    SetCell();
                    // In single-pass mode the start button's handler runs on the UI thread; it
                    // unchecks the button and aborts this thread, and the finally block still
                    // runs.
                    if (SingleCircle)
                    {
                        // останавливаем цикл в потоке формы
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Action(() =>
                                {
                                    toolStripButton3_Click(toolStripButton3, new EventArgs());
                                }
                            ));
                        }
                        else
                        {
                            toolStripButton3_Click(toolStripButton3, new EventArgs());
                        }
                    }
                }
            }
            finally
            {
                // The LED is turned off and Stopped set in every exit path, including Abort.
                SetLed(0);
                Stopped = true;
            }
        }

        /// <summary>
        /// KHL MODE - JSON на сервере
        /// </summary>
        void GetKHLStat()
        {
            // ЦИКЛ ПРОВЕРКИ ОБНОВЛЕНИЙ С ТАЙМАУТОМ
            Stopped = false;
            // Polls the JSON feed once a minute. Only text that differs from the last download is
            // applied, each cell written on the UI thread, and the grids are then saved through the
            // normal Save command there. An empty result, which GetKHLFile returns on any error,
            // changes nothing.
            try
            {
                // LED codes: 1 (green) connected but idle, 2 (red) fetching or applying new data.
                SetLed(1);

                while (DoCircle)
                {
                    SetLed(2);

                    String jSource = GetKHLFile();
                    // An empty result (any download error) or a repeat of the last text leaves the
                    // grids untouched.
                    if (!String.IsNullOrEmpty(jSource) && !jSource.Equals(oldJson, StringComparison.CurrentCulture))
                    {
                        // есть новые данные
                        oldJson = jSource;

                        // A parse error ends the loop through the finally block.
                        JToken feed = JToken.Parse(jSource);
                        JToken section;

                        section = feed["game"];
                        foreach (DataGridViewColumn c in dgvGameInfo.Columns)
                        {
                            if (c.Name.StartsWith("dgvGameInfo_", StringComparison.CurrentCulture))
                            {
                                // 12 is the length of "dgvGameInfo_"; for example, column
                                // "dgvGameInfo_score" reads key "score". Only columns whose name
                                // has that prefix are fed.
                                string tag = c.Name.Substring(12);
                                if (section[tag] != null)
                                {
                                    // Each cell is written through Invoke because the grid belongs
                                    // to the UI thread; Invoke waits for the write to finish.
                                    this.Invoke(new Action(() => dgvGameInfo[c.Name, 0].Value = section[tag].Value<String>()));
                                }
                            }
                        }

                        section = feed["teams"]["A"];
                        foreach (DataGridViewColumn c in dgvFTeamInfo.Columns)
                        {
                            if (c.Name.StartsWith("dgvFTeamInfo_", StringComparison.CurrentCulture))
                            {
                                // 13 is the length of "dgvFTeamInfo_" (and of "dgvSTeamInfo_"
                                // below).
                                string tag = c.Name.Substring(13);
                                if (section[tag] != null)
                                {
                                    this.Invoke(new Action(() => dgvFTeamInfo[c.Name, 0].Value = section[tag].Value<String>()));
                                }
                            }
                        }

                        section = feed["teams"]["B"];
                        foreach (DataGridViewColumn c in dgvSTeamInfo.Columns)
                        {
                            if (c.Name.StartsWith("dgvSTeamInfo_", StringComparison.CurrentCulture))
                            {
                                string tag = c.Name.Substring(13);
                                if (section[tag] != null)
                                {
                                    this.Invoke(new Action(() => dgvSTeamInfo[c.Name, 0].Value = section[tag].Value<String>()));
                                }
                            }
                        }

                        section = feed["players"]["A"];
                        foreach (DataGridViewRow row in dgvFTeamPlayers.Rows)
                        {
                            // Rows are matched through the dgvFTeamPlayersNumber column, a row
                            // without a number matches none; a matched row gets its "_json" flag
                            // set to "1".
                            string number = Convert.ToString(row.Cells["dgvFTeamPlayersNumber"].Value);
                            // Players in the feed are keyed by number text.
                            JToken player = section[number];
                            if (player != null)
                            {
                                // 16 is the length of "dgvFTeamPlayers_" (and of
                                // "dgvSTeamPlayers_"). The "_json" cell is set to "1" to mark rows
                                // that the feed matched.
                                this.Invoke(new Action(() => row.Cells["dgvFTeamPlayers_json"].Value = "1"));
                                foreach (DataGridViewColumn c in dgvFTeamPlayers.Columns)
                                {
                                    if (c.Name.StartsWith("dgvFTeamPlayers_", StringComparison.CurrentCulture))
                                    {
                                        string tag = c.Name.Substring(16);
                                        if (player[tag] != null)
                                        {
                                            this.Invoke(new Action(() => row.Cells[c.Name].Value = player[tag].Value<String>()));
                                        }
                                    }
                                }
                            }
                        }

                        section = feed["players"]["B"];
                        foreach (DataGridViewRow row in dgvSTeamPlayers.Rows)
                        {
                            string number = Convert.ToString(row.Cells["dgvSTeamPlayersNumber"].Value);
                            JToken player = section[number];
                            if (player != null)
                            {
                                this.Invoke(new Action(() => row.Cells["dgvSTeamPlayers_json"].Value = "1"));
                                foreach (DataGridViewColumn c in dgvSTeamPlayers.Columns)
                                {
                                    if (c.Name.StartsWith("dgvSTeamPlayers_", StringComparison.CurrentCulture))
                                    {
                                        string tag = c.Name.Substring(16);
                                        if (player[tag] != null)
                                        {
                                            this.Invoke(new Action(() => row.Cells[c.Name].Value = player[tag].Value<String>()));
                                        }
                                    }
                                }
                            }
                        }

                        // сохраняем
                        if (this.InvokeRequired)
                        {
                            // The save runs on the UI thread through the normal Save command,
                            // which also renumbers ROrd.
                            this.Invoke(new Action(() =>
                                {
                                    saveToolStripMenuItem_Click(saveToolStripButton, new EventArgs());
                                }
                            ));
                        }
                        else
                        {
                            saveToolStripMenuItem_Click(saveToolStripButton, new EventArgs());
                        }
                    }

                    SetLed(1);

                    if (SingleCircle)
                    {
                        // останавливаем цикл в потоке формы
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Action(() =>
                            {
                                toolStripButton3_Click(toolStripButton3, new EventArgs());
                            }
                            ));
                        }
                        else
                        {
                            toolStripButton3_Click(toolStripButton3, new EventArgs());
                        }
                    }
                    else
                    {
                        // Waits one minute between downloads; Abort from the stop button
                        // interrupts the wait.
                        Thread.Sleep(60000);
                    }
                }
            }
            finally
            {
                // The LED is turned off and Stopped set however the loop ends.
                SetLed(0);
                Stopped = true;
            }
        }

        /// <summary>
        /// Запуск выбранного процесса по кнопке
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            // Each click toggles the button, and DoCircle follows its checked state: checked
            // starts a worker, unchecked aborts it.
            DoCircle = toolStripButton3.Checked = !toolStripButton3.Checked;
            if (DoCircle)
            {
                // Активируем поток в зависимости от режима

                if (IsFIBA)
                {
                    // Проверка файла
                    if (!File.Exists(FibaLogFile))
                    {
                        using (SettingFIBA f = new SettingFIBA())
                        {
                            f.FileName = FibaLogFile;
                            f.Single = SingleCircle;
                            f.LoadFromFile = false;
                            if (f.ShowDialog(this) == DialogResult.OK)
                            {
                                FibaLogFile = f.FileName;
                                SingleCircle = f.Single;

                                if (f.LoadFromFile)
                                {
                                    LoadInfoFromLog();
                                }
                            }
                        }
                    }

                    // With no usable log file the toggle is reverted and no thread starts.
                    if (File.Exists(FibaLogFile))
                    {
                        // пуск цикла
                        thrd = new Thread(FIBAScope);
                        thrd.Start();
                    }
                    else
                    {
                        // Restores the unchecked button and DoCircle = false.
                        DoCircle = toolStripButton3.Checked = !toolStripButton3.Checked;
                        return;
                    }
                }
                else
                {
                    // Unless KHLStatFile is an existing local file, the feed settings are shown
                    // first. The thread starts whatever the dialog result; an address that fails
                    // to download simply yields no updates.
                    if (!File.Exists(KHLStatFile))
                    {
                        using (SettingKHLStat f = new SettingKHLStat())
                        {
                            f.URI = KHLStatFile;
                            f.Login = KHLStatLogin;
                            f.Password = KHLStatPassword;
                            f.Single = SingleCircle;
                            f.ClearStat = ClearStat;

                            if (f.ShowDialog(this) == DialogResult.OK)
                            {
                                KHLStatFile = f.URI;
                                KHLStatLogin = f.Login;
                                KHLStatPassword = f.Password;
                                SingleCircle = f.Single;
                                ClearStat = f.ClearStat;
                            }
                        }
                    }

                    // With ClearStat, every feed-filled cell (name prefix grid name + "_") is
                    // emptied first, and each roster row's "_json" marker is reset to "0".
                    if (ClearStat)
                    {
                        // Очищаем таблицы игроков по json
                        foreach (DataGridViewRow row in dgvFTeamPlayers.Rows)
                        {
                            foreach (DataGridViewColumn c in row.DataGridView.Columns)
                            {
                                if (c.Name.StartsWith(c.DataGridView.Name + "_", StringComparison.CurrentCulture))
                                {
                                    row.Cells[c.Name].Value = null;
                                }
                            }
                            // The roster grids must have a column named grid name + "_json".
                            row.Cells[row.DataGridView.Name + "_json"].Value = "0";
                        }
                        foreach (DataGridViewRow row in dgvSTeamPlayers.Rows)
                        {
                            foreach (DataGridViewColumn c in row.DataGridView.Columns)
                            {
                                if (c.Name.StartsWith(c.DataGridView.Name + "_", StringComparison.CurrentCulture))
                                {
                                    row.Cells[c.Name].Value = null;
                                }
                            }
                            row.Cells[row.DataGridView.Name + "_json"].Value = "0";
                        }

                        foreach (DataGridViewColumn c in dgvFTeamInfo.Columns)
                        {
                            if (c.Name.StartsWith(c.DataGridView.Name + "_", StringComparison.CurrentCulture))
                            {
                                c.DataGridView[c.Name, 0].Value = null;
                            }
                        }
                        foreach (DataGridViewColumn c in dgvSTeamInfo.Columns)
                        {
                            if (c.Name.StartsWith(c.DataGridView.Name + "_", StringComparison.CurrentCulture))
                            {
                                c.DataGridView[c.Name, 0].Value = null;
                            }
                        }
                    }

                    // The feed poller runs on its own thread so the UI stays responsive during the
                    // one-minute waits.
                    thrd = new Thread(GetKHLStat);
                    thrd.Start();
                }
            }
            else
            {
                // Останавливаем поток
                if (thrd != null)
                {
                    // Abort wakes the worker from Sleep; its finally block resets the LED and
                    // Stopped.
                    thrd.Abort();
                }
            }
        }

        /// <summary>
        /// Importing KHL-data from KHLData-file (JSON)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            // ImportJson receives all five data grids, the database path and the configured log
            // and photo folders, and fills the grids itself.
            using (ImportJson fj = new ImportJson("", _dbf, BriviTor.Properties.Settings.Default.PathToLog, BriviTor.Properties.Settings.Default.PhotoFolder, "", "", dgvGameInfo, dgvFTeamInfo, dgvSTeamInfo, dgvFTeamPlayers, dgvSTeamPlayers))
            {
                // An accepted import marks the data changed; a cancelled one leaves Changed as it was.
                if (fj.ShowDialog(this) == DialogResult.OK) Changed = true;
            }
        }

        /// <summary>
        /// Обновление данных из базы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            // Discards grid edits by reloading the current database; the button is disabled while
            // Changed is set.
            OpenDB(dbfile);
        }

        /// <summary>
        /// Получение файла из сети
        /// </summary>
        /// <returns>полученные данные файла</returns>
        string GetKHLFile()
        {
            string ret = string.Empty;

            using (System.Net.WebClient wc = new System.Net.WebClient())
            {
                if (KHLStatFile.StartsWith("file:///", StringComparison.CurrentCultureIgnoreCase))
                {
                    // файловый ресурс - текущие учетные данные
                    wc.Credentials = System.Net.CredentialCache.DefaultCredentials;
                }
                else
                {
                    wc.Credentials = new System.Net.NetworkCredential(KHLStatLogin, KHLStatPassword);
                }

                // Any download error returns an empty string, which GetKHLStat ignores.
                try
                {

                    ret = wc.DownloadString(KHLStatFile);
                }
                catch
                {
                    ret = string.Empty;
                }
            }

            return ret;
        }

        /// <summary>
        /// Настройка источника и однократная загрузка данных
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            // In FIBA mode the log is imported right after the dialog, even when it was cancelled,
            // using the previous path in that case.
            if (IsFIBA)
            {
                using (SettingFIBA f = new SettingFIBA())
                {
                    f.FileName = FibaLogFile;
                    f.Single = SingleCircle;
                    f.LoadFromFile = false;

                    if (f.ShowDialog(this) == DialogResult.OK)
                    {
                        FibaLogFile = f.FileName;
                        SingleCircle = f.Single;
                    }
                }
                // Вывод ТОЛЬКО в FIBA режиме
                LoadInfoFromLog();
            }
            else
            {
                // In feed mode this only edits the source settings; polling starts from the start
                // button.
                using (SettingKHLStat f = new SettingKHLStat())
                {
                    f.URI = KHLStatFile;
                    f.Login = KHLStatLogin;
                    f.Password = KHLStatPassword;
                    f.Single = SingleCircle;
                    f.ClearStat = ClearStat;

                    if (f.ShowDialog(this) == DialogResult.OK)
                    {
                        KHLStatFile = f.URI;
                        KHLStatLogin = f.Login;
                        KHLStatPassword = f.Password;
                        SingleCircle = f.Single;
                        ClearStat = f.ClearStat;
                    }
                }
            }
        }

        /// <summary>
        /// Сброс таблицы событий игры (GameEvent)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void resetTimeInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Recreates an empty GameEvent table in the current database. When the CSV
                // template can be read, the table is declared from it; otherwise the database's
                // own CREATE statement is reused. All errors are swallowed.
                bool fromTemplate = ReadCSV(System.IO.Path.Combine(Path.GetDirectoryName(dbfile), @"CSV\GameEvent.csv"), dgvGameEvent);

                // With no database file only the grid's columns are refreshed.
                if (File.Exists(dbfile))
                {
                    string dataSQL = "";
                    using (SqliteConnection connection = new SqliteConnection($"Version=3, uri=file:{dbfile}"))
                    {
                        // The open is tried up to five times, 233 ms apart.
                        for (int i = 0; i < 5; i++)
                        {
                            if (i > 0) System.Threading.Thread.Sleep(233);
                            // - открываем базу
                            connection.Open();
                            if (connection.State == System.Data.ConnectionState.Open)
                                break;
                        }
                        //
                        if (!fromTemplate)
                        {
                            // The old table's CREATE statement is read only when no template was
                            // found.
                            using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                            {
                                // - считываем Sql запрос для GameEvent из sqlite_master
                                try
                                {
                                    cmd.CommandText = "SELECT sql FROM sqlite_master WHERE type=\"table\" and name=\"GameEvent\"";
                                    dataSQL = cmd.ExecuteScalar().ToString();
                                }
                                catch
                                {
                                    dataSQL = "";
                                }
                            }
                        }
                        using (SqliteCommand cmd = (SqliteCommand)connection.CreateCommand())
                        {
                            // - пересоздаём таблицу GameEvent
                            cmd.CommandText = "DROP TABLE GameEvent";
                            try
                            {
                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                            }
                            // With no saved statement the columns come from dgvGameEvent as
                            // "HeaderText Tag", for example "ID INTEGER".
                            if (String.IsNullOrEmpty(dataSQL))
                            {
                                string cmdSQL = "CREATE TABLE GameEvent (";
                                foreach (DataGridViewColumn c in dgvGameEvent.Columns)
                                {
                                    // Tag holds the SQL type text from the Field/Type template.
                                    cmdSQL += c.HeaderText + " " + c.Tag.ToString() + ", ";
                                }
                                cmd.CommandText = cmdSQL.TrimEnd(", ".ToCharArray()) + ")";
                            }
                            else
                            {
                                cmd.CommandText = dataSQL;
                            }
                            cmd.ExecuteNonQuery();
                        }
                        connection.Close();
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Выгрузка информации из лога FIBA и вся инфа в таблицы
        /// </summary>
        void LoadInfoFromLog()
        {
            // Replaces the teams and players in the database with those in the log's MATCHINFO
            // element, then reloads the grids through OpenDB. Nothing happens if the log file is
            // missing.
            System.Xml.XmlDocument log = new System.Xml.XmlDocument();
            if (File.Exists(FibaLogFile))
            {
                // Opened with ReadWrite sharing so the log can be read while another program still
                // has it open for writing.
                using (var fs = new FileStream(FibaLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    log.Load(fs);

                using (SqliteConnection connection = new SqliteConnection($"Version=3, uri=file:{_dbf}"))
                {
                    // Retries until the connection reports Open.
                    do
                    {
                        connection.Open();
                    }
                    while (connection.State != System.Data.ConnectionState.Open);
                    // All existing teams and players are deleted before the import.
                    using (var com = new SqliteCommand("DELETE FROM Players", connection))
                    {
                        com.ExecuteNonQuery();
                        com.CommandText = "DELETE FROM Teams";
                        com.ExecuteNonQuery();

                        // Only the first MATCHINFO element is used, and its first two TEAM nodes
                        // become teams with IDs 0 and 1.
                        var matchInfo = log.GetElementsByTagName("MATCHINFO");

                        if (matchInfo.Count > 0)
                        {
                            var teams = matchInfo[0].SelectNodes("TEAM");
                            for (var k = 0; k <= 1; k++)
                            {
                                try
                                {
                                    // Only the ID, name, short name and coach columns are filled.
                                    // An error is shown with the SQL text, and the import
                                    // continues.
                                    com.CommandText = "INSERT INTO Teams ([ID], Name, ShortName, CoachName) VALUES (@id, @name, @shortname, @coach)";
                                    com.Parameters.Clear();
                                    AddParam(com, "@id", System.Data.DbType.Int64, (long)k);
                                    AddParam(com, "@name", System.Data.DbType.String, teams[k].Attributes["Name"].Value);
                                    AddParam(com, "@shortname", System.Data.DbType.String, teams[k].Attributes["Shortname"].Value);
                                    AddParam(com, "@coach", System.Data.DbType.String, teams[k].Attributes["Coach"].Value);
                                    com.ExecuteNonQuery();
                                }
                                catch (Exception exc)
                                {
                                    MessageBox.Show(exc.Message + "\r\n" + com.CommandText);
                                }

                                var TeamID = k;

                                foreach (System.Xml.XmlNode player in teams[k].SelectNodes("PLAYER"))
                                {
                                    if (!String.IsNullOrEmpty(player.Attributes["ID"].Value))
                                    {
                                        // ID игрока формируется из номера команды и игрового номера
                                        try
                                        {
                                            com.CommandText = "INSERT INTO Players ([ID], TeamID, Number, FirstName, ShortName) VALUES(@id, @teamid, @number, @firstname, @shortname)";
                                            com.Parameters.Clear();
                                            // The player ID is (team index + 1) × 10000 + shirt
                                            // number; for example, number 7 of team 1 gives 20007.
                                            // A non-numeric number throws, and that player is
                                            // reported and skipped.
                                            AddParam(com, "@id", System.Data.DbType.Int64, (long)((TeamID + 1) * 10000 + Convert.ToInt32(player.Attributes["Number"].Value)));
                                            AddParam(com, "@teamid", System.Data.DbType.Int64, (long)TeamID);
                                            AddParam(com, "@number", System.Data.DbType.String, player.Attributes["Number"].Value);
                                            AddParam(com, "@firstname", System.Data.DbType.String, player.Attributes["Name"].Value);
                                            AddParam(com, "@shortname", System.Data.DbType.String, player.Attributes["Surname"].Value);
                                            com.ExecuteNonQuery();
                                        }
                                        catch (Exception exc)
                                        {
                                            MessageBox.Show(exc.Message + "\r\n" + com.CommandText);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    connection.Close();

                    // The grids are refreshed from the rebuilt tables.
                    OpenDB(_dbf);
                }
            }

        }

        /// <summary>
        /// Перерисовка экрана после обработки нового файла
        /// </summary>
        void SetCell()
        {
            // Called from worker threads; Invoke runs OpenDB on the UI thread and waits for it.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(SetCell));
            }
            else
            {
                OpenDB(_dbf);
            }
        }

        /// <summary>
        /// 0 - Нет соединения или нет данных, 
        /// 1 - соединение есть, но нет обновлений, 
        /// 2 - новые данные
        /// </summary>
        void SetLed(int led)
        {
            // Calls from the worker threads are re-sent to the UI thread with the same code.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<int>(SetLed), led);
            }
            else
            {
                // 1 shows the green LED, 0 the off LED, and any other value (the workers use 2)
                // the red one; Refresh repaints at once.
                System.Drawing.Image img = (led == 1 ? Properties.Resources.ledgreen :
                    (led == 0 ? Properties.Resources.ledoff : Properties.Resources.ledred));
                toolStripStatusLabel3.Image = img;
                this.Refresh();
            }
        }

        /// <summary>
        /// Элемент списка выбора видимых колонок
        /// </summary>
        private class ComItem
        {
            /// <summary>
            /// An entry in the column chooser list. Ord is the column index in clickedGrid, and
            /// ToString supplies the text the list shows.
            /// </summary>
            public ComItem(int Ord, string Name)
            {
                this.Ord = Ord;
                this.Name = Name;
            }

            public int Ord { get; set; }

            public string Name { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
