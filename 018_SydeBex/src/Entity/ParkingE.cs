/*
 * Represents one parking entry tied to a house, holding its name, kind, two sort values, a parent
 * ID and an ancestor string. Its properties store values directly, with no checks.
 */
namespace SydeBex.Entity
{
    public class ParkingE
    {
		private long _ID;
		private long _HouseID;
		private long _ParentID;
		private string _ParkingName;
		/// <summary>
		/// ParkingKind accepts any short, so the kinds in the existing comment are not enforced.
		/// </summary>
		private short _ParkingKind;
		/// <summary>
		/// Ordering is kept twice, as the int OrderID and the string OrderStr; the two are set
		/// separately and nothing here keeps them in step.
		/// </summary>
		private int _OrderID;
		private string _OrderStr;
		private string _AncestorID;

        /// <summary>
        /// 主键ID
        /// </summary>
		public long ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
        /// <summary>
        /// 房屋标识
        /// </summary>
		public long HouseID
		{
			get { return _HouseID; }
			set { _HouseID = value; }
		}
        /// <summary>
        /// 父级ID
        /// </summary>
		public long ParentID
		{
			get { return _ParentID; }
			set { _ParentID = value; }
		}
        /// <summary>
        /// 名称
        /// </summary>
		public string ParkingName
		{
			get { return _ParkingName; }
			set { _ParkingName = value; }
		}
        /// <summary>
        /// 车位类型：0保留车位，1自营车位，2纳管车位
        /// </summary>
		public short ParkingKind
		{
			get { return _ParkingKind; }
			set { _ParkingKind = value; }
		}
        /// <summary>
        /// 排序
        /// </summary>
		public int OrderID
		{
			get { return _OrderID; }
			set { _OrderID = value; }
		}
        /// <summary>
        /// 排序号
        /// </summary>
		public string OrderStr
		{
			get { return _OrderStr; }
			set { _OrderStr = value; }
		}
        /// <summary>
        /// 祖级ID
        /// </summary>
		public string AncestorID
		{
			get { return _AncestorID; }
			set { _AncestorID = value; }
		}
	}
}
