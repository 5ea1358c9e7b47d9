using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>The messages that tell the users of a service request what was done on it.</summary>
    public class ServiceRemind
    {
        /// <summary>
        /// Sends the receiver of the request (SR_Services.ReceptionUserID) a mobile message
        /// (System_MobileMsgAdd) that a follow-up was saved, with what was done.
        /// </summary>
        public ReturnCode SendFollowMessage(FollowAndFeedback e)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, e.BusinessID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("Select ServicesID, ReceptionUserID From SR_Services WITH(NOLOCK) Where ID=@ID", pl, dt);
            if (dt.Rows.Count == 0)
            {
                return rc;
            }
            long userID = PublicFuction.CNullToInt64(dt.Rows[0]["ReceptionUserID"]);
            if (userID <= 0)
            {
                return rc;
            }
            ParameterList ps = new ParameterList();
            ps.addParameter("@Title", SqlDbType.NVarChar, 20, "服务跟进");
            ps.addParameter("@Content", SqlDbType.NVarChar, 500, PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]) + " " + PublicFuction.CNullToStr(e.ProcessInfo));
            ps.addParameter("@PushDate", SqlDbType.NVarChar, 500, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ps.addParameter("@Account", SqlDbType.NVarChar, 200, string.Empty);
            ps.addParameter("@PushType", SqlDbType.NVarChar, 80, "2");
            ps.addParameter("@URL", SqlDbType.NVarChar, 0, string.Empty);
            return DataSource.RunProc("System_MobileMsgAdd", ps, new DataTable());
        }
    }
}
