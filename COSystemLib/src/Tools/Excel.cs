using System;
using System.Data;
using System.IO;
using System.Text;
using NPOI.SS.UserModel;

namespace COSystemLib.Tools
{
    /// <summary>
    /// Reads an uploaded spreadsheet (.xls or .xlsx, through NPOI) or text file into a table: the
    /// first row of the sheet gives the column names, every later row one row of text values
    /// (a number or a formula as its value).
    /// </summary>
    public class Excel
    {
        public DataTable Load(string fileName)
        {
            return LoadNew(fileName, string.Empty);
        }

        public DataTable Load(string fileName, string sheetName)
        {
            return LoadNew(fileName, sheetName);
        }

        public DataTable LoadFromExcel(string fileName)
        {
            return LoadNew(fileName, string.Empty);
        }

        /// <summary>
        /// The named sheet ("Sheet1" or, as OLE DB names it, "Sheet1$"), or the first sheet when no
        /// name is given.
        /// </summary>
        public DataTable LoadNew(string fileName, string sheetName)
        {
            DataTable dt = new DataTable();
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                IWorkbook workbook = WorkbookFactory.Create(stream);
                ISheet sheet = string.IsNullOrEmpty(sheetName) ? workbook.GetSheetAt(0) : workbook.GetSheet(sheetName.TrimEnd('$'));
                if (sheet == null)
                {
                    throw new ArgumentException("No sheet " + sheetName + " in " + Path.GetFileName(fileName));
                }
                DataFormatter formatter = new DataFormatter();
                IRow header = sheet.GetRow(sheet.FirstRowNum);
                if (header == null)
                {
                    return dt;
                }
                for (int c = 0; c < header.LastCellNum; c++)
                {
                    string name = formatter.FormatCellValue(header.GetCell(c)).Trim();
                    if (name.Length == 0 || dt.Columns.Contains(name))
                    {
                        name = "F" + (c + 1);
                    }
                    dt.Columns.Add(name);
                }
                for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null)
                    {
                        continue;
                    }
                    DataRow dr = dt.NewRow();
                    bool empty = true;
                    for (int c = 0; c < dt.Columns.Count; c++)
                    {
                        string value = CellText(formatter, row.GetCell(c));
                        dr[c] = value;
                        empty = empty && value.Trim().Length == 0;
                    }
                    if (!empty)
                    {
                        dt.Rows.Add(dr);
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// A number's value, a formula's value as the sheet keeps it (what Excel last worked out),
        /// a date or a text as the sheet shows it.
        /// </summary>
        private static string CellText(DataFormatter formatter, ICell cell)
        {
            if (cell != null && cell.CellType == CellType.Formula)
            {
                switch (cell.CachedFormulaResultType)
                {
                    case CellType.Numeric:
                        return DateUtil.IsCellDateFormatted(cell) ? cell.DateCellValue.ToString() : cell.NumericCellValue.ToString();
                    case CellType.String:
                        return cell.StringCellValue;
                    case CellType.Boolean:
                        return cell.BooleanCellValue ? "TRUE" : "FALSE";
                    default:
                        return string.Empty;
                }
            }
            if (cell != null && cell.CellType == CellType.Numeric && !DateUtil.IsCellDateFormatted(cell))
            {
                return cell.NumericCellValue.ToString();
            }
            return formatter.FormatCellValue(cell);
        }

        /// <summary>
        /// A text file (a bank's return file): one row a line, its fields split at tabs, columns
        /// named Column1, Column2, ...; blank lines are skipped.
        /// </summary>
        /// <summary>A tab-separated text file: the first line gives the column names.</summary>
        public DataTable LoadFromTxt(string fileName)
        {
            DataTable table = new DataTable();
            bool header = true;
            foreach (string line in File.ReadAllLines(fileName, Encoding.Default))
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
