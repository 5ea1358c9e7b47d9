/*
 * Holds one user's ranking snapshot: a record key, a user key, a creation time, and a long rank
 * paired with a decimal share for each of three usage areas. Every property reads and writes its
 * backing field directly, with no checks or derived values.
 */
using System;

namespace SydeBex.Entity.System
{
	public class UserRankE
	{
		/// <summary>
		/// 主键
		/// </summary>
		private long id;

		/// <summary>
		/// 用户ID
		/// </summary>
		private long userID;

		/// <summary>
		/// 创建时间
		/// </summary>
		private DateTime createDate;

		/// <summary>
		/// 内部邮件使用排名
		/// </summary>
		private long mailRank;

		/// <summary>
		/// 内部邮件使用超过本组织的用户比例
		/// </summary>
		private decimal mailRankPer;

		/// <summary>
		/// 工作任务使用排名
		/// </summary>
		private long bMPRank;

		/// <summary>
		/// 工作任务使用超过本组织的用户比例
		/// </summary>
		private decimal bMPRankPer;

		/// <summary>
		/// 公文流转使用排名
		/// </summary>
		private long documentRank;

		/// <summary>
		/// 公文流转使用超过本组织的用户比例
		/// </summary>
		private decimal documentRankPer;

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

		public long UserID
		{
			get
			{
				return this.userID;
			}
			set
			{
				this.userID = value;
			}
		}

		public DateTime CreateDate
		{
			get
			{
				return this.createDate;
			}
			set
			{
				this.createDate = value;
			}
		}

		public long MailRank
		{
			get
			{
				return this.mailRank;
			}
			set
			{
				this.mailRank = value;
			}
		}

		/// <summary>
		/// No range is enforced on MailRankPer, BMPRankPer or DocumentRankPer, so a share is stored
		/// on whatever scale the caller uses, such as 0.85 or 85.
		/// </summary>
		public decimal MailRankPer
		{
			get
			{
				return this.mailRankPer;
			}
			set
			{
				this.mailRankPer = value;
			}
		}

		public long BMPRank
		{
			get
			{
				return this.bMPRank;
			}
			set
			{
				this.bMPRank = value;
			}
		}

		public decimal BMPRankPer
		{
			get
			{
				return this.bMPRankPer;
			}
			set
			{
				this.bMPRankPer = value;
			}
		}

		public long DocumentRank
		{
			get
			{
				return this.documentRank;
			}
			set
			{
				this.documentRank = value;
			}
		}

		public decimal DocumentRankPer
		{
			get
			{
				return this.documentRankPer;
			}
			set
			{
				this.documentRankPer = value;
			}
		}

		/// <summary>
		/// The constructor sets nothing, so a new instance has zero ranks and shares and
		/// DateTime.MinValue as CreateDate until its setters run.
		/// </summary>
		public UserRankE()
		{
		}
	}
}
