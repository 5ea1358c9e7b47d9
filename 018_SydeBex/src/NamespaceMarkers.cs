// Namespaces that files of this part import and take no class from; each holds only a marker.
namespace SydeBex.BLL.APP.PropertyCost
{
    /// <summary>
    /// Each empty internal class gives its namespace at least one type in this assembly, so a using
    /// directive naming that namespace resolves even when the file takes nothing from it. Being
    /// internal, no marker is visible to other assemblies, and each has only the compiler's default
    /// constructor.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.AlipayPay
{
    /// <summary>
    /// Every marker has the same simple name in a different namespace, which is legal. A file that
    /// imports two of these namespaces and writes NamespaceMarker unqualified gets an
    /// ambiguous-reference error, so any use of a marker needs its full name.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Base
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Budget
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Building
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CRM.ChargeManagement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CRM.ComplainReduction
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CRM.ComplainReduction.SrComplainReport
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CRM.CustomerName
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CRM.Mining
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CRM.SystemManagement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CRM.SystemManagement.MeterRead
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CallCenter
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Check
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CheckHouse
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.ClockIn
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CommonBll
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.CommunicationManagement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Companys
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Complaint
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Customers
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.FitmentCheck
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Github
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.HR
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.HR.Dimission
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.HumanResources
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.InWorkFlow
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Interface
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.LogicGPS
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Mobile
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.OA.HR
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.OfficeManagement.HumanResource
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.OwnerRepairs
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.OwnerRepairsService
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.PM
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Plan
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.ProConfig
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Project
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Property
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.SDKInterface
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.Supply
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.SystemMonitor.Quantify
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.User
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.BLL.WxShop
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Consts
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.DAL
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Dao
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.DataAccess.Client
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.DataAccess.Common
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Address
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.AlipayPay
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.BPM
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.BaseObj
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Bill
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Budget
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Building
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Building.OweBill
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.BalanceManagement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.ComplainReduction
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.ComplainReduction.SrComplainReport
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.CustomerAccountManagement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.CustomerManagement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.CustomerManagement.Plan
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.CustomerName
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.Efficiency
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.Mining
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.Mobile
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.Multipurpose
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.OA
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.PaymentManagement.PayOnline
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.Report
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.SystemManagement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.SystemManagement.MeterRead
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CRM.SystemManagement.PriceMode
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Check
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CheckHouse
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CheckHouse.CheckHouseEntity
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CheckHouse.EmptyCheckEntity
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CheckHouse.FitmentCheckEntity
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CheckHouse.ParkingCheckEntity
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.ClockIn
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.CommunicationManagement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.ComplaintMgr
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Contract
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Finance
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Function
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Function.HuoXing
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.HRMobile
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.HouseBasic
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.HouseReform
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.HumanResource
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Interface
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.LaborUnion
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.LogicGPS
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Message
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Messager
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.MinuteOfMeeting
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.MobileAuthorization
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.O2O
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.O2OScoreIntegration
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.OfficeManagement.HumanResource
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Operate
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Organ
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Owner
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Parking
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Power.SalesProcessInOurStreets
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.SalePrompt
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Service
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Storage
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.SystemMsg
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Tenement
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.TenementAudit
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Weixin
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.WorkFlow
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.WorkSchedule
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.WorkSummary
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Wygl
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Wygl.Tree
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.ZJ
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.EntityResponse
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Enumerate.DataBaseMap
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Enumerate.Project
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Enumerate.Task
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Framework
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.HR.QueryPrint
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Helper
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.IBLL.Sales
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Interface
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Interfaces
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.AreaBudget.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.Budget.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.CheckingIn.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.Collection.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.Designtotal.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.Income.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.Region.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.Status.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.MD.SystemSetting.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Model.ResponseModel
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.OneOne
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Print.Project
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Property
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Tools
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Utility
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.service
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.Entity.Common
{
    internal class NamespaceMarker
    {
    }
}

namespace SydeBex.DAL.System
{
    /// <summary>
    /// Inside SydeBex.DAL and the namespaces below it, C# looks up the first part of a qualified
    /// name in the enclosing namespaces before the global one. So System.Data.DataTable written
    /// there finds this namespace, fails to find Data in it, and does not compile. Such code needs
    /// global::System, or simple names brought in by using directives at the top of the file, which
    /// are resolved from the global namespace.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
