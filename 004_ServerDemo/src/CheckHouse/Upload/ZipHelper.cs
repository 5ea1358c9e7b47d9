/*
 * Packs every file under a folder, including subfolders, into one zip archive at compression level
 * 6. ZipFile makes sure the folder path ends in a separator, opens the output stream and passes it
 * to the recursive zip method. zip reads each file whole into memory, computes its CRC-32 and
 * writes it as an entry. After recursion returns, ZipFile finishes and closes the archive.
 */
using System;
using System.Web;
using System.Web.SessionState;
using ICSharpCode.SharpZipLib.Zip;
using SharpCode = ICSharpCode.SharpZipLib.GZip;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
namespace CheckHouse.Upload
{
    public class ZipHelper
    {

        public void ZipFile(string strFile, string strZip)
        {

            // An empty path throws IndexOutOfRangeException here. The trailing separator matters
            // because zip cuts entry names at this root's last backslash.
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                strFile += Path.DirectorySeparatorChar;

            ZipOutputStream s = new ZipOutputStream(File.Create(strZip));
            // SharpZipLib levels run from 0 (store only) to 9 (smallest output).
            s.SetLevel(6);


            zip(strFile, s, strFile);
            // Finish writes the archive's central directory, so it must come before Close, which
            // also closes the file created above.
            s.Finish();
            s.Close();
        }


        private void zip(string strFile, ZipOutputStream s, string staticFile)
        {


            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                strFile += Path.DirectorySeparatorChar;
            Crc32 crc = new Crc32();
            // The returned list holds both files and subfolders; the loop tells them apart and
            // recurses into subfolders with the same stream and root.
            string[] filenames = Directory.GetFileSystemEntries(strFile);

            foreach (string file in filenames)
            {

                if (Directory.Exists(file))
                {

                    zip(file, s, staticFile);

                }

                else // 否则直接压缩文件   

                {

                    //打开压缩文件   

                    FileStream fs = File.OpenRead(file);

                    // The whole file goes into one buffer sized from its length, so each file's
                    // size is limited by the largest byte array allowed.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);

                    // The name is taken relative to the root's trailing backslash, e.g. root
                    // "C:\data\" and file "C:\data\sub\a.txt" give the entry "sub\a.txt".
                    string tempfile = file.Substring(staticFile.LastIndexOf("\\") + 1);
                    ZipEntry entry = new ZipEntry(tempfile);


                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;

                    fs.Close();

                    // One Crc32 instance serves every file in this folder, so it is reset before
                    // each file.
                    crc.Reset();

                    crc.Update(buffer);



                    entry.Crc = crc.Value;

                    // PutNextEntry must come before Write so the bytes belong to this entry.
                    s.PutNextEntry(entry);

                    s.Write(buffer, 0, buffer.Length);

                }
            }
        }


    }
}
