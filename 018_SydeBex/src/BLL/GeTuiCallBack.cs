/*
 * Writes one callback request to the System_GeTuiCallbackSave procedure, passing each field as its
 * own parameter. Nothing is returned, so the caller gets no result code.
 */
using SydeBex.EntityCondition;
using SydeBex.Entity;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace SydeBex.BLL
{
    public class GeTuiCallBack
    {
        public void SaveGeTuiCallBack(GeTuiCallbackRequest o)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@appid", SqlDbType.VarChar, 30, o.appid);
            pl.addParameter("@cid", SqlDbType.VarChar, 30, o.cid);
            pl.addParameter("@taskid", SqlDbType.VarChar, 50, o.taskid);
            pl.addParameter("@msgid", SqlDbType.VarChar, 30, o.msgid);
            pl.addParameter("@code", SqlDbType.VarChar, 10, o.code);
            pl.addParameter("@desc", SqlDbType.VarChar, 20, o.desc);
            pl.addParameter("@sign", SqlDbType.VarChar, 30, o.sign);
            pl.addParameter("@actionId", SqlDbType.VarChar, 20, o.actionId);
            // recvtime is the only field sent as a number, as a BigInt. Every other field is sent
            // as a varchar of fixed length.
            pl.addParameter("@recvtime", SqlDbType.BigInt, 8, o.recvtime);
            pl.addParameter("@alias", SqlDbType.VarChar, 20, o.alias);
            DataSource.RunProc("System_GeTuiCallbackSave", pl);
        }
    }

}
