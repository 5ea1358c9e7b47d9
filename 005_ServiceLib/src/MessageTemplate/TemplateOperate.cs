/*
 * Runs the stored procedure CRM_Template_GetList with the caller's parameters and returns its rows
 * in a new DataTable.
 */
using COSystemLib.Base;
using COSystemLib;
using System.Data;

namespace ServiceLib.MessageTemplate
{
    public class TemplateOperate
    {
        public DataTable Query(ParameterList paramList)
        {
            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_Template_GetList", paramList, dt);
            return dt;
        }
    }
}
