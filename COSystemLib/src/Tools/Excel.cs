using System;
using System.Data;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace COSystemLib.Tools
{
    /// <summary>
    /// Reads an uploaded Excel workbook (.xls or .xlsx) or a text file into a table: the first row
    /// gives the column names, every further row one row of text values.
    /// </summary>
    public class Excel
    {
        /// <summary>The first sheet of the workbook.</summary>
        public DataTable Load(string path)
        {
            return Load(path, string.Empty);
        }

        /// <summary>The sheet of that name ("Sheet1" or "Sheet1$"); the first sheet where no name is given.</summary>
        public DataTable Load(string path, string sheetName)
        {
            string wanted = (sheetName ?? string.Empty).TrimEnd('$');
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    if (wanted.Length == 0 || string.Equals(reader.Name, wanted, StringComparison.OrdinalIgnoreCase))
                    {
                        return ReadSheet(reader);
                    }
                }
                while (reader.NextResult());
            }
            throw new ArgumentException("The workbook has no sheet " + sheetName + ".", "sheetName");
        }

        /// <summary>As Load.</summary>
        public DataTable LoadNew(string path, string sheetName)
        {
            return Load(path, sheetName);
        }

        /// <summary>The first sheet of the workbook.</summary>
        public DataTable LoadFromExcel(string path)
        {
            return Load(path, string.Empty);
        }

        /// <summary>A text file of tab-separated values, the first line the column names.</summary>
        public DataTable LoadFromTxt(string path)
        {
            DataTable table = new DataTable();
            string[] lines = File.ReadAllLines(path, Encoding.Default);
            bool header = true;
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                string[] fields = line.Split('\t');
                if (header)
                {
                    AddColumns(table, fields);
                    header = false;
                    continue;
                }
                AddRow(table, fields);
            }
            return table;
        }

        private static DataTable ReadSheet(IExcelDataReader reader)
        {
            DataTable table = new DataTable(reader.Name);
            bool header = true;
            while (reader.Read())
            {
                string[] fields = new string[reader.FieldCount];
                bool empty = true;
                for (int i = 0; i < fields.Length; i++)
                {
                    object value = reader.GetValue(i);
                    fields[i] = value == null ? string.Empty : Convert.ToString(value).Trim();
                    empty &= fields[i].Length == 0;
                }
                if (header)
                {
                    AddColumns(table, fields);
                    header = false;
                }
                else if (!empty)
                {
                    AddRow(table, fields);
                }
            }
            return table;
        }

        private static void AddColumns(DataTable table, string[] names)
        {
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i].Trim();
                if (name.Length == 0 || table.Columns.Contains(name))
                {
                    name = "F" + (i + 1);
                }
                table.Columns.Add(name, typeof(string));
            }
        }

        private static void AddRow(DataTable table, string[] fields)
        {
            DataRow row = table.NewRow();
            for (int i = 0; i < fields.Length && i < table.Columns.Count; i++)
            {
                row[i] = fields[i];
            }
            table.Rows.Add(row);
        }
    }
}
