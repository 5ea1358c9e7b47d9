using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// The link between a BPM process and the user it is about, kept in WF_BusinessUserBPM.
    /// Status 0: the process is running; 1: it is closed.
    /// </summary>
    public class WFBusinessUserBPM
    {
        /// <summary>The links of the BPM process with the given task code.</summary>
        public DataTable GetInfoByThirdTaskCode(string ThirdTaskCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ThirdTaskCode", SqlDbType.VarChar, 100, ThirdTaskCode);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From WF_BusinessUserBPM WITH(NOLOCK) Where ThirdTaskCode=@ThirdTaskCode", pl, dt);
            return dt;
        }

        /// <summary>
        /// Records a BPM process of the given business for a user. ObjectID and Url are taken as the
        /// callers give them (0 and null) and are not stored.
        /// </summary>
        public ReturnCode Add(string BusinessCode, string Summary, long BusinessID, long ObjectID, int Status, long UserID, long CreateUserID, int TaskID, string ThirdTaskCode, string Url, string InstanceID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessCode", SqlDbType.VarChar, 50, BusinessCode);
            pl.addParameter("@Summary", SqlDbType.NVarChar, 500, Summary);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            pl.addParameter("@Status", SqlDbType.Int, 0, Status);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, CreateUserID);
            pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            pl.addParameter("@ThirdTaskCode", SqlDbType.VarChar, 100, ThirdTaskCode);
            pl.addParameter("@InstanceID", SqlDbType.VarChar, 100, InstanceID);
            return DataSource.Execute("Insert Into WF_BusinessUserBPM (BusinessCode,Summary,BusinessID,Status,UserID,CreateUserID,CreateTime,TaskID,ThirdTaskCode,InstanceID) "
                + "values (@BusinessCode,@Summary,@BusinessID,@Status,@UserID,@CreateUserID,getdate(),@TaskID,@ThirdTaskCode,@InstanceID)", pl);
        }

        /// <summary>Sets the status of the links of the BPM process with the given task code.</summary>
        public ReturnCode Update(int Status, string ThirdTaskCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Status", SqlDbType.Int, 0, Status);
            pl.addParameter("@ThirdTaskCode", SqlDbType.VarChar, 100, ThirdTaskCode);
            return DataSource.Execute("Update WF_BusinessUserBPM Set Status=@Status Where ThirdTaskCode=@ThirdTaskCode", pl);
        }
    }
}
