/*
 * Holds one system parameter value as a settable record. It stores an id, the id of the parameter
 * type it belongs to, a display name, the value itself as text, a sort number, flag fields and an
 * app availability switch. It derives from NSEntityBase and adds no logic of its own. Each
 * property reads and writes its own backing field with no checks, so numeric fields start at 0 and
 * strings at null until a caller sets them.
 */
using Obtelix.Mobile.Util;
using COSystemLib.Base;
using COSystemLib.Service;
using ServiceLib.DataPager;
using System.Data.SqlClient;
using Obtelix.Sales.Service;
using HumanResourceLib.Service;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 系统参数值实体
    /// </summary>
    public class ParamValueE:NSEntityBase
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _ParamValueID;
        public long ParamValueID
        {
            get { return this._ParamValueID; }
            set { this._ParamValueID = value; }
        }

        /// <summary>
        /// 系统参数类型ID
        /// </summary>
        private long _ParamTypeID;
        public long ParamTypeID
        {
            get { return this._ParamTypeID; }
            set { this._ParamTypeID = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        private string _ParamValueName;
        public string ParamValueName
        {
            get { return this._ParamValueName; }
            set { this._ParamValueName = value; }
        }

        /// <summary>
        /// 参数的值
        /// </summary>
        private string _ParamValue;
        /// <summary>
        /// The value is kept as a string whatever it stands for, so any numeric or boolean reading
        /// must be parsed by the caller. It is null when never set.
        /// </summary>
        public string ParamValue
        {
            get { return this._ParamValue; }
            set { this._ParamValue = value; }
        }

        /// <summary>
        /// 排序号
        /// </summary>
        private int _OrderId;
        public int OrderId
        {
            get { return this._OrderId; }
            set { this._OrderId = value; }
        }

        /// <summary>
        /// 是否需要标识
        /// </summary>
        private int _ParamFlag;
        public int ParamFlag
        {
            get { return this._ParamFlag; }
            set { this._ParamFlag = value; }
        }

        /// <summary>
        /// 参数识别码
        /// </summary>
        private string _ParamFlagName;
        public string ParamFlagName
        {
            get { return this._ParamFlagName; }
            set { this._ParamFlagName = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private int _Status;
        public int Status
        {
            get { return this._Status; }
            set { this._Status = value; }
        }

        /// <summary>
        /// 是否APP可用  1 可用；
        /// </summary>
        private int _IsApp;
        /// <summary>
        /// Only 1 is documented as available. Any other int, including the default 0, is accepted
        /// without validation.
        /// </summary>
        public int IsApp
        {
            get { return this._IsApp; }
            set { this._IsApp = value; }
        }

        private long _fatherParamTypeID;
        /// <summary>
        /// Holds a second parameter type id, separate from ParamTypeID. Both are independent longs,
        /// and nothing here keeps them consistent with each other.
        /// </summary>
        public long fatherParamTypeID
        {
            get { return this._fatherParamTypeID; }
            set { this._fatherParamTypeID = value; }
        }   
    }
}
