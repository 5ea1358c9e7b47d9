// Namespaces that files of this part import but take nothing from; each needs only to exist.
namespace ProcessOC.Structure
{
    /// <summary>
    /// An empty internal class whose only job is to give this namespace a type declared inside it.
    /// Being internal, it is not visible outside this assembly and adds no members.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace ProcessOC.QueryCondition
{
    internal class NamespaceMarker
    {
    }
}

namespace NewOwner.Structure
{
    internal class NamespaceMarker
    {
    }
}

namespace NORVATIA.Utility.Log
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.BudgetMag
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Sales.SalesLogic
{
    internal class NamespaceMarker
    {
    }
}

namespace DataAccess.OdbcClient
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Interface
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Wygl.Wyf
{
    internal class NamespaceMarker
    {
    }
}

namespace NSBudgetManage
{
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.Elec
{
    internal class NamespaceMarker
    {
    }
}

namespace com.icbc.api
{
    /// <summary>
    /// Each namespace in this file declares a class with the same name. They do not clash because
    /// each sits in its own namespace; only a file importing two of these namespaces and naming the
    /// class would need to qualify it.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace com.icbc.api.request
{
    internal class NamespaceMarker
    {
    }
}

namespace com.icbc.api.response
{
    internal class NamespaceMarker
    {
    }
}
