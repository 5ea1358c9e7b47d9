/*
 * Describes one fitment check item and its kind, and on the same object holds the recorded result,
 * remark, attached file names and rework details. The three-argument constructor fills only ID,
 * ItemName and ItemKind; every other member keeps its default (0, null or DateTime.MinValue) until
 * set through its property. Unlike FitmentCheckDetailE, attachments are held as one FileNames
 * string instead of a string array.
 */
using System;

namespace SydeBex.Entity
{
    public class FitmentCheckItemE
    {
        /// <summary>
        /// Leaves every field at its default, for callers that fill properties one by one.
        /// </summary>
        public FitmentCheckItemE() { }

        /// <summary>
        /// Example: new FitmentCheckItemE(5, "name", 2) gives ID 5, ItemName "name" and ItemKind 2,
        /// while HouseID stays 0 and ItemRemark stays null.
        /// </summary>
        public FitmentCheckItemE(long id, string name, long kindID)
        {
            this._ID = id;
            this._ItemName = name;
            this._ItemKind = kindID;
        }
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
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

        private string _ItemName;

        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }

        /// <summary>
        /// 判定要件
        /// </summary>
        private string _ItemContent;

        public string ItemContent
        {
            get { return _ItemContent; }
            set { _ItemContent = value; }
        }

        private long _ItemKind;

        public long ItemKind
        {
            get { return _ItemKind; }
            set { _ItemKind = value; }
        }
        private long _InspectID;

        public long InspectID
        {
            get { return _InspectID; }
            set { _InspectID = value; }
        }

        private short _IsServerID;
        /// <summary>
        /// Holds whatever short the caller assigns; this class gives no meaning to its values.
        /// </summary>
        public short IsServerID
        {
            get { return _IsServerID; }
            set { _IsServerID = value; }
        }

        /// <summary>
        ///实测结果 0 不合格 1合格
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


        private string _FileNames;

        /// <summary>
        /// One string; any splitting into several names is left to the caller.
        /// </summary>
        public string FileNames
        {
            get { return _FileNames; }
            set { _FileNames = value; }
        }
        /// <summary>
        /// 整改方式 0现场整改 1资料整改
        /// </summary>
        private short _ReworkMode;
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
        /// Non-nullable, so an unset deadline reads as DateTime.MinValue.
        /// </summary>
        public DateTime ReworkLimit
        {
            get { return _ReworkLimit; }
            set { _ReworkLimit = value; }
        }
    }
}
