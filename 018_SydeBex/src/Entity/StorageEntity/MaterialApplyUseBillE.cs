/*
 * Describes a material use request as a header object plus its detail lines. MaterialApplyUseBillE
 * carries the bill, store house, applicant, cost department and service values, and its
 * MaterialDetail list holds MaterialApplyUseBillDetailE rows. Each detail row also carries its own
 * BillID. Nothing in these classes copies the header's BillID into the rows or checks that they
 * match. Every property is an expression-bodied get/set pair over a private field, with no
 * validation.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.StorageEntity
{
    public class MaterialApplyUseBillE
    {

        private long _billid;
        public long BillID
        {
            get => _billid;
            set => _billid = value;
        }

        private string _billno;
        public string BillNo
        {
            get => _billno;
            set => _billno = value;
        }

        private long _storehouseid;
        public long StoreHouseID
        {
            get => _storehouseid;
            set => _storehouseid = value;
        }

        private string _storehousecode;
        public string StoreHouseCode
        {
            get => _storehousecode;
            set => _storehousecode = value;
        }

        private string _storehousename;
        public string StoreHouseName
        {
            get => _storehousename;
            set => _storehousename = value;
        }

        private long _applyuserid;
        public long ApplyUserID
        {
            get => _applyuserid;
            set => _applyuserid = value;
        }

        private string _applyusername;
        public string ApplyUserName
        {
            get => _applyusername;
            set => _applyusername = value;
        }

        private long _applydepartmentid;
        public long ApplyDepartmentID
        {
            get => _applydepartmentid;
            set => _applydepartmentid = value;
        }

        private string _applydepartmentname;
        public string ApplyDepartmentName
        {
            get => _applydepartmentname;
            set => _applydepartmentname = value;
        }

        /// <summary>
        /// ApplyData is a string, not a DateTime, so any date it holds stays text and is not parsed
        /// here.
        /// </summary>
        private string _applydata;
        public string ApplyData
        {
            get => _applydata;
            set => _applydata = value;
        }

        private long _costdepartmentid;
        /// <summary>
        /// The properties CostDeparmetID and CostDeparmetName wrap _costdepartmentid and
        /// _costdepartmentname, and callers must use the property names as spelled.
        /// </summary>
        public long CostDeparmetID
        {
            get => _costdepartmentid;
            set => _costdepartmentid = value;
        }

        private string _costdepartmentname;
        public string CostDeparmetName
        {
            get => _costdepartmentname;
            set => _costdepartmentname = value;
        }

        private long _serviceid;
        public long ServiceID
        {
            get => _serviceid;
            set => _serviceid = value;
        }

        private string _serviceno;
        public string ServiceNo
        {
            get => _serviceno;
            set => _serviceno = value;
        }

        /// <summary>
        /// Null until assigned, because no list is created anywhere in the class. Reading
        /// MaterialDetail.Count on a fresh object throws NullReferenceException.
        /// </summary>
        private List<MaterialApplyUseBillDetailE> _materialdetail;
        public List<MaterialApplyUseBillDetailE> MaterialDetail
        {
            get => _materialdetail;
            set => _materialdetail = value;
        }
    }
    /// <summary>
    /// One line of a use request. It holds no reference to its header object, only the BillID
    /// number.
    /// </summary>
    public class MaterialApplyUseBillDetailE
    {
        private long _billid;
        public long BillID
        {
            get => _billid;
            set => _billid = value;
        }

        private long _materialid;
        public long MaterialID
        {
            get => _materialid;
            set => _materialid = value;
        }

        private string _materialcode;
        public string MaterialCode
        {
            get => _materialcode;
            set => _materialcode = value;
        }

        private string _materialname;
        public string MaterialName
        {
            get => _materialname;
            set => _materialname = value;
        }
        private string _unitname;
        public string UnitName
        {
            get => _unitname;
            set => _unitname = value;
        }
        private string _spec;
        public string Spec
        {
            get => _spec;
            set => _spec = value;
        }
        private string _brand;
        public string Brand
        {
            get => _brand;
            set => _brand = value;
        }
        /// <summary>
        /// Amount, Price, Balance, NoTaxPrice and NoTaxAmount are each stored as given, and none is
        /// computed from the others. For example, Balance stays 0 after Amount and Price are set.
        /// </summary>
        private decimal _amount;
        public decimal Amount
        {
            get => _amount;
            set => _amount = value;
        }

        private decimal _price;
        public decimal Price
        {
            get => _price;
            set => _price = value;
        }
        private decimal _balance;
        public decimal Balance
        {
            get => _balance;
            set => _balance = value;
        }
        private decimal _notaxprice;
        public decimal NoTaxPrice
        {
            get => _notaxprice;
            set => _notaxprice = value;
        }
        private decimal _notaxamount;
        public decimal NoTaxAmount
        {
            get => _notaxamount;
            set => _notaxamount = value;
        }
        /// <summary>
        /// OutAmount is independent of Amount; nothing here caps it at Amount or keeps it
        /// non-negative.
        /// </summary>
        private decimal _outamount;
        public decimal OutAmount
        {
            get => _outamount;
            set => _outamount = value;
        }

        private string _remark;
        public string Remark
        {
            get => _remark;
            set => _remark = value;
        }

    }
}
