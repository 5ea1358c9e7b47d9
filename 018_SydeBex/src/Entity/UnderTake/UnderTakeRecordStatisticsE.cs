namespace SydeBex.Entity.UnderTake
{
   /// <summary>
   /// Counts and rates are stored side by side and nothing here computes one from the other. A
   /// caller that fills the counts must also set the matching rate, or the rate stays 0.
   /// </summary>
   public class UnderTakeRecordStatisticsE
   {
        /// <summary>
        /// 查改合格率
        /// </summary>
        public decimal CheckRate
        {
            // This is a decimal with no range check, so whether it holds a fraction (0.95) or a
            // percentage (95) is up to whoever fills it.
            get;
            set;
        }

        /// <summary>
        /// 查改合格数
        /// </summary>
        public int CheckCompCount
        {
            get;
            set;
        }

        /// <summary>
        /// 查改不合格数
        /// </summary>
        public int CheckUnCompCount
        {
            get;
            set;
        }

        /// <summary>
        /// 整改合格率
        /// </summary>
        public decimal ReviseRate
        {
            get;
            set;
        }

        /// <summary>
        /// 整改合格数
        /// </summary>
        public int ReviseCompCount
        {
            get;
            set;
        }

        /// <summary>
        /// 整改不合格数
        /// </summary>
        public int ReviseUnCompCount
        {
            get;
            set;
        }

        /// <summary>
        /// 当期复查整改合格数
        /// </summary>
        public int ReviseCreateCompCount
        {
            // These current-period counts are separate from the overall revise counts above, so
            // the two pairs can differ and should not be summed together.
            get;
            set;
        }

        /// <summary>
        /// 当期复查整改不合格数
        /// </summary>
        public int ReviseCreateUnCompCount
        {
            get;
            set;
        }

        /// <summary>
        /// 复查合格率
        /// </summary>
        public decimal ReCheckRate
        {
            get;
            set;
        }

        /// <summary>
        /// 复查合格数
        /// </summary>
        public int ReCheckCompCount
        {
            get;
            set;
        }

        /// <summary>
        /// 复查不合格数
        /// </summary>
        public int ReCheckUnCompCount
        {
            get;
            set;
        }

        /// <summary>
        /// 当期复查合格数
        /// </summary>
        public int ReCheckCreateCompCount
        {
            // As with the revise pair, this current-period recheck pair is kept apart from the
            // overall recheck counts.
            get;
            set;
        }

        /// <summary>
        /// 当期复查不合格数
        /// </summary>
        public int ReCheckCreateUnCompCount
        {
            get;
            set;
        }
   }

    /// <summary>
    /// This holds a single user ID. A list of these carries several users.
    /// </summary>
    public class UnderTakeRecordStatisticsE_UserID {
        /// <summary>
        /// 人员ID
        /// </summary>
        public long UserID
        {
            get;
            set;
        }
    }


    /// <summary>
    /// 使用此集合更新交查台账复查人员
    /// </summary>
    public class UnderTakeRecord_UpdateRecheckUserE {

        /// <summary>
        /// 更新的人员ID
        /// </summary>
        public long RecheckUserID
        {
            // This is paired with RecordID: each instance assigns one new reviewer to one record,
            // so reassigning many records takes one instance per record.
            get;
            set;
        }

        /// <summary>
        /// 记录ID
        /// </summary>
        public long RecordID
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 使用此集合更新交查台账整改人员
    /// </summary>
    public class UnderTakeRecord_UpdateReviseUserE
    {

        /// <summary>
        /// 更新的人员ID
        /// </summary>
        public long ReviseUserID
        {
            // This is paired with RecordID in the same way as the recheck update, with one
            // rectifier per record.
            get;
            set;
        }

        /// <summary>
        /// 记录ID
        /// </summary>
        public long RecordID
        {
            get;
            set;
        }
    }

}
