/*
 * Searches for up to five customer and house matches within one precinct. Callers set Keyword,
 * PrecinctID and KeywordType, then call Search, which picks the match field: 1 matches customer
 * names, 2 matches mobile-phone prefixes, and any other value matches house names or their
 * HelpInput text. Each search method first asks for rows that join a house to its sale record and
 * customer. If fewer than five come back, it runs a second query for the remaining slots and
 * appends those rows after the first set. Rows from that second query carry blank or zero values
 * for the side it does not join.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

using SydeBex.Entity.System;

namespace SydeBex.BLL.SystemBase
{

    public class CustomerHouseSearch
    {
        private string strKeyword;
        private int nPrecinctID;
        /// <summary>
        /// Read by Search to pick the query: 1 searches customer names, 2 searches mobile phones,
        /// and anything else, including the default 0, searches house names.
        /// </summary>
        private int _KeywordType;

        //关键词
        public string Keyword
        {
            get
            {
                return strKeyword;
            }

            set
            {
                strKeyword = value;
            }
        }

        //片区ID
        public int PrecinctID
        {
            get
            {
                return nPrecinctID;
            }

            set
            {
                nPrecinctID = value;
            }
        }

        public int KeywordType
        {
            get
            {
                return _KeywordType;
            }

            set
            {
                _KeywordType = value;
            }
        }

        /// <summary>
        /// 查询客户，房间
        /// </summary>
        /// <returns></returns>
        public NSList<CustomerHouseE> Search()
        {
            NSList<CustomerHouseE> list;
            if (KeywordType == 1)
            {
                list = SearchByCustomerName();
            }
            else if (KeywordType == 2)
            {
                list = SearchByMobilePhone();
            }
            else
            {
                list = SearchByHouseName();
            }
            return list;
        }

        /// <summary>
        /// 关键词参数
        /// </summary>
        /// <returns></returns>
        private ParameterList KeywordParameter()
        {
            ParameterList param = new ParameterList();
            // A null Keyword is sent as an empty string, so the LIKE patterns reduce to bare
            // wildcards and match every non-null value in the searched column. Each query builds a
            // fresh list through this method rather than reusing one.
            param.addParameter("@Keyword", System.Data.SqlDbType.NVarChar, 200, Keyword ?? "");
            return param;
        }

        /// <summary>
        /// 按照房间名称，拼音简写
        /// </summary>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchByHouseName()
        {
            // Finds houses in the precinct, judged by CRM_RoomInfo.PrecinctID, whose name or
            // HelpInput contains the keyword, joined to their sale records and customers. The LEFT
            // JOIN keeps customers that have no individual info, so their MobilePhone comes back
            // null.
            string sql = @" SELECT  top 5  ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName  
FROM CRM_HouseInfo hi,dbo.CRM_RoomInfo ri,dbo.Wygl_Tenement_Sales ts,dbo.Wygl_Tenement_CustomerInfo ci 
LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID
WHERE  hi.ID=ts.HouseID  AND ts.CustomerID = ci.ID AND ri.HouseID=hi.ID AND ri.PrecinctID=" + PrecinctID + " AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, KeywordParameter(), dt);
            NSList<CustomerHouseE> res = null;
            // res stays null when the first query finds nothing, which lets the top-up below
            // replace it instead of appending to it.
            if (dt.Rows.Count > 0)
            {
                res = new NSList<CustomerHouseE>(dt);
            }

            if (res == null || res.Count < 5)
            {
                // The TOP count is the number of free slots. With 3 rows already found it asks for
                // 5 - 3 = 2; with none it asks for 5. These rows skip the sale and customer join,
                // so MobilePhone and CustomerName are empty strings.
                sql = " SELECT top " + (5 - (res == null ? 0 : res.Count)) + @" hi.HouseName,hi.ID AS HouseID,'' AS MobilePhone ,'' as CustomerName  
FROM CRM_HouseInfo hi,dbo.CRM_RoomInfo ri 
WHERE ri.HouseID=hi.ID AND ri.PrecinctID=" + PrecinctID + " AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";

                System.Data.DataTable dt1 = new System.Data.DataTable();
                DataSource.Query(sql, KeywordParameter(), dt1);
                NSList<CustomerHouseE> res1 = new NSList<CustomerHouseE>(dt1);

                if (res == null)
                {
                    res = res1;
                }
                else
                {
                    res.AddRange(res1);
                }
            }
            // At most five rows come back in total. The result is not null, because the top-up
            // runs whenever res is still null and assigns its own list.
            return res;
        }

        /// <summary>
        /// 按照客户手机号查询
        /// </summary>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchByMobilePhone()
        {
            // Here the precinct is matched by the house AncestorID starting with '|0|', the
            // precinct ID and '|'. For precinct 7 the pattern is '|0|7|%'. The phone must start
            // with the keyword, a prefix match, unlike the contains match used for names.
            string sql = @" SELECT  top 5  ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName  
FROM CRM_HouseInfo hi,dbo.Wygl_Tenement_Sales ts,dbo.Wygl_Tenement_CustomerInfo ci 
LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID
WHERE  hi.ID=ts.HouseID and hi.AncestorID LIKE '|0|" + PrecinctID + @"|%' AND ts.CustomerID = ci.ID AND ii.MobilePhone LIKE @Keyword + '%'";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, KeywordParameter(), dt);
            NSList<CustomerHouseE> res = null;
            if (dt.Rows.Count > 0)
            {
                res = new NSList<CustomerHouseE>(dt);
            }

            if (res == null || res.Count < 5)
            {
                // Top-up rows are customers whose own PrecinctID equals the precinct and whose
                // phone starts with the keyword. They get HouseID 0 and an empty HouseName because
                // no house is joined.
                sql = @"SELECT top " + (5 - (res == null ? 0 : res.Count)) + @" ci.CustomerName,ii.MobilePhone,0 as HouseID,'' as HouseName FROM dbo.Wygl_Tenement_CustomerInfo ci
LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID
WHERE ii.MobilePhone LIKE @Keyword + '%' AND ci.PrecinctID =" + PrecinctID;

                System.Data.DataTable dt1 = new System.Data.DataTable();
                DataSource.Query(sql, KeywordParameter(), dt1);
                NSList<CustomerHouseE> res1 = new NSList<CustomerHouseE>(dt1);

                if (res == null)
                {
                    res = res1;
                }
                else
                {
                    res.AddRange(res1);
                }
            }
            return res;
        }

        /// <summary>
        /// 按照客户名称查询
        /// </summary>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchByCustomerName()
        {
            // Same shape as the phone search: precinct by AncestorID prefix, up to five rows. It
            // uses a contains match on CustomerName instead of a phone prefix.
            string sql = @" SELECT  top 5  ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName  
FROM CRM_HouseInfo hi,dbo.Wygl_Tenement_Sales ts,dbo.Wygl_Tenement_CustomerInfo ci 
LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID
WHERE  hi.ID=ts.HouseID and hi.AncestorID LIKE '|0|" + PrecinctID + @"|%' AND ts.CustomerID = ci.ID AND CustomerName LIKE '%' + @Keyword + '%'";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, KeywordParameter(), dt);
            NSList<CustomerHouseE> res = null;
            if (dt.Rows.Count > 0)
            {
                res = new NSList<CustomerHouseE>(dt);
            }

            if (res == null || res.Count < 5)
            {
                // The top-up returns customers in the precinct whose name matches, with HouseID 0
                // and an empty HouseName to mark rows with no house.
                sql = "SELECT top " + (5 - (res == null ? 0 : res.Count)) + @"  ii.MobilePhone,ci.CustomerName,0 AS HouseID,'' AS HouseName 
FROM  dbo.Wygl_Tenement_CustomerInfo ci 
LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii ON ii.CustomerID = ci.ID 
where ci.PrecinctID="
            + PrecinctID + " and  CustomerName LIKE '%' + @Keyword + '%'";

                System.Data.DataTable dt1 = new System.Data.DataTable();
                DataSource.Query(sql, KeywordParameter(), dt1);
                NSList<CustomerHouseE> res1 = new NSList<CustomerHouseE>(dt1);

                if (res == null)
                {
                    res = res1;
                }
                else
                {
                    res.AddRange(res1);
                }
            }
            return res;
        }
    }
}
