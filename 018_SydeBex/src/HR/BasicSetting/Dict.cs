/*
 * Declares Dict, an empty class in the HR basic-setting namespace alongside the sync classes. It
 * has no members, so nothing in this file uses the namespaces it imports.
 */
using SydeBex.HR.BasicSetting;
using SydeBex.HR.QueryPrint;
using SydeBex.Model.ResponseModel;
using SydeBex.Enumerate.DataBaseMap;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using ServiceLib;
using SydeBex.MD.Status.Model;
using SydeBex.MD.Region.Model;
using SydeBex.MD.SystemSetting.Model;
using SydeBex.MD.Income.Model;
using SydeBex.MD.AreaBudget.Model;
using SydeBex.MD.CheckingIn.Model;
using SydeBex.MD.Budget.Model;
using Microsoft.JScript;
using System.Web.UI.WebControls;
using System.Web.UI;
using SydeBex.MD.Designtotal.Model;
using SydeBex.Print.Project;
using SydeBex.Enumerate.Task;
using SydeBex.MD.Collection.Model;
using SydeBex.Enumerate.Project;

namespace SydeBex.HR.BasicSetting
{
    public class Dict
    {
    }
}
