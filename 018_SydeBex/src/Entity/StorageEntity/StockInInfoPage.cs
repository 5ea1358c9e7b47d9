/*
 * A flat record of one stock-in row. It holds the bill number and date, quantity, price and
 * balance, and the supplier's name and phone. It also holds the unit and text fields for contract,
 * subject, in/out type, user and department. The class is marked DataContract. Each property
 * simply reads or writes its private field, so nothing here computes Balance from Amount and
 * Price.
 */
using System;
using System.Runtime.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    [DataContract]
    public class StockInInfoPage
    {
        private string _billno;           
        /// <summary>
        /// Reads DateTime.MinValue until set.
        /// </summary>
        private DateTime _inoutopdate;    
        /// <summary>
        /// Amount, Price and Balance start at 0 and are set separately. A row whose Balance is not
        /// Amount times Price is still accepted here.
        /// </summary>
        private decimal _amount;          
        private decimal _price;           
        private decimal _balance;         
        private string _purveyName;       
        private string _purveyphone;      
        private string _unit;
        /// <summary>
        /// String and string are the same type, so the mixed spellings in this class make no
        /// difference.
        /// </summary>
        private String _contractID;
        private String _subjectName;
        private String _inOutType;
        private String _userName;
        private String _departmentName;

        public String BillNo
        {
            get { return _billno; }
            set { _billno = value; }
        }

        public DateTime InOutOpdate
        {
            get { return _inoutopdate; }
            set { _inoutopdate = value; }
        }

        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }

        public decimal Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }

        public String PurveyName
        {
            get { return _purveyName; }
            set { _purveyName = value; }
        }

        public String PurveyPhone
        {
            get { return _purveyphone; }
            set { _purveyphone = value; }
        }

        public String Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public String ContractID { get => _contractID; set => _contractID = value; }
        public String SubjectName { get => _subjectName; set => _subjectName = value; }
        public String InOutType { get => _inOutType; set => _inOutType = value; }
        public String UserName { get => _userName; set => _userName = value; }
        public String DepartmentName { get => _departmentName; set => _departmentName = value; }
    }
}
