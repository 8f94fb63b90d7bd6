using System;
using System.IO;
using System.Linq;
using System.Text;

namespace BriviTor
{
    /// <summary>
    /// Writes a CsvFile as UTF-8 with BOM. A field holding a comma, a quote or a line break is
    /// quoted, with its quotes doubled.
    /// </summary>
    public class CsvWriter : IDisposable
    {
        public void WriteCsv(CsvFile csvFile, string path)
        {
            using (StreamWriter sw = new StreamWriter(path, false, new UTF8Encoding(true)))
            {
                foreach (CsvRecord record in csvFile.Records)
                {
                    sw.Write(string.Join(",", record.Fields.Select(Quote)));
                    sw.Write("\r\n");
                }
            }
        }

        private static string Quote(string field)
        {
            if (field == null)
                return "";
            if (field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return field;
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }

        public void Dispose()
        {
        }
    }
}
