/*
 * Bundles nine int flags named for service actions: transfer, group transfer, back, cancel, hold,
 * close, required photo, message sending and IsComplainUpt. They are ints rather than bools, so
 * every flag reads 0 on a new instance and any integer can be stored. The meaning of non-zero
 * values is left to the code that reads them.
 */
namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 所有   服务产品操作按钮
    /// </summary>
    public class ServiceUserDataE
    {
        /// <summary>
        /// Nothing here enforces 0 or 1; a value such as 2 is stored unchanged.
        /// </summary>
        private int isCanTransfer;
        /// <summary>
        /// 能否转单;
        /// </summary>
        public int IsCanTransfer
        {
            get { return isCanTransfer; }
            set { isCanTransfer = value; }
        }

        private int isCanBackTo;
        /// <summary>
        /// 能否回退
        /// </summary>
        public int IsCanBackTo
        {
            get { return isCanBackTo; }
            set { isCanBackTo = value; }
        }
        private int isCanCancel;
        /// <summary>
        /// 能否撤销
        /// </summary>
        public int IsCanCancel
        {
            get { return isCanCancel; }
            set { isCanCancel = value; }
        }
        private int isMustPhotograph;
        /// <summary>
        /// 是否必须拍照
        /// </summary>
        public int IsMustPhotograph
        {
            get { return isMustPhotograph; }
            set { isMustPhotograph = value; }
        }
        private int isCanHold;
        /// <summary>
        /// 能否挂起
        /// </summary>
        public int IsCanHold
        {
            get { return isCanHold; }
            set { isCanHold = value; }
        }
        private int isClose;
        /// <summary>
        /// 处理完成
        /// </summary>
        public int IsClose
        {
            get { return isClose; }
            set { isClose = value; }
        }
        private int isMessageSend;
        /// <summary>
        /// 是否发送信息
        /// </summary>
        public int IsMessageSend
        {
            get { return isMessageSend; }
            set { isMessageSend = value; }
        }
        /// <summary>
        /// IsCanTransferGroup is independent of IsCanTransfer; setting one implies nothing about
        /// the other.
        /// </summary>
        private int isCanTransferGroup;
        public int IsCanTransferGroup
        {
            get { return isCanTransferGroup; }
            set { isCanTransferGroup = value; }
        }

        /// <summary>
        /// Like the other flags, IsComplainUpt starts at 0 and has no range check.
        /// </summary>
        private int isComplainUpt;
        public int IsComplainUpt
        {
            get { return isComplainUpt; }
            set { isComplainUpt = value; }
        }
  
    }
}
