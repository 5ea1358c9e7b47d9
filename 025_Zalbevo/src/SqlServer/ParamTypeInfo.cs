/*
 * Holds one parameter-type record as plain get/set properties over private fields;
 * ParamValueDB.GetParamTypeInfo fills it from a System_ParamType row and caches the instance.
 */
namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 参数类型
    /// </summary>
	public class ParamTypeInfo
	{
        #region 私有变量
        private long _id = 0;
        private long _paramtypeid=0;
        /// <summary>
        /// String fields start as empty strings, so an instance built when no row matched never
        /// exposes null text.
        /// </summary>
        private string _paraminmodel="";
        private string _paramtypeflag="";
        private string _paramtypename="";
        private string _modifyflag = "";
        /// <summary>
        /// Flag starts as the string "0" rather than empty, so that is what an unfilled instance
        /// reports.
        /// </summary>
        private string _flag = "0";
        private int _orderid = 0;
        #endregion

        public ParamTypeInfo() { }
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public long ParamTypeID
        {
            set { _paramtypeid = value; }
            get { return _paramtypeid; }
        }
        public string ParamInModel
        {
            set { _paraminmodel = value; }
            get { return _paraminmodel; }
        }
        public string ParamTypeFlag
        {
            set { _paramtypeflag = value; }
            get { return _paramtypeflag; }
        }
        public string ParamTypeName
        {
            set { _paramtypename = value; }
            get { return _paramtypename; }
        }
        public string ModifyFlag
        {
            set { _modifyflag = value; }
            get { return _modifyflag; }
        }
        public string Flag
        {
            set { _flag = value; }
            get { return _flag; }
        }
        public int OrderID
        {
            set { _orderid = value; }
            get { return _orderid; }
        }
    }
}
