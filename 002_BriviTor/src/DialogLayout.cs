using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BriviTor
{
    /// <summary>
    /// Раскладка небольших диалогов настроек и импорта: подпись, поле, кнопка выбора; OK/Cancel
    /// </summary>
    internal static class DialogLayout
    {
        private static int Next(Form f)
        {
            return f.Controls.Count == 0 ? 12 : f.Controls.Cast<Control>().Max(c => c.Bottom) + 8;
        }

        public static void AddRow(Form f, string label, Control box, Button browse)
        {
            int y = Next(f);
            f.Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), Size = new Size(150, 20) });
            box.Location = new Point(165, y);
            box.Size = new Size(browse == null ? 335 : 300, 23);
            f.Controls.Add(box);
            if (browse != null)
            {
                browse.Location = new Point(470, y - 1);
                browse.Size = new Size(30, 25);
                f.Controls.Add(browse);
            }
        }

        public static void AddCheck(Form f, CheckBox cb, string text)
        {
            cb.Text = text;
            cb.Location = new Point(165, Next(f));
            cb.AutoSize = true;
            f.Controls.Add(cb);
        }

        public static void AddButtons(Form f)
        {
            int y = Next(f) + 6;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(344, y), Size = new Size(75, 25) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(425, y), Size = new Size(75, 25) };
            f.Controls.Add(ok);
            f.Controls.Add(cancel);
            f.AcceptButton = ok;
            f.CancelButton = cancel;
            f.ClientSize = new Size(512, y + 37);
            f.FormBorderStyle = FormBorderStyle.FixedDialog;
            f.MaximizeBox = f.MinimizeBox = f.ShowInTaskbar = false;
            f.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Button "..." that puts a chosen file into the box, as a file:/// URI when asUri is set.
        /// </summary>
        public static Button BrowseFile(TextBox tb, string filter, bool asUri)
        {
            var b = new Button { Text = "..." };
            b.Click += (s, e) =>
            {
                using (var d = new OpenFileDialog { Filter = filter })
                {
                    if (d.ShowDialog(b.FindForm()) == DialogResult.OK)
                        tb.Text = asUri ? new Uri(d.FileName).AbsoluteUri : d.FileName;
                }
            };
            return b;
        }

        /// <summary>
        /// Index of the grid column whose TypeOfColumn is named name, or -1.
        /// </summary>
        public static int Column(DataGridView g, string name)
        {
            foreach (DataGridViewColumn c in g.Columns)
            {
                if ((c.Tag is TypeOfColumn) && ((TypeOfColumn)c.Tag).Name.Equals(name))
                    return c.Index;
            }
            return -1;
        }

        /// <summary>
        /// Puts a text value into a cell: "i" columns take it as a number (null when it does not
        /// parse), "p" columns as a file under photoDir, kept relative to the database folder.
        /// </summary>
        public static void Put(DataGridView g, int col, int row, string value, string photoDir, string dbDir)
        {
            if (col < 0 || value == null)
                return;
            string type = (g.Columns[col].Tag is TypeOfColumn) ? ((TypeOfColumn)g.Columns[col].Tag).CsvType : "s";
            long l;
            if (type == "i")
                g[col, row].Value = long.TryParse(value, out l) ? (object)l : null;
            else if (type == "p" && value.Length > 0 && !String.IsNullOrEmpty(photoDir))
                g[col, row].Value = String.IsNullOrEmpty(dbDir) ? System.IO.Path.Combine(photoDir, value) : LoadFile.RelativePath(dbDir, System.IO.Path.Combine(photoDir, value));
            else
                g[col, row].Value = value;
        }

        /// <summary>
        /// Adds a player row: its ID as LoadInfoFromLog makes it, (team ID + 1) * 10000 + number,
        /// else by row; the team ID; the next position. Returns the row.
        /// </summary>
        public static int AddPlayer(DataGridView g, long teamID, string number)
        {
            int row = g.Rows.Add();
            int n;
            g[0, row].Value = (teamID + 1) * 10000 + (int.TryParse(number, out n) ? n : 5000 + row);
            g[1, row].Value = teamID;
            g[2, row].Value = (long)(row + 1);
            return row;
        }

        public static long TeamID(DataGridView info)
        {
            long id;
            return (info.RowCount > 0 && info[0, 0].Value != null && long.TryParse(info[0, 0].Value.ToString(), out id)) ? id : 0;
        }

        public static Button BrowseFolder(TextBox tb)
        {
            var b = new Button { Text = "..." };
            b.Click += (s, e) =>
            {
                using (var d = new FolderBrowserDialog { SelectedPath = tb.Text })
                {
                    if (d.ShowDialog(b.FindForm()) == DialogResult.OK)
                        tb.Text = d.SelectedPath;
                }
            };
            return b;
        }
    }
}
