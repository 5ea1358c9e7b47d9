/*
 * Extracts a zip archive into a target folder and returns either a file name or an error text.
 * unZipFile reads entries one by one and picks a destination folder for each, creating it when
 * needed. IsUnderDirectory checks that each resolved path stays inside the target folder. Each
 * entry's bytes are copied in 2 KB chunks. Any exception is caught and returned as text starting
 * with "1; ", so callers must inspect the returned string rather than catch exceptions.
 */
using System;
using System.Web;
using System.Web.SessionState;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
namespace CheckHouse.Upload
{
    public class UnZipHelper
    {
        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="TargetFile">压缩文件</param>
        /// <param name="fileDir">解压到的目录</param>
        public string unZipFile(string TargetFile, string fileDir)
        {
            // Overwritten by each root-level file name, so a successful call returns the last such
            // name, or " " if the archive has none at the root.
            string dir = " ";

            try
            {
                ZipInputStream s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));

                ZipEntry theEntry;

                string rootDir = fileDir;
                string tempDir = " ";
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Keeps only the first folder segment plus its backslash, e.g. "a\b\c.txt"
                    // gives "a\b" and then "a\"; a one-level folder "a" stays "a".
                    tempDir = Path.GetDirectoryName(theEntry.Name);//获取压缩文件的目录名称 
                    if (tempDir.IndexOf("\\") >= 0)
                    {
                        tempDir = tempDir.Substring(0, tempDir.IndexOf("\\") + 1);
                    }

                    string directoryName = Path.GetDirectoryName(theEntry.Name);//获取压缩文件的目录 
                    string fileName = Path.GetFileName(theEntry.Name);//获取压缩文件的文件名 

                    if (directoryName != "")
                    {
                        //创建文件目录 
                        if (!IsUnderDirectory(fileDir, fileDir + "\\" + directoryName + "\\"))
                        {
                            throw new IOException("Invalid entry path: " + theEntry.Name);
                        }
                        // The folder name from the entry is placed under the target folder, e.g.
                        // "C:\out" and "a\b" give "C:\out\a\b".
                        rootDir = fileDir + "\\" + directoryName;
                        if (!Directory.Exists(rootDir))
                        {
                            Directory.CreateDirectory(rootDir);

                        }
                    }
                    else if (directoryName == "" && fileName != "")
                    {
                        //此时是根目录文件，应当放到根目录文件夹中
                         rootDir = fileDir;//添加在压缩文件的目录中 
                        // Only entries with no folder part reach this branch.
                        dir = fileName;
                    }

                    else if (directoryName != " " && fileName != "")
                    {


                        if (directoryName.IndexOf("\\") > 0)
                        {
                            rootDir = fileDir + "\\" + directoryName;
                        }
                    }

                    // Matches only when the entry folder has no backslash, e.g. "a" gives
                    // "C:\out\a" again. For root files both values are "", so rootDir becomes the
                    // target folder plus "\".
                    if (directoryName == tempDir)
                    {

                        rootDir = fileDir + "\\" + tempDir;
                    }
                   
                    //解压压缩文件并存放到指定目录下 
                    if (fileName != String.Empty)
                    {
                        // The final file path is checked too, so a file name that resolves outside
                        // the target folder is refused.
                        if (!IsUnderDirectory(fileDir, rootDir + "\\" + fileName))
                        {
                            throw new IOException("Invalid entry path: " + theEntry.Name);
                        }
                        FileStream streamWriter = File.Create(rootDir + "\\" + fileName);

                        int size = 2048;
                        byte[] data = new byte[2048];
                        // Read returns 0 at the end of the current entry, which ends this copy
                        // loop.
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }

                        streamWriter.Close();
                    }
                }
                s.Close();

                return dir;
            }
            catch (Exception e)
            {
                // The error form is "1; " plus the exception message, e.g. "1; Invalid entry path:
                // ..\x.txt".
                return "1; " + e.Message;
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form, removing any ".." parts, and then compares the
        /// start of each case-insensitively. The base gets a trailing backslash so "C:\out2\f" is
        /// not treated as inside "C:\out"; "C:\out\..\x.txt" resolves to "C:\x.txt" and returns
        /// false.
        /// </summary>
        private static bool IsUnderDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir + "\\");
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
