// Namespaces that files of this part import but take nothing from; each needs only to exist.
namespace Business
{
    /// <summary>
    /// Each marker class below is internal and empty, so nothing outside this assembly can see it
    /// and no code reads its members. It only gives its namespace one declared type, and every
    /// block in this file has that same shape.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.BudgetManage
{
    internal class NamespaceMarker
    {
    }
}

namespace WyglClass.HumanResource
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Facade.Finance
{
    internal class NamespaceMarker
    {
    }
}

namespace Wygl.MobileApp.Home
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

namespace Obtelix.Model.HX
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Model.Interface
{
    internal class NamespaceMarker
    {
    }
}

namespace Obtelix.Model.Akjg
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
