/*
 * Records reads in Office_ReadLog, one row per read by the current user (SystemUsers.UserID),
 * stamped with the database server's time. add logs one read and returns the new row's identity.
 * ReadAll logs, in one statement, every key from a caller-supplied ID query that the user has no
 * row for yet.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace AdministrationLib.Document
{
    /// <summary>阅读记录(Office_ReadLog)：谁在何时读了哪张表的哪一条</summary>
    public class ReadLog
    {
        /// <summary>当前用户读了 tableName 中 ID 为 keyID 的一条；新记录的 ID，失败为 0</summary>
        public long add(string tableName, string keyID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@TableName", SqlDbType.VarChar, 50, tableName);
            pl.addParameter("@KeyID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(keyID));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // Scope_Identity in the same batch gives the identity of the row just inserted. That
            // value is read from the first cell, and 0 is returned when no row comes back.
            DataSource.Query("Insert Into Office_ReadLog(TableName,KeyID,UserID,ReadDate) Values(@TableName,@KeyID,@UserID,GetDate());Select Scope_Identity()", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        /// <summary>keys(一列 ID 的 SQL，可用 @UserID)中当前用户未读的，全部记为已读</summary>
        internal ReturnCode ReadAll(string tableName, string keys)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@TableName", SqlDbType.VarChar, 50, tableName);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Not Exists skips keys already logged for this table and user, so repeating ReadAll
            // adds nothing. add, by contrast, inserts a new row on every call.
            ReturnCode rc = DataSource.Execute("Insert Into Office_ReadLog(TableName,KeyID,UserID,ReadDate) Select @TableName,K.ID,@UserID,GetDate() From (" + keys + ") K"
                + " Where Not Exists(Select 1 From Office_ReadLog L Where L.TableName=@TableName And L.KeyID=K.ID And L.UserID=@UserID)", pl);
            // Any non-negative code is reported as 100, and a negative code is returned unchanged.
            if (rc.Code >= 0)
            {
                rc.Code = 100;
            }
            return rc;
        }
    }
}
