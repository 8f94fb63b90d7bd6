/*
 * Describes a column by a one-letter type code, a name, a source name and visibility, and converts
 * that description to and from a compact text form such as "i:Qty<Amount/1". CsvName parses and
 * builds the type:Name<Source part, and TypeString appends the /1 or /0 visibility flag, which the
 * single-string constructor reads back.
 */
using System;

namespace BriviTor {
	public class TypeOfColumn {
		#region Public properties
		private string _csvtype;
		public bool Visible { get; set; }
		public string Name { get; set; }
		public string Source { get; set; }
		public int Length { get; set; }
		public Type ColumnType {
			get { return _csvtype == "i" ? typeof(long) : typeof(string); }
			// Any non-string type makes the column "i"; string keeps "s" or "p" and turns "i" into
			// "s".
			set { if (!value.Equals(typeof(string))) CsvType = "i"; else if (!"sp".Contains(CsvType)) CsvType = "s"; }
		}
		public string CsvType {
			get { return _csvtype.Substring(0,1).ToLower(); }
			// Only the first letter counts, lowercased; anything other than i, s or p, including
			// an empty value, becomes "s".
			set { if (value.Length > 0 && "isp".Contains(value.Substring(0, 1).ToLower())) _csvtype = value.Substring(0, 1).ToLower(); else _csvtype = "s"; }
		}
		public string CsvName { 
			get { return String.Format("{0}:{1}{2}", CsvType, Name, Name.Equals(Source) ? "" : String.Format("<{0}", Source)); }
			set {
				// For example, "i:Qty<Amount" gives type i, Name Qty and Source Amount, while
				// "Price" has no colon, so it gets type s and both Name and Source are Price.
				var str = value.Split(new char[]{':'},2,StringSplitOptions.RemoveEmptyEntries);
				string name = "";
				if (str.Length < 2) {
					name = str[0];
					CsvType = "s";
				} else {
					CsvType = str[0];
					name = str[1];
				}
				str = name.Split(new char[] { '<' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (str.Length < 2) {
					Name = str[0];
					Source = str[0];
				} else {
					Name = str[0];
					Source = str[1];
				}
			}
		}
		#endregion

		#region Constructors
		/// <param name="TypeString">CsvName[/1|0]</param>
		public TypeOfColumn(string TypeString) {
			var v = TypeString.Split(new char[] { '/' });
			CsvName = v[0];
			// A missing flag means the column is visible.
			Visible = v.Length < 2 || v[1] == "1";
		}
		public TypeOfColumn(string CsvName,bool Visible) {
			this.CsvName = CsvName;
			this.Visible = Visible;
		}
		public TypeOfColumn(string Name,Type Type,string Source,bool Visible) {
			this.CsvName = Name;
			this.ColumnType = Type;
			this.Visible = Visible;
			this.Source = string.IsNullOrEmpty(Source)? Name :Source;
		}
		#endregion

		#region Public methods
		public string TypeString {
			get { return String.Format("{0}/{1}", CsvName, Visible ? "1" : "0" ); }
		}
		#endregion
	}
}
