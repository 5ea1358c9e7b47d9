namespace SydeBex.Entity.UnderTake
{
        /// <summary>
        /// 承接查验问题操作 - 实体类 - 用于提供操作问题状态数据 - 无ID,不可增删改查
        /// </summary>
    public class IDStatusEntity
    {
        /// <summary>
        /// Pairs a problem ID with the status to apply, used to send status operations without a
        /// full problem record.
        /// </summary>
        private long _ID;
        /// <summary>
        /// 问题ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private int _Status;
        /// <summary>
        /// 操作状态
        /// </summary>
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
