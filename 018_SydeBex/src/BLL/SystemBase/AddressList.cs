/*
 * Moves mobile address-book records between the app and the database. An upload turns a whole list
 * into XML and hands it to a save procedure. A download fetches one page of records for a backup
 * user through a query procedure. A count query reports how many records that user has stored.
 * Each method builds its own ParameterList and calls DataSource on its own, so no state is shared
 * and the calls may come in any order.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace SydeBex.BLL.SystemBase
{
    public class AddressList
    {
        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode UpLoadAddressList(List<SydeBex.Entity.System.AddressListE> lst, long UserID)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;
            // The whole list goes out as one XML document, so the procedure receives every record
            // in a single call rather than one call per row.
            string Xml = XmlHelper<SydeBex.Entity.System.AddressListE>.EntityToXmlNew(lst);

            ParameterList pl = new ParameterList();
            pl.addParameter("@Xml", SqlDbType.Xml, -1, Xml);
            rc = DataSource.RunProc("System_MobileAddressList_Save_PDA", pl);
            // A Code of 0 from the save procedure is treated as failure and gets a user-facing
            // retry message; any other code and its summary are passed back unchanged.
            if (rc.Code == 0)
            {
                rc.Summary = "数据上传出错，请重新上传！";
            }

            return rc;
        }

        public NSList<SydeBex.Entity.System.AddressListE> DownLoadAddressList(SydeBex.Entity.System.AddressListPostE ap)
        {
            DataTable dt = new DataTable();
            ParameterList parame = new ParameterList();
            parame.addParameter("@BackUpUserID", SqlDbType.BigInt, 8, ap.BackUpUserID);
            // PageSize and PageIndex are passed through as given; paging is done inside the
            // procedure, so this method returns whatever rows that page yields.
            parame.addParameter("@PageSize", SqlDbType.Int, 8, ap.PageSize);
            parame.addParameter("@PageIndex", SqlDbType.Int, 8, ap.PageIndex);
            DataSource.RunProc("System_MobileAddressList_GetByPDA", parame, dt);
            return new NSList<SydeBex.Entity.System.AddressListE>(dt);
        }
        /// <summary>
        /// 通讯录记录数
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public NSList<SydeBex.Entity.System.AddressListInfoE> GetAddressListInfo(long UserID)
        {
            DataTable dt = new DataTable();
            // COUNT(1) always yields exactly one row with a RowCounts column, so the returned list
            // holds one entity; a user with no records gets a count of 0, not an empty list.
            string sql = "select COUNT(1) RowCounts from System_MobileAddressList "
                                + " where BackUpUserID = @BackUpUserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BackUpUserID", SqlDbType.BigInt, 8, UserID);
            DataSource.Query(sql, pl, dt);
            return new NSList<SydeBex.Entity.System.AddressListInfoE>(dt);
        }
    }
}
