using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ICC.Services
{
    /// <summary>
    /// The data the processors read and the report options.
    /// </summary>
    public class DataModel
    {
        public DataTable DataNoise { get; } = new DataTable("Noise");
        public bool ShowChartDescriptions { get; set; }
        public bool OutputData { get; set; }

        public DataModel()
        {
            DataNoise.Columns.Add("Noise", typeof(double));
        }

        /// <summary>
        /// Fills DataNoise from a noise file: the header line "Noise", then one value a line
        /// (invariant culture). A blank line is an empty cell.
        /// </summary>
        public void LoadNoiseFile(string path)
        {
            DataNoise.Rows.Clear();
            foreach (string line in File.ReadLines(path).Skip(1))
            {
                DataNoise.Rows.Add(string.IsNullOrWhiteSpace(line) ? DBNull.Value : (object)double.Parse(line, CultureInfo.InvariantCulture));
            }
        }
    }

    public static class DataRowExtensions
    {
        /// <summary>
        /// The cell's value, or defaultValue where the cell is empty.
        /// </summary>
        public static double GetDouble(this DataRow row, string column, double defaultValue)
        {
            return row.IsNull(column) ? defaultValue : (double)row[column];
        }
    }
}
