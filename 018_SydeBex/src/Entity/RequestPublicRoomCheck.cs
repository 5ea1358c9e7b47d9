/*
 * Holds request parameters for public room checks: a house ID, a user ID, a plan status and a
 * cycle type.
 */
namespace SydeBex.Entity
{
	public class RequestPublicRoomCheck
	{
		long _HouseID;
		long _UserID;
		/// <summary>
		/// PlanStatus is an int here but Int16 in InspectPlanE, so values outside the short range
		/// fit here but not there.
		/// </summary>
		int _PlanStatus;
		int _CycleTypeID;
		/// <summary>
		/// 房屋ID
		/// </summary>
		public long HouseID
		{
			get { return _HouseID; }
			set { _HouseID = value; }
		}
		/// <summary>
		/// 用户ID
		/// </summary>
		public long UserID
		{
			get { return _UserID; }
			set { _UserID = value; }
		}
		/// <summary>
		/// 计划状态
		/// </summary>
		public int PlanStatus
		{
			get { return _PlanStatus; }
			set { _PlanStatus = value; }
		}
		/// <summary>
		/// 当前批次类型
		/// </summary>
		public int CycleTypeID
		{
			get { return _CycleTypeID; }
			set { _CycleTypeID = value; }
		}
	}
}
