/*
 * Pages through generated outgoing messages with their template, batch, customer, operator and
 * send response, built on PaginationQuery. SetWhereSql extends the base where clause with the
 * standard conditions, an optional house filter and, when the session user lacks the checked
 * grant, a restriction to that user's own messages. It reads UserID from HttpContext.Current's
 * session, so it needs a request with that session value set.
 */
using System;
using System.Web;

using COSystemLib;
using System.Collections;

namespace ServiceLib.MessageTemplate
{
    public class MessageList : PaginationQuery
    {
        //用户编码
        private string UserID = String.Empty;

        public MessageList(string SessionID,string UserID)
        {
            this.UserID = UserID;
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        private static string EscapeSql(string Value)
        {
            return Value == null ? null : Value.Replace("'", "''");
        }

        private string GetSelectKeySql()
        {
            // distinct is needed because the sales, house and send joins can yield several rows
            // for one message.
            string SelectKeySql =
                "select distinct a.ID\r\n";
                
            return SelectKeySql;
        }
        
        private string GetSelectDataSql()
        {
            // MessageCount splits the text into 70-character parts: the case compares the
            // two-decimal ratio with the integer quotient and adds one when they differ. Example:
            // 140 characters gives 2.00 against 2, so 2; 141 gives 2.01 against 2, so 3; 0 gives
            // 0.
            string SelectDataSql =
                "select distinct a.ID, b.TemplateName, c.BatchName, a.Destination, a.MessageContent,Len(a.MessageContent) As MessageLength,\n"+
	            " Case When Convert(decimal(9,2),Len(a.MessageContent)/70.00)=Convert(decimal(9,2),Len(a.MessageContent)/70) Then Len(a.MessageContent)/70 \n"+
	            " Else (Len(a.MessageContent)/70)+1 \n"+
	            " End As MessageCount,f.ResponseValue, \n"+
                " Convert(varchar(10), a.GenerateTime, 120) GenerateTime, Convert(varchar(10), a.SendTime, 120) SendTime, a.MessageStatus, d.CustomerName, g.UserName\r\n";

            return SelectDataSql;
        }       

        private string GetFromAndJoinSql()
        {
            // CustomerID is matched as text against the converted customer ID; the sales and house
            // joins exist to supply y for the HouseID filter.
            string FromAndJoinSql =
                "from CRM_MessageInfo a\r\n" +
                "left join CRM_Template b on b.ID = a.TemplateID\r\n" +
                "left join CRM_Batch c on c.ID = a.BatchID\r\n" +
                "left join Wygl_Tenement_CustomerInfo d on Convert(varchar,d.ID) = a.CustomerID\r\n" +
                "left join System_Users g on g.UserID = a.OperatorCode\r\n"+
                "left join Wygl_Tenement_Sales x on x.CustomerID = a.CustomerID\r\n"+
                "left join CRM_HouseInfo y on y.ID = x.HouseID\r\n"+
                "left join CRM_MessageSend f on f.MessageID = a.ID\r\n";
            return FromAndJoinSql;
        }       

        private string GetWhereSql()
        {
            string WhereSql =
                "where 1 = 1 ";
                
            return WhereSql;
        }

        private string GetOrderSql()
        {
            string OrderSql =
                " order by a.ID desc";

            return OrderSql;
        }       

        public override void SetWhereSql(string BindCondition)
        {
            Hashtable htConditionValue = new Hashtable();
            WhereSql += GetStandardWhereSql(BindCondition, out htConditionValue);

            // Matches when |HouseID| appears in AncestorID followed by the row's ID and a bar.
            // Example: AncestorID '|1|5|' and ID 9 form '|1|5|9|', which matches HouseID 5 or 9.
            if (htConditionValue.ContainsKey("HouseID"))
            {
                WhereSql +=
                    " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + EscapeSql(htConditionValue["HouseID"].ToString()) + "|%'\r\n";
            }            

            SystemUtil util = new SystemUtil(); 
            // When IsGranted returns false for code "8", only rows whose OperatorCode equals the
            // session UserID remain; IsNull turns a missing operator into 0. A missing session
            // UserID throws at ToString.
            if (!util.IsGranted(System.Web.HttpContext.Current.Session["UserID"].ToString(),"8"))
            { 
              WhereSql +=" And IsNull(A.OperatorCode,0) ='"+ EscapeSql(HttpContext.Current.Session["UserID"].ToString()) + "' \n";
            }
           
            DefineWhereSql(WhereSql);
        }
    }
}
