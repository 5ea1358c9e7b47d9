/*
 * Records one assignment link as three longs: its ID, a ToUserID and a FromUserID. Each is stored
 * unchecked and is 0 on a new instance, so nothing here stops the two user IDs from being equal.
 */
namespace SydeBex.Entity.Task
{
	public class TaskE_Assign
	{
		private long id;

		/// <summary>
		/// 派工人ID
		/// </summary>
		private long toUserID;

		/// <summary>
		/// 原始人（班长）ID
		/// </summary>
		private long fromUserID;

		public long ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public long ToUserID
		{
			get
			{
				return this.toUserID;
			}
			set
			{
				this.toUserID = value;
			}
		}

		public long FromUserID
		{
			get
			{
				return this.fromUserID;
			}
			set
			{
				this.fromUserID = value;
			}
		}

		public TaskE_Assign()
		{
		}
	}
}
