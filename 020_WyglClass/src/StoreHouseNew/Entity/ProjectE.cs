/*
 * Plain data holders for three sync requests: projects, consignee addresses and invoice titles.
 * ProjectE, ConsigneeInfoE and InvoiceTitleE each carry appKey, randomStr and sign strings plus a
 * list of item records. A matching Model class wraps each request under a single model property.
 * No class here computes or checks anything, and no field has an initializer, so strings and lists
 * start as null and ints as 0 until a caller assigns them.
 */
using System.Collections.Generic;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// Wraps one ProjectE under model; the property is null until a caller assigns it.
    /// </summary>
    public class ModelProjectE
    {
        private ProjectE _Model;
        public ProjectE model
        {
            get { return _Model; }
            set { _Model = value; }
        }
    }

    /// <summary>
    /// Carries the same appKey, randomStr and sign strings as ProjectE and InvoiceTitleE, with
    /// address records as its list; sign is not derived from the other values here, so it holds
    /// whatever the caller sets.
    /// </summary>
    public class ConsigneeInfoE
    {
        private string _appKey;
        private string _randomStr;
        private string _sign;

        /// <summary>
        /// The list is not created here, so userAddressVOs reads as null until a list is assigned;
        /// adding items first needs a new list to be set.
        /// </summary>
        private List<userAddressVO> _userAddressVOs;

        public string appKey
        {
            get { return _appKey; }
            set { _appKey = value; }
        }

        public string randomStr
        {
            get { return _randomStr; }
            set { _randomStr = value; }
        }

        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }

        public List<userAddressVO> userAddressVOs
        {
            get { return _userAddressVOs; }
            set { _userAddressVOs = value; }
        }
    }

    /// <summary>
    /// Wraps one ConsigneeInfoE under model, in the same way ModelProjectE wraps a ProjectE.
    /// </summary>
    public class ModelConsigneeInfoE
    {
        private ConsigneeInfoE _Model;

        public ConsigneeInfoE model
        {
            get { return _Model; }
            set { _Model = value; }
        }

    }

    /// <summary>
    /// Same shape as ModelConsigneeInfoE, but its model holds a ConsigneeInfoDelE instead of a
    /// ConsigneeInfoE.
    /// </summary>
    public class ModelConsigneeDelInfoE
    {
        private ConsigneeInfoDelE _Model;

        public ConsigneeInfoDelE model
        {
            get { return _Model; }
            set { _Model = value; }
        }

    }

    /// <summary>
    /// Request body for project sync; its list stays null until assigned.
    /// </summary>
    public class ProjectE
    {
        private string _appKey;
        private string _randomStr;
        private string _sign;
        private List<purchaseProjectSyncVO> _purchaseProjectSyncVOs;
        public string appKey
        {
            get { return _appKey; }
            set { _appKey = value; }
        }

        public string randomStr
        {
            get { return _randomStr; }
            set { _randomStr = value; }
        }

        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }

        public List<purchaseProjectSyncVO> purchaseProjectSyncVOs
        {
            get { return _purchaseProjectSyncVOs; }
            set { _purchaseProjectSyncVOs = value; }
        }
    }

    /// <summary>
    /// Every member is a string, including the ids, so ids pass through as text with no numeric
    /// conversion or checking.
    /// </summary>
    public class purchaseProjectSyncVO
    {
        string _projectId;

        public string projectId
        {
            get { return _projectId; }
            set { _projectId = value; }
        }
        string _projectName;

        public string projectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }
        string _provinceName;

        public string provinceName
        {
            get { return _provinceName; }
            set { _provinceName = value; }
        }
        string _cityId;

        public string cityId
        {
            get { return _cityId; }
            set { _cityId = value; }
        }
        string _cityName;

        public string cityName
        {
            get { return _cityName; }
            set { _cityName = value; }
        }
        string _companyId;

        public string companyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }
        string _companyName;

        public string companyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }
    }

    /// <summary>
    /// Wraps one InvoiceTitleE under model.
    /// </summary>
    public class ModelInvoiceTitleE
    {
        private InvoiceTitleE _Model;

        public InvoiceTitleE model
        {
            get { return _Model; }
            set { _Model = value; }
        }

    }
    /// <summary>
    /// Request body for invoice title sync, with the same three string members as the other request
    /// types.
    /// </summary>
    public class InvoiceTitleE
    {
        private string _appKey;
        private string _randomStr;
        private string _sign;
        private List<invoiceTitleSyncVOs> _invoiceTitleSyncVOs;
        public string appKey
        {
            get { return _appKey; }
            set { _appKey = value; }
        }

        public string randomStr
        {
            get { return _randomStr; }
            set { _randomStr = value; }
        }

        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }

        public List<invoiceTitleSyncVOs> invoiceTitleSyncVOs
        {
            get { return _invoiceTitleSyncVOs; }
            set { _invoiceTitleSyncVOs = value; }
        }
    }

    /// <summary>
    /// One invoice title item, tied to a project through projectId.
    /// </summary>
    public class invoiceTitleSyncVOs
    {
        private string _projectId;

        public string projectId
        {
            get { return _projectId; }
            set { _projectId = value; }
        }

        /// <summary>
        /// An int, so it reads as 0 when never set, while the string members here read as null.
        /// </summary>
        private int _subordinateUnits;

        public int subordinateUnits
        {
            get { return _subordinateUnits; }
            set { _subordinateUnits = value; }
        }

        private string _titleName;

        public string titleName
        {
            get { return _titleName; }
            set { _titleName = value; }
        }

        private string _thirdId;

        public string thirdId
        {
            get { return _thirdId; }
            set { _thirdId = value; }
        }
    }
}
