using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BriviTor
{
    /// <summary>
    /// Reads a CSV file record by record: comma separated, fields may be quoted, a quoted field
    /// may hold commas and line breaks, and a doubled quote inside quotes stands for one quote.
    /// UTF-8, with or without BOM. Blank lines are skipped.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private readonly TextReader reader;

        public CsvReader(string path)
        {
            reader = new StreamReader(path, Encoding.UTF8, true);
            Fields = new List<string>();
        }

        /// <summary>
        /// Trim spaces around fields.
        /// </summary>
        public bool TrimColumns { get; set; }

        /// <summary>
        /// Fields of the current record.
        /// </summary>
        public List<string> Fields { get; private set; }

        public int FieldCount
        {
            get { return Fields.Count; }
        }

        /// <summary>
        /// Reads the next record into Fields; false at the end of the file.
        /// </summary>
        public bool ReadNextRecord()
        {
            Fields = new List<string>();
            int c = reader.Peek();
            // пропускаем пустые строки
            while (c == '\r' || c == '\n')
            {
                reader.Read();
                c = reader.Peek();
            }
            if (c == -1)
                return false;

            StringBuilder field = new StringBuilder();
            bool quoted = false;
            while (true)
            {
                c = reader.Read();
                if (quoted)
                {
                    if (c == -1)
                    {
                        break;
                    }
                    if (c == '"')
                    {
                        if (reader.Peek() == '"')
                        {
                            reader.Read();
                            field.Append('"');
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append((char)c);
                    }
                }
                else if (c == '"' && field.ToString().Trim().Length == 0)
                {
                    field.Length = 0;
                    quoted = true;
                }
                else if (c == ',' || c == '\r' || c == '\n' || c == -1)
                {
                    Fields.Add(TrimColumns ? field.ToString().Trim() : field.ToString());
                    field.Length = 0;
                    if (c == ',')
                    {
                        continue;
                    }
                    if (c == '\r' && reader.Peek() == '\n')
                    {
                        reader.Read();
                    }
                    break;
                }
                else
                {
                    field.Append((char)c);
                }
            }
            if (quoted)
            {
                Fields.Add(field.ToString());
            }
            return true;
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
