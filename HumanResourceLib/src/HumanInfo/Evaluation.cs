using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>The evaluations of the employees (HR_UserEvaluation): by year and kind, the evaluator and his score.</summary>
    public class Evaluation : BusinessBase
    {
        public Evaluation()
            : base("HR_UserEvaluation")
        {
        }

        /// <summary>
        /// Imports one evaluation (key: column, value: its value) of an employee already in the system, known by UserID or
        /// else by his number (CertificateName). result: 100 when it is saved, else a negative code; the answer says why.
        /// </summary>
        public string InsertImport(Hashtable table, ref int result)
        {
            long userID = PublicFuction.CNullToInt64(table["UserID"]);
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            pl.addParameter("@CertificateName", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(table["CertificateName"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("select UserID from System_Users with(nolock) where (@UserID > 0 and UserID = @UserID) or (@UserID = 0 and CertificateName = @CertificateName)", pl, dt);
            if (rc.Code < 0)
            {
                result = rc.Code;
                return rc.Summary;
            }
            if (dt.Rows.Count == 0)
            {
                result = -100;
                return "员工不存在，请先导入员工！";
            }
            table["UserID"] = PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]);
            int code = submit(OperatorType.Add, table, null);
            result = code < 0 ? code : 100;
            return code < 0 ? "评价导入失败！" : "评价导入成功！";
        }
    }
}
