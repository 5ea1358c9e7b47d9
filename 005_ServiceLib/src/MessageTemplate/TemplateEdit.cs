/*
 * Reads, creates, changes and deletes CRM_Template rows with SQL text assembled from string
 * arguments quoted through EscapeSql and run through DataSource. Writers turn a negative
 * ReturnCode into an exception with its summary. AddTemplate and UpdateTemplate each have a short
 * overload for type, name, content, expiry and status, and a long one that also writes
 * MessageType, BusinessType, BusinessStepID and BusinessUserType. The delete is refused inside the
 * SQL batch while CRM_MessageGroup still refers to the template.
 */
using System;
using System.Data;

using COSystemLib;
using COSystemLib.Base;

namespace ServiceLib.MessageTemplate
{
    public class TemplateEdit
    {
        public TemplateEdit()
        { }

        /// <summary>
        /// Doubling single quotes keeps a value such as it's inside its quoted literal; null stays
        /// null and concatenates as empty text.
        /// </summary>
        private static string EscapeSql(string Value)
        {
            return Value == null ? null : Value.Replace("'", "''");
        }

        /// <summary>
        /// An unknown RowID gives an empty table; a found row carries the operator name from
        /// System_Users and ExpireDate formatted as yyyy-mm-dd by style 120.
        /// </summary>
        public DataTable GetTemplate(string RowID)
        {
            DataTable dt = new DataTable();

            string StrSql =
                "select a.ID, a.TemplateType, a.TemplateName, a.TemplateContent,a.MessageType,a.BusinessType,a.BusinessStepID,a.BusinessUserType, Convert(varchar(10),a.ExpireDate,120) ExpireDate, b.UserName, a.Status\r\n" +
                "from CRM_Template a\r\n" +
                "left join System_Users b on b.UserID = a.OperatorCode\r\n" +
                "where a.ID = '" + EscapeSql(RowID) + "'";

            DataSource.Query(StrSql, null, dt);

            return dt;
        }

        /// <summary>
        /// Every argument, including ExpireDate and Status, is written as a quoted literal, leaving
        /// conversion to the column types to the database; a null argument becomes ''.
        /// </summary>
        public void AddTemplate(
            string TemplateType, 
            string TemplateName,
            string TemplateContent,
            string ExpireDate,
            string UserID,     
            string Status)
        {
            string StrSql =
                "insert into CRM_Template (TemplateType, TemplateName, TemplateContent, ExpireDate, OperatorCode, Status)\r\n" +
                "values ('" + EscapeSql(TemplateType) + "','" + EscapeSql(TemplateName) + "','" + EscapeSql(TemplateContent) + "','" + EscapeSql(ExpireDate) +
                "','" + EscapeSql(UserID) + "','" + EscapeSql(Status) + "')";

            ReturnCode rc = DataSource.Execute(StrSql, null);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// UserID comes before the four business fields here, while UpdateTemplate puts them before
        /// RowID, so positional callers must follow each overload's own order.
        /// </summary>
        public void AddTemplate(
            string TemplateType,
            string TemplateName,
            string TemplateContent,
            string ExpireDate,
            string UserID,
            string MessageType,
            string BusinessType,
            string BusinessStepID,
            string BusinessUserType,       
            string Status)
        {
            string StrSql =
                "insert into CRM_Template (TemplateType, TemplateName, TemplateContent, ExpireDate, OperatorCode,MessageType,BusinessType,BusinessStepID,BusinessUserType,Status)\r\n" +
                "values ('" + EscapeSql(TemplateType) + "','" + EscapeSql(TemplateName) + "','" + EscapeSql(TemplateContent) + "','" + EscapeSql(ExpireDate) +
                "','" + EscapeSql(UserID) + "','" + EscapeSql(MessageType) + "','" + EscapeSql(BusinessType) + "','" + EscapeSql(BusinessStepID) +
                "','" + EscapeSql(BusinessUserType)  + "','" + EscapeSql(Status) + "')";

            ReturnCode rc = DataSource.Execute(StrSql, null);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// Overwrites type, name, content, expiry and status of the row matching RowID and leaves
        /// OperatorCode unchanged.
        /// </summary>
        public void UpdateTemplate(
            string TemplateType, 
            string TemplateName,
            string TemplateContent,
            string ExpireDate,
            string RowID,
            string Status)
        {
            string StrSql =
                "update CRM_Template set TemplateType = '" + EscapeSql(TemplateType) + "',\r\n" +
                "TemplateName = '" + EscapeSql(TemplateName) + "',\r\n" +
                "TemplateContent = '" + EscapeSql(TemplateContent) + "',\r\n" +
                "ExpireDate = '" + EscapeSql(ExpireDate) + "',\r\n" +
                "Status = '" + EscapeSql(Status) + "'\r\n" +
                "where ID = '" + EscapeSql(RowID) + "'";

            ReturnCode rc = DataSource.Execute(StrSql, null);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// RowID and Status come after the four business fields, unlike the short overload where
        /// RowID precedes Status directly after ExpireDate.
        /// </summary>
        public void UpdateTemplate(
            string TemplateType,
            string TemplateName,
            string TemplateContent,
            string ExpireDate,
            string MessageType,
            string BusinessType,
            string BusinessStepID,
            string BusinessUserType,           
            string RowID,
            string Status)
        {
            string StrSql =
                "update CRM_Template set TemplateType = '" + EscapeSql(TemplateType) + "',\r\n" +
                "TemplateName = '" + EscapeSql(TemplateName) + "',\r\n" +
                "TemplateContent = '" + EscapeSql(TemplateContent) + "',\r\n" +                
                "MessageType = '" + EscapeSql(MessageType) + "',\r\n" +
                "BusinessType = '" + EscapeSql(BusinessType) + "',\r\n" +
                "BusinessStepID = '" + EscapeSql(BusinessStepID) + "',\r\n" +
                "BusinessUserType = '" + EscapeSql(BusinessUserType) + "',\r\n" +
                "ExpireDate = '" + EscapeSql(ExpireDate) + "',\r\n" +
                "Status = '" + EscapeSql(Status) + "'\r\n" +
                "where ID = '" + EscapeSql(RowID) + "'";

            ReturnCode rc = DataSource.Execute(StrSql, null);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        public void DeleteTemplate(string RowID)
        {
            // The check and the delete run as one batch: if CRM_MessageGroup has a row with this
            // TemplateID, raiserror with severity 16 reports that related data exists and return
            // stops before anything is deleted. Otherwise the template is removed and
            // System_Action rows pointing at it get MessageTemplate reset to 0.
            string StrSql =
                " IF EXISTS( SELECT 1 FROM CRM_MessageGroup WITH(NOLOCK) WHERE TemplateID='" + EscapeSql(RowID) + "') \r\n" +
                " begin \r\n" +
                " raiserror('已有关联数据，不能删除!', 16, 1) \r\n " +
                " return \r\n "+
                " end \r\n" +
                " else \r\n"+
                " begin \r\n"+
                " delete from CRM_Template where ID = '" + EscapeSql(RowID) + "'\r\n" +
                " update System_Action set MessageTemplate = 0 where MessageTemplate = '" + EscapeSql(RowID) + "'\r\n" +
                " end \r\n";

            ReturnCode rc = DataSource.Execute(StrSql, null);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }
    }
}
