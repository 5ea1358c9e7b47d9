/*
 * Fetches one page of call in/out log rows. It packs the filters into a parameter list, runs the
 * CRM_CallInOutByLogList stored procedure through the inherited DataSource, and returns the
 * DataSet that call fills. The base is constructed with the CRM_CallInOutLog name.
 */
using System.Data;
using COSystemLib;

namespace ServiceLib.CallCenter
{
    public class CallInOutLog : BusinessBase
    {
        public CallInOutLog() : base("CRM_CallInOutLog")
        {
        }

        public DataSet GetCallInoutLogList(int pageSize, int pageIndex, string StaCreateTime, string endCreateTime, string phone, long CrmRoomID, string PrecinctID,long UserId)
        {

            // pageIndex is zero-based and the row range is 1-based and inclusive: pageSize 20 with
            // pageIndex 2 gives rows 41 to 60.
            int beginindex = pageSize * pageIndex + 1;
            int endindex = pageSize * (pageIndex + 1);
            DataSet ds = new DataSet();
            var pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@BeginIndex", SqlDbType.Int, 8, beginindex);
            pl.addParameter("@EndIndex", SqlDbType.Int, 8, endindex);
            pl.addParameter("@UserId", SqlDbType.BigInt, 8, UserId);
            pl.addParameter("@BeginTime", SqlDbType.VarChar, 200, StaCreateTime);
            pl.addParameter("@EndTime", SqlDbType.NVarChar, 200, endCreateTime);
            pl.addParameter("@phone", SqlDbType.NVarChar, 200, phone);
            pl.addParameter("@CrmRoomID", SqlDbType.BigInt, 8, CrmRoomID);
            pl.addParameter("@PrecinctID", SqlDbType.VarChar, -1, PrecinctID);
            DataSource.RunProc("CRM_CallInOutByLogList", pl, ds);

            return ds;
        }



    }
}
