/*
 * Carries a single equipment ID as a request parameter, stored as given.
 */
namespace SydeBex.Entity
{
	public class RequestPublicRoomFault
	{
		long _EquipID;
		public long EquipID
		{
			get { return _EquipID; }
			set { _EquipID = value; }
		}

	}
}
