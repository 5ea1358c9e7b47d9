/*
 * Defines a data-contract record for a construction unit with a report status, a rate, a quantity,
 * a unit name and an amount. Each is held and serialized as a string under its lower-case property
 * name.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 施工单位验证类
    /// </summary>
    [DataContract]
    public class SGDWDetailE
    {
        /// <summary>
        /// The report status has no documented values here and is passed through as text.
        /// </summary>
        private string _ireportstatus;
        [DataMember]
        public string ireportstatus
        {
            get { return _ireportstatus; }
            set { _ireportstatus = value; }
        }
        /// <summary>
        /// 施工率
        /// </summary>
        private string _unitszrate;
        [DataMember]
        public string unitszrate
        {
            get { return _unitszrate; }
            set { _unitszrate = value; }
        }
        /// <summary>
        /// 人数
        /// </summary>
        private string _quantities;
        [DataMember]
        public string quantities
        {
            get { return _quantities; }
            set { _quantities = value; }
        }
        /// <summary>
        /// 施工单位
        /// </summary>
        private string _sgdw;
        [DataMember]
        public string sgdw
        {
            get { return _sgdw; }
            set { _sgdw = value; }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private string _sumprice;
        /// <summary>
        /// The amount, like the rate and the quantity, is text, so no numeric format or range is
        /// enforced, and summing these values needs parsing first.
        /// </summary>
        [DataMember]
        public string sumprice
        {
            get { return _sumprice; }
            set { _sumprice = value; }
        }
    }

 
}
