/*
 * Pairs one SQL text with the parameters bound to it, so that ExecuteTextNonQueryWithTransaction
 * can run it as one statement of a transaction. Parameters keep the order in which AddParameter
 * added them.
 */
using System.Collections.Generic;
using Oracle.DataAccess.Client;

namespace Obtelix.DataAccess.Oracle
{
    /// <summary>
    /// SqlText与参数对象的封装
    /// </summary>
    public class SqlTextWrapper
    {
        private List<OracleParameter> _parameterList;

        public string SqlText;
        /// <summary>
        /// 添加参数到参数集合
        /// </summary>
        /// <param name="parameter">参数对象</param>
        public void AddParameter(OracleParameter parameter)
        {
            if (_parameterList == null)
            {
                _parameterList = new List<OracleParameter>();
            }
            _parameterList.Add(parameter);
        }
        /// <summary>
        /// 得到参数数组
        /// </summary>
        public OracleParameter[] ParameterArray
        {
            get
            {
                // Null until a parameter is added, which PrepareCommand treats as no parameters;
                // otherwise each read returns a new array.
                return _parameterList == null ? null : _parameterList.ToArray();
            }
        }
    }
}
