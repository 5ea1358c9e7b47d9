// Stands in for Dbf, the dBase file library (a wrapper of a native dbf DLL, handles as ints) with which
// WyglClass writes a bank's collection file. The handle calls are kept; the file is written by
// NetTopologySuite.IO.Esri.Shapefile's DbfWriter: fields C and N (any other type as C), text in GBK; the file is
// made by Dbf_CreateFile, each record written by Dbf_AppendRec, the file closed by Dbf_Close.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;

public class Dbf
{
    public struct Field_REC
    {
        public string field_name;
        public char field_type;
        public int field_offset;
        public string dummy;
        /// <summary>The length; for N the low byte is the length and the high byte the decimals.</summary>
        public short len_info;
        public string filler;
    }

    private class Table
    {
        public Stream File;
        public DbfWriter Writer;
        public Dictionary<string, string> Record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    private static readonly Dictionary<int, Table> tables = new Dictionary<int, Table>();
    private static int next;
    private static readonly Encoding encoding = Encoding.GetEncoding(936);

    public static int Dbf_CreateMe()
    {
        lock (tables)
        {
            next++;
            tables[next] = new Table();
            return next;
        }
    }

    /// <summary>Takes the fields up to the first with an empty name; false when there is none or the file cannot be made.</summary>
    public static bool Dbf_CreateFile(int handle, string path, Field_REC[] fields)
    {
        List<DbfField> dbfFields = new List<DbfField>();
        foreach (Field_REC f in fields)
        {
            if (string.IsNullOrEmpty(f.field_name))
            {
                break;
            }
            dbfFields.Add(f.field_type == 'N' ? (DbfField)new DbfNumericDecimalField(f.field_name, f.len_info & 0xFF, (f.len_info >> 8) & 0xFF) : new DbfCharacterField(f.field_name, f.len_info));
        }
        if (dbfFields.Count == 0)
        {
            return false;
        }
        try
        {
            Table t = Get(handle);
            t.File = File.Create(path);
            t.Writer = new DbfWriter(t.File, dbfFields, encoding);
        }
        catch (IOException)
        {
            return false;
        }
        return true;
    }

    public static void Dbf_ClearRecBuf(int handle)
    {
        Get(handle).Record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public static void Dbf_ReplRecField(int handle, string value, string fieldName)
    {
        Get(handle).Record[fieldName] = value;
    }

    /// <summary>Writes the record: N fields take the value as a number (empty where it is none), the others as text.</summary>
    public static void Dbf_AppendRec(int handle)
    {
        Table t = Get(handle);
        foreach (DbfField field in t.Writer.Fields)
        {
            string value;
            t.Record.TryGetValue(field.Name, out value);
            decimal d;
            field.Value = !(field is DbfNumericDecimalField) ? (object)(value ?? "")
                : decimal.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d) ? (object)decimal.Round(d, field.NumericScale) : null;
        }
        t.Writer.Write();
        t.Record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>Closes the file.</summary>
    public static void Dbf_Close(int handle)
    {
        Table t = Get(handle);
        if (t != null && t.Writer != null)
        {
            t.Writer.Dispose();
            t.File.Dispose();
            t.Writer = null;
        }
    }

    public static void Dbf_DeleteMe(int handle)
    {
        lock (tables)
        {
            tables.Remove(handle);
        }
    }

    private static Table Get(int handle)
    {
        lock (tables)
        {
            Table t;
            tables.TryGetValue(handle, out t);
            return t;
        }
    }
}
