/*
 * Returns a new DataTable for each call, filled by DataSource.RunProc from the caller's parameter
 * list.
 */
using COSystemLib;
using COSystemLib.Base;
using System.Data;
namespace MessageLib.MessageTemplate
{
    public class TemplateOperate
    {
        public DataTable Query(ParameterList paramList)
        {
            DataTable dtSource_Info = new DataTable();
            // The table is returned exactly as RunProc leaves it.
            DataSource.RunProc("CRM_Template_GetList", paramList, dtSource_Info);
            return dtSource_Info;
        }
    }
}
