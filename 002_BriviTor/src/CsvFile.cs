using System.Collections.Generic;

namespace BriviTor
{
    /// <summary>
    /// A CSV file in memory: a list of records.
    /// </summary>
    public class CsvFile
    {
        public List<CsvRecord> Records { get; } = new List<CsvRecord>();
    }

    /// <summary>
    /// One CSV record: a list of fields.
    /// </summary>
    public class CsvRecord
    {
        public List<string> Fields { get; } = new List<string>();
    }
}
