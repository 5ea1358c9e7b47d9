/*
 * Reads, saves, soft-deletes and lists warehouse rows in SH_StoreHouse together with their invoice
 * rows in SH_StoreHouseInvoice, and turns database-access entries into a JavaScript array literal.
 * Several reads take an optional SqlConnection: when one is given the query runs on it, otherwise
 * on DataSource's default connection. The overloads that take a HouseID first get that connection
 * from InOutStock.GetAreaConnByHouseID. Save sends one batch that writes the warehouse and then
 * replaces its invoices in one transaction, sharing the @StoreHouseID variable. Delete checks each
 * id against SH_MaterialBalance before flagging it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using WyglClass.StoreHouseNew.Entity;


namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// Has no fields, so each call stands alone; the current user is read from SystemUsers.UserID
    /// when a method needs it.
    /// </summary>
    public class StoreHouse
    {
        #region 获取仓库信息
        /// <summary>
        /// Passes the hashtable entries as parameters to Proc_StoreHouse_Query and expects two
        /// result sets. The first cell of the first table is the total count, converted by
        /// CNullToInt; the second table holds the rows. If fewer than two tables come back, the
        /// indexing throws.
        /// </summary>
        public DataTable QueryStoreHouseListByUser(Hashtable ht, out long TotalCount, SqlConnection WyglConn=null)
        {
            DataSet TabList = new DataSet();
            ParameterList PL = new ParameterList();
            PL = PublicFunction.Hashtable2PlNoTrans(ht);
            if (WyglConn != null)
            {
                DataSource.RunProc(WyglConn, "Proc_StoreHouse_Query", PL, TabList);
            }
            else
            {
                DataSource.RunProc("Proc_StoreHouse_Query", PL, TabList);
            }
            TotalCount = COSystemLib.Base.PublicFuction.CNullToInt(TabList.Tables[0].Rows[0][0]);
            return TabList.Tables[1];
        }
        
        /// <summary>
        /// 查询详细记录
        /// </summary>
        /// <param name="StoreHouseID"></param>
        /// <param name="WyglConn">外部传过来的连接</param>
        /// <returns></returns>
        public DataTable QueryStoreHouseInfoByIdWithOutRight(long StoreHouseID, SqlConnection WyglConn=null)
        {
            DataTable dt = new DataTable();
            // The left joins keep the warehouse row when its department or house is missing, with
            // DepartmentName or ResName null. No operator check is applied, unlike
            // QueryStoreHouseInfoById.
            string strSql = @"select sh.*,d.DepartmentName,c.ResName
from SH_StoreHouse sh
left join System_Department d with (nolock) on sh.DepartmentID=d.DepartmentID
left join CRM_HouseInfo c with (nolock) on sh.HouseId=c.ID 
where sh.ID=@StoreHouseID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 64, StoreHouseID);
            // A passed connection lets the caller aim the query at the database returned for a
            // house; without one the default connection is used.
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, strSql, pl, dt);
            }
            else
            {
                DataSource.Query(strSql, pl, dt);
            }
            return dt;
        }
        /// <summary>
        /// 查询详细记录
        /// </summary>
        /// <param name="StoreHouseID"></param>
        /// <returns></returns>
        public DataTable QueryStoreHouseInfoById(long StoreHouseID, SqlConnection WyglConn=null)
        {
            DataTable dt = new DataTable();
            // The inner join on CRM_OperatorHouse keeps only warehouses whose house is linked to
            // the current user; a user without that link gets an empty table rather than an error.
            string strSql = @"select sh.*,d.DepartmentName,c.ResName
from SH_StoreHouse sh
left join System_Department d with (nolock) on sh.DepartmentID=d.DepartmentID
left join CRM_HouseInfo c with (nolock) on sh.HouseId=c.ID 
inner join CRM_OperatorHouse h with (nolock) on h.OperatorCode=@UserId and h.HouseID=sh.HouseID
where sh.ID=@StoreHouseID";
            ParameterList pl = new ParameterList();
            // Read at call time, so the filter follows whichever user SystemUsers reports.
            pl.addParameter("@UserId", SqlDbType.BigInt, 64, SystemUsers.UserID);
            pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 64, StoreHouseID);
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, strSql, pl, dt);
            }
            else
            {
                DataSource.Query(strSql, pl, dt);
            }
            return dt;
        }

        /// <summary>
        /// 查询详细记录
        /// </summary>
        /// <param name="StoreHouseID"></param>
        /// <returns></returns>
        public DataTable QueryStoreHouseInfoById2(long StoreHouseID, SqlConnection WyglConn = null)
        {
            DataTable dt = new DataTable();
            // Same query as QueryStoreHouseInfoByIdWithOutRight, with no operator filter.
            string strSql = @"select sh.*,d.DepartmentName,c.ResName
from SH_StoreHouse sh
left join System_Department d with (nolock) on sh.DepartmentID=d.DepartmentID
left join CRM_HouseInfo c with (nolock) on sh.HouseId=c.ID 
where sh.ID=@StoreHouseID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 64, StoreHouseID);
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, strSql, pl, dt);
            }
            else
            {
                DataSource.Query(strSql, pl, dt);
            }
            return dt;
        }

        /// <summary>
        /// 查询详细记录
        /// </summary>
        /// <param name="StoreHouseID"></param>
        /// <returns></returns>
        public DataTable QueryStoreHouseInfoById(long StoreHouseID, long HouseID)
        {
            // Defaults to the operator-filtered query.
            return QueryStoreHouseInfoById(StoreHouseID, HouseID, false);
        }
        /// <summary>
        /// 查询详细记录
        /// </summary>
        /// <param name="StoreHouseID"></param>
        /// <returns></returns>
        public DataTable QueryStoreHouseInfoById(long StoreHouseID, long HouseID, bool WithOutRihgt)
        {
            InOutStock stock = new InOutStock();
            // The connection is looked up from the house first, so both branches query the
            // database tied to that house instead of the default one.
            SqlConnection wg = stock.GetAreaConnByHouseID(HouseID);
            // true skips the CRM_OperatorHouse check.
            if (WithOutRihgt)
            {
                return QueryStoreHouseInfoByIdWithOutRight(StoreHouseID,wg);
            }
            else
            return QueryStoreHouseInfoById(StoreHouseID, wg);
        }

        /// <summary>
        /// 获取票据信息
        /// </summary>
        /// <param name="StoreHouseId">仓库ID</param>
        /// <returns></returns>
        public DataTable QueryInvoiceInfoByStoreHouseID(long StoreHouseId)
        {
            DataTable dt = new DataTable();
            // Runs on the default connection only and returns every invoice row of the warehouse,
            // or an empty table when it has none.
            string strSql = "select * from SH_StoreHouseInvoice with (nolock) where StoreHouseID=@StoreHouseID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 64, StoreHouseId);
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        #endregion

        #region 新增、修改
        /// <summary>
        /// 新增与修改
        /// </summary>
        /// <param name="e">仓库信息</param>
        /// <param name="lst">票据信息</param>
        /// <returns></returns>
        public ReturnCode Save(StoreHouseE e, List<InvoiceE> lst)
        {
            // A positive e.ID updates that row; zero or negative inserts a new one. For example,
            // e.ID = 12 updates row 12, deletes its old invoices and sets @StoreHouseID to 12.
            ReturnCode returnCode = new ReturnCode();
            // XACT_ABORT makes a runtime error roll back the whole batch, so the warehouse row and
            // its invoices are written together or not at all.
            string strSql = @"
    SET XACT_ABORT ON
    BEGIN TRANSACTION
    DECLARE @StoreHouseID bigint ";
            
            if (e.ID>0)
            {
                #region UPDATE
                // Text values pass through SqlText so single quotes are doubled inside the quoted
                // literals; the user id and e.ID are numbers and go in unquoted. Old invoices are
                // deleted before the new list is inserted, so an empty lst leaves the warehouse
                // with none.
                strSql += string.Format(@"
    UPDATE SH_StoreHouse SET
				StoreHouseCode='{0}', 
                StoreHouseName='{1}',
                DepartmentID='{2}',
                HouseId='{3}',
                Remark='{4}',
                ManagerUserID='{5}',
                ManageUserName='{6}',
                SHManageUserID='{7}',
                SHManageUserName='{8}',
                StoreHouseTypeId='{9}',
                Contacts='{10}',
                Place='{11}',
                UpdateUserID={12},
                UpdateDate=GETDATE()
       WHERE ID={13}
    DELETE SH_StoreHouseInvoice WHERE StoreHouseID={13}
    SET @StoreHouseID={13}
", SqlText(e.StoreHouseCode), SqlText(e.StoreHouseName), SqlText(e.DepartmentID), SqlText(e.HouseId), SqlText(e.Remark), SqlText(e.ManagerUserID)
                    , SqlText(e.ManageUserName), SqlText(e.SHManageUserID), SqlText(e.SHManageUserName), SqlText(e.StoreHouseTypeId), SqlText(e.Contacts), SqlText(e.Place), SystemUsers.UserID, e.ID
                    );
                #endregion
            }
            else
            {
                #region INSERT
                // @StoreHouseID takes @@IDENTITY, the last identity generated in the session, so
                // the invoice inserts that follow point at the new row. The current user is
                // written as both creator and updater.
                strSql += string.Format(@"insert into SH_StoreHouse(
				StoreHouseCode, 
                StoreHouseName,
                DepartmentID,
                HouseId,
                Remark,
                ManagerUserID,
                ManageUserName,
                SHManageUserID,
                SHManageUserName,
                StoreHouseTypeId,
                Contacts,
                Place,
                CreateDate,
                CreateUserID,
                UpdateUserID,
                UpdateDate)
                values(
                '{0}','{1}', '{2}','{3}','{4}','{5}','{6}','{7}', '{8}', '{9}', '{10}', '{11}', GETDATE(),'{12}','{12}',GETDATE()
                )
SET @StoreHouseID=@@IDENTITY 
", SqlText(e.StoreHouseCode), SqlText(e.StoreHouseName), SqlText(e.DepartmentID), SqlText(e.HouseId), SqlText(e.Remark), SqlText(e.ManagerUserID)
                    , SqlText(e.ManageUserName), SqlText(e.SHManageUserID), SqlText(e.SHManageUserName), SqlText(e.StoreHouseTypeId), SqlText(e.Contacts), SqlText(e.Place), SystemUsers.UserID
                    );
                #endregion
            }

            // All invoices go into one multi-row VALUES insert. For two items the text ends
            // (@StoreHouseID,'a','x'),(@StoreHouseID,'b','y') once the trailing comma is trimmed.
            // An empty list skips the insert.
            if (lst.Count>0)
            {
                strSql += " insert into SH_StoreHouseInvoice(StoreHouseID,InvoiceType,Invoice) values \r\n";
                foreach (var item in lst)
                {
                    strSql += String.Format("(@StoreHouseID,'{0}','{1}'),", SqlText(item.InvoiceType), SqlText(item.Invoice));
                }
                strSql = strSql.TrimEnd(',');
            }
            strSql += "COMMIT TRANSACTION";
            // The whole save is sent as one parameterless command, and DataSource's ReturnCode is
            // returned as is.
            returnCode = DataSource.Execute(strSql, null); 
            return returnCode;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static object SqlText(object value)
        {
            // null stays null, which string.Format renders as empty, so '{0}' becomes ''. Any
            // other value is turned into text with every ' doubled, e.g. a'b becomes a''b.
            return value == null ? null : (object)value.ToString().Replace("'", "''");
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids">仓库ID，逗号分隔</param>
        /// <param name="Operator">操作人</param>
        /// <returns></returns>
        public DataTable Delete(string ids,long Operator)
        {
            // Ids that don't parse as long are skipped. The rest are sorted into deletable ids and
            // ids that still hold stock.
            string canids = "";
            string noids = "";
            string[] shids = ids.Split(',');
            foreach (string i in shids)
            {
                long sid;
                if (!long.TryParse(i.Trim(), out sid))
                {
                    continue;
                }
                // A warehouse is kept if any SH_MaterialBalance row for it has Amount above zero.
                // sid is a parsed long, so only digits and a sign enter this text.
                string sql = "select * from SH_MaterialBalance where Amount>0 and StoreHouseID=" + sid;
                DataTable dt = new DataTable();
                DataSource.Query(sql, null,dt);
                if (dt!=null&&dt.Rows.Count>0)
                {
                    noids += sid + ",";
                }
                else
                {
                    canids += sid + ",";
                }
            }

            
            // The trailing commas are dropped so the lists fit inside IN (...). For example, "3,
            // x,5" with stock only in 5 gives canids "3" and noids "5".
            if (canids.Length>0)
            {
                canids = canids.Substring(0, canids.Length - 1);
            }
            if (noids.Length>0)
            {

                noids = noids.Substring(0, noids.Length - 1);
            }
            DataTable dt1 = new DataTable();
            // Deletion is soft: IsDel is set to 1 and the updater is stamped. The same batch
            // returns @@ROWCOUNT as RowNum in dt1.
            if (canids != "")
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat("update SH_StoreHouse set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where  ID in ({1})",Operator,canids);
                strSql.AppendLine(" select @@ROWCOUNT as RowNum");
                DataSource.Query(strSql.ToString(), null, dt1);
            }
            // If any id still holds stock, the ID and StoreHouseName of those warehouses are
            // returned instead of the row count, even when others were flagged. The two result
            // shapes differ by their columns.
            if (noids!="")
            {
                string nosql = "select ID,StoreHouseName from SH_StoreHouse where ID in("+noids+")";
                DataTable dt2 = new DataTable();
                DataSource.Query(nosql, null, dt2);
                return dt2;
            }
            // Holds RowNum, or is an empty table with no columns when no id parsed or every id
            // held stock.
            return dt1;
        }
        #endregion


        /// <summary>
        /// 根据楼盘编号获取对应仓库信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable QueryStoreHousesByHouseID(string HouseID)
        {
            DataTable dt = new DataTable();
            // HouseID is bound as a parameter. IsDel isn't filtered, so soft-deleted warehouses
            // are included.
            string strSql = "select * from SH_StoreHouse sh with (nolock) where sh.HouseId=@HouseId";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseId", HouseID);
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 根据楼盘ID获取对应仓库的默认票据
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable QueryInvoiceInfoByHouseID(string HouseID)
        {
            DataTable dt = new DataTable();
            // Returns only InvoiceType 0 invoices across every warehouse of the house. GROUP BY
            // collapses duplicates, so an invoice shared by two warehouses appears once.
            string strSql = @" select A.Invoice,A.InvoiceType from SH_StoreHouseInvoice A with (nolock)
 inner join SH_StoreHouse sh with (nolock) on A.StoreHouseID=sh.ID
 where sh.HouseId=@HouseID AND A.InvoiceType=0
 group by A.Invoice,A.InvoiceType ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", HouseID);
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 根据条件查询仓库
        /// </summary>
        /// <param name="Condition">条件</param>
        /// <returns></returns>
        public DataTable QueryStoreHouseByCondition(string Condition)
        {
            // Condition is appended right after WHERE 1=1, so it must begin with a connector such
            // as " AND ...". An empty string returns every warehouse.
            string strSql = @"SELECT S.ID,S.HouseId,C.ResName,StoreHouseName,SHManageUserID,SHManageUserName FROM SH_StoreHouse S WITH (NOLOCK)
LEFT JOIN CRM_HouseInfo C WITH (NOLOCK) ON C.ID=S.HouseId
WHERE 1=1" + Condition;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        #region 将楼盘数据库信息转成js数组
        public string StoreHouseGetJsArray(DBAccess[] dbArray,out long checkedDBAccessID)
        {

            // ht records DBAccessIDs already written, so a repeated ID appears once; its first
            // occurrence wins, including its IsChecked.
            Hashtable ht = new Hashtable();
            String strArray = string.Empty;
            long checkedID = 0;
            foreach (DBAccess item in dbArray)
            {
                if (!ht.ContainsKey(item.DBAccessID))
                {
                    if (!string.IsNullOrEmpty(strArray))
                    {
                        strArray += ",";
                    }
                    // Each entry becomes [id,isChecked,'name','connStr']. For example, ID 7 with
                    // IsChecked 1 and name A gives [7,1,'A',...].
                    strArray += "[" + item.DBAccessID + "," + item.IsChecked + ",'" + JsText(item.DBAccessName) + "','" + JsText(item.ConnStr) + "']";
                    ht.Add(item.DBAccessID, item.DBAccessName);
                    // If several distinct entries are checked, the last one becomes checkedID.
                    if (item.IsChecked == 1)
                    {
                        checkedID = item.DBAccessID;
                    }
                }
            }
            // With no checked entry, the first element becomes the default and is set to IsChecked
            // = 1 in the caller's array. This happens after the string is built, so the returned
            // text still shows its old flag.
            if (dbArray.Length > 0 && checkedID == 0)
            {
                checkedID = dbArray[0].DBAccessID;
                dbArray[0].IsChecked = 1;
            }

            // An empty array yields "[]" with checkedDBAccessID 0.
            checkedDBAccessID = checkedID;
            return "[" + strArray + "]";
        }

        /// <summary>
        /// 转义js字符串中的特殊字符
        /// </summary>
        private static string JsText(object value)
        {
            // null becomes an empty string. Backslashes are escaped first so those added for the
            // other characters aren't doubled. < and > become \x3C and \x3E so the text can't form
            // a tag inside an HTML script block.
            string s = Convert.ToString(value) ?? string.Empty;
            return s.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
                .Replace("\r", "\\r").Replace("\n", "\\n").Replace("<", "\\x3C").Replace(">", "\\x3E");
        }
        #endregion
    }
}
