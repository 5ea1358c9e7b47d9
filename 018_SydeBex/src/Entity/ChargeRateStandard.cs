/*
 * Two plain data holders for a charge-rate record, each pairing private fields with public get/set
 * properties and doing no validation or calculation. ChargeRateStandardList repeats every field of
 * ChargeRateStandard and adds ChargeItemID and HouseID. The two are separate types with no
 * inheritance, so a change to a shared field has to be made in both.
 */
using System.Web;
using System.Xml.Serialization;
namespace SydeBex.Entity
{
  /// <summary>
  /// 计费标准类
  /// </summary>
  public class ChargeRateStandard
  {

    /// <summary>
    /// 收费计量表ID
    /// </summary>
    private long chargeID;
    /// <summary>
    /// A long that defaults to 0 when never set; nothing here checks that it points at an existing
    /// meter.
    /// </summary>
    public long ChargeID { get { return chargeID; } set { chargeID = value; } }
    /// <summary>
    /// 客户ID
    /// </summary>
    private long customerID;
    public long CustomerID { get { return customerID; } set { customerID = value; } }
    /// <summary>
    /// 费率
    /// </summary>
    private string rate;
    /// <summary>
    /// The rate is kept as text, not as a number, so callers do any parsing or formatting; nothing
    /// here links it to ChargeSum.
    /// </summary>
    public string Rate { get { return rate; } set { rate = value; } }
    /// <summary>
    /// 金额
    /// </summary>
    private decimal chargeSum;
    /// <summary>
    /// A decimal amount that is stored exactly as assigned; this class applies no rounding even
    /// though ChargeRoundType sits beside it.
    /// </summary>
    public decimal ChargeSum { get { return chargeSum; } set { chargeSum = value; } }
    /// <summary>
    /// 房号
    /// </summary>
    private string houseName;
    public string HouseName { get { return houseName; } set { houseName = value; } }
    /// <summary>
    /// 客户名称
    /// </summary>
    private string customerName;
    public string CustomerName { get { return customerName; } set { customerName = value; } }
    /// <summary>
    /// 收费项目名称
    /// </summary>
    private string chargeItemName;
    public string ChargeItemName { get { return chargeItemName; } set { chargeItemName = value; } }
    /// <summary>
    /// 进位方式
    /// </summary>
    private int chargeRoundType;
    /// <summary>
    /// A plain int with no allowed values defined here, so any number is accepted and an unset
    /// value reads as 0.
    /// </summary>
    public int ChargeRoundType { get { return chargeRoundType; } set { chargeRoundType = value; } }
    /// <summary>
    /// 启用日期
    /// </summary>
    private string executeDate;
    /// <summary>
    /// Dates are held as strings, so no format is checked or parsed, and an unset date is null
    /// rather than a default DateTime.
    /// </summary>
    public string ExecuteDate { get { return executeDate; } set { executeDate = value; } }
    /// <summary>
    /// 销户日期
    /// </summary>
    private string cancelDate;
    public string CancelDate { get { return cancelDate; } set { cancelDate = value; } }
    /// <summary>
    /// 停表日期
    /// </summary>
    private string calcDate;
    public string CalcDate { get { return calcDate; } set { calcDate = value; } }
  }

  /// <summary>
  /// Holds one record, not a collection: the same fields as ChargeRateStandard plus the charge item
  /// and house IDs.
  /// </summary>
  public class ChargeRateStandardList
  {
    /// <summary>
    /// 收费计量表ID
    /// </summary>
    private long chargeID;
    public long ChargeID { get { return chargeID; } set { chargeID = value; } }
    /// <summary>
    /// 客户ID
    /// </summary>
    private long customerID;
    public long CustomerID { get { return customerID; } set { customerID = value; } }
    /// <summary>
    /// 费率
    /// </summary>
    private string rate;
    public string Rate { get { return rate; } set { rate = value; } }
    /// <summary>
    /// 金额
    /// </summary>
    private decimal chargeSum;
    public decimal ChargeSum { get { return chargeSum; } set { chargeSum = value; } }

    /// <summary>
    /// 收费项目ID
    /// </summary>
    private long chargeItemID;
    /// <summary>
    /// The item's ID sits alongside its display name in ChargeItemName; nothing keeps the two
    /// consistent.
    /// </summary>
    public long ChargeItemID { get { return chargeItemID; } set { chargeItemID = value; } }
    /// <summary>
    /// 房屋编码
    /// </summary>
    private long houseID;
    /// <summary>
    /// A numeric house key beside the HouseName text, defaulting to 0 when unset.
    /// </summary>
    public long HouseID { get { return houseID; } set { houseID = value; } }
    /// <summary>
    /// 房号
    /// </summary>
    private string houseName;
    public string HouseName { get { return houseName; } set { houseName = value; } }
    /// <summary>
    /// 客户名称
    /// </summary>
    private string customerName;
    public string CustomerName { get { return customerName; } set { customerName = value; } }
    /// <summary>
    /// 收费项目名称
    /// </summary>
    private string chargeItemName;
    public string ChargeItemName { get { return chargeItemName; } set { chargeItemName = value; } }
    /// <summary>
    /// 进位方式
    /// </summary>
    private int chargeRoundType;
    public int ChargeRoundType { get { return chargeRoundType; } set { chargeRoundType = value; } }
    /// <summary>
    /// 启用日期
    /// </summary>
    private string executeDate;
    public string ExecuteDate { get { return executeDate; } set { executeDate = value; } }
    /// <summary>
    /// 销户日期
    /// </summary>
    private string cancelDate;
    public string CancelDate { get { return cancelDate; } set { cancelDate = value; } }
    /// <summary>
    /// 停表日期
    /// </summary>
    private string calcDate;
    public string CalcDate { get { return calcDate; } set { calcDate = value; } }
  }

}
