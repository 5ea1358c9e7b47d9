/*
 * Reports whether the chosen payments span more than one finance code, by counting the distinct
 * CW_Code values of their houses, on a partition database when an encrypted connection string is
 * given.
 */
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {
        /// <summary>
        /// 判断所选缴款的房间是否属于不同的财务部门(CRM_HouseInfo.CW_Code)：1 不同，0 相同
        /// </summary>
        /// <param name="ChargePaymentID">缴款id，多个逗号拼接</param>
        /// <param name="connString">分区数据库连接（加密），空为默认库</param>
        public int IsSameCwCode(string ChargePaymentID, string connString)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, ChargePaymentID);
            // isnull maps a missing code to '', so houses without a code count as one group. For
            // example, codes A, A and NULL make 2 distinct values.
            string sql = @" select count(distinct isnull(b.CW_Code,'')) from Wygl_Charge_ChargePayment a with (nolock) inner join CRM_HouseInfo b with (nolock) on a.HouseID=b.ID where a.ID in(SELECT  F1 FROM dbo.f_splitstr(@ChargePaymentID,',')) ";
            // Only an exactly empty string selects the default database; any other value is
            // decrypted and used as the connection string.
            if (connString != "")
            {
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.Query(conn, sql, param, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, param, dt);
            }
            // No rows, or a distinct count of 0 or 1, gives 0; two or more codes give 1.
            if (dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 1)
                return 1;
            return 0;
        }
    }
}
