/*
 * Describes a sales customer: customer and clue IDs, name, project ID and name, consultant ID and
 * name, creation date, and sex as both a code and a text label. Every member is a plain get/set
 * over its own private field, and the class derives from NSEntityBase.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.Sales
{
    public class SalesCustomerEntity : NSEntityBase
    {
        private long _customerid;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get { return _customerid; } set { _customerid = value; } }

        private string _customername;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName { get { return _customername; } set { _customername = value; } }

        private long _clueid;
        /// <summary>
        /// 客户线索ID
        /// </summary>
        public long ClueID { get { return _clueid; } set { _clueid = value; } }

        private long _precinctid;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID { get { return _precinctid; } set { _precinctid = value; } }

        private string _precinctname;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName { get { return _precinctname; } set { _precinctname = value; } }

        /// <summary>
        /// ConsultantID is a string here, although ClueAddEntity carries it as a long, so copying
        /// between the two needs a conversion.
        /// </summary>
        private string _consultantid;
        /// <summary>
        /// 置业顾问ID
        /// </summary>
        public string ConsultantID { get { return _consultantid; } set { _consultantid = value; } }

        private string _consultantname;
        /// <summary>
        /// 置业顾问名称
        /// </summary>
        public string ConsultantName { get { return _consultantname; } set { _consultantname = value; } }

        /// <summary>
        /// The creation date is text, not a DateTime, and no parsing happens here.
        /// </summary>
        private string _createdate;
        /// <summary>
        /// 创建日期
        /// </summary>
        public string CreateDate { get { return _createdate; } set { _createdate = value; } }

        private int _customersex;
        /// <summary>
        /// 客户性别
        /// </summary>
        public int CustomerSex { get { return _customersex; } set { _customersex = value; } }

        /// <summary>
        /// SexName is stored separately and is not derived from CustomerSex, so setting one leaves
        /// the other unchanged. Both must be filled for them to agree.
        /// </summary>
        private string _sexname;
        /// <summary>
        /// 客户性别
        /// </summary>
        public string SexName { get { return _sexname; } set { _sexname = value; } }
    }
}
