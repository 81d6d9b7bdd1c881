// Stand-in for ExcelDataReader's DataSet package: AsDataSet and its two configuration classes,
// building a System.Data.DataSet from a real IExcelDataReader.
using System;
using System.Data;

namespace ExcelDataReader
{
    public class ExcelDataSetConfiguration
    {
        /// <summary>Called once per sheet, with the reader on that sheet.</summary>
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public class ExcelDataTableConfiguration
    {
        /// <summary>The sheet's first row gives the column names instead of a data row.</summary>
        public bool UseHeaderRow { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        /// <summary>One DataTable per sheet, named after the sheet, with object columns. Without a header
        /// row, or for an empty header cell, a column is named "Column" + its 0-based index.</summary>
        public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
        {
            var dataSet = new DataSet();
            do
            {
                var tableConfiguration = configuration?.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
                var table = new DataTable(self.Name);
                bool first = true;
                while (self.Read())
                {
                    if (first)
                    {
                        first = false;
                        for (int i = 0; i < self.FieldCount; i++)
                        {
                            string name = tableConfiguration.UseHeaderRow ? Convert.ToString(self.GetValue(i)) : null;
                            if (string.IsNullOrWhiteSpace(name)) name = "Column" + i;
                            string unique = name;
                            for (int n = 1; table.Columns.Contains(unique); n++) unique = name + "_" + n;
                            table.Columns.Add(unique, typeof(object));
                        }
                        if (tableConfiguration.UseHeaderRow) continue;
                    }
                    DataRow row = table.NewRow();
                    for (int i = 0; i < Math.Min(self.FieldCount, table.Columns.Count); i++)
                        row[i] = self.GetValue(i) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                dataSet.Tables.Add(table);
            } while (self.NextResult());
            return dataSet;
        }
    }
}
