// Stands in for Dbf, the dBase file library (a wrapper of a native dbf DLL, handles as ints) with which
// WyglClass writes a bank's collection file. Written here as a small dBase III writer: fields C and N (and
// any other type as text), text in GBK, the file written when it is closed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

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
        public string Path;
        public List<Field_REC> Fields = new List<Field_REC>();
        public Dictionary<string, string> Record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<Dictionary<string, string>> Records = new List<Dictionary<string, string>>();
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
        Table t = Get(handle);
        t.Fields.Clear();
        foreach (Field_REC f in fields)
        {
            if (string.IsNullOrEmpty(f.field_name))
            {
                break;
            }
            t.Fields.Add(f);
        }
        if (t.Fields.Count == 0)
        {
            return false;
        }
        t.Path = path;
        try
        {
            Write(t);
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

    public static void Dbf_AppendRec(int handle)
    {
        Table t = Get(handle);
        t.Records.Add(t.Record);
        t.Record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>Writes the file with the records appended.</summary>
    public static void Dbf_Close(int handle)
    {
        Table t = Get(handle);
        if (t != null && t.Path != null)
        {
            Write(t);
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

    private static int Length(Field_REC f)
    {
        return f.field_type == 'N' ? f.len_info & 0xFF : f.len_info;
    }

    private static int Decimals(Field_REC f)
    {
        return f.field_type == 'N' ? (f.len_info >> 8) & 0xFF : 0;
    }

    private static void Write(Table t)
    {
        int recordLength = 1;
        foreach (Field_REC f in t.Fields)
        {
            recordLength += Length(f);
        }
        using (BinaryWriter w = new BinaryWriter(File.Create(t.Path)))
        {
            DateTime now = DateTime.Now;
            w.Write((byte)0x03);
            w.Write((byte)(now.Year - 1900));
            w.Write((byte)now.Month);
            w.Write((byte)now.Day);
            w.Write(t.Records.Count);
            w.Write((short)(32 + 32 * t.Fields.Count + 1));
            w.Write((short)recordLength);
            w.Write(new byte[20]);
            foreach (Field_REC f in t.Fields)
            {
                byte[] name = new byte[11];
                byte[] n = encoding.GetBytes(f.field_name.ToUpperInvariant());
                Array.Copy(n, name, Math.Min(n.Length, 10));
                w.Write(name);
                w.Write((byte)f.field_type);
                w.Write(new byte[4]);
                w.Write((byte)Length(f));
                w.Write((byte)Decimals(f));
                w.Write(new byte[14]);
            }
            w.Write((byte)0x0D);
            foreach (Dictionary<string, string> r in t.Records)
            {
                w.Write((byte)' ');
                foreach (Field_REC f in t.Fields)
                {
                    string value;
                    r.TryGetValue(f.field_name, out value);
                    w.Write(Cell(f, value ?? ""));
                }
            }
            w.Write((byte)0x1A);
        }
    }

    /// <summary>A value as the field holds it: N right-aligned with its decimals, else text left-aligned, cut to the length.</summary>
    private static byte[] Cell(Field_REC f, string value)
    {
        int length = Length(f);
        byte[] cell = new byte[length];
        for (int i = 0; i < length; i++)
        {
            cell[i] = (byte)' ';
        }
        if (f.field_type == 'N')
        {
            decimal d;
            string text = decimal.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d)
                ? d.ToString("F" + Decimals(f), System.Globalization.CultureInfo.InvariantCulture) : "";
            byte[] b = Encoding.ASCII.GetBytes(text);
            int n = Math.Min(b.Length, length);
            Array.Copy(b, 0, cell, length - n, n);
        }
        else
        {
            byte[] b = encoding.GetBytes(value);
            Array.Copy(b, cell, Math.Min(b.Length, length));
        }
        return cell;
    }
}
