/*
 * Stores and reads the to-dos that other systems push into ThirdSystemTasks. AddTask turns one
 * hashtable into a single INSERT whose columns are its keys. AddThirdSystemTask reads the current
 * user's open rows back, shapes each as an NSBPMTaskListItem and appends it to a BPM to-do list,
 * so one list carries both kinds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace PrideNex.Client
{
    /// <summary>
    /// To-dos that other systems push in (table ThirdSystemTasks, keyed by MessageID).
    /// </summary>
    public class ThirdSystemTaskCollection
    {
        /// <summary>
        /// Inserts one row into ThirdSystemTasks; each key of the table is a column, its value the
        /// column's value (a null value is stored as NULL).
        /// </summary>
        public ReturnCode AddTask(Hashtable task)
        {
            // A null or empty hashtable gives code -101 and no statement is run, since an INSERT
            // needs at least one column.
            if (task == null || task.Count == 0)
            {
                return new ReturnCode(-101, "没有待办数据");
            }
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            ParameterList pl = new ParameterList();
            int i = 0;
            foreach (DictionaryEntry entry in task)
            {
                string name = PublicFuction.CNullToStr(entry.Key);
                // Each key is bracketed and any ] in it is doubled, so a key such as a]b still
                // reads as the one column [a]]b].
                columns.Add("[" + name.Replace("]", "]]") + "]");
                values.Add("@p" + i);
                // Columns and parameter names are added in the same pass, so the nth column always
                // pairs with the nth parameter. With keys Title and Status met in that order, the
                // statement reads ([Title],[Status]) VALUES (@p0,@p1).
                pl.addParameter("@p" + i, entry.Value ?? System.DBNull.Value);
                i++;
            }
            string sql = "INSERT INTO ThirdSystemTasks (" + string.Join(",", columns.ToArray()) + ") VALUES (" + string.Join(",", values.ToArray()) + ")";
            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// The list with the open to-dos of other systems (ThirdSystemTasks, Status 0, not hidden from
        /// the mobile app) of the current user added.
        /// </summary>
        public NSBPMTaskListCollection AddThirdSystemTask(NSBPMTaskListCollection tasks)
        {
            string sql = "SELECT MessageID,Title,ProcessName,CreateUser,CurStep,SerialNum,DealUrl,MobileDealUrl,UrgentLevel,CreateTime"
                + " FROM ThirdSystemTasks WITH(NOLOCK) WHERE DealAccount=@Account AND IsNull(Status,0)=0 AND IsNull(IsMobileNotShow,0)=0";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 200, COSystemLib.Ado.SystemUsers.Account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            foreach (DataRow row in dt.Rows)
            {
                // MessageID is put in TaskID and CreateUser fills all three owner fields.
                // Extend.TaskSource below is what marks the item as not being a BPM step.
                NSBPMTaskListItem item = new NSBPMTaskListItem
                {
                    TaskID = PublicFuction.CNullToInt(row["MessageID"]),
                    ProcessName = PublicFuction.CNullToStr(row["ProcessName"]),
                    Description = PublicFuction.CNullToStr(row["Title"]),
                    OwnerDisplayName = PublicFuction.CNullToStr(row["CreateUser"]),
                    OwnerFullName = PublicFuction.CNullToStr(row["CreateUser"]),
                    OwnerPosition = PublicFuction.CNullToStr(row["CreateUser"]),
                    StepName = PublicFuction.CNullToStr(row["CurStep"]),
                    SerialNum = PublicFuction.CNullToStr(row["SerialNum"]),
                    UrgentLevel = PublicFuction.CNullToInt(row["UrgentLevel"]),
                    CreateAt = PublicFuction.CNullToDate(row["CreateTime"]),
                    ReceiveAt = PublicFuction.CNullToDate(row["CreateTime"])
                };
                string mobileUrl = PublicFuction.CNullToStr(row["MobileDealUrl"]);
                item.Extend.TaskSource = "ThirdSystemTasks";
                // The mobile address wins where present. A row with MobileDealUrl gets that
                // address and IsNewMobile 1; with it empty, DealUrl is used and IsNewMobile is 0.
                item.Extend.DealUrl = mobileUrl.Length > 0 ? mobileUrl : PublicFuction.CNullToStr(row["DealUrl"]);
                item.Extend.IsNewMobile = mobileUrl.Length > 0 ? 1 : 0;
                item.Extend.UrgentLevel = item.UrgentLevel;
                // The given collection itself is extended and returned, not a new one.
                tasks.Add(item);
            }
            return tasks;
        }
    }
}
