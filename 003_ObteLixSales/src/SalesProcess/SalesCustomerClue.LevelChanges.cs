/*
 * Builds SQL filter fragments for clue analysis, runs the level-change and phone duplicate
 * queries, and fills unset fields of a clue from an existing customer record. GetAnalysisQuery
 * returns a text fragment that starts with "and" for the caller to append to a WHERE clause, and
 * it quotes the column with QuoteIdentifier. The query methods add each optional WHERE clause and
 * its parameter together, so the SQL text and the ParameterList stay in step.
 * GetExistsCustomerInfo changes the entity passed in rather than returning a new one.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib.Base;
using WyglClass.Tenement;
using System.Data.SqlClient;
using Newtonsoft.Json;
namespace ObteLix.Sales.SalesProcess
{
    public partial class SalesCustomerClue
    {
        #region 私有方法
        /// <summary>
        /// 返回线索分析的过滤查询条件
        /// </summary>
        /// <param name="columnsName">字段名称</param>
        /// <param name="value">值</param>
        /// <param name="parentid">城市时传入市级的ParentID：相同为字段与值相等，值时父级关系为市级关系</param>
        /// <returns></returns>
        private string GetAnalysisQuery(string columnsName, string value, int parentid)
        {
            // For PaidType and FloorSpace the method returns an empty fragment, so these columns
            // add no filter whatever the value.
            if(columnsName=="PaidType"||columnsName=="FloorSpace")
            {
                return "";
            }
            string str = "";
            // Single quotes are doubled so the value cannot leave the quoted literal it is
            // formatted into; a null value stays null and formats as empty text.
            string safeValue = value == null ? null : value.Replace("'", "''");
            string column = QuoteIdentifier(columnsName);
            // The value "999" is handled apart from all others: with a nonzero parentid it matches
            // that parent ID, and otherwise it matches rows where the column is null, '0' or
            // empty. For example, LiveRegionID with "999" and parentid 12 gives "and
            // cc.[LiveRegionID]='12'".
            if (value == "999")
            {
                if (parentid != 0)
                {
                    str = string.Format("and cc.{0}='{1}'", column, parentid);
                }
                else
                {
                    str = string.Format("and (cc.{0} is null or cc.{0}='0' or cc.{0}='')", column);
                }
            }
            else
            {
                switch (columnsName)
                {
                    case "FloorRequire":
                        // Matches clues whose FloorRequire is the given value or any parameter
                        // value whose father is the given value, within parameter type 251061.
                        str = string.Format("and cc.FloorRequire in(select ParamValue from System_ParamValue with(nolock) where ParamTypeID=251061 AND (fatherParamValueID ='{0}' OR ParamValue='{0}'))", safeValue);
                        break;
                    case "AttentionPoints":
                        // Matches only where the stored text has a comma on both sides of the
                        // value, so an entry with no comma before or after it is not found by this
                        // pattern.
                        str = string.Format("and (cc.AttentionPoints like '%,{0},%')", safeValue);
                        break;
                    case "InformedWay":
                        str = string.Format("and (cc.InformedWay like '%,{0},%')", safeValue);
                        break;
                    case "LiveRegionID":
                    case "WorkRegionID":
                        {
                            // Region columns: "0", or a value equal to parentid, matches exactly,
                            // and "99999" matches null. Any other value matches that city property
                            // ID or its direct children. With parentid 5, "5" gives an exact match
                            // and "7" gives ID='7' OR ParentID='7'.
                            if (value == "0" || value == parentid.ToString())
                                str = string.Format("and cc.{0}='{1}'", column, safeValue);
                            else if (value == "99999")
                                str = string.Format("and cc.{0} is null", column);
                            else
                                str = string.Format("and (cc.{0} in (SELECT ID FROM Sales_ProjectCityProperty with(nolock) where ID='{1}' OR ParentID='{1}'))", column, safeValue);
                            break;
                        }
                    default:
                        // Other columns use plain equality against the bracketed column name.
                        str = string.Format("and cc.{0}='{1}'", column, safeValue);
                        break;
                }
            }
            return str;
        }

        /// <summary>
        /// 以方括号界定字段名称
        /// </summary>
        /// <param name="name">字段名称</param>
        /// <returns></returns>
        private static string QuoteIdentifier(string name)
        {
            // A "]" inside the name is doubled so the name cannot close the brackets early, and
            // null becomes "[]". For example, "a]b" becomes "[a]]b]".
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
        #endregion

        #region 公共方法
        #region 客户资源已删除
        /// <summary>
        /// 客户资源已删除
        /// </summary>
        /// <param name="clueID"></param>
        /// <returns></returns>
        public DataTable QueryDeleted(long clueID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, clueID);
            // Filters by clue ID through the @ID parameter. The condition refers to the cc alias,
            // which must match the alias in QueryByCondition's query.
            DataTable dt = QueryByCondition(@" cc.ID=@ID", paramList, 1, true);
            return dt;
        }
        #endregion

        #region 楼盘线索等级变化统计
        /// <summary>
        /// 楼盘线索等级变化统计
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="changeBy"></param>
        /// <returns></returns>
        public DataTable GetLevelChange(string precinctID, string begin, string end, string changeBy)
        {
            // Counts the change rows for one precinct for each OldLevel, NewLevel and ChangeType
            // combination.
            string sql = @"
SELECT  OldLevel , 
        NewLevel ,
        COUNT(*) AS num ,
        ChangeType
FROM    Sales_CustomerClue_Level_Change
WHERE   PrecinctID=@precinctID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@precinctID", SqlDbType.BigInt, 0,precinctID);
            // Each optional filter is added only when its argument is not null or empty, so an
            // empty begin, end or changeBy widens the result.
            if (!string.IsNullOrEmpty(begin))
            {
                sql += " AND ChangeTime >=@begin";
                // Dates are passed as text of up to 20 characters, so the caller must give a form
                // SQL Server can compare with ChangeTime.
                paramList.addParameter("@begin", SqlDbType.VarChar, 20, begin);
            }
            if (!string.IsNullOrEmpty(end))
            {
                sql += " AND ChangeTime<=@end";
                paramList.addParameter("@end", SqlDbType.VarChar, 20, end);
            }
            if (!string.IsNullOrEmpty(changeBy))
            {
                sql += " AND ChangeBy=@changeBy";
                paramList.addParameter("@changeBy", SqlDbType.BigInt, 0, changeBy);
            }
            // GROUP BY must be appended after all the WHERE clauses above.
            sql += " GROUP BY OldLevel ,NewLevel,ChangeType";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paramList, dt);
            return dt;
        }


        /// <summary>
        /// 楼盘线索等级变化明细
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="changeBy"></param>
        /// <param name="changeType"></param>
        /// <returns></returns>
        public DataTable GetLevelChangeDetail(string precinctID, string begin, string end, string changeBy,string changeType)
        {
            // The inner JOIN to System_Users drops changes whose ChangeBy has no user row. A
            // ChangeType of 1 is labelled as an upgrade, and any other value is labelled as a
            // downgrade.
            string sql = @"
SELECT  Name ,
        Phone ,
        OldLevel + '->' + NewLevel AS Change ,
        b.UserName AS ChangeUser ,
        ChangeTime ,
        CASE ChangeType
          WHEN 1 THEN '升级'
          ELSE '降级'
        END AS ChangeType
FROM    Sales_CustomerClue_Level_Change a with(nolock)
        JOIN dbo.System_Users b with(nolock) ON a.ChangeBy = b.UserID
WHERE   PrecinctID=@precinctID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@precinctID", SqlDbType.BigInt, 0, precinctID);
            if (!string.IsNullOrEmpty(begin))
            {
                sql += " AND ChangeTime >=@begin";
                paramList.addParameter("@begin", SqlDbType.VarChar, 20, begin);
            }
            if (!string.IsNullOrEmpty(end))
            {
                sql += " AND ChangeTime<=@end";
                paramList.addParameter("@end", SqlDbType.VarChar, 20, end);
            }
            if (!string.IsNullOrEmpty(changeBy))
            {
                sql += " AND ChangeBy=@changeBy";
                paramList.addParameter("@changeBy", SqlDbType.BigInt, 0, changeBy);
            }
            if (!string.IsNullOrEmpty(changeType))
            {
                sql += " AND ChangeType=@changeType";
                // With changeType set, the detail is limited to that one change type.
                paramList.addParameter("@changeType", SqlDbType.Int, 1, changeType);
            }
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paramList, dt);
            return dt;
        }
        #endregion


        /// <summary>
        /// 手机查重
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="phone"></param>
        /// <returns></returns>
        public DataTable QueryByPhone(string precinctID,string phone)
        {
            // A clue matches when its main phone equals the encrypted number, its second phone
            // equals the plain number, or a related individual's mobile equals the encrypted
            // number. In that last case the related customer's name is appended to ClueName. The
            // LEFT JOINs keep clues that have no consultant or relations.
            string sql = @"
SELECT 
a.ClueName + case when d.MobilePhone=@phone then '(关联客户：' +e.CustomerName+')' else '' end as ClueName,
b.UserName,a.CreateDate,a.LastVisitedDate
 FROM dbo.Sales_CustomerClue a with(nolock) 
 left JOIN System_Users b with(nolock) on a.ConsultantID =b.UserID
 left join Wygl_Tenement_CustomerInfo_Relation c with(nolock) on c.mainCustomerID = a.CustomerID
 left join Wygl_Tenement_IndividualInfo d with(nolock) on c.RelationCustomerID = d.CustomerID
 left join Wygl_Tenement_CustomerInfo e with(nolock) on e.ID = d.CustomerID
 WHERE a.PrecinctID=@precinctID 
 AND (a.CustomerMPhone=@phone OR a.CustomerMPhone2=@phone2 or d.MobilePhone=@phone) ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@precinctID", System.Data.SqlDbType.VarChar, 0, precinctID);
            // @phone carries the encrypted form and @phone2 the plain form, matching the columns
            // each one is compared with above.
            paramList.addParameter("@phone", System.Data.SqlDbType.VarChar, 0, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(phone));
            paramList.addParameter("@phone2", System.Data.SqlDbType.VarChar, 0, phone);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paramList, dt);
            return dt;
        }
        #endregion

        #region custome
        /// <summary>
        /// Fills only the fields of the clue entity that are still unset, and only when the
        /// customer lookup reports isExists. Null text fields and -1 for sex and card type count as
        /// unset.
        /// </summary>
        private void GetExistsCustomerInfo(long CustomerID, SalesClueEntity enetity)
        {
            WyglClass.Tenement.CustomerEntityX entity = GetCustomerEntityX(CustomerID, enetity.CustomerMPhone, enetity.ClueName);
            if (entity.isExists)
            {
                enetity.CustomerAddr = enetity.CustomerAddr ?? entity.Address;
                enetity.CustomerHPhone = enetity.CustomerHPhone ?? entity.HomePhone;
                enetity.CardNO = enetity.CardNO ?? entity.IDNumber;
                // A customer sex of 0 is stored as 2, and any other value is copied as is.
                if (enetity.CustomerSex == -1) { enetity.CustomerSex = entity.Sex == 0 ? 2 : entity.Sex; }
                if (enetity.CardType == -1) { enetity.CardType = PublicFuction.CNullToInt(entity.IdType); }
                // Both DateTime.MinValue and DateTime.MaxValue count as an unset birthday.
                if (enetity.CustomerBirthday == DateTime.MinValue || enetity.CustomerBirthday == DateTime.MaxValue)
                { enetity.CustomerBirthday = PublicFuction.CNullToDate(entity.Birthday); }
            }
        }
        #endregion
    }
}
