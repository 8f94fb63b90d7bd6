/*
 * Keeps in-memory XML snapshots of grid and window state, keyed by control or form name, so the
 * state can be captured and later rebuilt within the same process. Serializing writes an XML
 * fragment with XmlTextWriter into a MemoryStream, decodes it to a string and stores it in the
 * shared Snapshots dictionary, replacing any earlier entry of that name. Deserializing wraps the
 * fragment in a root element, parses it with XmlDocument and applies it back. Grid and form
 * snapshots share one dictionary, so a grid and a form with the same name overwrite each other.
 * Form state is also written to application settings, which serve as the fallback when no snapshot
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace BriviTor {
	public static class DataSaver {
		/// <summary>
		/// Captures the columns with their TypeOfColumn tags as TypeString, each data row's cell
		/// text, the current cell and the first displayed cell, with -1 meaning no such cell. Cell
		/// values are stored through ToString, so on restore their types are recovered only from
		/// the column tag.
		/// </summary>
		public static void DataGridViewSerialize(DataGridView dgv) {
			using (var ms = new MemoryStream()) {
				using (var xmlTextWriter = new XmlTextWriter(ms, Encoding.UTF8)) {
					xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
					xmlTextWriter.WriteStartElement("DataGridView");
					xmlTextWriter.WriteAttributeString("Name", dgv?.Name ?? "");
					xmlTextWriter.WriteAttributeString("CurrentColumn", dgv?.CurrentCell == null ? "-1" : dgv.CurrentCell.ColumnIndex.ToString());
					xmlTextWriter.WriteAttributeString("CurrentRow", dgv?.CurrentCell == null ? "-1" : dgv.CurrentCell.RowIndex.ToString());
					xmlTextWriter.WriteAttributeString("VCellColumn", dgv?.FirstDisplayedCell == null ? "-1" : dgv.FirstDisplayedCell.ColumnIndex.ToString());
					xmlTextWriter.WriteAttributeString("VCellRow", dgv?.FirstDisplayedCell == null ? "-1" : dgv.FirstDisplayedCell.RowIndex.ToString());
					xmlTextWriter.WriteStartElement("Columns");
					for (int c = 0; c < dgv.Columns.Count; c++) {
						xmlTextWriter.WriteStartElement("Column");
						xmlTextWriter.WriteAttributeString("Name", dgv.Columns[c].Name);
						xmlTextWriter.WriteAttributeString("Visible", dgv.Columns[c].Visible.ToString());
						xmlTextWriter.WriteAttributeString("HeaderText", dgv.Columns[c].HeaderText);
						xmlTextWriter.WriteAttributeString("Width", dgv.Columns[c].Width.ToString());
						xmlTextWriter.WriteAttributeString("DisplayIndex", dgv.Columns[c].DisplayIndex.ToString());
						xmlTextWriter.WriteAttributeString("Tag", dgv.Columns[c].Tag == null ? "" : ((TypeOfColumn)dgv.Columns[c].Tag).TypeString);
						xmlTextWriter.WriteEndElement();
					}
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement("Table");
					// The new-row placeholder, always the last row, is left out: restore gets its own.
					int count = dgv.NewRowIndex < 0 ? dgv.Rows.Count : dgv.NewRowIndex;
					xmlTextWriter.WriteAttributeString("Count", count.ToString());
					for (int r = 0; r < count; r++) {
						xmlTextWriter.WriteStartElement("TR");
						xmlTextWriter.WriteAttributeString("Index", r.ToString());
						for (int c = 0; c < dgv.Columns.Count; c++) {
							xmlTextWriter.WriteStartElement("TD");
							xmlTextWriter.WriteAttributeString("Index", c.ToString());
							// A null value becomes empty text, which restore keeps as an empty
							// string, even in an integer column, because the conversion of empty
							// text fails there.
							xmlTextWriter.WriteString(dgv[c, r].Value == null ? "" : dgv[c, r].Value.ToString());
							xmlTextWriter.WriteEndElement();
						}
						xmlTextWriter.WriteEndElement();
					}
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.Flush();
					// After Flush the stream position equals the number of bytes written, so this
					// copies exactly the fragment back out for decoding.
					byte[] b = new byte[ms.Position];
					ms.Seek(0, SeekOrigin.Begin);
					ms.Read(b, 0, b.Length);
					// Only one snapshot is kept per name, so a later call overwrites the earlier
					// state.
					if (Snapshots.ContainsKey(dgv.Name)) Snapshots.Remove(dgv.Name);
					Snapshots.Add(dgv.Name, Encoding.UTF8.GetString(b));
					xmlTextWriter.Close();
				}
			}
		}
		/// <summary>
		/// Does nothing when the grid is null or has no snapshot; otherwise it discards all
		/// existing rows and columns and rebuilds them as text box columns. The order matters:
		/// columns must exist before rows are added, and cells must exist before the scroll
		/// position and the current cell can be set.
		/// </summary>
		public static void DataGridViewDeserialize(ref DataGridView dgv) {
			if (dgv == null || !Snapshots.ContainsKey(dgv.Name)) return;
			dgv.Rows.Clear();
			dgv.Columns.Clear();
			var xmlDoc = new XmlDocument();
			// The stored fragment has no declaration or root of its own, so it is wrapped in a
			// root element to form a whole document.
			xmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<root>" + Snapshots[dgv.Name] + "</root>");
			var grid = xmlDoc.SelectSingleNode("root/DataGridView");
			foreach (XmlNode c in grid.SelectNodes("Columns/Column")) {
				var column = new DataGridViewTextBoxColumn() {
					Name = c.Attributes["Name"].Value,
					AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
					HeaderText = c.Attributes["HeaderText"].Value,
					Visible = Convert.ToBoolean(c.Attributes["Visible"].Value),
					Width = Convert.ToInt32(c.Attributes["Width"].Value),
					DisplayIndex = Convert.ToInt32(c.Attributes["DisplayIndex"].Value),
					Tag = string.IsNullOrEmpty(c.Attributes["Tag"].Value) ? null : new TypeOfColumn(c.Attributes["Tag"].Value),
				};
				// Integer-typed columns ("i") are right-aligned and take the tag's ColumnType,
				// which is long; all other columns hold strings.
				if (column.Tag != null && ((TypeOfColumn)column.Tag).CsvType == "i") {
					column.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
					column.ValueType = ((TypeOfColumn)column.Tag).ColumnType;
				} else column.ValueType = typeof(string);
				dgv.Columns.Add(column);
			}
			var table = grid.SelectSingleNode("Table");
			if (table != null && Convert.ToInt32(table.Attributes["Count"].Value) > 0) {
				// All rows are added at once, then each cell is filled by the Index attributes of
				// its TR and TD, so placement follows those indexes rather than element order.
				dgv.Rows.Add(Convert.ToInt32(table.Attributes["Count"].Value));
				for (var tr = table.FirstChild; tr != null; tr = tr.NextSibling) {
					var r = Convert.ToInt32(tr.Attributes["Index"].Value);
					for (var td = tr.FirstChild; td != null; td = td.NextSibling) {
						var c = Convert.ToInt32(td.Attributes["Index"].Value);
						try {
							// For an "i" column the text is converted to Int32. If that fails, for
							// example on "" or "12a", or if the column has no tag, the catch
							// stores the raw text instead.
							if (((TypeOfColumn)dgv.Columns[c].Tag).CsvType == "i") dgv[c, r].Value = Convert.ToInt32(td.InnerText); else dgv[c, r].Value = td.InnerText;
						} catch {
							dgv[c, r].Value = td.InnerText;
						}
					}
				}
			}
			// The scroll position is restored before the current cell; each step is skipped when
			// either of its indexes was saved as -1.
			if (grid.Attributes["VCellColumn"].Value != "-1" && grid.Attributes["VCellRow"].Value != "-1")
				dgv.FirstDisplayedCell = dgv[Convert.ToInt32(grid.Attributes["VCellColumn"].Value), Convert.ToInt32(grid.Attributes["VCellRow"].Value)];
			if (grid.Attributes["CurrentColumn"].Value != "-1" && grid.Attributes["CurrentRow"].Value != "-1")
				dgv.CurrentCell = dgv[Convert.ToInt32(grid.Attributes["CurrentColumn"].Value), Convert.ToInt32(grid.Attributes["CurrentRow"].Value)];
		}
		public static bool CanDeserialize(string Name) {
			return Snapshots.ContainsKey(Name);
		}
		/// <summary>
		/// Stores the window state, bounds, PosH, PosV, file name and changed flag as one Form
		/// element. It then copies everything except FileName and Changed into application settings
		/// and saves them, so those values outlive the process while the snapshot does not.
		/// </summary>
		public static void FormSerialize(string Name, FormWindowState WindowState, Point Location, Size Size, int PosH, int PosV, string FileName, bool Changed) {
			using (var ms = new MemoryStream()) {
				using (var xmlTextWriter = new XmlTextWriter(ms, Encoding.UTF8)) {
					xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
					xmlTextWriter.WriteStartElement("Form");
					xmlTextWriter.WriteAttributeString("Name", Name);
					// WindowState is stored as its integer value and is cast back on restore.
					xmlTextWriter.WriteAttributeString("WindowState", ((int)WindowState).ToString());
					xmlTextWriter.WriteAttributeString("X", Location.X.ToString());
					xmlTextWriter.WriteAttributeString("Y", Location.Y.ToString());
					xmlTextWriter.WriteAttributeString("Width", Size.Width.ToString());
					xmlTextWriter.WriteAttributeString("Height", Size.Height.ToString());
					xmlTextWriter.WriteAttributeString("PosH", PosH.ToString());
					xmlTextWriter.WriteAttributeString("PosV", PosV.ToString());
					xmlTextWriter.WriteAttributeString("FileName", FileName);
					xmlTextWriter.WriteAttributeString("Changed", Changed.ToString());
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.Flush();
					byte[] b = new byte[ms.Position];
					ms.Seek(0, SeekOrigin.Begin);
					ms.Read(b, 0, b.Length);
					if (Snapshots.ContainsKey(Name)) Snapshots.Remove(Name);
					Snapshots.Add(Name, Encoding.UTF8.GetString(b));
					xmlTextWriter.Close();
				}
			}
			Properties.Settings.Default.LocX = Location.X;
			Properties.Settings.Default.LocY = Location.Y;
			Properties.Settings.Default.SzW = Size.Width;
			Properties.Settings.Default.SzH = Size.Height;
			Properties.Settings.Default.WS = (int)WindowState;
			Properties.Settings.Default.PosH = PosH;
			Properties.Settings.Default.PosV = PosV;
			Properties.Settings.Default.Save();
		}
		/// <summary>
		/// Reads the snapshot when one exists; otherwise it falls back to the saved settings, with
		/// FileName empty and Changed false, since the settings hold neither.
		/// </summary>
		public static void FormDeserialize(string Name, out FormWindowState WindowState, out Point Location, out Size Size, out int PosH, out int PosV, out string FileName, out bool Changed) {
			if (Snapshots.ContainsKey(Name)) {
				var xmlDoc = new XmlDocument();
				xmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<root>" + Snapshots[Name] + "</root>");
				var form = xmlDoc.SelectSingleNode("root/Form");
				Size = new Size(Convert.ToInt32(form.Attributes["Width"].Value), Convert.ToInt32(form.Attributes["Height"].Value));
				Location = new Point(Convert.ToInt32(form.Attributes["X"].Value), Convert.ToInt32(form.Attributes["Y"].Value));
				WindowState = (FormWindowState)Convert.ToInt32(form.Attributes["WindowState"].Value);
				PosH = Convert.ToInt32(form.Attributes["PosH"].Value);
				PosV = Convert.ToInt32(form.Attributes["PosV"].Value);
				FileName = form.Attributes["FileName"].Value;
				Changed = Convert.ToBoolean(form.Attributes["Changed"].Value);
			} else {
				WindowState = (FormWindowState)Properties.Settings.Default.WS;
				Location = new Point(Properties.Settings.Default.LocX, Properties.Settings.Default.LocY);
				Size = new Size(Properties.Settings.Default.SzW, Properties.Settings.Default.SzH);
				PosH = Properties.Settings.Default.PosH;
				PosV = Properties.Settings.Default.PosV;
				FileName = "";
				Changed = false;
			}
		}
		/// <summary>
		/// Drops every snapshot, grid and form alike; the settings written by FormSerialize remain.
		/// </summary>
		public static void Clear() { Snapshots.Clear(); }
		/// <summary>
		/// Maps a name to its XML fragment; shared by all the methods above and held only in
		/// memory.
		/// </summary>
		static Dictionary<string, string> Snapshots = new Dictionary<string, string>();
	}
}
