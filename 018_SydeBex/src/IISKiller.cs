/*
 * Lists and ends IIS worker processes (processes named w3wp) on the local machine, and gathers
 * database connection strings from several configured sources. Kill finds this machine's IPv4
 * address and the w3wp process with the given PID. It writes an operation log entry with the user,
 * address and memory use, then kills the process and returns a status text. GetIISProcess takes a
 * snapshot of each w3wp process with its memory shown in GB. LoadConStr rebuilds the shared static
 * DicIPConStr from three sources and returns its keys in insertion order.
 */
using COSystemLib.Ado;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Web;

namespace SydeBex
{

    /// <summary>
    /// 远程终止IIS
    /// </summary>
    public class IISKiller
    {
        /// <summary>
        /// One row of GetIISProcess output; Memory is already formatted text such as "1.50GB", not
        /// a number.
        /// </summary>
        public class ItemProcess
        {
            public int PID { get; set; }
            public string Memory { get; set; }
        }
        /// <summary>
        /// 杀死进程
        /// </summary>
        /// <returns>结果信息</returns>
        public static string Kill(string Type, string PID)
        {
            string rest = string.Empty;
            // Read outside the try, so an exception here leaves Kill instead of becoming the
            // returned message.
            string UserID = SystemUsers.UserID.ToString();
            //IP
            try
            {
                string ip = string.Empty;
                System.Net.IPAddress[] AddressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                foreach (IPAddress address in AddressList)
                {
                    // Only IPv4 addresses count, and each match overwrites ip, so the last one in
                    // AddressList wins; ip stays empty if there is none.
                    if (address.AddressFamily.ToString() == "InterNetwork")
                    {
                        ip = address.ToString();
                    }
                }
                //进程号
                Process[] currentProcesses = Process.GetProcesses();
                foreach (Process process in currentProcesses)
                {
                    // PID is compared as text, so "0123" does not match process 123, and a
                    // non-w3wp process with that PID is ignored.
                    if (process.Id.ToString() == PID && process.ProcessName == "w3wp")
                    {
                        try
                        {
                            // The log is written before Kill, so a failed Kill still leaves an
                            // entry. WorkingSet64 / 1073741824 (2^30) turns bytes into GB, e.g.
                            // 3221225472 gives "3.00GB".
                            new SystemOperationLog().add(UserID, "结束IIS进程 IP:" + ip + " PID:" + process.Id.ToString() + ",当前占用内存：" + (((double)process.WorkingSet64) / 1073741824).ToString("F2") + "GB", ip);
                            process.Kill();
                            rest = "成功";
                            return rest;
                        }
                        catch (Exception Exp)
                        {
                            // Returns at once, so no further processes are scanned after a
                            // failure.
                            rest =  Exp.Message;
                            return rest;
                        }
                    }
                }
            }
            catch(Exception Exp) 
            {
                rest = Exp.Message;
                return rest;
            }
            // Reached only when no w3wp process has the requested PID.
            rest = "结束失败";
            return rest;
        }

        /// <summary>
        /// Key is "DataSource|InitialCatalog" and the value is the connection string rebuilt by
        /// SqlConnectionStringBuilder; only LoadConStr fills it.
        /// </summary>
        static Dictionary<string, string> DicIPConStr = new Dictionary<string, string>();
        /// <summary>
        ///  加载所有数据库连接字符串
        /// </summary>
        /// <returns></returns>
        static List<string> LoadConStr()
        {
            // Cleared first so entries from an earlier load do not survive.
            DicIPConStr.Clear();
            List<string> netList = new List<string>();
            var dtOut = new SystemParamValue().GetParamValueName("90100585");
            foreach (System.Data.DataRow item in dtOut.Rows)
            {
                // The column check is made per row, so if the column is missing every row is
                // skipped.
                if (dtOut.Columns.Contains("ParamValue"))
                {
                    string connStr = COSystemLib.Base.PublicFuction.Decrypt(item["ParamValue"].ToString());
                    var sb = new System.Data.SqlClient.SqlConnectionStringBuilder(connStr);
                    // The key is deduplicated across all three sources, and the first occurrence
                    // wins. This also keeps Dictionary.Add from throwing on a duplicate key.
                    if (!netList.Contains(sb.DataSource + "|" + sb.InitialCatalog))
                    {
                        netList.Add(sb.DataSource + "|" + sb.InitialCatalog);
                        DicIPConStr.Add(sb.DataSource + "|" + sb.InitialCatalog, sb.ConnectionString);
                    }
                }
            }

            //集中稽核 数据库连接串
            var ShareAuditCon = new SystemParamValue().GetParamValueName("90100587");
            foreach (System.Data.DataRow item in ShareAuditCon.Rows)
            {

                if (ShareAuditCon.Columns.Contains("ParamValue"))
                {
                    string connStr = COSystemLib.Base.PublicFuction.Decrypt(item["ParamValue"].ToString());
                    var sb = new System.Data.SqlClient.SqlConnectionStringBuilder(connStr);
                    if (!netList.Contains(sb.DataSource + "|" + sb.InitialCatalog))
                    {
                        netList.Add(sb.DataSource + "|" + sb.InitialCatalog);
                        DicIPConStr.Add(sb.DataSource + "|" + sb.InitialCatalog, sb.ConnectionString);
                    }
                }
            }

            //获取其他对外提供功能的系统下的数据库(现在有HR系统，后续开发的功能也可以在此新增)
            string strCmd = "select DBConn from system_dbmodule";
            System.Data.DataSet ds = new System.Data.DataSet();
            COSystemLib.DataSource.Query(strCmd, ds);
            // Reads Tables[0], so the query must have produced at least one table.
            foreach (System.Data.DataRow item in ds.Tables[0].Rows)
            {
                if (ds.Tables[0].Columns.Contains("DBConn"))
                {
                    string strConn = COSystemLib.Base.PublicFuction.Decrypt(item["DBConn"].ToString());
                    var sb = new System.Data.SqlClient.SqlConnectionStringBuilder(strConn);
                    if (!netList.Contains(sb.DataSource + "|" + sb.InitialCatalog))
                    {
                        netList.Add(sb.DataSource + "|" + sb.InitialCatalog);
                        DicIPConStr.Add(sb.DataSource + "|" + sb.InitialCatalog, sb.ConnectionString);
                    }
                }
            }

            // The order matches the order of insertion into DicIPConStr: first parameter set, then
            // second, then system_dbmodule.
            return netList;
        }

        public static List<int> ListProcessID = new List<int>();
        /// <summary>
        /// 获取IIS进程
        /// </summary>
        /// <returns>本机已占用IIS功能的进程总和</returns>
        public static List<ItemProcess> GetIISProcess()
        {
            ItemProcess item = null;
            List<ItemProcess> listProcess = new List<ItemProcess>();
            //进程号
            Process[] currentProcesses = Process.GetProcesses();
            foreach (Process process in currentProcesses)
            {
                if (process.ProcessName == "w3wp")
                {
                    // Reading WorkingSet64 of a process that has exited since GetProcesses throws,
                    // and the empty catch leaves that process out of the list.
                    try
                    {
                        item = new ItemProcess { PID = process.Id, Memory = (((double)process.WorkingSet64) / 1073741824).ToString("F2") + "GB" };
                        listProcess.Add(item);
                    }
                    catch
                    {
                    }
                }
            }
            return listProcess;
        }
    }
}
