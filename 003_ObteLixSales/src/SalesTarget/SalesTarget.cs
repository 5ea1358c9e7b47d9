/*
 * Data access for sales targets: a Sales_Target header per precinct, consultant and year, with
 * Sales_TargetItem detail rows. The read methods build SQL and return DataTables. TargetDelete,
 * save and Load pass their work to stored procedures; save and Load first turn a list of string
 * dictionaries into one XML string sent as @SaveStr. Procedure return codes are passed back, and
 * code -1000 is given a message saying the data already exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObteLix.Sales.SalesTarget
{
    public class SalesTarget
    {
        /// <summary>
        /// 获得统计年份
        /// </summary>
        /// <param name="precinctId">楼盘ID</param>
        /// <returns></returns>
        public System.Data.DataTable GetSaleYears(string precinctId)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            // A null or empty precinctId drops the where clause, so years across every precinct
            // are listed, each once because of the group by, newest first.
            sb.AppendFormat("select  SaleYear from Sales_Target {0} group by SaleYear order by SaleYear desc",
                string.IsNullOrEmpty(precinctId)?"":"where PrecinctID = @PrecinctID");

            COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
            // The parameter is added only when the where clause is present, which keeps the SQL
            // and the parameter list in step.
            if (!string.IsNullOrEmpty(precinctId))
            {
                param.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, precinctId);
            }

            System.Data.DataTable table = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sb.ToString(), param, table);

            return table;
        }
        /// <summary>
        /// 按档件条件查询销售目标信息
        /// </summary>
        /// <param name="pageSize"> 每页条数</param>
        /// <param name="currentPage">查询页码</param>
        /// <param name="condition">条件</param>
        public System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition,string orderby, out int totalCount)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            // Numbers the joined rows by TargetID, then TargetType, both descending, so the outer
            // filter can cut out one page.
            sb.AppendFormat("select * from (select row_number() over(order by d.TargetID desc, d.TargetType desc) rowIndex, d.*, c.HouseName,u.ConsultantName from Sales_TargetItem as d inner join");
            // condition is appended after "where 1=1", so it must start with "and" and may refer
            // only to alias a (Sales_Target) or b (CRM_HouseInfo) inside this subquery.
            sb.AppendFormat(" (select a.ID,b.HouseName from  Sales_Target a inner join  CRM_HouseInfo  b on a.PrecinctID = b.ID {0}) c ",
                    string.IsNullOrEmpty(condition) ? "" : "where 1=1 " + condition);
            sb.AppendFormat("on d.TargetID = c.ID ");
            // The left join keeps targets whose consultant has no matching user; for those rows
            // ConsultantName comes back null, because isnull only covers a matched user with a
            // null username.
            sb.AppendFormat(" left join (select a.ID,isnull(b.username,'') as ConsultantName from  Sales_Target a inner join  System_Users  b on a.ConsultantID = b.UserID ) u ");
            sb.AppendFormat("on d.TargetID = u.ID ");
            sb.AppendFormat(") list ");
            // currentPage is zero-based: with pageSize 20, currentPage 0 selects rows 1 to 20 and
            // currentPage 2 selects rows 41 to 60.
            sb.AppendFormat("where list.rowIndex between " + (pageSize * currentPage + 1) + " and  " + ((pageSize * (currentPage + 1))));

            // A second statement in the same batch counts the filtered items without paging, to
            // give the total for the pager; it repeats the same condition so the count matches the
            // set being paged.
            sb.AppendFormat(";select count(d.ID) from Sales_TargetItem as d inner join");
            sb.AppendFormat(" (select a.ID,b.HouseName from  Sales_Target a inner join  CRM_HouseInfo  b on a.PrecinctID = b.ID {0}) c ",
                    string.IsNullOrEmpty(condition) ? "" : "where 1=1 " + condition);
            sb.AppendFormat("on d.TargetID = c.ID");

            System.Data.DataSet ds = new System.Data.DataSet();
            COSystemLib.DataSource.Query(sb.ToString(), ds);

            // Tables[1] holds the count and Tables[0] the page, in the order of the two
            // statements.
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 返回销售目标信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public System.Data.DataTable GetTargetByID(bool isItem, string ID)
        {
            // By default ID is a target id and all of its items are returned, highest TargetType
            // first; when isItem is true, ID is an item id and only that item is selected.
            string sql = "select * from Sales_TargetItem where TargetID = @ID order by TargetType desc";

            if (isItem)
            {
                sql = "select * from Sales_TargetItem where ID = @ID";
            }

            COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
            param.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);

            System.Data.DataTable table = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, param, table);
            return table;
        }
        public System.Data.DataTable GetBasicTarget(string ID)
        {
            // Returns the header with the precinct's ResName and the creator's and consultant's
            // user names. Left joins keep the header when the house or either user is missing, and
            // isnull turns a missing consultant name into an empty string.
            string sql = @"select a.*, b.UserName,isnull(c.UserName,'') as ConsultantName 
from (select a.ID as ID,a.ConsultantID,  a.PrecinctID as PrecinctID, b.ResName, a.CreateUserID, a.CreateDate, a.SaleYear from Sales_Target a left join CRM_HouseInfo b on a.PrecinctID =  b.ID where a.ID = @ID" + " ) a \r\n" +
@"left join System_Users b on a.CreateUserID = b.UserID 
left join System_Users c on a.ConsultantID = c.UserID";

            COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
            param.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);

            System.Data.DataTable table = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, param, table);
            return table;
        }
        /// <summary>
        /// 销售目标删除
        /// </summary>
        /// <param name="ID">销售目标ID</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode TargetDelete(long ID, string createUserID, string ip)
        {
            COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
            param.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            param.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, createUserID);
            param.addParameter("@IP", System.Data.SqlDbType.VarChar, 100, ip);

            // Deletion is done by the Sales_TargetDel procedure, which is given the acting user id
            // and IP along with the target id.
            COSystemLib.Base.ReturnCode code = COSystemLib.DataSource.RunProc("Sales_TargetDel", param);
            return code;
        }

        /// <summary>
        /// 保存销售目标
        /// </summary>
        /// <param name="targetID">销售目标ID</param>
        /// <param name="houseID">项目ID</param>
        /// <param name="createUserID">创建者</param>
        /// <param name="table">保存信息</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode save(long targetID, long houseID, long consultantID, long createUserID, string saleYear,
            string ip, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> table)
        {
            // Each dictionary becomes one tar element whose attributes are its keys with escaped
            // values. For example, Month "1" and Amount "5&6" give <tar Month="1"
            // Amount="5&amp;6"  ></tar>. Keys are written as they are, so they must be valid
            // attribute names. An empty list gives just <root></root>.
            System.Text.StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"gbk\"?>");
            sb.AppendFormat("<root>");
            foreach (System.Collections.Generic.Dictionary<string, string> row in table)
            {
                sb.Append("<tar ");
                foreach (System.Collections.Generic.KeyValuePair<string, string> item in row)
                {
                    sb.AppendFormat("{0}=\"{1}\"  ", item.Key, System.Security.SecurityElement.Escape(item.Value));
                }
                sb.Append("></tar>");
            }
            sb.Append("</root>");
            COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
            param.addParameter("@Target_ID", System.Data.SqlDbType.BigInt, 8, targetID);
            param.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, houseID);
            param.addParameter("@ConsultantID", System.Data.SqlDbType.BigInt, 8, consultantID);
            param.addParameter("@SaleYear", System.Data.SqlDbType.VarChar, 80, saleYear);
            param.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, createUserID);
            // Size -1 is passed for the XML text, leaving its length open for the whole document.
            param.addParameter("@SaveStr", System.Data.SqlDbType.VarChar, -1, sb.ToString());
            param.addParameter("@IP", System.Data.SqlDbType.VarChar, 100, ip);

            COSystemLib.Base.ReturnCode code = COSystemLib.DataSource.RunProc("Sales_TargetSave", param);
            // Code -1000 from Sales_TargetSave gets a fixed message saying the data already
            // exists; any other code keeps the procedure's own summary.
            if(code.Code == -1000)
            {
                code.Summary = "该数据已经存在！";
            }
            return code;
        }

        /// <summary>
        /// 获取销售目标数据集
        /// </summary>
        /// <param name="createUserID">创建人</param>
        /// <param name="table">MXL数据集合</param>
        /// <param name="ds">销售目标数据集</param>
        /// <returns>执行结果</returns>
        public COSystemLib.Base.ReturnCode Load(long createUserID, string ip,
            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> table, System.Data.DataSet ds)
        {
            // Builds the same XML as save, but Load sends only the user, the XML and the IP, with
            // no target, house or year.
            System.Text.StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"gbk\"?>");
            sb.AppendFormat("<root>");
            foreach (System.Collections.Generic.Dictionary<string, string> row in table)
            {
                sb.Append("<tar ");
                foreach (System.Collections.Generic.KeyValuePair<string, string> item in row)
                {
                    sb.AppendFormat("{0}=\"{1}\"  ", item.Key, System.Security.SecurityElement.Escape(item.Value));
                }
                sb.Append("></tar>");
            }
            sb.Append("</root>");
            COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
            param.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, createUserID);
            param.addParameter("@SaveStr", System.Data.SqlDbType.VarChar, -1, sb.ToString());
            param.addParameter("@IP", System.Data.SqlDbType.VarChar, 100, ip);

            // ds is handed to RunProc along with the parameters, to carry the procedure's result
            // sets back to the caller.
            COSystemLib.Base.ReturnCode code = COSystemLib.DataSource.RunProc("Sales_TargetLoad", param, ds);

            // Same -1000 mapping as in save, so both callers show the same duplicate message.
            if (code.Code == -1000)
            {
                code.Summary = "该数据已经存在！";
            }
            return code;
        }
    }
}
