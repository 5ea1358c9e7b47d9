namespace SydeBex.Entity
{
  /// <summary>
  /// 抄表客户信息
  /// </summary>
  public class GetHouseResponseChargeObject
  {
    /// <summary>
    /// 客户序号
    /// </summary>
    private long customerID;
    /// <summary>
    /// Defaults to 0 when unset, and nothing here checks that the ID actually exists.
    /// </summary>
    public long CustomerID { get { return customerID; } set { customerID = value; } }
    /// <summary>
    /// 客户名称
    /// </summary>
    private string customerName;
    public string CustomerName { get { return customerName; } set { customerName = value; } }
    /// <summary>
    /// 客户类别
    /// </summary>
    private string customerTypeName;
    /// <summary>
    /// Holds the type's display name rather than a code, so matching on it depends on the exact
    /// text.
    /// </summary>
    public string CustomerTypeName { get { return customerTypeName; } set { customerTypeName = value; } }
  }
 
}
