using COSystemLib.Base;

/// <summary>
/// 菜单: System_MenuE
/// </summary>
public class System_MenuE
    : NSEntityBase
{
    /// <summary>
    /// 菜单编号
    /// </summary>
    private string _menuID;
    /// <summary>
    /// 菜单编号
    /// </summary>
    public string MenuID
    {
        get { return _menuID; }
        set { _menuID = value; }
    }

    /// <summary>
    /// 菜单名称
    /// </summary>
    private string _menuName;
    /// <summary>
    /// 菜单名称
    /// </summary>
    public string MenuName
    {
        get { return _menuName; }
        set { _menuName = value; }
    }

    private int _stateType;
    /// <summary>
    /// StateType is a plain int with no range check; its meaning is set by the code that reads menu
    /// rows.
    /// </summary>
    public int StateType
    {
        get { return _stateType; }
        set { _stateType = value; }
    }
}
