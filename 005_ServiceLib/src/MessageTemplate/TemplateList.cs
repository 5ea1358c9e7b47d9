/*
 * Lists message templates, either page by page through the PaginationQuery base class or in one
 * DataTable through Query. The session constructor registers key, data, from/join, where and order
 * fragments; the parameterless one registers nothing, and Query builds its own SQL without them.
 * Both paths join the template type name and operator name.
 */
using System;

using COSystemLib;
using System.Collections;
using System.Data;

namespace ServiceLib.MessageTemplate
{
    public class TemplateList : PaginationQuery
    {
        public TemplateList(string SessionID)
        {
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        public TemplateList()
        { 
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
                "select a.ID, b.TemplateTypeName, a.TemplateName, a.TemplateContent, a.MessageType,a.BusinessType,a.BusinessStepID,a.BusinessUserType, Convert(varchar(10),a.CreateDate,120) CreateDate, Convert(varchar(10),a.ExpireDate,120) ExpireDate, c.UserName\r\n";

            return SelectDataSql;
        }       

        private string GetFromAndJoinSql()
        {
            string FromAndJoinSql =
                "from CRM_Template a\r\n" +
                "left join CRM_TemplateType b on b.ID = a.TemplateType\r\n" +
                "left join System_Users c on c.UserID = a.OperatorCode\r\n";

            return FromAndJoinSql;
        }       

        private string GetWhereSql()
        {
            // Here the base where text already filters, so the paged list shows only templates
            // with IsFinacial = 0 and appended conditions narrow that further.
            string WhereSql =
                "where IsFinacial = 0 ";
                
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
            WhereSql += GetStandardWhereSql(BindCondition, out htConditionValue);
           
            DefineWhereSql(WhereSql);
        }



        /// <summary>
        /// Condition is added as-is after Where 1=1, so it must be ready SQL starting with a
        /// keyword such as and; an empty or null Condition returns every template of any IsFinacial
        /// value, newest ID first. a.* returns all template columns unformatted, unlike the paged
        /// list.
        /// </summary>
        public DataTable Query(string Condition)
        {
            string sql = "\r\n" +
                "select \r\n" +
                "a.*,\r\n" +
                "b.TemplateTypeName,\r\n" +
                "c.UserName\r\n" +
                "from CRM_Template a\r\n" +
                "left join CRM_TemplateType b on b.ID = a.TemplateType\r\n" +
                "left join System_Users c on c.UserID = a.OperatorCode\r\n" +
                "Where 1=1\r\n";
            sql += Condition;
            sql += " Order By A.ID Desc ";
            
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

      

    }
}
