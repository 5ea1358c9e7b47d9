/*
 * Loads the system parameter values of one type. Set ParamTypeID first; GetParamValueListByTypeID
 * then reads rows through SystemParamValue.findByType and wraps them in an NSList. ParamValue2 is
 * a plain holder for a single string value.
 */
using COSystemLib.Ado;
using System.Data;

using SydeBex.Entity.System;
using COSystemLib.Base;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// BLL :系统参数应用业务类
    /// </summary>
    public class ParamValue
    {
        private string _paramTypeID;

        /// <summary> 类别编码 </summary>
        public string ParamTypeID
        {
            get { return _paramTypeID; }
            set { _paramTypeID = value; }
        }

        public NSList<ParamValueE> GetParamValueListByTypeID()
        {
            SystemParamValue ado = new SystemParamValue();
            DataTable dt = ado.findByType(ParamTypeID);
            return new NSList<ParamValueE>(dt);
        }


    }
    public class ParamValue2
    {
        public string ParamValue
        {
            get;
            set;
        }
    }


}
