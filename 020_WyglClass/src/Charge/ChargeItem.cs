/*
 * Reads and writes the charge-item records in Wygl_Charge_ChargeItem, along with their linked menu
 * entries and charge standards. Read methods build SQL text, run it through COSystemLib.DataSource
 * and return DataTables or a DataSet. Write methods add column values to base.Parameters, add an
 * ID condition where needed, and finish with base.submit. Several lookups first run a role-check
 * script that decides whether to limit items to those granted to the current user's roles.
 * ToIdList turns comma-separated ID lists into plain numbers before they are spliced into SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using System.Web.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Web;
namespace WyglClass.Charge
{
    /// <summary>
    /// Passes the table name to BusinessBase in its constructor. Every write method adds its values
    /// to the inherited base.Parameters and then calls base.submit within the same call. The
    /// parameters must be in place before submit runs, because submit reads them to build the
    /// insert, update or delete.
    /// </summary>
    public class ChargeItem : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public ChargeItem() : base("Wygl_Charge_ChargeItem") { }

        #region 查询
        /// <summary>
        /// 模糊查询符合条件的所有记录
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable findChargeItem(string strWhere)
        {
            // Role-check script. It starts @count at 1 and drops it to 0 when any
            // System_RoleChargeItem row belongs to a role the user holds. It always returns
            // exactly one row with one column, NeedRoleCheck. For example, a user whose role has
            // two granted items gets 0 and is filtered. A user whose roles have no grants gets 1
            // and sees every item.
            string sql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))\r\nbegin\r\nselect @count=0\r\nend\t\r\nselect @count as NeedRoleCheck";
                     ParameterList param = new ParameterList();
            param.addParameter("@UserID",SqlDbType.Int,0,COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql,param,dt);
            // Rows[0][0] is safe to read because the script above selects a single value in every
            // case. A value of 0 means the user's roles carry item grants, so the result must be
            // narrowed to those grants.
            if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0])==0)
            {
                // Appends the role restriction to the caller's filter. If strWhere is null, C#
                // string concatenation still yields the restriction text alone. The user ID is a
                // number concatenated into the text, so the final query below runs without
                // parameters.
                strWhere +=  " and a.ID in (select ChargeItemID from System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = "+COSystemLib.Ado.SystemUsers.UserID+")) \n";
            }
            // ChargeItemName2 joins the name, a '[停用]' tag when IsWork is not '1', the tax rate
            // and the item code, each in brackets. A null IsWork counts as '1' and a null TaxRate
            // as 0. For example, name Water, rate 6, code A01 and IsWork '1' give Water[6][A01].
            // The rate text follows the column's own conversion format.
            sql = " Select A.*,B.ParamValueName As ChargeItemTypeName,C.ParamValueName As MeterTypeName, \n D.ParamValueName as ChargeItemClassName,E.ParamValueName as ChargeItemInTypeName,ISNULL(u1.UserName,'') AS OperatorUserName,ISNULL(u2.UserName,'') AS LastUpdateUserName,  \n case when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]'+'['+CONVERT(VARCHAR,isnull(a.TaxRate,0))+']'+'['+a.ChargeItem+']'  else a.ChargeItemName+'['+CONVERT(VARCHAR,isnull(a.TaxRate,0))+']' +'['+a.ChargeItem+']' end AS ChargeItemName2, ";
            // When the company ID is 132, ChargeItemName3 prefers HDChargeItemName from the yh
            // join. That join is added further down under the same test. Both checks must stay in
            // step, or the alias yh would be referenced without a join.
            if (new COSystemLib.Ado.SystemCompany().CompanyID == 132)
            {
                sql += " case when yh.ID is not null then yh.HDChargeItemName when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]' else  a.ChargeItemName end as ChargeItemName3,gt.GoodsTaxName GoodsTaxName2   ";
            }
            else
            {
                sql += " case when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]' else  a.ChargeItemName end as ChargeItemName3,gt.GoodsTaxName GoodsTaxName2   ";
            }
            // Four aliases of System_ParamValue resolve the item's type, meter type, class and
            // income type. Each alias is keyed by its own ParamTypeID. The joins are LEFT joins,
            // so an item with an unmatched code still appears, with a null name. GoodsTax must
            // match on both number and name.
            sql += " From Wygl_Charge_ChargeItem A  with (nolock) \n Left Join System_ParamValue B  with (nolock) On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue \n Left Join System_ParamValue C  with (nolock) On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue \n Left Join System_ParamValue D  with (nolock) On D.ParamTypeID=30350019 And A.ChargeItemClassID=D.ParamValue \n Left Join System_ParamValue E  with (nolock) On E.ParamTypeID=30350020 And A.ChargeItemInTypeID=E.ParamValue \n LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = A.OperatorUserID \n LEFT JOIN dbo.System_Users u2  with (nolock) ON u2.UserID = A.LastUpdateUserID \n LEFT JOIN Wygl_Charge_GoodsTax gt WITH(nolock) ON a.GoodsTaxNo = gt.GoodsTaxNo and a.GoodsTaxName=gt.GoodsTaxName \n";
            if (new COSystemLib.Ado.SystemCompany().CompanyID == 132)
            {
                sql += "LEFT JOIN YT_HD_ChargeItemDzInfo yh with(nolock) on yh.YTChargeItemName=A.ChargeItemName";
            }

            // The constant true condition lets every optional fragment, including the role
            // restriction, begin with "and".
            sql += " Where 1=1 \n";
            // The caller's fragment is appended verbatim after "Where 1=1". It must therefore
            // start with a connective such as " and" and may use the aliases A to E, u1, u2 and
            // gt.
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            sql += " Order By A.ChargeItem ";
            dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 模糊查询符合条件的所有记录
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable findChargeItemBank(string CustomerID, string HouseID, string strWhere)
        {
            DataTable dt = new DataTable();
            // Loads the BankRemitChargeArray list for one customer and house into a variable, then
            // lists every item. Flag is 1 when the item's ID appears in that comma list, split by
            // f_splitstr, and 0 otherwise. If no bank row matches, the variable stays '' and every
            // Flag is 0. If several rows match, the assignment form of SELECT leaves the variable
            // holding one row's value.
            string sql = "" +
                "declare @BankRemitChargeArray varchar(2000) \r\n" +
                "set @BankRemitChargeArray=''\r\n" +
                "select @BankRemitChargeArray=BankRemitChargeArray from Wygl_Tenement_CustomerBankInfo where CustomerID=@CustomerID and HouseID=@HouseID\r\n" +
                "select a.ID,case when b.ID is null then 0 else 1 end as Flag,case when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]' else  a.ChargeItemName end as ChargeItemName3 \r\n" +
                "from Wygl_Charge_ChargeItem a \r\n" +
                "left join Wygl_Charge_ChargeItem b on a.ID=b.ID and b.ID in(select * from f_splitstr(@BankRemitChargeArray,','))\r\n" +
                "";
            ParameterList param = new ParameterList();
            param.addParameter("@CustomerID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(CustomerID));
            param.addParameter("@HouseID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(HouseID));
            // No Where clause precedes this point, so the fragment lands directly after the left
            // join's ON condition. To filter rows, the caller's text has to supply its own WHERE.
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            sql += " Order By A.ChargeItem ";
            dt = new DataTable();
            COSystemLib.DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// 模糊查询符合条件的所有记录
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable findChargeItem(string strWhere, string HouseIDs)
        {
            // Same role check as in the single-argument findChargeItem. It runs before the house
            // list is parsed, so a malformed HouseIDs still costs this one query.
            string sql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))\r\nbegin\r\nselect @count=0\r\nend\t\r\nselect @count as NeedRoleCheck";
                     ParameterList param = new ParameterList();
            param.addParameter("@UserID",SqlDbType.Int,0,COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql,param,dt);
            if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0])==0)
            {
                strWhere +=  " and a.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = "+COSystemLib.Ado.SystemUsers.UserID+")) \n";
            }
            // Recursive CTE that climbs upward. It seeds with the given houses and repeatedly adds
            // each row's parent, because the join matches B.ParentID to A.ID. For example, for
            // house 300 under 20 under 1, House holds 300, 20 and 1. ToIdList throws
            // FormatException on a non-numeric entry before any further SQL runs.
            sql = " With House As (Select ParentID,ID From CRM_HouseInfo with (nolock)  Where ID IN(" + ToIdList(HouseIDs) + ")"
                + "\tUnion All "
                + " Select A.ParentID,A.ID From CRM_HouseInfo A   with (nolock) Inner Join House B On B.ParentID=A.ID )"
                + "  Select distinct A.*,B.ParamValueName As ChargeItemTypeName,C.ParamValueName As MeterTypeName, \n D.ParamValueName as ChargeItemClassName,E.ParamValueName as ChargeItemInTypeName,ISNULL(u1.UserName,'') AS OperatorUserName, \n " +
                  "a.ChargeItemName+'['+CONVERT(VARCHAR,isnull(a.TaxRate,0))+']' AS ChargeItemName2, ";
            // Unlike the single-argument overload, ChargeItemName2 here carries only the name and
            // tax rate, with no code and no disabled tag. ChargeItemName3 still uses the yh
            // mapping when the company ID is 132.
            if (new COSystemLib.Ado.SystemCompany().CompanyID == 132)
            {
                sql += " case when yh.ID is not null then yh.HDChargeItemName when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]' else  a.ChargeItemName end as ChargeItemName3 ";
            }
            else
            {
                sql += " case when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]' else  a.ChargeItemName end as ChargeItemName3 ";
            }
            // The inner joins keep only items that have a charge standard on some house in the
            // chain, matched through either the row's ID or its ParentID. DISTINCT removes the
            // repeats that occur when one item has standards on several of those houses.
            sql += " From Wygl_Charge_ChargeItem A  with (nolock) \n inner join  Wygl_Charge_ChargeStandard  cs  with (nolock) on A.ID=cs.ChargeItemID   inner join House h on (h.ParentID=cs.HouseID or h.ID=cs.HouseID )  "+
                " Left Join System_ParamValue B  with (nolock) On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue \n Left Join System_ParamValue C  with (nolock) On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue \n Left Join System_ParamValue D  with (nolock) On D.ParamTypeID=30350019 And A.ChargeItemClassID=D.ParamValue \n " +
                "Left Join System_ParamValue E  with (nolock) On E.ParamTypeID=30350020 And A.ChargeItemInTypeID=E.ParamValue \n LEFT JOIN dbo.System_Users  u1 with (nolock) ON u1.UserID = A.OperatorUserID \n";
            if (new COSystemLib.Ado.SystemCompany().CompanyID == 132)
            {
                sql += "LEFT JOIN YT_HD_ChargeItemDzInfo yh with(nolock) on yh.YTChargeItemName=A.ChargeItemName";
            }

            sql += " Where 1=1 \n";
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            sql += " Order By A.ChargeItem ";
            dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询拖收费用
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable findChargeItemByTuoshou(string strWhere, string HouseID)
        {
            DataTable dt = new DataTable();
            // This CTE walks downward instead, because the join matches B.ID to A.ParentID. It
            // seeds with the given houses and collects all of their descendants. Each
            // BankRemitChargeArray is turned into XML by replacing commas with element breaks. For
            // example, '3,7' becomes one <v> node per value, and nodes('/root/v') shreds these
            // into rows holding 3 and 7. The template's spaces surround each value.
            string sql = "   ;With House As (Select ParentID,ID From CRM_HouseInfo with (nolock)  Where ID IN(" + ToIdList(HouseID) + ")"
                + "\t\n Union All  \n Select A.ParentID,A.ID From CRM_HouseInfo A   with (nolock) Inner Join House B On B.ID=A.ParentID )"
                + "\t\n select b.BankRemitChargeArray as ID ,ci.ChargeItemName \n from \n (select HouseID,BankRemitChargeArray=convert(xml,' <root> <v>'+replace(BankRemitChargeArray,',',' </v> <v>')+' </v> </root>') from Wygl_Tenement_CustomerBankInfo)a \n outer apply \n (select BankRemitChargeArray=C.v.value('.','nvarchar(100)') from a.BankRemitChargeArray.nodes('/root/v')C(v))b \n inner join Wygl_Charge_ChargeItem ci with (nolock) on b.BankRemitChargeArray=ci.ID \n inner join House h with (nolock) on h.ID=a.HouseID \n where 1=1 \n";
            // The first half reads customer bank records, and the same strWhere is applied to it.
            // The fragment must therefore be valid against the aliases a, b, ci and h in both
            // halves.
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            // The second half takes lists from individual records. It uses the HouseID of their
            // Sales rows where TenementStatus is 1, and skips empty values. UNION merges both
            // halves and drops duplicate ID and name pairs. No ORDER BY is applied, so the row
            // order is not fixed.
            sql += " union \n select b.BankRemitChargeArray as ID ,ci.ChargeItemName \n from \n (select s.HouseID,BankRemitChargeArray=convert(xml,' <root> <v>'+replace(BankRemitChargeArray,',',' </v> <v>')+' </v> </root>') from Wygl_Tenement_IndividualInfo a \n inner join Wygl_Tenement_Sales s WITH(NOLOCK) on s.CustomerID=a.ID  and s.TenementStatus=1 \n )a  \n outer apply  \n (select BankRemitChargeArray=C.v.value('.','nvarchar(100)') from a.BankRemitChargeArray.nodes('/root/v')C(v))b \n inner join Wygl_Charge_ChargeItem ci with (nolock) on b.BankRemitChargeArray=ci.ID \n inner join House h with (nolock) on h.ID=a.HouseID \n where b.BankRemitChargeArray<>'' \n";

            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 模糊查询符合条件的所有记录
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable findChargeItemAll(string strWhere)
        {
            // Returns every item with its resolved parameter names and no role restriction. The
            // caller's filter is the only limit, and it must start with a connective such as "
            // and".
            string sql = " Select A.*,B.ParamValueName As ChargeItemTypeName,C.ParamValueName As MeterTypeName, \n D.ParamValueName as ChargeItemClassName,E.ParamValueName as ChargeItemInTypeName,ISNULL(u1.UserName,'') AS OperatorUserName \n From Wygl_Charge_ChargeItem A  with (nolock) \n Left Join System_ParamValue B  with (nolock)  On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue \n Left Join System_ParamValue C  with (nolock)  On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue \n Left Join System_ParamValue D  with (nolock) On D.ParamTypeID=30350019 And A.ChargeItemClassID=D.ParamValue \n Left Join System_ParamValue E  with (nolock) On E.ParamTypeID=30350020 And A.ChargeItemInTypeID=E.ParamValue \n LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = A.OperatorUserID \n Where 1=1 \n";

            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            sql += " Order By A.ChargeItem ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 根据房间获取收费项目列表
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <returns></returns>
        public DataTable findChargeItem2(string strWhere,string HouseID)
        {
            // The role restriction is kept in roleStr rather than being added to strWhere. It is
            // spliced in after "Where 1=1" along with the caller's fragment.
            string roleStr = "";
            string sql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeItem   with (nolock) where roleid in (select roleid from system_roleuser   with (nolock) where userid = @UserID))\r\nbegin\r\nselect @count=0\r\nend\t\r\nselect @count as NeedRoleCheck";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID",SqlDbType.Int,0,COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql,param,dt);
            if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0])==0)
            {
                roleStr =  " and a.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock)  where roleid in (select roleid from system_roleuser   with (nolock) where userid = "+COSystemLib.Ado.SystemUsers.UserID+")) \n";
            }
            string strSQL = "";
            // Null, empty and "0" all fall through to the else branch. In that case ToIdList is
            // never reached with a value it cannot parse.
            if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
            {
                // Given houses seed the CTE, which then climbs to every ancestor. A standard
                // placed on a building or on a higher level therefore also counts for the rooms
                // below it.
                strSQL = ";with cte as (select ID,ParentID from CRM_HouseInfo with (nolock) where ID  in (" + ToIdList(HouseID) +
                    ") union all select b.ID,b.ParentID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ID = c.ParentID\t ) ";
            }
            else
            {
                // Without a house, the seed is the set of houses assigned to the current user in
                // CRM_OperatorHouse, matched on OperatorCode. The same upward climb follows.
                strSQL = " ;WITH cte AS ( SELECT h.ID,h.ParentID FROM dbo.CRM_HouseInfo h with (nolock) inner join   CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode ="
                    + COSystemLib.Ado.SystemUsers.UserID + " UNION ALL\tSELECT b.ID,b.ParentID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ID = c.ParentID" +
                    "\t)  ";
            }
            // ChargeItem is selected only so that the ORDER BY below is allowed. SQL Server
            // requires ORDER BY columns to appear in the select list when SELECT DISTINCT is used.
            strSQL += " SELECT DISTINCT a.ID ,a.ChargeItem,a.ChargeItemName FROM Wygl_Charge_ChargeItem a   with (nolock) \r\n";
            strSQL += " INNER JOIN Wygl_Charge_ChargeStandard b   with (nolock) ON a.id=b.ChargeItemID \r\n";
            strSQL += " INNER JOIN cte ON cte.id=b.HouseID \r\n";
            strSQL += " Where 1=1 \n";
            strSQL += roleStr;
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSQL += strWhere;
            }
            
            strSQL += " Order By A.ChargeItem ";
            dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            // Drops the sort column after the query, so callers receive only ID and
            // ChargeItemName.
            dt.Columns.Remove("ChargeItem");
            return dt;
        }

        /// <summary>
        /// Same house and role logic as the overload above, but the columns are named Value and
        /// Label and there is no caller filter. With no ORDER BY, the row order is not fixed.
        /// </summary>
        public DataTable findChargeItem2(string HouseID)
        {
            string roleStr = "";
            string sql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeItem   with (nolock) where roleid in (select roleid from system_roleuser   with (nolock) where userid = @UserID))\r\nbegin\r\nselect @count=0\r\nend\t\r\nselect @count as NeedRoleCheck";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, param, dt);
            if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                roleStr = " and a.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock)  where roleid in (select roleid from system_roleuser   with (nolock) where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }
            string strSQL = "";
            if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
            {
                strSQL = ";with cte as (select ID,ParentID from CRM_HouseInfo with (nolock) where ID  in (" + ToIdList(HouseID) +
                    ") union all select b.ID,b.ParentID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ID = c.ParentID\t ) ";
            }
            else
            {
                strSQL = " ;WITH cte AS ( SELECT h.ID,h.ParentID FROM dbo.CRM_HouseInfo h with (nolock) inner join   CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode ="
                    + COSystemLib.Ado.SystemUsers.UserID + " UNION ALL\tSELECT b.ID,b.ParentID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ID = c.ParentID" +
                    "\t)  ";
            }
            strSQL += " SELECT DISTINCT a.ID Value,a.ChargeItemName Label FROM Wygl_Charge_ChargeItem a   with (nolock) \r\n";
            strSQL += " INNER JOIN Wygl_Charge_ChargeStandard b   with (nolock) ON a.id=b.ChargeItemID \r\n";
            strSQL += " INNER JOIN cte ON cte.id=b.HouseID \r\n";
            strSQL += " Where 1=1 \n";
            strSQL += roleStr;

            dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 模糊查询符合条件的所有记录
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable findChargeItemWithRowName(string strWhere)
        {
            // Uses the same role check and restriction as findChargeItem.
            string sql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))\r\nbegin\r\nselect @count=0\r\nend\t\r\nselect @count as NeedRoleCheck";
                     ParameterList param = new ParameterList();
            param.addParameter("@UserID",SqlDbType.Int,0,COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql,param,dt);
            if (COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0])==0)
            {
                strWhere +=  " and a.ID in (select ChargeItemID from System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = "+COSystemLib.Ado.SystemUsers.UserID+")) \n";
            }
            // The result columns are aliased with display captions, so consumers must read them by
            // those captions. IsWork is shown as '是' when the value is null or 1 and as '否'
            // otherwise. Here the comparison is numeric, whereas the other queries compare with
            // the text '1'.
            sql = " Select   A.ChargeItem as '编号', A.ChargeItemName as '名称',   B.ParamValueName As '费用类型', D.ParamValueName as '费用类别', E.ParamValueName as '费用收入类型', C.ParamValueName As '仪表类型',  A.GoodsTaxNo as '税目分类编码' ,  gt.GoodsTaxName as '税目分类编码名称' ,  A.TaxRate as '税率', ISNULL(u1.UserName,'') AS '添加人',  A.OperatorDate as '添加时间' ,  case when ISNULL(A.IsWork,1)=1 then '是' else '否' end as '是否有效', A.Taxcalculation as '计税方式编码', A.TaxcalculationName as '计税方式名称', A.Remark as '备注' From Wygl_Charge_ChargeItem A  with (nolock) \n Left Join System_ParamValue B  with (nolock) On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue \n Left Join System_ParamValue C  with (nolock) On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue \n Left Join System_ParamValue D  with (nolock) On D.ParamTypeID=30350019 And A.ChargeItemClassID=D.ParamValue \n Left Join System_ParamValue E  with (nolock) On E.ParamTypeID=30350020 And A.ChargeItemInTypeID=E.ParamValue \n LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = A.OperatorUserID \n LEFT JOIN Wygl_Charge_GoodsTax gt WITH(nolock) ON a.GoodsTaxNo = gt.GoodsTaxNo and a.GoodsTaxName=gt.GoodsTaxName \n Where 1=1 \n";

            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }

            sql += " Order By A.ChargeItem ";
            dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 检查费用项目编号是否已存在
        /// </summary>
        /// <param name="ChargeItem">费用项目编号</param>
        /// <param name="OldChargeItem">排除的原编号</param>
        /// <returns>bool</returns>
        public bool testChargeItem(string ChargeItem, string OldChargeItem)
        {
            // Counts rows whose code equals ChargeItem, leaving out OldChargeItem so that an
            // edited item does not collide with itself. For example, renaming A01 to A02 counts
            // rows with code A02 that are not A01. One such row gives true, meaning the code is
            // taken. Both values pass through CStrToSqlStr before they are quoted.
            try
            {
                String sql = " Select Count(*) From Wygl_Charge_ChargeItem  with (nolock) ";
                if (ChargeItem != null && !ChargeItem.Equals(""))
                {
                    sql += " Where ChargeItem In ('" + PublicFuction.CStrToSqlStr(ChargeItem) + "') ";
                }
                if (OldChargeItem != null && !OldChargeItem.Equals(""))
                {
                    sql += " And ChargeItem Not In ('" + PublicFuction.CStrToSqlStr(OldChargeItem) + "') ";
                }
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                // Count(*) always returns one row, so Rows[0][0] exists whenever the query
                // succeeds.
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any exception yields true, so a failed check is read as "already exists".
                return true;
            }
        }
        #endregion

        /// <summary>
        /// 查询是否存在此科目ID
        /// </summary>
        /// <param name="AccountCode"></param>
        /// <returns></returns>
        public bool IsAccountCodeExist(string AccountCode)
        {
            // Returns true as soon as one item holds the account code. A null code is passed
            // through CNullToStr before binding.
            string sql = "SELECT 1 FROM dbo.Wygl_Charge_ChargeItem with (nolock) WHERE AccountCode=@AccountCode";
            ParameterList param = new ParameterList();
            param.addParameter("@AccountCode", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(AccountCode));
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, param, dt);
            if (dt.Rows.Count > 0)
                return true;
            else
                return false;
        }


        #region 增加
        /// <summary>
        /// 增加一个记录到数据库
        /// </summary>
        /// <returns>Int</returns>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate, string CW_Code, string CW_Name, string GoodsTaxNo,
            string ChargeItemBusiness, string ChargeItemBusinessID, string IsNoNc, string IsNoDzBill, string Lslbs, string GoodsTaxName, string Taxcalculation, string TaxcalculationName, string TaxPre, string TaxPreCon, string IsDeduct, string IsOpenAccount = "0", string AccountCode = "", string IsPre = "1", decimal PrePayRate = 0, int Quota = 0, int IsAppHide = 0, int IsPostMsg = 0, string BillTypes = "", string DrpZZSTSGL = "", decimal DiscountRate = 0)
        {
            // Each flag given as text is passed through CNullToInt and back to text, so the stored
            // value is an integer string. Both OperatorUserID and LastUpdateUserID are set to the
            // current user. Quota, IsAppHide and IsPostMsg are ints, yet they go through
            // CNullToStr.
            base.Parameters.addParameter("@ChargeItem", ChargeItem);
            base.Parameters.addParameter("@ChargeItemName", ChargeItemName); base.Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID); base.Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID.ToString()); base.Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID.ToString()); base.Parameters.addParameter("@BillPrintType", BillPrintType.ToString()); base.Parameters.addParameter("@OperatorUserID", COSystemLib.Ado.SystemUsers.UserID.ToString()); base.Parameters.addParameter("@LastUpdateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
            base.Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            base.Parameters.addParameter("@CW_Code", COSystemLib.Base.PublicFuction.CNullToStr(CW_Code)); base.Parameters.addParameter("@CW_Name", COSystemLib.Base.PublicFuction.CNullToStr(CW_Name));
            base.Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            base.Parameters.addParameter("@GoodsTaxName", GoodsTaxName);
            base.Parameters.addParameter("@Taxcalculation", Taxcalculation); base.Parameters.addParameter("@TaxcalculationName", TaxcalculationName); base.Parameters.addParameter("@ChargeItemBusiness", ChargeItemBusiness); base.Parameters.addParameter("@ChargeItemBusinessID", ChargeItemBusinessID);
            base.Parameters.addParameter("@IsNoNc", COSystemLib.Base.PublicFuction.CNullToInt(IsNoNc).ToString());
            base.Parameters.addParameter("@IsNoDzBill", COSystemLib.Base.PublicFuction.CNullToInt(IsNoDzBill).ToString());
            base.Parameters.addParameter("@Lslbs", COSystemLib.Base.PublicFuction.CNullToInt(Lslbs).ToString());
            base.Parameters.addParameter("@TaxPre", COSystemLib.Base.PublicFuction.CNullToInt(TaxPre).ToString());
            base.Parameters.addParameter("@TaxPreCon", COSystemLib.Base.PublicFuction.CNullToInt(TaxPreCon).ToString());
            base.Parameters.addParameter("@IsDeduct", COSystemLib.Base.PublicFuction.CNullToInt(IsDeduct).ToString());
            base.Parameters.addParameter("@IsOpenAccount", COSystemLib.Base.PublicFuction.CNullToStr(IsOpenAccount));
            base.Parameters.addParameter("@AccountCode", COSystemLib.Base.PublicFuction.CNullToStr(AccountCode));
            base.Parameters.addParameter("@IsPre", COSystemLib.Base.PublicFuction.CNullToInt(IsPre).ToString());
            base.Parameters.addParameter("@Quota", COSystemLib.Base.PublicFuction.CNullToStr(Quota));
            base.Parameters.addParameter("@IsAppHide", COSystemLib.Base.PublicFuction.CNullToStr(IsAppHide));
            base.Parameters.addParameter("@IsPostMsg", COSystemLib.Base.PublicFuction.CNullToStr(IsPostMsg));
            base.Parameters.addParameter("@BillTypes", COSystemLib.Base.PublicFuction.CNullToStr(BillTypes));
            base.Parameters.addParameter("@ZZSTSGL", COSystemLib.Base.PublicFuction.CNullToStr(DrpZZSTSGL));
            // With an empty IsWork the column is left out of the insert, so the stored value comes
            // from the table rather than from this call.
            if (!string.IsNullOrEmpty(IsWork))
            {
                base.Parameters.addParameter("@IsWork", IsWork);
            }
            base.Parameters.addParameter("@TaxRate", TaxRate.ToString());
            base.Parameters.addParameter("@PrePayRate", PrePayRate.ToString());
            base.Parameters.addParameter("@DiscountRate", DiscountRate.ToString());
            // MeterTypeID and Remark are sent only when they are non-null. A null value keeps the
            // column out of the insert entirely.
            if (MeterTypeID != null) base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);

            // The insert is logged, and the result of base.submit is returned unchanged.
            return base.submit(COSystemLib.BusinessBase.OperatorType.insert, COSystemLib.BusinessBase.LoggerType.YES);
        }

        /// <summary>
        /// 增加一个记录到数据库
        /// </summary>
        /// <returns>Int</returns>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind)
        {
            // Forwards to the full overload with these values: IsWork empty, so it is omitted; tax
            // and prepay rates 0; financial and tax text empty; ChargeItemBusinessID and the flags
            // IsNoNc through IsOpenAccount "0"; IsPre "1". Quota, the app and message flags,
            // BillTypes, ZZSTSGL and DiscountRate keep their optional defaults.
            return add(ChargeItem, ChargeItemName, ChargeItemTypeID, MeterTypeID,
            Remark, ChargeItemClassID, ChargeItemInTypeID, BillPrintType, ChargeItemAccountKind, "", new decimal(), "", "", "", "", "0", "0", "0", "0", "", "", "", "0", "0", "0", "0", "", "1", new decimal());
        }

        /// <summary>
        /// 增加一个记录到数据库
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeItemName"></param>
        /// <param name="ChargeItemTypeID"></param>
        /// <param name="MeterTypeID"></param>
        /// <param name="BillType"></param>
        /// <returns></returns>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string BillType, string Remark)
        {
            // A narrow insert that writes a @BillType value. None of the tax, flag or user columns
            // that the other add overloads set are included.
            base.Parameters.addParameter("@ChargeItem", ChargeItem);
            base.Parameters.addParameter("@ChargeItemName", ChargeItemName); base.Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID); if (MeterTypeID != null) base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
            base.Parameters.addParameter("@BillType", BillType); if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            return base.submit(COSystemLib.BusinessBase.OperatorType.insert, COSystemLib.BusinessBase.LoggerType.YES);
        }

        /// <summary>
        /// 新费用项目
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeItemName"></param>
        /// <param name="ChargeItemTypeID"></param>
        /// <param name="MeterTypeID"></param>
        /// <param name="Remark"></param>
        /// <param name="MenuName"></param>
        /// <param name="FatherMenuID"></param>
        /// <param name="ChargeItemClassID"></param>
        /// <param name="ChargeItemInTypeID"></param>
        /// <param name="BillPrintType"></param>
        /// <param name="ChargeItemAccountKind"></param>
        /// <returns></returns>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate, string CW_Code, string CW_Name, string GoodsTaxNo, string ChargeItemBusiness,
            string ChargeItemBusinessID, string IsNoNc, string IsNoDzBill, string Lslbs, string GoodsTaxName, string Taxcalculation, string TaxcalculationName, string TaxPre, string TaxPreCon, string IsDeduct, string IsOpenAccount = "0", string AccountCode = "", string IsPre = "1", decimal PrePayRate = 0, int Quota = 0, int IsAppHide = 0, int IsPostMsg = 0, string BillTypes = "", string DrpZZSTSGL = "", decimal DiscountRate = 0)
        {
            // Creates the menu entry first. The stored procedure receives the name, the parent, a
            // fixed payment-page URL and the session user. HttpContext.Current.Session["UserID"]
            // must be set, or ToString on it throws. A negative return Code stops the method
            // before any item is written.
            string url = "";
            url = "charge/ChargePay/ActuralPaymentIndex.aspx";
            ParameterList addParam = new ParameterList();
            addParam.addParameter("@MenuName", SqlDbType.VarChar, 100, MenuName);
            addParam.addParameter("@FatherMenuID", SqlDbType.VarChar, 100, FatherMenuID);
            addParam.addParameter("@URL", SqlDbType.VarChar, 200, url);
            addParam.addParameter("@UserID", SqlDbType.Int, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
            COSystemLib.Base.ReturnCode rtnMessage = DataSource.RunProc("System_AddSelfDefineMenuForChargeItem", addParam);
            if (rtnMessage.Code < 0) { throw new Exception(rtnMessage.Summary); }
            // Takes the MenuID from the System_Menu row with the highest id. This relies on that
            // row being the one the procedure just created, because that ID is then stored on the
            // new item through @MenuID.
            string SqlStr = "SELECT TOP 1 * FROM [System_Menu]  with (nolock) ORDER BY id desc \r\n";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(SqlStr, null, dt);
            string MenuID = dt.Rows[0]["MenuID"].ToString();
            base.Parameters.addParameter("@ChargeItem", ChargeItem);
            base.Parameters.addParameter("@ChargeItemName", ChargeItemName); base.Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID); base.Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID); base.Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID); base.Parameters.addParameter("@BillPrintType", BillPrintType); base.Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            base.Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            base.Parameters.addParameter("@GoodsTaxName", GoodsTaxName);
            base.Parameters.addParameter("@Taxcalculation", Taxcalculation); base.Parameters.addParameter("@TaxcalculationName", TaxcalculationName); base.Parameters.addParameter("@ChargeItemBusiness", ChargeItemBusiness); base.Parameters.addParameter("@ChargeItemBusinessID", ChargeItemBusinessID);
            base.Parameters.addParameter("@OperatorUserID", COSystemLib.Ado.SystemUsers.UserID.ToString()); base.Parameters.addParameter("@LastUpdateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
            base.Parameters.addParameter("@IsNoNc", COSystemLib.Base.PublicFuction.CNullToInt(IsNoNc).ToString());
            base.Parameters.addParameter("@IsNoDzBill", COSystemLib.Base.PublicFuction.CNullToInt(IsNoDzBill).ToString());
            base.Parameters.addParameter("@Lslbs", COSystemLib.Base.PublicFuction.CNullToInt(Lslbs).ToString());
            base.Parameters.addParameter("@TaxPre", COSystemLib.Base.PublicFuction.CNullToInt(TaxPre).ToString());
            base.Parameters.addParameter("@TaxPreCon", COSystemLib.Base.PublicFuction.CNullToInt(TaxPreCon).ToString());
            base.Parameters.addParameter("@IsDeduct", COSystemLib.Base.PublicFuction.CNullToInt(IsDeduct).ToString());
            base.Parameters.addParameter("@IsPre", COSystemLib.Base.PublicFuction.CNullToInt(IsPre).ToString());
            base.Parameters.addParameter("@BillTypes", BillTypes);
            base.Parameters.addParameter("@ZZSTSGL", COSystemLib.Base.PublicFuction.CNullToStr(DrpZZSTSGL));
            // An empty IsWork keeps the column out of the insert. Null MeterTypeID and Remark are
            // handled the same way below.
            if (!string.IsNullOrEmpty(IsWork))
            {
                base.Parameters.addParameter("@IsWork", IsWork);
            }
            base.Parameters.addParameter("@TaxRate", TaxRate.ToString());
            if (MeterTypeID != null) base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            base.Parameters.addParameter("@MenuID", MenuID); base.Parameters.addParameter("@CW_Code", COSystemLib.Base.PublicFuction.CNullToStr(CW_Code)); base.Parameters.addParameter("@CW_Name", COSystemLib.Base.PublicFuction.CNullToStr(CW_Name));
            base.Parameters.addParameter("@IsOpenAccount", COSystemLib.Base.PublicFuction.CNullToStr(IsOpenAccount));
            base.Parameters.addParameter("@AccountCode", COSystemLib.Base.PublicFuction.CNullToStr(AccountCode));
            base.Parameters.addParameter("@Quota", COSystemLib.Base.PublicFuction.CNullToStr(Quota));
            base.Parameters.addParameter("@PrePayRate", PrePayRate.ToString());
            base.Parameters.addParameter("@DiscountRate", DiscountRate.ToString());
            base.Parameters.addParameter("@IsAppHide", COSystemLib.Base.PublicFuction.CNullToStr(IsAppHide));
            base.Parameters.addParameter("@IsPostMsg", COSystemLib.Base.PublicFuction.CNullToStr(IsPostMsg));
            return base.submit(COSystemLib.BusinessBase.OperatorType.insert, COSystemLib.BusinessBase.LoggerType.YES);
        }
        /// <summary>
        /// 新费用项目
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeItemName"></param>
        /// <param name="ChargeItemTypeID"></param>
        /// <param name="MeterTypeID"></param>
        /// <param name="Remark"></param>
        /// <param name="MenuName"></param>
        /// <param name="FatherMenuID"></param>
        /// <param name="ChargeItemClassID"></param>
        /// <param name="ChargeItemInTypeID"></param>
        /// <param name="BillPrintType"></param>
        /// <param name="ChargeItemAccountKind"></param>
        /// <returns></returns>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind)
        {
            // Forwards to the menu-creating overload with the same default values as the short
            // int-based add.
            return add(ChargeItem, ChargeItemName, ChargeItemTypeID, MeterTypeID,
              Remark, MenuName, FatherMenuID, ChargeItemClassID, ChargeItemInTypeID, BillPrintType, ChargeItemAccountKind, "", new decimal(), "", "", "", "", "0", "0", "0", "0", "", "", "", "0", "0", "0", "0", "", "1", new decimal());
        }
        #endregion

        #region 修改
        /// <summary>
        /// 根据ID更新费用项目
        /// </summary>
        /// <returns>Int</returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string ID, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate)
        {
            // Updates the row with the given ID, logging the change. IsWork is sent only when it
            // is non-empty, and Remark only when it is non-null.
            base.Parameters.addParameter("@ChargeItem", ChargeItem);
            base.Parameters.addParameter("@ChargeItemName", ChargeItemName); base.Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID); base.Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID.ToString()); base.Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID.ToString()); base.Parameters.addParameter("@BillPrintType", BillPrintType.ToString()); base.Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            if (!string.IsNullOrEmpty(IsWork))
            {
                base.Parameters.addParameter("@IsWork", IsWork);
            }
            base.Parameters.addParameter("@TaxRate", TaxRate.ToString());
            // A meter type is kept only for ChargeItemTypeID "2"; every other type stores "0". For
            // example, type "1" with meter "5" saves "0". ChargeItemTypeID is dereferenced only
            // when MeterTypeID is non-null.
            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                base.Parameters.addParameter("@MeterTypeID", "0");
            }

            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            // long.Parse makes sure the condition contains a number. A non-numeric ID throws
            // FormatException before submit runs.
            base.Parameters.addConditions("AND", "ID=" + long.Parse(ID).ToString());
            return base.submit(COSystemLib.BusinessBase.OperatorType.update, COSystemLib.BusinessBase.LoggerType.YES);
        }
        /// <summary>
        /// 根据ID更新费用项目
        /// </summary>
        /// <param name="ID">费用项目ID</param>
        /// <param name="ChargeItem">费用项目编号</param>
        /// <param name="BillPrintType">票据打印类型</param>
        /// <returns>Int</returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, string ID, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind)
        {
            // Forwards with IsWork empty, so it is not changed, and TaxRate 0.
            return update(ChargeItem, ChargeItemName, ChargeItemTypeID, MeterTypeID,
            Remark, ID, ChargeItemClassID, ChargeItemInTypeID, BillPrintType, ChargeItemAccountKind, "", new decimal());
        }

        /// <summary>
        /// 更改费用项目
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeItemName"></param>
        /// <param name="ChargeItemTypeID"></param>
        /// <param name="MeterTypeID"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <param name="MenuName"></param>
        /// <param name="FatherMenuID"></param>
        /// <param name="ChargeItemClassID"></param>
        /// <param name="ChargeItemInTypeID"></param>
        /// <param name="BillPrintType"></param>
        /// <param name="ChargeItemAccountKind"></param>
        /// <returns></returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, string ID, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate)
        {
            //更改菜单
            string sqlstr = "UPDATE System_Menu SET MenuName=@MenuName,FatherMenuID=@FatherMenuID WHERE [MenuID]=(select menuid from Wygl_Charge_ChargeItem where ID=@ID) \r\n";
            // Renames and moves the item's menu through its stored menuid before the item row is
            // updated. If the item has no menu, the subquery yields null and no menu row changes.
            // A negative Code throws, so the item is left untouched.
            ParameterList menuParam = new ParameterList();
            menuParam.addParameter("@MenuName", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(MenuName));
            menuParam.addParameter("@FatherMenuID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(FatherMenuID));
            menuParam.addParameter("@ID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ID));
            COSystemLib.Base.ReturnCode rtn = DataSource.Execute(sqlstr, menuParam);
            if (rtn.Code < 0)
            {
                throw new Exception(rtn.Summary);
            }

            base.Parameters.addParameter("@ChargeItem", ChargeItem);
            base.Parameters.addParameter("@ChargeItemName", ChargeItemName); base.Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID); base.Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID); base.Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID); base.Parameters.addParameter("@BillPrintType", BillPrintType); base.Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            if (!string.IsNullOrEmpty(IsWork))
            {
                base.Parameters.addParameter("@IsWork", IsWork);
            }
            base.Parameters.addParameter("@TaxRate", TaxRate.ToString());
            // Applies the same meter-type rule as the other updates: the value is kept only for
            // type "2".
            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                base.Parameters.addParameter("@MeterTypeID", "0");
            }

            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            base.Parameters.addConditions("AND", "ID=" + long.Parse(ID).ToString());
            return base.submit(COSystemLib.BusinessBase.OperatorType.update, COSystemLib.BusinessBase.LoggerType.YES);
        }

        /// <summary>
        /// 更改费用项目
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeItemName"></param>
        /// <param name="ChargeItemTypeID"></param>
        /// <param name="MeterTypeID"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <param name="MenuName"></param>
        /// <param name="FatherMenuID"></param>
        /// <param name="ChargeItemClassID"></param>
        /// <param name="ChargeItemInTypeID"></param>
        /// <param name="BillPrintType"></param>
        /// <param name="ChargeItemAccountKind"></param>
        /// <returns></returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, string ID, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind)
        {
            // Forwards to the menu-updating overload with IsWork empty and TaxRate 0.
            return update(ChargeItem, ChargeItemName, ChargeItemTypeID, MeterTypeID,
             Remark, ID, MenuName, FatherMenuID, ChargeItemClassID, ChargeItemInTypeID, BillPrintType, ChargeItemAccountKind, "", new decimal());
        }

        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, string BillType, string ID)
        {
            base.Parameters.addParameter("@ChargeItem", ChargeItem);
            base.Parameters.addParameter("@ChargeItemName", ChargeItemName); base.Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);
            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                base.Parameters.addParameter("@MeterTypeID", "0");
            }
            base.Parameters.addParameter("@BillType", BillType); if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            base.Parameters.addConditions("AND", "ID=" + long.Parse(ID).ToString());
            return base.submit(COSystemLib.BusinessBase.OperatorType.update, COSystemLib.BusinessBase.LoggerType.YES);
        }
        #endregion

        #region 删除
        /// <summary>
        /// 根据ID删除费用项目
        /// </summary>
        /// <param name="ID">费用项目ID</param>
        /// <returns>Int</returns>
        public int delete(string ID)
        {

            // Deletes by parsed numeric ID through base.submit. No logger type is passed here,
            // unlike the insert and update calls.
            base.Parameters.addConditions("AND", "ID=" + long.Parse(ID).ToString());
            return base.submit(COSystemLib.BusinessBase.OperatorType.delete);
        }
        #endregion

        #region 其他方法
        /// <summary>
        /// 删除费用项目，及其菜单
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delAll(string ID)
        {
            // Builds and runs three deletes in this order: role rights on the items' menus, then
            // the menus, then the items. The menus are found through the item rows, so the items
            // must go last. Every statement skips items that are still referenced by a charge
            // standard. For example, "5, 8" becomes "5,8". If item 8 has a standard, only item 5,
            // its menu and its rights are removed.
            string sql = " Declare @ID varchar(max)  \n Set @ID='" + ToIdList(ID) + "' \n Declare @ExecStr varchar(max) \n Set @ExecStr='DELETE FROM System_RoleRight WHERE [MenuID] IN(SELECT menuid FROM [Wygl_Charge_ChargeItem] WHERE id IN ('+@ID+') ' \n Set @ExecStr=@ExecStr+ ' And ID NOT IN ( Select ChargeItemID From Wygl_Charge_ChargeStandard Where ChargeItemID IN ('+@ID+') ) )' \n Set @ExecStr=@ExecStr+ 'DELETE FROM System_Menu WHERE [MenuID] IN(SELECT menuid FROM [Wygl_Charge_ChargeItem] WHERE id IN ('+@ID+') ' \n Set @ExecStr=@ExecStr+ ' And ID NOT IN ( Select ChargeItemID From Wygl_Charge_ChargeStandard Where ChargeItemID IN ('+@ID+') ) )' \n Set @ExecStr=@ExecStr+ 'Delete Wygl_Charge_ChargeItem Where ID In ('+@ID+') ' \n Set @ExecStr=@ExecStr+ ' And ID NOT IN ( Select ChargeItemID From Wygl_Charge_ChargeStandard Where ChargeItemID IN ('+@ID+') ) ' \n Exec(@ExecStr) \n ";
            // Returns the Code from the Execute result.
            return COSystemLib.DataSource.Execute(sql, null).Code;
        }
        /// <summary>
        /// 根据费用项目获取它的菜单(MenuName,AdvName,FatherID)
        /// </summary>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public DataTable GetItemMenu(string MenuID)
        {
            // Self-joins System_Menu to return the menu's name together with its parent's ID and
            // name. The LEFT JOIN leaves the parent columns null for a top-level menu.
            string sql = "SELECT a.[MenuName],b.[MenuID] AS FatherMenuID,b.[MenuName] AS FatherMenuName FROM [System_Menu] a  with (nolock) \r\n" +
            "LEFT JOIN [System_Menu] b  with (nolock) ON a.[FatherMenuID]=b.[MenuID] where a.MenuID=@MenuID \r\n";
            ParameterList param = new ParameterList();
            param.addParameter("@MenuID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(MenuID));
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// 复制模板
        /// </summary>
        /// <param name="fromHouseId">源房间ID</param>
        /// <param name="toHouseId">目标房间ID</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode CopyPrecinctStandard(long fromHouseId, long toHouseId, string ChargeList, string ChargeStandardList)
        {
            // Runs Charge_ChargeStandard_Copy between two houses with the selected charge and
            // standard lists, and returns the procedure's ReturnCode.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FromHouseID", SqlDbType.BigInt, 0, fromHouseId);
            paramList.addParameter("@ToHouseID", SqlDbType.BigInt, 0, toHouseId);
            paramList.addParameter("@ChargeList", SqlDbType.VarChar, 0, ChargeList);
            paramList.addParameter("@ChargeStandardList", SqlDbType.VarChar, 0, ChargeStandardList);

            DataTable newDT = new DataTable();
            COSystemLib.Base.ReturnCode ret = DataSource.RunProc("Charge_ChargeStandard_Copy", paramList, newDT);
            // When the procedure also returns a result set, the first cell of its first row
            // replaces Summary. The message the caller sees then comes from that cell.
            if (newDT != null && newDT.Rows.Count > 0)
            {
                ret.Summary = PublicFuction.CNullToStr(newDT.Rows[0][0]);
            }
            return ret;
        }
        /// <summary>
        /// 更改费用项目
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeItemName"></param>
        /// <param name="ChargeItemTypeID"></param>
        /// <param name="MeterTypeID"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <param name="MenuName"></param>
        /// <param name="FatherMenuID"></param>
        /// <param name="ChargeItemClassID"></param>
        /// <param name="ChargeItemInTypeID"></param>
        /// <param name="BillPrintType"></param>
        /// <param name="ChargeItemAccountKind"></param>
        /// <returns></returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, string ID, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate, string GoodsTaxNo, string CW_Code, string CW_Name, string ChargeItemBusiness, string ChargeItemBusinessID, string IsNoNc, string IsNoDzBill, string Lslbs, string GoodsTaxName, string Taxcalculation, string TaxcalculationName, string TaxPre, string TaxPreCon, string IsDeduct, string IsOpenAccount = "0", string AccountCode = "", string IsPre = "1", decimal PrePayRate = 0, int Quota = 0, int IsAppHide = 0, int IsPostMsg = 0, string BillTypes = "", string DrpZZSTSGL = "", decimal DiscountRate = 0)
        {
            //更改菜单
            string sqlstr = "UPDATE System_Menu SET MenuName=@MenuName,FatherMenuID=@FatherMenuID WHERE [MenuID]=(select menuid from Wygl_Charge_ChargeItem where ID=@ID) \r\n";
            // Same menu step as the twelve-argument menu update: it must succeed before the item
            // columns are written.
            ParameterList menuParam = new ParameterList();
            menuParam.addParameter("@MenuName", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(MenuName));
            menuParam.addParameter("@FatherMenuID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(FatherMenuID));
            menuParam.addParameter("@ID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ID));
            COSystemLib.Base.ReturnCode rtn = DataSource.Execute(sqlstr, menuParam);
            if (rtn.Code < 0)
            {
                throw new Exception(rtn.Summary);
            }
            base.Parameters.addParameter("@ChargeItem", ChargeItem);
            base.Parameters.addParameter("@ChargeItemName", ChargeItemName); base.Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID); base.Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID); base.Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID); base.Parameters.addParameter("@BillPrintType", BillPrintType); base.Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind); base.Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            base.Parameters.addParameter("@GoodsTaxName", GoodsTaxName);
            base.Parameters.addParameter("@Taxcalculation", Taxcalculation); base.Parameters.addParameter("@TaxcalculationName", TaxcalculationName);
            base.Parameters.addParameter("@CW_Code", COSystemLib.Base.PublicFuction.CNullToStr(CW_Code)); base.Parameters.addParameter("@CW_Name", COSystemLib.Base.PublicFuction.CNullToStr(CW_Name)); base.Parameters.addParameter("@ChargeItemBusiness", COSystemLib.Base.PublicFuction.CNullToStr(ChargeItemBusiness)); base.Parameters.addParameter("@ChargeItemBusinessID", COSystemLib.Base.PublicFuction.CNullToStr(ChargeItemBusinessID));
            base.Parameters.addParameter("@IsNoNc", COSystemLib.Base.PublicFuction.CNullToInt(IsNoNc).ToString());
            base.Parameters.addParameter("@IsNoDzBill", COSystemLib.Base.PublicFuction.CNullToInt(IsNoDzBill).ToString());
            base.Parameters.addParameter("@Lslbs", COSystemLib.Base.PublicFuction.CNullToInt(Lslbs).ToString());
            base.Parameters.addParameter("@TaxPre", COSystemLib.Base.PublicFuction.CNullToInt(TaxPre).ToString());
            base.Parameters.addParameter("@TaxPreCon", COSystemLib.Base.PublicFuction.CNullToInt(TaxPreCon).ToString());
            base.Parameters.addParameter("@IsDeduct", COSystemLib.Base.PublicFuction.CNullToInt(IsDeduct).ToString());
            base.Parameters.addParameter("@IsOpenAccount", COSystemLib.Base.PublicFuction.CNullToStr(IsOpenAccount));
            base.Parameters.addParameter("@AccountCode", COSystemLib.Base.PublicFuction.CNullToStr(AccountCode));
            base.Parameters.addParameter("@IsPre", COSystemLib.Base.PublicFuction.CNullToInt(IsPre).ToString()); base.Parameters.addParameter("@Quota", COSystemLib.Base.PublicFuction.CNullToInt(Quota).ToString()); base.Parameters.addParameter("@IsAppHide", COSystemLib.Base.PublicFuction.CNullToInt(IsAppHide).ToString());
            base.Parameters.addParameter("@IsPostMsg", COSystemLib.Base.PublicFuction.CNullToInt(IsPostMsg).ToString());
            base.Parameters.addParameter("@BillTypes", COSystemLib.Base.PublicFuction.CNullToStr(BillTypes));
            base.Parameters.addParameter("@LastUpdateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
            // LastUpdateTime is sent as text formatted by the current culture, produced by
            // DateTime.Now.ToString().
            base.Parameters.addParameter("@LastUpdateTime", System.DateTime.Now.ToString());
            base.Parameters.addParameter("@ZZSTSGL", COSystemLib.Base.PublicFuction.CNullToStr(DrpZZSTSGL));
            if (!string.IsNullOrEmpty(IsWork))
            {
                base.Parameters.addParameter("@IsWork", IsWork);
            }
            base.Parameters.addParameter("@TaxRate", TaxRate.ToString());
            base.Parameters.addParameter("@PrePayRate", PrePayRate.ToString());
            base.Parameters.addParameter("@DiscountRate", DiscountRate.ToString());
            // The meter type is kept only for type "2"; every other type stores "0".
            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                base.Parameters.addParameter("@MeterTypeID", "0");
            }

            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            base.Parameters.addConditions("AND", "ID=" + long.Parse(ID).ToString());
            return base.submit(COSystemLib.BusinessBase.OperatorType.update, COSystemLib.BusinessBase.LoggerType.YES);
        }
        /// <summary>
        /// Same column set as the menu-aware full update above, but it makes no menu change and
        /// takes the class and income type as ints.
        /// </summary>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID,
            string Remark, string ID, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate, string GoodsTaxNo, string CW_Code, string CW_Name, string ChargeItemBusiness, string ChargeItemBusinessID,
            string IsNoNc, string IsNoDzBill, string Lslbs, string GoodsTaxName, string Taxcalculation, string TaxcalculationName, string TaxPre, string TaxPreCon, string IsDeduct, string IsOpenAccount = "0", string AccountCode = "", string IsPre = "1", decimal PrePayRate = 0, int Quota = 0, int IsAppHide = 0, int IsPostMsg = 0, string BillTypes = "", string DrpZZSTSGL = "", decimal DiscountRate = 0)
        {
            base.Parameters.addParameter("@ChargeItem", ChargeItem);
            base.Parameters.addParameter("@ChargeItemName", ChargeItemName); base.Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID); base.Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID.ToString()); base.Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID.ToString()); base.Parameters.addParameter("@BillPrintType", BillPrintType.ToString()); base.Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind); base.Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            base.Parameters.addParameter("@GoodsTaxName", GoodsTaxName);
            base.Parameters.addParameter("@Taxcalculation", Taxcalculation); base.Parameters.addParameter("@TaxcalculationName", TaxcalculationName);
            base.Parameters.addParameter("@CW_Code", COSystemLib.Base.PublicFuction.CNullToStr(CW_Code)); base.Parameters.addParameter("@CW_Name", COSystemLib.Base.PublicFuction.CNullToStr(CW_Name)); base.Parameters.addParameter("@ChargeItemBusiness", COSystemLib.Base.PublicFuction.CNullToStr(ChargeItemBusiness)); base.Parameters.addParameter("@ChargeItemBusinessID", COSystemLib.Base.PublicFuction.CNullToStr(ChargeItemBusinessID));
            base.Parameters.addParameter("@IsNoNc", COSystemLib.Base.PublicFuction.CNullToInt(IsNoNc).ToString());
            base.Parameters.addParameter("@IsNoDzBill", COSystemLib.Base.PublicFuction.CNullToInt(IsNoDzBill).ToString());
            base.Parameters.addParameter("@Lslbs", COSystemLib.Base.PublicFuction.CNullToInt(Lslbs).ToString());
            base.Parameters.addParameter("@TaxPre", COSystemLib.Base.PublicFuction.CNullToInt(TaxPre).ToString());
            base.Parameters.addParameter("@TaxPreCon", COSystemLib.Base.PublicFuction.CNullToInt(TaxPreCon).ToString());
            base.Parameters.addParameter("@IsDeduct", COSystemLib.Base.PublicFuction.CNullToInt(IsDeduct).ToString());
            base.Parameters.addParameter("@IsOpenAccount", COSystemLib.Base.PublicFuction.CNullToStr(IsOpenAccount));
            base.Parameters.addParameter("@AccountCode", COSystemLib.Base.PublicFuction.CNullToStr(AccountCode));
            base.Parameters.addParameter("@IsPre", COSystemLib.Base.PublicFuction.CNullToInt(IsPre).ToString()); base.Parameters.addParameter("@Quota", COSystemLib.Base.PublicFuction.CNullToInt(Quota).ToString()); base.Parameters.addParameter("@IsAppHide", COSystemLib.Base.PublicFuction.CNullToInt(IsAppHide).ToString());
            base.Parameters.addParameter("@IsPostMsg", COSystemLib.Base.PublicFuction.CNullToInt(IsPostMsg).ToString());
            base.Parameters.addParameter("@BillTypes", COSystemLib.Base.PublicFuction.CNullToStr(BillTypes));
            base.Parameters.addParameter("@LastUpdateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
            base.Parameters.addParameter("@LastUpdateTime", System.DateTime.Now.ToString());
            base.Parameters.addParameter("@ZZSTSGL", COSystemLib.Base.PublicFuction.CNullToStr(DrpZZSTSGL));
            if (!string.IsNullOrEmpty(IsWork))
            {
                base.Parameters.addParameter("@IsWork", IsWork);
            }
            base.Parameters.addParameter("@TaxRate", TaxRate.ToString());
            base.Parameters.addParameter("@PrePayRate", PrePayRate.ToString());
            base.Parameters.addParameter("@DiscountRate", DiscountRate.ToString());
            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                base.Parameters.addParameter("@MeterTypeID", "0");
            }

            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            base.Parameters.addConditions("AND", "ID=" + long.Parse(ID).ToString());
            return base.submit(COSystemLib.BusinessBase.OperatorType.update, COSystemLib.BusinessBase.LoggerType.YES);
        }

        /// <summary>
        /// 通过Type查询费用类别或费用项目
        /// </summary>
        /// <param name="chargeItemTypeID">默认值为0</param>
        /// <param name="type">0收费类别1收费项目</param>
        /// <returns></returns>
        public DataTable GetChargeItemTree(long chargeItemTypeID, int type)
        {
            // Type 0 returns the income-type categories. Any other type returns the items in one
            // category, with chargeItemTypeID spliced in as a number.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargeItemTypeID", SqlDbType.BigInt, 0, chargeItemTypeID);
            paramList.addParameter("@Type", SqlDbType.Int, 0, type);
            DataTable dtResult = new DataTable();
            var sbuilder = new System.Text.StringBuilder();
            if (type == 0)
            {
                // Real categories come from System_ParamValue. They are followed by two fixed
                // rows, '0' and '-1', with OrderIds 999999998 and 999999999, placed to sort after
                // the real categories. UNION also removes duplicate rows.
                sbuilder.AppendLine(" SELECT a.ChargeItemTypeID,a.ChargeItemTypeName FROM (");
                sbuilder.AppendLine(" SELECT ParamValue AS ChargeItemTypeID,ParamValueName AS ChargeItemTypeName,OrderId FROM System_ParamValue with (nolock) WHERE ParamTypeID='30350020' ");
                sbuilder.AppendLine(" UNION");
                sbuilder.AppendLine(" SELECT '0' AS Value,'其他' AS ValueName,999999998");
                sbuilder.AppendLine(" UNION");
                sbuilder.AppendLine(" SELECT '-1' AS Value,'已停用' AS ValueName,999999999");
                sbuilder.AppendLine(") a ORDER BY OrderId ");
            }
            else
            {
                //如果收费类别为已停用
                string ChargeItemTypeIDStr = " AND ISNULL(b.ParamValue,0)=" + chargeItemTypeID;
                // -1 switches the filter to IsWork = 0 and ignores the category. For any other
                // value the category must match. An ID of 0 matches items whose income type has no
                // parameter row, because ISNULL turns the missing value into 0.
                if (chargeItemTypeID == -1)
                    ChargeItemTypeIDStr = " AND ISNULL(a.IsWork,1)=0 ";
                sbuilder.AppendLine("SELECT a.ID AS ChargeItemID,a.ChargeItemName FROM dbo.Wygl_Charge_ChargeItem a with (nolock) ");
                sbuilder.AppendLine("LEFT JOIN dbo.System_ParamValue b  with (nolock) ON b.ParamValue=a.ChargeItemInTypeID AND b.ParamTypeID='30350020'");
                sbuilder.AppendLine("WHERE 1=1 " + ChargeItemTypeIDStr);
                sbuilder.AppendLine("ORDER BY b.OrderId,a.ChargeItem");
            }
            DataSource.Query(sbuilder.ToString(), null, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 查询收费标准
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet QueryChargeStandard(string strWhere, int start, int end)
        {
            try
            {
                DataSet resultTable = new DataSet();
                StringBuilder strBud = new StringBuilder();
                // Numbers the active standards by house and then by ChargeID descending, and
                // stores them in #tb. It returns the rows from start to end inclusive, then the
                // total count, and drops the table. For example, start 11 and end 20 give the
                // second page of ten. The DataSet holds the page as its first table and the count
                // as its second.
                strBud.Append("SELECT  ROW_NUMBER() OVER ( ORDER BY a.HouseID, a.ChargeID DESC ) AS OrderNumber ,");
                strBud.Append("        a.ID ,                                                                    ");
                strBud.Append("        a.ChargeName ,                                                            ");
                strBud.Append("        a.Price ,                                                                 ");
                strBud.Append("        c.ChargeItemName ,                                                        ");
                strBud.Append("        b.HouseName                                                               ");
                strBud.Append("  \t\tINTO #tb\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t      ");
                strBud.Append("FROM    dbo.Wygl_Charge_ChargeStandard a                                          ");
                strBud.Append("        LEFT JOIN dbo.CRM_HouseInfo b ON a.HouseID = b.ID                         ");
                strBud.Append("        LEFT JOIN dbo.Wygl_Charge_ChargeItem c ON a.ChargeItemID = c.ID           ");
                // strWhere follows "a.IsExecuting = 1" and must begin with a connective such as
                // AND. It may use the aliases a, b and c.
                strBud.AppendFormat("WHERE   a.IsExecuting = 1 {0}    ", strWhere);
                strBud.AppendFormat(" SELECT * FROM #tb WHERE #tb.OrderNumber BETWEEN {0} AND {1}; ", start, end);
                strBud.AppendFormat(" SELECT COUNT(*) FROM #tb;DROP TABLE #tb; ");
                DataSource.Query(strBud.ToString(), resultTable);
                return resultTable;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 修改收费标准模板
        /// </summary>
        /// <param name="oldChargeStandard"></param>
        /// <param name="newChargeStandard"></param>
        /// <returns></returns>
        public bool UpdateChargeStandard(int oldChargeStandard, int newChargeStandard)
        {
            try
            {
                StringBuilder strSQL = new StringBuilder();
                // Writes oldChargeStandard into OldChargeID of the standard whose ID is
                // newChargeStandard. The method returns true only when the reported Code is
                // positive.
                strSQL.AppendFormat(" UPDATE Wygl_Charge_ChargeStandard SET OldChargeID = '{0}' WHERE ID = '{1}'", oldChargeStandard, newChargeStandard);
                return DataSource.Execute(strSQL.ToString(), null).Code > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 将逗号分隔的ID列表规范为数字列表
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Splits on commas, trims each part and runs it through long.Parse, then joins the
            // parts with plain commas. For example, " 12, 7 ,007" becomes "12,7,7". An empty part,
            // such as a trailing comma in "1,2,", or a non-numeric part throws FormatException. A
            // value beyond the long range throws OverflowException, and a null input throws
            // NullReferenceException.
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = long.Parse(parts[i].Trim()).ToString();
            }
            return string.Join(",", parts);
        }
        #endregion






    }
}
