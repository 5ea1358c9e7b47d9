/*
 * Appends an interface message to SH_SupplierGartnerLog, stamped with the server's current time.
 * In the same SQL batch it deletes entries older than 90 days.
 */
using COSystemLib.Base;
using System.Data;

namespace SydeBex.BLL.StorageBll
{
   public class Common
    {
       //记录接口日志
       public static void InsertMsgInterfaceLog(string sGUID, string MsgType, string Msg) {
           string strSql = " INSERT INTO SH_SupplierGartnerLog (GUID,MsgType,Msg,CreateTime) VALUES (@GUID,@MsgType,@Msg,GETDATE()) \r\n";
           // Subtracting 90 from GETDATE() goes back 90 days. Old rows are pruned only as a side
           // effect of logging, so the table is never trimmed while nothing is logged.
           strSql += " DELETE FROM SH_SupplierGartnerLog WHERE CreateTime < GETDATE()- 90 ";
           COSystemLib.Base.ParameterList para = new COSystemLib.Base.ParameterList();
           para.addParameter("@GUID", SqlDbType.VarChar, 500, sGUID);
           para.addParameter("@MsgType", SqlDbType.VarChar, 500, MsgType);
           para.addParameter("@Msg", SqlDbType.VarChar, 0, Msg);
           COSystemLib.DataSource.Execute(strSql, para);
       }
    }
}
