using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.Salary
{
    /// <summary>
    /// The welfare bases (基数, HR_Welfare: InputType 1 a choice of values, 2 a range by business and grade level, as
    /// HR_WelfareInputSetting sets them) and the amount of each base of each employee (HR_UserWell).
    /// </summary>
    public class Welfare
    {
        private static DataTable Select(string sql, ParameterList pl)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>The bases (alias A) that the condition (" And ...") picks.</summary>
        public DataTable Query(string condition)
        {
            return Select("select A.* from HR_Welfare A with(nolock) where 1=1 " + condition, null);
        }

        /// <summary>The amounts of the employees (alias A) with their base (alias B) that the condition picks.</summary>
        public DataTable UserWell(string condition)
        {
            return Select("select A.*, B.WellName from HR_UserWell A with(nolock) inner join HR_Welfare B with(nolock) on B.ID = A.WellID where 1=1 " + condition, null);
        }

        /// <summary>What a base may take: its values (InputType 1: InputValue) or its ranges (2: MinValue, MaxValue by BusinessID and GradeLevelID).</summary>
        public DataTable GetInputSetting(string WellID, string InputType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@WellID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(WellID));
            pl.addParameter("@InputType", SqlDbType.Int, 0, PublicFuction.CNullToInt(InputType));
            return Select("select * from HR_WelfareInputSetting with(nolock) where WellID = @WellID and InputType = @InputType order by ID", pl);
        }

        /// <summary>
        /// Sets the amounts of the records of the text ("UserID∝..§WellID∝..§Money∝.." with StartDate where it starts,
        /// records joined by "ζ"): the employee's amount of that base is rewritten, or added where he has none. The remark
        /// says how it was set. Code 100 when all are saved, else the failure.
        /// </summary>
        public ReturnCode UserSave(string DataInfo, string Remark)
        {
            foreach (string record in (DataInfo ?? string.Empty).Split('ζ'))
            {
                Hashtable ht = PublicFunction.Str2HashTable(record);
                if (!ht.ContainsKey("WellID"))
                {
                    continue;
                }
                ParameterList pl = new ParameterList();
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                pl.addParameter("@WellID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["WellID"]));
                pl.addParameter("@Money", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(PublicFuction.CNullToStr(ht["Money"]).Trim()));
                pl.addParameter("@StartDate", SqlDbType.DateTime, 0, ht.ContainsKey("StartDate") ? (object)PublicFuction.CNullToDate(ht["StartDate"]) : System.DBNull.Value);
                pl.addParameter("@Remark", SqlDbType.NVarChar, 200, Remark);
                ReturnCode rc = DataSource.Execute("update HR_UserWell set Money = @Money, StartDate = isnull(@StartDate, StartDate), Remark = @Remark "
                    + "where UserID = @UserID and WellID = @WellID "
                    + "if @@rowcount = 0 insert into HR_UserWell (UserID, WellID, Money, StartDate, Remark) values (@UserID, @WellID, @Money, @StartDate, @Remark)", pl);
                if (rc.Code < 0)
                {
                    return rc;
                }
            }
            return new ReturnCode(100, "成功");
        }
    }
}
