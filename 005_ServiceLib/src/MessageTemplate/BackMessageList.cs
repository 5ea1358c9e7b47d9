/*
 * Lists inbound reply messages page by page by handing fixed SQL fragments to the PaginationQuery
 * base class. The constructor registers key, data, from/join, base where and order text under a
 * session-based key, and SetWhereSql later appends the caller's conditions to the where text. Each
 * reply is paired with resident records whose MobilePhone or Pas column contains the reply's
 * BackSource.
 */
using System;

using COSystemLib;
using System.Collections;

namespace ServiceLib.MessageTemplate
{
    public class BackMessageList : PaginationQuery
    {

        public BackMessageList(string SessionID)
        {
            // The buffer key is the session ID plus a fixed suffix, so two sessions with different
            // IDs get different keys.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        private string GetSelectKeySql()
        {
            string SelectKeySql =                 
                "select a.ID\r\n";

            return SelectKeySql;
        }       

        private string GetSelectDataSql()
        {
            string SelectDataSql = 
                "select a.ID, b.CustomerID, b.CustomerSurName + b.CustomerFirstName CustomerName, a.BackSource, Convert(varchar(19),a.BackTime,120) BackTime, a.BackContent,c.ParamValueName as MessageType\r\n";

            return SelectDataSql;
        }       

        private string GetFromAndJoinSql()
        {
            // Both resident match conditions use LIKE with wildcards on each side, so one reply
            // can match several residents and then appear as several rows.
            string FromAndJoinSql =
                "from CRM_MessageBack a\r\n"+
                "left join Wygl_Tenement_IndividualInfo b on b.MobilePhone like '%' + a.BackSource + '%' or b.Pas like '%' + a.BackSource + '%'\r\n"+
                "left join System_ParamValue c on c.ParamTypeID=60204004 and c.ParamValueID=a.MessageType \r\n";

            return FromAndJoinSql;
        }       

        private string GetWhereSql()
        {
            // Starting with 1 = 1 gives appended conditions a complete where clause to extend,
            // even when no condition is added.
            string WhereSql =
                "where 1 = 1 ";
                
            return WhereSql;
        }

        private string GetOrderSql()
        {
            string OrderSql =
                "order by a.ID desc";

            return OrderSql;
        }       

        public override void SetWhereSql(string BindCondition)
        {
            Hashtable htConditionValue = new Hashtable();
            // The out parameter replaces the empty Hashtable created above; this list uses only
            // the returned SQL and ignores the parsed values.
            WhereSql += GetStandardWhereSql(BindCondition, out htConditionValue);

            DefineWhereSql(WhereSql);
        }
    }
}
