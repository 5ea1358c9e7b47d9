/*
 * Saves a URL and its remark for a user through a stored procedure, then returns the submitted
 * object with EncryptID filled from the new row's ID. The response code is success whether or not
 * a row comes back. When no row is returned, Record stays empty and RecordCount is not set.
 */
using System;
using System.Collections.Generic;
using SydeBex.Entity;
using System.Data;
using COSystemLib.Base;
using COSystemLib;

namespace SydeBex.BLL
{
    public class ShortUrl
    {
        /// <summary>
        /// 保存短域名
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData SaveShortUrl(ShortUrlE o)
        {
            ResponseData rp = new ResponseData();
            rp.Record = new List<Object>();

            rp.NWRespCode = "0000";
            rp.NWErrMsg = "处理成功!";

            ParameterList ls = new ParameterList();
            ls.addParameter("@Url", SqlDbType.NVarChar, 1000, o.Url);
            ls.addParameter("@Remark", SqlDbType.NVarChar, 500, o.Remark);
            ls.addParameter("@UserID", SqlDbType.BigInt, 20, o.UserID);

            DataTable dr = new DataTable();

            //调用存储过程保存短域名
            DataSource.RunProc("Charge_API_SaveShortUrl", ls, dr);

            // Only the first returned row is read, and only its ID column.
            if (dr != null && dr.Rows.Count > 0)
            {
                long id = PublicFuction.CNullToInt64(dr.Rows[0]["ID"]);
                // The ID is turned into a string by concatenating it with an empty string before
                // encryption. The caller's own ShortUrlE instance gets EncryptID set, because o is
                // changed in place and is also the object added to Record.
                o.EncryptID = PublicFunction.AppEncrypt(id + "");
                rp.Record.Add(o);
                rp.RecordCount = 1;
            }

            return rp;
        }
    }
}
