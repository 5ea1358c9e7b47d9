/*
 * Carries a delay request for a service record and submits it. DelayEntity holds the service ID,
 * day count, reason, operator and the old and new completion times, and SetDelay checks them and
 * passes six of them to the Services_SetDelay stored procedure. SetDelay then hands back a day
 * count read from the procedure's result. DelayDay is a separate holder for just a day count.
 * Callers fill the properties first and then call SetDelay; the entity's own properties are never
 * refreshed from the database.
 */
using System;

using COSystemLib.Base;
using COSystemLib;
using System.Data;


namespace ServiceLib.Entity
{
    //跟踪与回访延时实体类
    public class DelayEntity : NSEntityBase
    {
        private Int64 _iD;
        /// <summary>
        /// Id
        /// </summary>
        public Int64 ID
        {
            get { return _iD; }
            set { _iD = value; }
        }
        private Int64 _servicesID;
        /// <summary>
        /// 办件ID
        /// </summary>
        public Int64 ServicesID
        {
            get { return _servicesID; }
            set { _servicesID = value; }
        }
        private Int64 _delayDays;
        /// <summary>
        /// 延时天数
        /// </summary>
        public Int64 DelayDays
        {
            get { return _delayDays; }
            set { _delayDays = value; }
        }
        private string _delayReason;
        /// <summary>
        /// 跟踪回访延时填写的理由
        /// </summary>
        public string DelayReason
        {
            get { return _delayReason; }
            set { _delayReason = value; }
        }
        private Int64 _delayUserID;
        /// <summary>
        /// 操作员ID
        /// </summary>
        public Int64 DelayUserID
        {
            get { return _delayUserID; }
            set { _delayUserID = value; }
        }

        private string _delayUserName;
        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string DelayUserName
        {
            get { return _delayUserName; }
            set { _delayUserName = value; }
        }


        private DateTime _operationDate;
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperationDate
        {
            get { return _operationDate; }
            set { _operationDate = value; }
        }
        private DateTime _oldCompleteTime;
        /// <summary>
        /// 原预计完成时间
        /// </summary>
        public DateTime OldCompleteTime
        {
            get { return _oldCompleteTime; }
            set { _oldCompleteTime = value; }
        }
        private DateTime _delayEndTime;
        /// <summary>
        /// 延期后预计完成时间
        /// </summary>
        public DateTime DelayEndTime
        {
            get { return _delayEndTime; }
            set { _delayEndTime = value; }
        }


        //设置跟踪回访延时设置类
        public ReturnCode SetDelay(ref Int64 days)
        {
            ReturnCode rc = new ReturnCode();

            // The checks run in this order, and the first failure returns at once with code -1, -2
            // or -3 and leaves days unchanged. For example, ServicesID 0 with DelayDays 0 yields
            // only -1.
            if (ServicesID <= 0)
            {
                rc.Code = -1;
                rc.Message = "ServicesID有误";
                return rc;
            }
            if (DelayDays <= 0)
            {
                rc.Code = -2;
                rc.Message = "延时天数不得小于等于0！";
                return rc;
            }
            if (string.IsNullOrEmpty(DelayReason))
            {
                rc.Code = -3;
                rc.Message = "延时理由不得为空！";
                return rc;
            }
            // ID, DelayUserName and OperationDate are not sent, so the procedure sees only these
            // six values.
            ParameterList tmpParams = new ParameterList();
            tmpParams.addParameter("@DelayDays", SqlDbType.BigInt, 8, DelayDays);
            tmpParams.addParameter("@DelayReason", SqlDbType.NVarChar, 8000, DelayReason);
            tmpParams.addParameter("@ServicesID", SqlDbType.BigInt, 8, ServicesID);
            tmpParams.addParameter("@DelayUserID", SqlDbType.BigInt, 8, DelayUserID);
            tmpParams.addParameter("@OldCompleteTime", SqlDbType.DateTime, 0, OldCompleteTime);
            tmpParams.addParameter("@DelayEndTime", SqlDbType.DateTime, 0, DelayEndTime);

            DataTable dtTable = new DataTable();
            // The result of RunProc replaces the local ReturnCode, and only a Code above zero is
            // treated as success.
            rc = DataSource.RunProc("Services_SetDelay", tmpParams, dtTable);
            if (rc != null && rc.Code > 0)
            {
                rc.Message = "处理成功";
                if (dtTable != null && dtTable.Rows.Count > 0)
                {
                    // Only the first column of the first row is copied into the ref argument. If
                    // the call fails or returns no rows, days keeps whatever value the caller
                    // passed in.
                    days = PublicFuction.CNullToInt64(dtTable.Rows[0][0]);
                }
            }
            return rc;
        }
    }

    //用户录入或修改的延时时间
    public class DelayDay : NSEntityBase
    {
        /// <summary>
        /// SetDelay does not use this class; it only holds a day count.
        /// </summary>
        private Int64 delayDays;
        /// <summary>
        /// 延时天数
        /// </summary>
        public Int64 DelayDays
        {
            get { return delayDays; }
            set { delayDays = value; }
        }
    }
}
