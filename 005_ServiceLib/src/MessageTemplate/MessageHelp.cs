/*
 * Returns value/label tables of template types, templates and batches, and inserts group
 * definitions. Each reader builds a SQL string, fills a new DataTable through DataSource.Query and
 * returns it, with the columns aliased to Value and Label. Text arguments are quoted with
 * EscapeSql.
 */
using System;

using COSystemLib;
using COSystemLib.Base;
using System.Data;

namespace ServiceLib.MessageTemplate
{
    public class MessageHelp
    {
        public MessageHelp()
        { }

        /// <summary>
        /// Doubling each single quote keeps a value such as it's inside its quoted literal as
        /// it''s; null stays null and concatenates as empty text.
        /// </summary>
        private static string EscapeSql(string Value)
        {
            return Value == null ? null : Value.Replace("'", "''");
        }

        public DataTable GetTemplateTypeWithAll()
        {
            string StrSql =
                "select ID Value, TemplateTypeName Label from CRM_TemplateType order by ID";
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);

            return dt;
        }

        public DataTable GetTemplateWithAll()
        {
            string StrSql =
                "select ID Value, TemplateName Label from CRM_Template where IsFinacial = 0 order by TemplateType, ID";
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);

            return dt;
        }

        /// <summary>
        /// getDate() includes the current time, so the cutoff is the server's present moment rather
        /// than the start of today.
        /// </summary>
        public DataTable GetTemplateWithNoExpire()
        {
            string StrSql =
                "select ID Value, TemplateName Label\r\n" +
                "from CRM_Template\r\n" +
                "where IsFinacial = 0 and ExpireDate >= getDate()\r\n" +
                "order by TemplateType, ID ";
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);

            return dt;
        }

        /// <summary>
        /// An empty TemplateType skips the type filter and returns every template with IsFinacial =
        /// 0; a null TemplateType throws at the Length check.
        /// </summary>
        public DataTable GetTemplates(string TemplateType)
        {
            string StrSql =
                "select ID Value, TemplateName Label\r\n" +
                "from CRM_Template where IsFinacial = 0 \r\n";

            if (TemplateType.Length > 0)
            {
                StrSql += "and TemplateType = '" + EscapeSql(TemplateType) + "'";
            }

            StrSql += "order by TemplateType, ID";

            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);

            return dt;
        }

        public DataTable GetBatchWithAll()
        {
            string StrSql =
                "select ID Value, BatchName Label from CRM_Batch order by ID";
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);

            return dt;
        }

        public DataTable GetBatchWithNoExpire()
        {
            string StrSql =
                "select ID Value, BatchName Label\r\n" +
                "from CRM_Batch\r\n" +
                "where ExpireDate >= getDate()\r\n" +
                "order by ID ";
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);

            return dt;
        }

        /// <summary>
        /// GroupName and UserID are escaped by doubling quotes, but single quotes in QueryCondition
        /// are replaced with § instead, so the stored condition holds § wherever the input had a
        /// quote.
        /// </summary>
        public void SaveGroup(string GroupName, string QueryCondition, string UserID)
        {
            string StrSql =
                "insert into CRM_GroupSet (GroupName, DefineType, QueryCondition, OperatorCode, CreateTime, IsForClient)\r\n" +
                "values ('" + EscapeSql(GroupName) + "',2,'" + QueryCondition.Replace("'", "§") + "','" + EscapeSql(UserID) + "',getDate(),1)";

            ReturnCode rc = DataSource.Execute(StrSql, null);

            // A negative ReturnCode becomes an exception carrying its summary; zero and positive
            // codes are treated as success.
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }
    }
}
