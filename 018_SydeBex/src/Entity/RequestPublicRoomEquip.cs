/*
 * Carries a single public room ID as a request parameter, stored as given.
 */
namespace SydeBex.Entity
{
	public class RequestPublicRoomEquip
	{
		long _PublicRoomID;

		public long PublicRoomID
		{
			get { return _PublicRoomID; }
			set { _PublicRoomID = value; }
		}

	}
}
