/*
 * Applies an upgrade package in three stages: extract the archive, copy its WebRoot2.0 tree over
 * the web directory, then run the .sql scripts found at the top of the extraction folder. It stops
 * at the first stage that fails. Each stage reports to one upgrade log record, keyed by
 * UpgradeLogID, through the shared ul object, first as in progress (Unknow) and then as Success or
 * Failure with a message. DoExceuteUpgrade fixes the order, and UnRAR, FileCopy and ExcecuteSql
 * each return the bool that decides whether the next stage runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.IO;
using System.Diagnostics;

namespace OnlineServiceLib.Ado
{
    public class ServiceUpgradeManager
    {
        /// <summary>
        /// Key of the upgrade log record that every stage updates; it stays 0 when the
        /// parameterless constructor is used and the property is never set.
        /// </summary>
        private long upgradeLogID;
        public long UpgradeLogID
        {
            get { return upgradeLogID; }
            set { upgradeLogID = value; }
        }

        /// <summary>
        /// Shared log writer; each Update call passes the record ID, the stage and the outcome as
        /// ints, plus a message.
        /// </summary>
        COSystemLib.Ado.SystemUpgradeLog ul = new COSystemLib.Ado.SystemUpgradeLog();

        private delegate bool DoExceuteUpgradeDelegate(String RARFileName, String UnRARFilePath, Int64 UpgradeLogID);

        public ServiceUpgradeManager(long uID)
        {
            this.UpgradeLogID = uID;
        }

        public ServiceUpgradeManager()
        {
       
        }
        /// <summary>
        /// 执行系统升级:解压、更新文件、执行sql脚本
        /// </summary>
        /// <param name="ApplicationBasePath">web目录,WinRAR也位于此目录</param>
        /// <param name="RARFileName">rar文件名</param>
        /// <param name="UnRARFilePath">rar解压目录</param>
        /// <returns></returns>
        public bool DoExceuteUpgrade(String ApplicationBasePath, String RARFileName, String UnRARFilePath)
        {
            // Paths are joined by plain concatenation, so ApplicationBasePath and UnRARFilePath
            // must end with a separator; e.g. base "D:\web\" gives "D:\web\WinRAR.exe".
            String RARProcessPath = ApplicationBasePath + "WinRAR.exe";
            bool RetVal = UnRAR(RARProcessPath, RARFileName, UnRARFilePath, this.UpgradeLogID);
            if (RetVal)
            {
                // Only the WebRoot2.0 subfolder of the extracted tree is copied; passing its path
                // length lets DoFileCopy cut that prefix off each source path to get the relative
                // part.
                RetVal = FileCopy(ApplicationBasePath, UnRARFilePath + "WebRoot2.0\\" , this.UpgradeLogID, (UnRARFilePath + "WebRoot2.0\\" ).Length);
                if (RetVal)
                {
                    //执行sql脚本
                    DirectoryInfo dir = new DirectoryInfo(UnRARFilePath);
                    // GetFiles without a search option looks only at the top level of the
                    // extraction folder, so scripts in subfolders are not run; an empty result
                    // makes ExcecuteSql log a failure.
                    FileInfo[] fis = dir.GetFiles("*.sql");
                    RetVal = ExcecuteSql(fis, UnRARFilePath, this.UpgradeLogID);

                }
            }
            return RetVal;
        }

        /// <summary>
        /// 解压RAR文件
        /// </summary>
        /// <param name="RARProcessPath">WinRAR安装目录</param>
        /// <param name="RARFileName">rar文件名</param>
        /// <param name="UnRARFilePath">rar解压目录</param>
        /// <param name="UpgradeLogID">系统升级日志ID</param>
        /// <returns></returns>
        protected bool UnRAR(String RARProcessPath, String RARFileName, String UnRARFilePath, Int64 UpgradeLogID)
        {
            bool RetVal = false;
            // Marks the unzip stage as in progress before the process starts, so a process that
            // never exits leaves the record in that state.
            ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.UnZip, (int)GlobalVar.Product.UpgradeResult.Unknow, "");
            Process oProcess = null;
            try
            {
                // Extract command with archive and destination quoted so paths with spaces work;
                // the archive's folder structure must survive, because DoExceuteUpgrade next looks
                // for WebRoot2.0 under UnRARFilePath.
                String Argument = " X  \"" + RARFileName + "\" \"" + UnRARFilePath + "\" -o+";//覆盖已有文件
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = RARProcessPath;
                info.Arguments = Argument;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                oProcess = new Process();
                oProcess.StartInfo = info;


                oProcess.Start();
                oProcess.WaitForExit(); //等待解压完成
                // A nonzero exit code is turned into an exception so it reaches the same Failure
                // logging as a failed start.
                if (oProcess.ExitCode != 0)
                {
                    throw new Exception("ExitCode:" + oProcess.ExitCode);
                }
                oProcess.Close();
                ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.UnZip, (int)GlobalVar.Product.UpgradeResult.Success, "");
                RetVal = true;
            }
            catch (Exception ex)
            {
                ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.UnZip, (int)GlobalVar.Product.UpgradeResult.Failure, "解压时发生错误,原因:" + ex.Message);
                RetVal = false;
            }
            finally
            {
                if (oProcess != null)
                {
                    oProcess.Close();
                    oProcess.Dispose();
                }
            }
            return RetVal;
        }

        /// <summary>
        /// 把文件从源目录复制到web目录
        /// </summary>
        /// <param name="ApplicationBasePath">拷贝到的目录</param>
        /// <param name="path">源目录到path</param>
        /// <param name="UpgradeLogID"></param>
        /// <param name="basePathLength">源根目录的长度,用此参数可以省去substring,优化</param>
        /// <returns></returns>
        private bool FileCopy(String ApplicationBasePath, String path, Int64 UpgradeLogID, int basePathLength)
        {
            // Only the in-progress and success marks are written here; each failure is logged
            // inside DoFileCopy together with the path involved.
            ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.UpdateFile, (int)GlobalVar.Product.UpgradeResult.Unknow, "");
            bool RetVal = DoFileCopy(ApplicationBasePath, path, UpgradeLogID, basePathLength);
            if (RetVal)
            {
                ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.UpdateFile, (int)GlobalVar.Product.UpgradeResult.Success, "");
            }
            return RetVal;
        }

        /// <summary>
        /// 把文件从源目录复制到web目录,复制所有文件及目录
        /// </summary>
        /// <param name="ApplicationBasePath"></param>
        /// <param name="path"></param>
        /// <param name="UpgradeLogID"></param>
        /// <param name="basePathLength"></param>
        /// <returns></returns>
        private bool DoFileCopy(String ApplicationBasePath, String path, Int64 UpgradeLogID, int basePathLength)
        {
            bool RetVal = true;
            DirectoryInfo dir = new DirectoryInfo(path);
            DirectoryInfo[] dis = dir.GetDirectories();
            FileInfo[] fis = dir.GetFiles();

            // An empty directory returns true at once, so an empty WebRoot2.0 counts as a
            // successful copy.
            if (dis.Length == 0 && fis.Length == 0)
            {
                return RetVal;
            }

            // Declared outside the try so the catch can name the file whose copy failed; files in
            // this folder are copied before any subfolder is visited.
            String source = "", target = "";
            try
            {
                //文件复制
                for (int i = 0; i < fis.Length; i++)
                {
                    source = fis[i].FullName;
                    // The relative folder is path minus its first basePathLength characters; e.g.
                    // base "X\WebRoot2.0\" with path "X\WebRoot2.0\bin" gives "bin" and target
                    // base+"bin\"+name, while the root gives "" and files land directly in
                    // ApplicationBasePath.
                    target = ApplicationBasePath + (path.Substring(basePathLength).Equals("") ? "" :
                                    (path.Substring(basePathLength) + "\\")) + fis[i].Name;
                    if (File.Exists(target))
                    {
                        // Clearing attributes first lets CopyTo overwrite a read-only target,
                        // which would otherwise throw.
                        File.SetAttributes(target, FileAttributes.Normal);
                    }
                    fis[i].CopyTo(target, true);
                }
            }
            catch (Exception ex)
            {
                String m = "更新文件时发生错误,源文件:" + source + ";目标文件:" + target + "\n";
                ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.UpdateFile, (int)GlobalVar.Product.UpgradeResult.Failure, m + ex.Message);
                return false;
            }

            //目录复制
            String destDir = "";
            // 获取源文件下所有的目录
            for (int i = 0; i < dis.Length; i++)
            {
                try
                {
                    // Subfolder FullName has no trailing separator, so cutting the base length
                    // yields e.g. "bin"; the folder is created before recursing so the copies
                    // inside it have a destination.
                    destDir = ApplicationBasePath + dis[i].FullName.Substring(basePathLength);
                    if (!Directory.Exists(destDir))
                    {
                        //目标目录下不存在此文件夹即创建子文件夹
                        Directory.CreateDirectory(destDir);
                    }
                }
                catch (Exception ex)
                {
                    String m = "创建目录时发生错误.目标路径:" + destDir;
                    ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.UpdateFile, (int)GlobalVar.Product.UpgradeResult.Failure, m + ex.Message);
                    return false;
                }
                // Depth-first recursion with the same base length; a false from below is passed
                // straight up without another log entry, since the inner call already logged it.
                RetVal = DoFileCopy(ApplicationBasePath, dis[i].FullName, UpgradeLogID, basePathLength);
                if (!RetVal)
                {
                    return false;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// 执行sql脚本
        /// </summary>
        /// <param name="fis"></param>
        /// <param name="UnRARFilePath"></param>
        /// <param name="UpgradeLogID"></param>
        /// <returns></returns>
        public bool ExcecuteSql(FileInfo[] fis, String UnRARFilePath, Int64 UpgradeLogID)
        {
            String m ;
            if (fis.Length == 0)
            {
                m = "在" + UnRARFilePath + "下找不到sql文件";
                ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.ExecuteSql, (int)GlobalVar.Product.UpgradeResult.Failure, m);
                return false;
            }
            ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.ExecuteSql, (int)GlobalVar.Product.UpgradeResult.Unknow, "");
            StringBuilder message = new StringBuilder();
            StreamReader sr = null;
            bool hasError = false;
            try
            {
                for (int i = 0; i < fis.Length; i++)
                {
                    sr = new StreamReader(fis[i].FullName, Encoding.Default);
                    String line = "";
                    int curInsertPointer = 0;//插入标志指针
                    int insertPointer = 0;//插入内容指针
                    StringBuilder curSentence = new StringBuilder();//当前sql
                    COSystemLib.Base.ReturnCode rc = new ReturnCode();
                    while ((line = sr.ReadLine()) != null)
                    {
                        line = line.Trim();
                        // A trimmed line exactly equal to this marker opens a skipped block:
                        // everything up to and including the next "go" line is neither run nor
                        // printed, and each repeated marker needs its own "go".
                        if (line.Equals("--插入升级记录"))
                        {
                            insertPointer++;
                        }
                        if (insertPointer > 0)
                        {
                            if (line.ToLower().Equals("go"))
                            {
                                insertPointer--;
                            }
                            continue;
                        }
                        // Lines starting with print are copied into the message text as they are
                        // read, and also stay in the batch.
                        if ((line.ToLower()).IndexOf("print ") == 0 || (line.ToLower()).IndexOf("print'") == 0)
                        {
                            message.Append(line + "\n");
                        }
                        // Every non-go line, blank ones included, joins the current batch; a "go"
                        // line in any case sends the batch to ExcecuteSqlText, which clears it.
                        if (!line.ToLower().Equals("go"))
                        {
                            curSentence.Append(line + "\n");
                            curInsertPointer++;
                        }
                        if (line.ToLower().Equals("go"))
                        {
                            // A failing batch sets hasError but does not stop the loop, so later
                            // batches and files still run and all error summaries collect in
                            // message.
                            if (ExcecuteSqlText(curSentence, message))
                            {
                                hasError = true;
                            }
                            curInsertPointer = 0;
                        }
                    }
                    // Text after the last "go" runs as a final batch; e.g. a file ending in
                    // "update t set a=1" with no "go" still executes it.
                    if (curSentence.ToString().Replace("\n", "").Length != 0)
                    {
                        if (ExcecuteSqlText(curSentence, message))
                        {
                            hasError = true;
                        }
                        curInsertPointer = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading or executing aborts the remaining scripts and logs
                // only this reason, not the messages collected so far.
                m = "读取sql更新脚本文件时发生错误.原因:" + ex.Message;
                ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.ExecuteSql, (int)GlobalVar.Product.UpgradeResult.Failure, m);
                return false;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            if (hasError)
            {
                ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.ExecuteSql, (int)GlobalVar.Product.UpgradeResult.Failure, message.ToString());
            }
            else
            {
                ul.Update(UpgradeLogID, (int)GlobalVar.Product.UpgradeStep.ExecuteSql, (int)GlobalVar.Product.UpgradeResult.Success, message.ToString());
            }
            return !hasError;
        }

        /// <summary>
        /// 执行sql
        /// </summary>
        /// <param name="sql">sql</param>
        /// <param name="message">信息</param>
        /// <returns>是否发生错误,true:执行失败;执行后sql源被置空</returns>
        private bool ExcecuteSqlText(StringBuilder sql, StringBuilder message)
        {
            // Newlines and tabs are removed only for this emptiness test; the original text, line
            // breaks included, is what gets executed.
            String temp = sql.ToString().Replace("\n", "").Replace("\t", "").Trim();
            // A blank batch is not executed and is reported as no error.
            if (String.IsNullOrEmpty(temp) || temp.ToLower().Equals("go"))
            {
                return false;
            }
            ReturnCode rc = COSystemLib.DataSource.Execute(sql.ToString(), null);
            // Any return code other than 100 counts as failure, and its Summary is added to
            // message.
            if (rc.Code != 100)
            {
                message.Append(rc.Summary + "\n");
                // Clearing the builder lets the caller reuse it for the next batch; without this,
                // each later batch would re-run earlier statements.
                sql.Length = 0;
                return true;
            }
            sql.Length = 0;
            return false;
        }
    }
}
