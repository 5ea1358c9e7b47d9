/*
 * Declares a contact-sheet class that has only a constructor and inherits from CBase, together
 * with CTaskContactBase, a property bag for one contact record with no logic. The record links a
 * supplier and a check-result detail by int IDs and holds assignment, progress and recheck values;
 * nothing here reads or writes the database.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// 联系单
    /// </summary>
    public class CTaskContact : CBase
    {
        /// <summary>
        /// 初始化调用
        /// </summary>
        public CTaskContact()
        {
        }
    }

    public class CTaskContactBase
    {
        /// <summary>
        /// SupprtCompanyID is an int, while CSupprtCompanyBase.ID is a long, so copying a
        /// supplier's ID here needs an explicit cast.
        /// </summary>
        private int supprtCompanyID;

        public int SupprtCompanyID
        {
            get { return supprtCompanyID; }
            set { supprtCompanyID = value; }
        }
        private int checkResultDetailID;

        public int CheckResultDetailID
        {
            get { return checkResultDetailID; }
            set { checkResultDetailID = value; }
        }
        /// <summary>
        /// PrintTime and RecheckDate are DateTime values that start at DateTime.MinValue, whereas
        /// EstimatedFinishDate and FinishDate are plain strings with no enforced format.
        /// </summary>
        private DateTime printTime;

        public DateTime PrintTime
        {
            get { return printTime; }
            set { printTime = value; }
        }
        /// <summary>
        /// Status is an unrestricted int, and this class defines no values for it.
        /// </summary>
        private int status;

        public int Status
        {
            get { return status; }
            set { status = value; }
        }
        private int createUserID;

        public int CreateUserID
        {
            get { return createUserID; }
            set { createUserID = value; }
        }
        private int updateUserID;

        public int UpdateUserID
        {
            get { return updateUserID; }
            set { updateUserID = value; }
        }
        private string workerName;

        public string WorkerName
        {
            get { return workerName; }
            set { workerName = value; }
        }
        private string estimatedFinishDate;

        public string EstimatedFinishDate
        {
            get { return estimatedFinishDate; }
            set { estimatedFinishDate = value; }
        }
        private string linkMan;

        public string LinkMan
        {
            get { return linkMan; }
            set { linkMan = value; }
        }
        private string finishDate;

        public string FinishDate
        {
            get { return finishDate; }
            set { finishDate = value; }
        }
        private string doResult;

        public string DoResult
        {
            get { return doResult; }
            set { doResult = value; }
        }
        private string resultExplain;

        public string ResultExplain
        {
            get { return resultExplain; }
            set { resultExplain = value; }
        }
        /// <summary>
        /// WorkerUserID and WorkerName are set independently, so nothing keeps them consistent.
        /// </summary>
        private int workerUserID;

        public int WorkerUserID
        {
            get { return workerUserID; }
            set { workerUserID = value; }
        }
        private DateTime recheckDate;

        public DateTime RecheckDate
        {
            get { return recheckDate; }
            set { recheckDate = value; }
        }
        private string recheckRemark;

        public string RecheckRemark
        {
            get { return recheckRemark; }
            set { recheckRemark = value; }
        }
    }
}
