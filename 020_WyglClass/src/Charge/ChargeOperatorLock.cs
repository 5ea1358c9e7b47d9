/*
 * Coordinates work on charge records between users through rows of Wygl_Charge_OperatorLock keyed
 * by DataType and LockID. InsertLock adds an active row owned by the current SystemUsers.UserID.
 * IsDataLock reports whether another user holds an active row created recently. UnLock clears
 * IsLock on the key's active rows. The three methods share only that table; values are formatted
 * straight into the SQL text.
 */
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using System.Text;

namespace WyglClass.Charge
{
    /// <summary>
    /// 收费操作互锁类
    /// </summary>
    public class ChargeOperatorLock
    {
        /// <summary>
        /// 检查数据互锁(判断是否被他人锁定，超过5分钟的锁定视为已释放)
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="lockId"></param>
        /// <returns></returns>
        public bool IsDataLock(int dataType, long lockId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" SELECT 1 FROM Wygl_Charge_OperatorLock WITH(NOLOCK) ");
            // DATEDIFF counts minute boundaries crossed. A lock made at 10:00:59 still counts at
            // 10:05:59 but not at 10:06:00. Rows owned by the current user are ignored, so a
            // holder never sees its own lock.
            sbSql.AppendFormat(" WHERE DataType = {0} AND DATEDIFF(MINUTE,CreateTime,GETDATE()) <= 5 AND OpUserID != {1} AND IsLock = 1 AND  LockID = {2}", dataType, SystemUsers.UserID, lockId);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 插入锁定数据
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="lockId"></param>
        public int InsertLock(int dataType, long lockId, long precinctId = 0)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" INSERT INTO dbo.Wygl_Charge_OperatorLock ( DataType ,LockID ,PrecinctID ,IsLock ,OpUserID ,CreateTime) ");
            sbSql.AppendFormat(" Values({0},{1},{2},1,{3},GetDate())", dataType, lockId, precinctId, SystemUsers.UserID);
            return DataSource.Execute(sbSql.ToString(), null).Code;
        }

        /// <summary>
        /// 互锁解除
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="lockId"></param>
        /// <returns></returns>
        public bool UnLock(int dataType, long lockId)
        {
            StringBuilder sbSql = new StringBuilder();
            // Clears every active row for the key, whoever created it. The method returns true
            // when Execute reports a positive Code.
            sbSql.AppendFormat(" UPDATE dbo.Wygl_Charge_OperatorLock SET IsLock = 0 WHERE DataType = {0} AND LockID = {1} AND IsLock = 1 ", dataType, lockId);
            return DataSource.Execute(sbSql.ToString(), null).Code > 0;
        }
    }
}
