using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace AdministrationLib.Stamp
{
    /// <summary>
    /// The lending of stamps by a BPM task (Stamp_LendTask, one row a stamp): Status 0 applied, 1 lent out, 2 returned,
    /// -1 withdrawn; the stamps' own status (Stamp_Manage) follows.
    /// </summary>
    public class Stamp_LendTask
    {
        private static ParameterList TaskParameters(string TaskID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, PublicFuction.CNullToInt(TaskID));
            return pl;
        }

        /// <summary>Whether every stamp of the list is there and available (Status 1): Code 100, else -100 naming the others.</summary>
        public ReturnCode VerifyApply(string stampIDs)
        {
            ParameterList pl = new ParameterList();
            List<string> names = StampManage.StampParameters(stampIDs, pl);
            if (names.Count == 0)
            {
                return new ReturnCode(100, string.Empty);
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("select S.ID from (values (" + string.Join("),(", names) + ")) S(ID) "
                + "where not exists (select 1 from Stamp_Manage M with(nolock) where M.ID = S.ID and M.Status = 1)", pl, dt);
            if (rc.Code < 0)
            {
                return rc;
            }
            if (dt.Rows.Count > 0)
            {
                return new ReturnCode(-100, "印章[" + PublicFunction.Table2Str(dt, "ID") + "]不存在或不可外借，请重新选择！");
            }
            return new ReturnCode(100, string.Empty);
        }

        /// <summary>Records that the task (its serial number, in the name of the user) applies to lend the stamps of the list.</summary>
        public ReturnCode Apply(int TaskID, string SerialNum, long UserID, string stampIDs)
        {
            ParameterList pl = TaskParameters(TaskID.ToString());
            List<string> names = StampManage.StampParameters(stampIDs, pl);
            if (names.Count == 0)
            {
                return new ReturnCode(0, string.Empty);
            }
            pl.addParameter("@SerialNum", SqlDbType.VarChar, 50, SerialNum);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            return DataSource.Execute("insert into Stamp_LendTask (TaskID, SerialNum, UserID, StampID, Status) "
                + "select @TaskID, @SerialNum, @UserID, S.ID, 0 from (values (" + string.Join("),(", names) + ")) S(ID)", pl);
        }

        /// <summary>The stamps the task applied for go out: -100 where the task has none waiting.</summary>
        public ReturnCode Lend(string TaskID)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(@"update M set Status = 3 from Stamp_Manage M inner join Stamp_LendTask L on L.StampID = M.ID where L.TaskID = @TaskID and L.Status = 0
update Stamp_LendTask set Status = 1 where TaskID = @TaskID and Status = 0
select @@rowcount", TaskParameters(TaskID), dt);
            if (rc.Code < 0)
            {
                return rc;
            }
            if (dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                return new ReturnCode(-100, "未找到该流程待外借的印章！");
            }
            return new ReturnCode(100, string.Empty);
        }

        /// <summary>The stamps the task lent come back and are available again.</summary>
        public ReturnCode Return(string TaskID)
        {
            return DataSource.Execute(@"update M set Status = 1 from Stamp_Manage M inner join Stamp_LendTask L on L.StampID = M.ID where L.TaskID = @TaskID and L.Status = 1
update Stamp_LendTask set Status = 2 where TaskID = @TaskID and Status = 1", TaskParameters(TaskID));
        }

        /// <summary>The task is withdrawn (sent back, deleted, aborted): its stamps not yet returned are available again.</summary>
        public ReturnCode Reject(string TaskID)
        {
            return DataSource.Execute(@"update M set Status = 1 from Stamp_Manage M inner join Stamp_LendTask L on L.StampID = M.ID where L.TaskID = @TaskID and L.Status in (0, 1)
update Stamp_LendTask set Status = -1 where TaskID = @TaskID and Status in (0, 1)", TaskParameters(TaskID));
        }

        /// <summary>The task goes back to its drafter to be filled again: the stamps it waits for are available until it is sent again.</summary>
        public ReturnCode RecedeRestart(string TaskID)
        {
            return DataSource.Execute("update M set Status = 1 from Stamp_Manage M inner join Stamp_LendTask L on L.StampID = M.ID where L.TaskID = @TaskID and L.Status = 0", TaskParameters(TaskID));
        }
    }
}
