

namespace COSystemLib.Ado
{
    /// <summary>The view right a role holds on a menu (System_RoleRight.ViewRight); the larger value is the wider right.</summary>
    public enum EViewRight
    {
        NoRight = 0,
        GeneralRight = 1,
        CanClose = 2
    }
}
