/*
 * Records the result of one check item within a fitment check, linked to its master record through
 * MasterID, together with rework instructions and upload state. It carries the same result,
 * remark, operator, timestamp, ServerID, IsUpload and Photos members as EquipItemInspectE, and
 * adds ReworkMode, ReworkRequest and ReworkLimit. Properties are plain pass-throughs with no
 * checks between fields, so for example a passing ItemResult and filled-in rework data can be
 * stored together.
 */
using System;

namespace SydeBex.Entity
{
    public class FitmentCheckDetailE
    {
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 主表ID
        /// </summary>
        private long _MasterID;

        /// <summary>
        /// Nothing here checks that the master record exists; an unset link reads as 0.
        /// </summary>
        public long MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }


        /// <summary>
        /// 楼盘及预约看房代替ID值
        /// </summary>
        private long _HouseID;

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private long _CheckItemID;

        public long CheckItemID
        {
            get { return _CheckItemID; }
            set { _CheckItemID = value; }
        }

        /// <summary>
        /// 实测结果 0 不合格 1合格
        /// </summary>
        private short _ItemResult;

        public short ItemResult
        {
            get { return _ItemResult; }
            set { _ItemResult = value; }
        }

        /// <summary>
        /// 验收备注
        /// </summary>
        private string _ItemRemark;

        public string ItemRemark
        {
            get { return _ItemRemark; }
            set { _ItemRemark = value; }
        }
          /// <summary>
        /// 整改方式 0现场整改 1资料整改
        /// </summary>
        private short _ReworkMode;
        /// <summary>
        /// Defaults to 0 when never set, which is the first mode listed above, so an unset record
        /// reads as that mode and not as having no mode.
        /// </summary>
        public short ReworkMode
        {
            get { return _ReworkMode; }
            set { _ReworkMode = value; }
        }
        /// <summary>
        /// 整改要求
        /// </summary>
        private string _ReworkRequest;
        public string ReworkRequest
        {
            get { return _ReworkRequest; }
            set { _ReworkRequest = value; }
        }
        /// <summary>
        ///　整改时限
        /// </summary>
        private DateTime _ReworkLimit;
        /// <summary>
        /// DateTime is non-nullable, so an unset deadline reads as DateTime.MinValue; code that
        /// tests for a missing deadline has to compare against that value.
        /// </summary>
        public DateTime ReworkLimit
        {
            get { return _ReworkLimit; }
            set { _ReworkLimit = value; }
        }

        /// <summary>
        /// 操作人ID
        /// </summary>
        private long _OpUserID;

        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        private DateTime _OpDate;

        public DateTime OpDate
        {
            get { return _OpDate; }
            set { _OpDate = value; }
        }

        /// <summary>
        /// 服务器上的更新号
        /// </summary>
        private long _ServerID;

        public long ServerID
        {
            get { return _ServerID; }
            set { _ServerID = value; }
        }

        /// <summary>
        /// 是否已经上传至服务器 0 没有上传 1已经上传
        /// </summary>
        private short _IsUpload;

        /// <summary>
        /// Starts at 0 for a new instance, so it counts as not uploaded until set.
        /// </summary>
        public short IsUpload
        {
            get { return _IsUpload; }
            set { _IsUpload = value; }
        }

        private string[] _Photos;

        /// <summary>
        /// Null unless assigned; the setter keeps the caller's array reference.
        /// </summary>
        public string[] Photos
        {
            get { return _Photos; }
            set { _Photos = value; }
        }
    }
}
