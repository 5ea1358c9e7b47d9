/*
 * Holds stock-bill headers in two shapes, plus a small audit request. StoreHouseBillE is a plain
 * header with no serialization attributes. StoreHouseBillE_Save repeats all of those header fields
 * and adds the list of StoreHouseBillDetailE lines. It also adds links to purchase, service,
 * business and apply records. Because it is marked DataContract, only its DataMember properties
 * cross the contract. StoreHouseBillCheck pairs a single long ID and an ID string with two integer
 * codes. No member computes or validates anything: each property reads and writes one private
 * field, and unset values stay at null, 0 or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 主E
    /// </summary>
    public class StoreHouseBillE
    {
        /// <summary>
        /// Stays 0 until assigned, so this class cannot tell a new header from one whose ID was
        /// never loaded.
        /// </summary>
        private long _id;
        private string _billno;
        /// <summary>
        /// The purchase bill link is held only as a long ID. StoreHouseBillE has no field for the
        /// purchase bill number, unlike StoreHouseBillE_Save.
        /// </summary>
        private long _buybillid;
        /// <summary>
        /// StoreHouseID and InStoreHouseID are separate values and nothing here ties them together.
        /// A bill that names a receiving storehouse must set InStoreHouseID explicitly.
        /// </summary>
        private long _storehouseid;
        private long _instorehouseid;
        /// <summary>
        /// Defaults to DateTime.MinValue when not set. Assignment keeps the value's DateTime.Kind
        /// as given, so no time-zone rule is applied here.
        /// </summary>
        private DateTime _inoutopdate;
        /// <summary>
        /// Free text. Any string is accepted, and this class neither checks it nor maps it to a
        /// display name.
        /// </summary>
        private string _businessflag;
        /// <summary>
        /// The handling user and the drawing user are both long IDs. The drawer's name is kept
        /// separately in DrawUName and is not looked up from DrawUserID.
        /// </summary>
        private long _inoutuserid;
        private long _drawuserid;
        /// <summary>
        /// The supplier ID and PurveyCompanyName are stored independently, so updating one leaves
        /// the other unchanged.
        /// </summary>
        private long _purveyid;
        /// <summary>
        /// An int flag rather than a bool. Any integer can be stored, and no range is enforced.
        /// </summary>
        private int _isred;
        /// <summary>
        /// A long reference that, like the other IDs here, reads 0 until set.
        /// </summary>
        private long _refid;
        /// <summary>
        /// Creator, creation time, updater and update time are plain settable values. Nothing here
        /// stamps them, so whoever builds the object must fill them in.
        /// </summary>
        private long _createuserid;
        private DateTime _createdate;
        private long _updateuserid;
        private DateTime _updatedate;
        /// <summary>
        /// IsCheck, CheckUserID and CheckDate are independent fields. A header can hold IsCheck set
        /// while CheckUserID is still 0 and CheckDate is still DateTime.MinValue, unless the caller
        /// sets all three together.
        /// </summary>
        private int _ischeck;
        private long _checkuserid;
        private DateTime _checkdate;
        private string _remark;
        /// <summary>
        /// The invoice number is free text and is kept apart from BillNo.
        /// </summary>
        private string _invoiceno;
        private long _losscheckuserid;
        /// <summary>
        /// Another int flag with no range check.
        /// </summary>
        private int _isestimated;
        private string _materialusage;
        /// <summary>
        /// Held as a string, unlike the long IDs around it. It is null when unset.
        /// </summary>
        private string _manubillno;
        /// <summary>
        /// The department ID is a string while the user and storehouse IDs are long, so it holds
        /// its codes as text rather than as numbers.
        /// </summary>
        private string _drawdepartmentid;
        /// <summary>
        /// Exposed through the FromBillId property. It reads 0 until set.
        /// </summary>
        private long _frombillid;
        private string _purveycompanyname;
        /// <summary>
        /// The acceptance and attachment links are long IDs that read 0 until set.
        /// </summary>
        private long _arrivalbillid;
        private long _fileid;
        private string _drawuname;
        /// <summary>
        /// The task link is a long ID that reads 0 until set.
        /// </summary>
        private long _taskid;

        /// <summary>
        /// id
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo
        {
            get { return _billno; }
            set { _billno = value; }
        }
        /// <summary>
        /// 采购单号
        /// </summary>
        public long BuyBillID
        {
            get { return _buybillid; }
            set { _buybillid = value; }
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }
        /// <summary>
        /// 入库仓库ID
        /// </summary>
        public long InStoreHouseID
        {
            get { return _instorehouseid; }
            set { _instorehouseid = value; }
        }
        /// <summary>
        /// 出入库时间
        /// </summary>
        public DateTime InOutOpdate
        {
            get { return _inoutopdate; }
            set { _inoutopdate = value; }
        }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessFlag
        {
            get { return _businessflag; }
            set { _businessflag = value; }
        }
        /// <summary>
        /// 经办人
        /// </summary>
        public long InOutUserID
        {
            get { return _inoutuserid; }
            set { _inoutuserid = value; }
        }
        /// <summary>
        /// 领用人
        /// </summary>
        public long DrawUserID
        {
            get { return _drawuserid; }
            set { _drawuserid = value; }
        }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long PurveyID
        {
            get { return _purveyid; }
            set { _purveyid = value; }
        }
        /// <summary>
        /// 是否红冲
        /// </summary>
        public int IsRed
        {
            get { return _isred; }
            set { _isred = value; }
        }
        public long RefID
        {
            get { return _refid; }
            set { _refid = value; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }
        /// <summary>
        /// 审核标志
        /// </summary>
        public int IsCheck
        {
            get { return _ischeck; }
            set { _ischeck = value; }
        }
        /// <summary>
        /// 审核人
        /// </summary>
        public long CheckUserID
        {
            get { return _checkuserid; }
            set { _checkuserid = value; }
        }
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime CheckDate
        {
            get { return _checkdate; }
            set { _checkdate = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// 票据编号
        /// </summary>
        public string InvoiceNo
        {
            get { return _invoiceno; }
            set { _invoiceno = value; }
        }
        /// <summary>
        ///报损质检人员ID
        /// </summary>
        public long LossCheckUserID
        {
            get { return _losscheckuserid; }
            set { _losscheckuserid = value; }
        }
        /// <summary>
        /// 是否已经估价
        /// </summary>
        public int IsEstimated
        {
            get { return _isestimated; }
            set { _isestimated = value; }
        }
        /// <summary>
        ///物料用途
        /// </summary>
        public string MaterialUsage
        {
            get { return _materialusage; }
            set { _materialusage = value; }
        }
        public string ManuBillNo
        {
            get { return _manubillno; }
            set { _manubillno = value; }
        }
        /// <summary>
        /// 领用单位编码
        /// </summary>
        public string DrawDepartmentID
        {
            get { return _drawdepartmentid; }
            set { _drawdepartmentid = value; }
        }
        public long FromBillId
        {
            get { return _frombillid; }
            set { _frombillid = value; }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string PurveyCompanyName
        {
            get { return _purveycompanyname; }
            set { _purveycompanyname = value; }
        }
        /// <summary>
        /// 验收ID
        /// </summary>
        public long ArrivalBillID
        {
            get { return _arrivalbillid; }
            set { _arrivalbillid = value; }
        }
        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID
        {
            get { return _fileid; }
            set { _fileid = value; }
        }
        /// <summary>
        /// 领用人姓名
        /// </summary>
        public string DrawUName
        {
            get { return _drawuname; }
            set { _drawuname = value; }
        }
        /// <summary>
        /// 作业任务ID
        /// </summary>
        public long TaskID
        {
            get { return _taskid; }
            set { _taskid = value; }
        }
    }

    /// <summary>
    /// 仓库单据E_保存
    /// </summary>
    [DataContract]
    public class StoreHouseBillE_Save
    {
        /// <summary>
        /// Null until a list is assigned, so code that adds detail lines must create the list
        /// first.
        /// </summary>
        private List<StoreHouseBillDetailE> _materialDetail;
        private long _id;
        private string _billno;
        private long _buybillid;
        /// <summary>
        /// MaterialBuyBillID and BuyBillNo sit beside BuyBillID. All three are set independently,
        /// and none is filled from another.
        /// </summary>
        private long _materialbuybillid;
        private string _buybillno;
        private long _storehouseid;
        private long _instorehouseid;
        private DateTime _inoutopdate;
        private string _businessflag;
        private long _inoutuserid;
        private long _drawuserid;
        private long _purveyid;
        private int _isred;
        private long _refid;
        private long _createuserid;
        private DateTime _createdate;
        private long _updateuserid;
        private DateTime _updatedate;
        private int _ischeck;
        private long _checkuserid;
        private DateTime _checkdate;
        private string _remark;
        private string _invoiceno;
        private long _losscheckuserid;
        private int _isestimated;
        private string _materialusage;
        private string _manubillno;
        private string _drawdepartmentid;
        private long _frombillid;
        private string _purveycompanyname;
        /// <summary>
        /// An int code with no range check. It reads 0 until set.
        /// </summary>
        private int _billsource;
        private long _arrivalbillid;
        private long _fileid;
        private string _drawuname;
        private long _taskid;
        /// <summary>
        /// BusinessID is held as a string. _businessName is exposed through the TableName property,
        /// not through a property named after the field.
        /// </summary>
        private string _businessID;
        private string _businessName;  
        /// <summary>
        /// ServiceType is a long here but an int in StoreHouseBillCheck. Moving a value from this
        /// class into that one needs an explicit cast, and a value above int.MaxValue does not fit.
        /// </summary>
        private long _serviceid;
        private long _servicetype;
        /// <summary>
        /// The cost department is a string code, held apart from DrawDepartmentID.
        /// </summary>
        private string _costDepartmentID;
        /// <summary>
        /// Free text. Nothing here restricts which strings are accepted.
        /// </summary>
        private string _mode;
        /// <summary>
        /// The apply bill ID is held as a string, unlike most IDs in this class, which are long.
        /// </summary>
        private string _materialApllyBillID;

        /// <summary>
        /// 物料明细
        /// </summary>
        [DataMember]
        public List<StoreHouseBillDetailE> MaterialDetail
        {
            // Returns the stored list reference itself. Adding or removing items through it
            // changes this bill's detail lines directly.
            get { return _materialDetail; }
            set { _materialDetail = value; }
        }

        /// <summary>
        /// id
        /// </summary>
        [DataMember]
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 单号
        /// </summary>
        [DataMember]
        public string BillNo
        {
            get { return _billno; }
            set { _billno = value; }
        }

        /// <summary>
        /// 采购单号
        /// </summary>
        [DataMember]
        public long BuyBillID
        {
            get { return _buybillid; }
            set { _buybillid = value; }
        }

        /// <summary>
        /// 物料采购单ID
        /// </summary>
        [DataMember] 
        public long MaterialBuyBillID
        {
            get { return _materialbuybillid; }
            set { _materialbuybillid = value; }
        }

        /// <summary>
        /// 采购单号
        /// </summary>
        [DataMember] 
        public string BuyBillNo
        {
            get { return _buybillno; }
            set { _buybillno = value; }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        [DataMember]
       public long StoreHouseID
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }

        /// <summary>
        /// 入库仓库ID
        /// </summary>
        [DataMember]
        public long InStoreHouseID
        {
            get { return _instorehouseid; }
            set { _instorehouseid = value; }
        }

        /// <summary>
        /// 出入库时间
        /// </summary>
        [DataMember]
        public DateTime InOutOpdate
        {
            get { return _inoutopdate; }
            set { _inoutopdate = value; }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        [DataMember]
        public string BusinessFlag
        {
            get { return _businessflag; }
            set { _businessflag = value; }
        }

        /// <summary>
        /// 经办人
        /// </summary>
        [DataMember]
        public long InOutUserID
        {
            get { return _inoutuserid; }
            set { _inoutuserid = value; }
        }

        /// <summary>
        /// 领用人
        /// </summary>
        [DataMember]
        public long DrawUserID
        {
            get { return _drawuserid; }
            set { _drawuserid = value; }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [DataMember]
        public long PurveyID
        {
            get { return _purveyid; }
            set { _purveyid = value; }
        }	

        /// <summary>
        /// 是否红冲
        /// </summary>
        [DataMember]
        public int IsRed
        {
            get { return _isred; }
            set { _isred = value; }
        }

        /// <summary>
        /// Has no DataMember attribute while the class is a DataContract. DataContractSerializer
        /// therefore leaves this value out when writing or reading the object.
        /// </summary>
        public long RefID
        {
            get { return _refid; }
            set { _refid = value; }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [DataMember]
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember]
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }

        /// <summary>
        /// 修改人
        /// </summary>
        [DataMember]
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [DataMember]
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }

        /// <summary>
        /// 审核标志
        /// </summary>
        [DataMember]
        public int IsCheck
        {
            get { return _ischeck; }
            set { _ischeck = value; }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        [DataMember]
        public long CheckUserID
        {
            get { return _checkuserid; }
            set { _checkuserid = value; }
        }

        /// <summary>
        /// 审核时间
        /// </summary>
        [DataMember]
        public DateTime CheckDate
        {
            get { return _checkdate; }
            set { _checkdate = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [DataMember]
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// 票据编号
        /// </summary>
        [DataMember]
        public string InvoiceNo
        {
            get { return _invoiceno; }
            set { _invoiceno = value; }
        }

        /// <summary>
        ///报损质检人员ID
        /// </summary>
        [DataMember]
        public long LossCheckUserID
        {
            get { return _losscheckuserid; }
            set { _losscheckuserid = value; }
        }

        /// <summary>
        /// 是否已经估价
        /// </summary>
        [DataMember]
        public int IsEstimated
        {
            get { return _isestimated; }
            set { _isestimated = value; }
        }

        /// <summary>
        ///物料用途
        /// </summary>
        [DataMember]
        public string MaterialUsage
        {
            get { return _materialusage; }
            set { _materialusage = value; }
        }

        [DataMember]
        public string ManuBillNo
        {
            // Serialized as a DataMember. It holds plain text and is null when unset.
            get { return _manubillno; }
            set { _manubillno = value; }
        }

        /// <summary>
        /// 领用单位编码
        /// </summary>
        [DataMember]
        public string DrawDepartmentID
        {
            get { return _drawdepartmentid; }
            set { _drawdepartmentid = value; }
        }

        /// <summary>
        /// 来源单据
        /// </summary>
        [DataMember]
        public long FromBillId
        {
            get { return _frombillid; }
            set { _frombillid = value; }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [DataMember]
        public string PurveyCompanyName
        {
            get { return _purveycompanyname; }
            set { _purveycompanyname = value; }
        }

        /// <summary>
        /// 单据来源
        /// </summary>
        [DataMember]
        public int BillSource
        {
            get { return _billsource; }
            set { _billsource = value; }
        }

        [DataMember]
        public long ArrivalBillID
        {
            get { return _arrivalbillid; }
            set { _arrivalbillid = value; }
        }

        [DataMember]
        public long FileID
        {
            get { return _fileid; }
            set { _fileid = value; }
        }
        /// <summary>
        /// 领用人姓名
        /// </summary>
        [DataMember]
        public string DrawUName
        {
            get { return _drawuname; }
            set { _drawuname = value; }
        }
        /// <summary>
        /// 作业任务ID
        /// </summary>
        [DataMember]
        public long TaskID
        {
            get { return _taskid; }
            set { _taskid = value; }
        }
        /// <summary>
        /// 业务ID
        /// </summary>
        [DataMember]
        public string BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }
        /// <summary>
        /// 业务名称
        /// </summary>
        [DataMember]
        public string TableName
        {
            // Reads and writes _businessName, so TableName and that field are one value under two
            // names.
            get { return _businessName; }
            set { _businessName = value; }
        }
        /// <summary>
        /// 选择服务
        /// </summary>
        [DataMember]
        public long ServiceID
        {
            get { return _serviceid; }
            set { _serviceid = value; }
        }
        /// <summary>
        /// 服务类型
        /// </summary>
        [DataMember]
        public long ServiceType
        {
            get { return _servicetype; }
            set { _servicetype = value; }
        }

        [DataMember]
        public string CostDepartmentID
        {
            get { return _costDepartmentID; }
            set { _costDepartmentID = value; }
        }
        [DataMember]
        public string Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// 物料申请单ID
        /// </summary>
        [DataMember]
        public string MaterialApllyBillID
        {
            // Takes text, so a caller holding a long ID must convert it with ToString before
            // assigning.
            get { return _materialApllyBillID; }
            set { _materialApllyBillID = value; }
        }
    }

    /// <summary>
    /// Carries one long ID, an ID string and two int codes, with no serialization attributes. The
    /// class does not relate ID to IDs, so either one or both may be set.
    /// </summary>
    public class StoreHouseBillCheck
    {
        private long _id;
        /// <summary>
        /// Held as a string, so any list format it carries is up to the code that builds and reads
        /// it. This class does not split or check the value.
        /// </summary>
        private string _ids;
        /// <summary>
        /// An int here, while StoreHouseBillE_Save.ServiceType is a long.
        /// </summary>
        private int _serviceType;
        /// <summary>
        /// An int code with no range check. It reads 0 until set.
        /// </summary>
        private int _checkType;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string IDs
        {
            get { return _ids; }
            set { _ids = value; }
        }
        public int ServiceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }
        public int CheckType
        {
            get { return _checkType; }
            set { _checkType = value; }
        }
    }

}
