/*
 * Collects, for one named and typed bind variable, the column of values that
 * ExecuteTextArrayBinding sends in a single array-bound execution. Values are appended in order,
 * read back as an array and counted. The list is created on the first AddParameterValue call, so a
 * parameter that never received a value reports a null array and a count of zero.
 */
using System.Collections.Generic;
using Oracle.DataAccess.Client;

namespace Obtelix.DataAccess.Oracle
{
    /// <summary>
    /// 为Oracle数组绑定,而封装的一个类
    /// </summary>
    public class ArrayBindingParameter
    {
        private List<object> _paramterValueList;

        /// <summary>
        /// 参数名
        /// </summary>
        public string ParameterName;
        /// <summary>
        /// 参数类型
        /// </summary>
        public OracleDbType ParameterType;

        /// <summary>
        /// 添加 参数值
        /// </summary>
        /// <param name="paramterValue">参数值</param>
        public void AddParameterValue(object paramterValue)
        {
            if (_paramterValueList == null)
            {
                _paramterValueList = new List<object>();
            }
            _paramterValueList.Add(paramterValue);
        }
        /// <summary>
        /// 数组参数值
        /// </summary>
        public object[] ParameterValueArray
        {
            get
            {
                // A new array is built on every read, so changes to the returned array do not
                // reach the list.
                return _paramterValueList == null ? null : _paramterValueList.ToArray();
            }
        }
        /// <summary>
        /// 参数值数量
        /// </summary>
        public int ParameterCount
        {
            get
            {
                return _paramterValueList == null ? 0 : _paramterValueList.Count;
            }
        }
        /// <summary>
        /// 清除参数值
        /// </summary>
        public void ClearValue()
        {
            // The name, type and list object are kept, so the same parameter can be refilled for
            // another batch.
            if (_paramterValueList != null)
            {
                _paramterValueList.Clear();
            }
        }
    }
}
