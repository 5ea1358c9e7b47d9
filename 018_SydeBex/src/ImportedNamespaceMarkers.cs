// Namespaces of other libraries that files of this part import and take no class from; each holds only a marker.
namespace Administration.BLL
{
    /// <summary>
    /// An empty internal class. It declares no members, and nothing in this file creates it,
    /// inherits from it or refers to it, so its only effect is to put one type named
    /// NamespaceMarker into Administration.BLL.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace Administration.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib
{
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib.AdminTool
{
    /// <summary>
    /// A using directive imports only the namespace it names, not that namespace's children.
    /// AdministrationLib and each AdministrationLib child therefore need their own directive.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib.BaseClass
{
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib.Document
{
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib.Mail
{
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib.News
{
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib.Online
{
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib.Role.BLL
{
    internal class NamespaceMarker
    {
    }
}

namespace AdministrationLib.Welfare
{
    internal class NamespaceMarker
    {
    }
}

namespace AlipaySDKNet.Util
{
    /// <summary>
    /// Because it is internal, the marker is visible only inside this assembly and adds nothing to
    /// the assembly's public surface. It has no members, and nothing here creates an instance.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace AlipaySDKNet.demo
{
    /// <summary>
    /// Namespace names are case-sensitive, so any directive that imports this namespace must write
    /// the lowercase demo segment exactly as it is here.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace Aop.Api.Domain
{
    internal class NamespaceMarker
    {
    }
}

namespace BPM
{
    internal class NamespaceMarker
    {
    }
}

namespace BPM.Class
{
    internal class NamespaceMarker
    {
    }
}

namespace BPM.Client
{
    internal class NamespaceMarker
    {
    }
}

namespace BPM.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace BPMLib
{
    /// <summary>
    /// Every marker shares the simple name NamespaceMarker. Their full names differ by namespace,
    /// so they don't clash. A file that imports two of these namespaces and writes NamespaceMarker
    /// unqualified gets an ambiguity error.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace CO.Framework
{
    internal class NamespaceMarker
    {
    }
}

namespace COCommon
{
    internal class NamespaceMarker
    {
    }
}

namespace CommLib
{
    internal class NamespaceMarker
    {
    }
}

namespace ExceptionManager
{
    internal class NamespaceMarker
    {
    }
}

namespace HRLib
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResource.Assess
{
    /// <summary>
    /// HumanResource.Assess and HumanResourceLib.Assess are unrelated roots despite the shared
    /// Assess segment; importing one gives no access to the other.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace HumanResource.BPM
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResource.LaborControl
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResource.MangeControl.HumanInfo
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Assess
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Assess.WorkCheck
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Check
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Check.BLL
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Check.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Dao
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.HumanInfo.BPM.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo
{
    /// <summary>
    /// This is the deepest namespace here. Importing HumanResourceLib.HumanInfo.BPM.Entity does not
    /// bring it in; it needs its own directive.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.HumanInfo.HRM.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Manager
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Recruitting
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Salary
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Service
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.Task
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.WorkClass
{
    internal class NamespaceMarker
    {
    }
}

namespace HumanResourceLib.WorkTime
{
    internal class NamespaceMarker
    {
    }
}

namespace JWT
{
    /// <summary>
    /// If a referenced assembly also declares JWT, the two declarations form one namespace, and
    /// this marker only adds an internal type to it.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace LogHelper
{
    internal class NamespaceMarker
    {
    }
}

namespace ManagerContract
{
    internal class NamespaceMarker
    {
    }
}

namespace MobileLib
{
    internal class NamespaceMarker
    {
    }
}

namespace MobileServer.Entity.HR.CommonEntity
{
    internal class NamespaceMarker
    {
    }
}

namespace MyProject.Bll.CommonBll
{
    internal class NamespaceMarker
    {
    }
}

namespace ORMapping
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Check.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Home.Lock.Dao
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Home.Lock.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Home.Lock.Entity.Enum
{
    /// <summary>
    /// Enum works as a namespace segment because only the lowercase enum is a keyword.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Mobile.Framework
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Mobile.Model.Queryparam
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Mobile.Model.Queryresult
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Mobile.Server
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Model
{
    /// <summary>
    /// ObteLix.Model and Obtelix.Model differ only in letter case, yet they are two separate
    /// namespaces, each with its own marker. A directive with the wrong case names the other one,
    /// or none.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.ModelDataAccess.Bpm
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Common
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Customer.Dao
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Customer.Service
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Mall.Common.Enum
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Mall.Dao
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Mall.Service
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Property.Dao
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Property.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Property.Service
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Services.ChargeO2OServices
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.Services.Dao
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.System.Common.Enum
{
    /// <summary>
    /// This declares a System namespace inside ObteLix.O2O. In code placed in ObteLix.O2O or below,
    /// an unqualified System.X is looked up here first, so framework types there need
    /// global::System.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.System.Dao
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.System.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.O2O.System.Service
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Pay.bll
{
    /// <summary>
    /// This namespace uses a lowercase bll while others here use BLL. The two spellings are not
    /// interchangeable in a directive.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.PayInterface.Alipay
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.PayInterface.UnionPay
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.PayInterface.WebSign
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Sales.BLL
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Sales.Dom
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Sales.ProjectItem
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Sales.Reward
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Sales.sale
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Schema
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Common
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Common.Log
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Common.Utility
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Core.DAL
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Interface.Service
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Mobile.Base
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Mobile.Common.Enums
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Mobile.Entity.Charge
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Mobile.Util
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Mobile.Web.Utility
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.MobileEntity
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Model
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.O2O
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.O2O.BLL
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.O2O.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.O2O.Server.Entity.Hr
{
    /// <summary>
    /// Hr here and HR in MobileServer.Entity.HR.CommonEntity are spelled differently, and
    /// case-sensitive lookup keeps such segments apart.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.OA.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.OA.Logic
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.PrideNex.BLL.BG
{
    /// <summary>
    /// Obtelix.PrideNex is a different namespace from the root PrideNex of PrideNex.Client and
    /// PrideNex.eform. In code declared inside Obtelix, an unqualified PrideNex.Client would bind
    /// PrideNex to Obtelix.PrideNex and fail to find Client there. Writing global::PrideNex reaches
    /// the root one.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.PrideNex.BLL.CheckHouse
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.PrideNex.DAL.BPM
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Project.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Public.Base
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Sales.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Sales.Service
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Service.Mobile.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Service.Mobile.Service
{
    /// <summary>
    /// The segment Service appears twice, and this inner namespace is distinct from its ancestor
    /// Obtelix.Service. Inside code under Obtelix.Service.Mobile, an unqualified Service names this
    /// inner one.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.ServiceModel.Ordinary.PhoneMap
{
    internal class NamespaceMarker
    {
    }
}

namespace Org.BouncyCastle.Asn1.Cms
{
    internal class NamespaceMarker
    {
    }
}

namespace PrideNex.BPMGlobal
{
    internal class NamespaceMarker
    {
    }
}

namespace PrideNex.Client
{
    internal class NamespaceMarker
    {
    }
}

namespace PrideNex.Service.Workflow
{
    /// <summary>
    /// Workflow here has a lowercase f, unlike WorkFlow in WorkFlow.Xpdl and WorkFlowLib.
    /// Identifiers compare exactly, so the two spellings cannot be swapped.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace PrideNex.eform
{
    internal class NamespaceMarker
    {
    }
}

namespace ProjectManagerLib.Intf.Data.ProgectRepository
{
    internal class NamespaceMarker
    {
    }
}

namespace ProjectManagerLib.Qutity
{
    internal class NamespaceMarker
    {
    }
}

namespace ProjectManagerLib.Weixn
{
    internal class NamespaceMarker
    {
    }
}

namespace RongCloudApiLibrary
{
    internal class NamespaceMarker
    {
    }
}

namespace RongCloundClass
{
    internal class NamespaceMarker
    {
    }
}

namespace SalesSearchService
{
    internal class NamespaceMarker
    {
    }
}

namespace ServiceLib.DataPager
{
    internal class NamespaceMarker
    {
    }
}

namespace ServiceLib.HRInterface
{
    internal class NamespaceMarker
    {
    }
}

namespace SharpHelpers
{
    internal class NamespaceMarker
    {
    }
}

namespace ThoughtWorks.QRCode
{
    internal class NamespaceMarker
    {
    }
}

namespace ThoughtWorks.QRCode.Codec
{
    internal class NamespaceMarker
    {
    }
}

namespace TransactionDefiner.Lib
{
    internal class NamespaceMarker
    {
    }
}

namespace TransactionFramework.TAF.BusObjects
{
    internal class NamespaceMarker
    {
    }
}

namespace TransactionFramework.TAF.BusinessRequestLib
{
    internal class NamespaceMarker
    {
    }
}

namespace TransactionFramework.TAF.Common.Enums
{
    /// <summary>
    /// Enums under Common and Enums under Database are distinct namespaces despite the shared last
    /// segment, so each directive must give the full path.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace TransactionFramework.TAF.Database.Enums
{
    internal class NamespaceMarker
    {
    }
}

namespace TransactionFramework.TAF.XmlMetaDataLib
{
    internal class NamespaceMarker
    {
    }
}

namespace Weltelin.WxCallBack
{
    internal class NamespaceMarker
    {
    }
}

namespace WorkFlow.Xpdl
{
    internal class NamespaceMarker
    {
    }
}

namespace WorkFlowLib
{
    internal class NamespaceMarker
    {
    }
}

namespace WorkFlowLib.Structure
{
    internal class NamespaceMarker
    {
    }
}

namespace WorkflowMessageDefiner.AccessOrgFromExternal
{
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.Class.ROOM
{
    /// <summary>
    /// ROOM is all capitals. Class works as a segment because only the lowercase class is a
    /// keyword.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.CostProject
{
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.CostProject.ReportBudget
{
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.Customer
{
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.Pay
{
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.Sys
{
    internal class NamespaceMarker
    {
    }
}

namespace XFormDesigner.Framework
{
    internal class NamespaceMarker
    {
    }
}

namespace obtelix.WorkFlow.Entity
{
    /// <summary>
    /// This is a third spelling of the root, all lowercase; obtelix, Obtelix and ObteLix are three
    /// unrelated namespaces.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace obtelixClass.NewsWisdom.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace obtelixClass.ObteLix.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace System.El.App
{
    /// <summary>
    /// System.El sits beside framework namespaces such as System.Data. Names under System are not
    /// reserved, so this compiles.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace System.El.Ser
{
    internal class NamespaceMarker
    {
    }
}

namespace SystemCommonLib
{
    /// <summary>
    /// SystemCommonLib is a single identifier, not a child of System, so the System namespaces
    /// declared elsewhere in this file do not affect it.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace SystemCommonLib.Common
{
    internal class NamespaceMarker
    {
    }
}

namespace SystemCommonLib.Intf.Entity
{
    internal class NamespaceMarker
    {
    }
}

namespace SystemCommonLib.Intf.Repository
{
    internal class NamespaceMarker
    {
    }
}

namespace SystemCommonLib.Intf.Repository.CustomerRepository
{
    internal class NamespaceMarker
    {
    }
}

namespace SystemCommonLib.Reagent
{
    /// <summary>
    /// A marker for any new namespace takes the same shape: an internal class named
    /// NamespaceMarker, since only the surrounding namespace differs between blocks.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
