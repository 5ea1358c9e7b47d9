/*
 * Plain data holders for a service record, with no logic beyond storing values. ServiceOwner
 * carries a customer, their room and precinct, contact details, reception and appointment data,
 * and workflow position and action fields. ServiceOwnerVt is a separate, smaller type that repeats
 * only BusinessID and ReportPhoto and adds ServicesID. Every property simply reads or writes its
 * own private field, so the objects keep no rules between fields and any value, including null, is
 * stored as given.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace SydeBex.BLL.CRM.ServiceManagement
{
    /// <summary>
    /// Mutable bag of values for one service record; callers fill the properties they need and
    /// leave the rest at their defaults.
    /// </summary>
    public class ServiceOwner
    {
        /// <summary>
        /// Unset fields keep their .NET defaults: 0 for the numeric ones, null for the strings, and
        /// DateTime.MinValue for _CreateDate.
        /// </summary>
        private long m_CustomerID;
        private string m_CustomerName;
        private string m_ContactName;
        private long m_PrecinctID;
        private string m_PrecinctName;
        private string m_ContactPhone;
        private string m_ContactAddress;
        private string m_Content;
        private long m_CustomerRoomID;
        private string m_CustomerPhone;
        private string m_CustomerRoomCode;
        private string m_CustomerRoomName;
        /// <summary>
        /// Reception and appointment dates are held as text, unlike CreateDate, so nothing here
        /// parses or checks their format.
        /// </summary>
        private string m_ReceptionDate;
        private long m_ReceptionUserID;
        /// <summary>
        /// Site and Sources are plain ints with no range check; an unset value reads back as 0.
        /// </summary>
        private int m_Site;
        private int m_Sources;
        private string m_AppointDate;
        /// <summary>
        /// StyleID is a string although most other identifiers in this class are numeric.
        /// </summary>
        private string m_StyleID;
        private long m_CreateUserID;
        private int m_ServiceTypeID;
        private int m_FlowID;
        private int m_StepID;
        /// <summary>
        /// StepFlag is a long, while StepID and NextStepID are ints, so a step flag can hold values
        /// beyond int range.
        /// </summary>
        private long m_StepFlag;
        private int m_ActionFlag;
        private int m_ActionId;
        private int m_NextStepID;
        private string m_ActionName;
        private int mFixStepUserWay;
        /// <summary>
        /// IsChoice is an int rather than a bool, so any integer can be stored in it.
        /// </summary>
        private int m_IsChoice;
        private long _BusinessID;
        private DateTime _CreateDate;
        private int mServiceLevel;
        private long mReportPhoto;

        /// <summary>
        /// CustomerTypeID is kept as text, so it may hold values that are not numbers.
        /// </summary>
        private string _CustomerTypeID;

        /// <summary>
        /// _MYPrecinctID is a string held apart from the numeric m_PrecinctID; setting one never
        /// changes the other.
        /// </summary>
        private string _MYPrecinctID;

        private string _Ftype;
        private string _ServiceCode;

        private string _loginName;

        /// <summary>
        /// Each property below is a direct pass-through to its field, with no validation, trimming
        /// or change notification.
        /// </summary>
        public long CustomerID
        {
            get { return m_CustomerID; }
            set { m_CustomerID = value; }
        }

        public string CustomerName
        {
            get { return m_CustomerName; }
            set { m_CustomerName = value; }
        }

        public string ContactName
        {
            get { return m_ContactName; }
            set { m_ContactName = value; }
        }

        /// <summary>
        /// PrecinctID holds a single numeric precinct, while MYPrecinctID is an unrelated text
        /// value.
        /// </summary>
        public long PrecinctID
        {
            get { return m_PrecinctID; }
            set { m_PrecinctID = value; }
        }

        public string PrecinctName
        {
            get { return m_PrecinctName; }
            set { m_PrecinctName = value; }
        }

        public string ContactPhone
        {
            get { return m_ContactPhone; }
            set { m_ContactPhone = value; }
        }

        public string ContactAddress
        {
            get { return m_ContactAddress; }
            set { m_ContactAddress = value; }
        }

        public string Content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public long CustomerRoomID
        {
            get { return m_CustomerRoomID; }
            set { m_CustomerRoomID = value; }
        }

        public string CustomerPhone
        {
            get { return m_CustomerPhone; }
            set { m_CustomerPhone = value; }
        }

        public string CustomerRoomCode
        {
            get { return m_CustomerRoomCode; }
            set { m_CustomerRoomCode = value; }
        }

        public string CustomerRoomName
        {
            get { return m_CustomerRoomName; }
            set { m_CustomerRoomName = value; }
        }

        public string ReceptionDate
        {
            // The getter returns the stored text exactly as it was set, or null if it was never
            // set.
            get { return m_ReceptionDate; }
            set { m_ReceptionDate = value; }
        }

        public long ReceptionUserID
        {
            get { return m_ReceptionUserID; }
            set { m_ReceptionUserID = value; }
        }

        public int Site
        {
            get { return m_Site; }
            set { m_Site = value; }
        }

        public int Sources
        {
            get { return m_Sources; }
            set { m_Sources = value; }
        }

        public string AppointDate
        {
            get { return m_AppointDate; }
            set { m_AppointDate = value; }
        }

        public string StyleID
        {
            get { return m_StyleID; }
            set { m_StyleID = value; }
        }

        public long CreateUserID
        {
            get { return m_CreateUserID; }
            set { m_CreateUserID = value; }
        }

        public int ServiceTypeID
        {
            get { return m_ServiceTypeID; }
            set { m_ServiceTypeID = value; }
        }

        public int FlowID
        {
            get { return m_FlowID; }
            set { m_FlowID = value; }
        }

        /// <summary>
        /// StepID, NextStepID, ActionId and ActionFlag are stored on their own; nothing here keeps
        /// them consistent with FlowID.
        /// </summary>
        public int StepID
        {
            get { return m_StepID; }
            set { m_StepID = value; }
        }

        public long StepFlag
        {
            get { return m_StepFlag; }
            set { m_StepFlag = value; }
        }

        public int ActionFlag
        {
            get { return m_ActionFlag; }
            set { m_ActionFlag = value; }
        }


        public int ActionId
        {
            get { return m_ActionId; }
            set { m_ActionId = value; }
        }

        public int NextStepID
        {
            get { return m_NextStepID; }
            set { m_NextStepID = value; }
        }

        public string ActionName
        {
            get { return m_ActionName; }
            set { m_ActionName = value; }
        }

        public int FixStepUserWay
        {
            get { return mFixStepUserWay; }
            set { mFixStepUserWay = value; }
        }

        public int IsChoice
        {
            get { return m_IsChoice; }
            set { m_IsChoice = value; }
        }

        public long BusinessID
        {
            get { return _BusinessID; }
            set { _BusinessID = value; }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            // Reads DateTime.MinValue until a value is assigned, because DateTime is a value type.
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        public int ServiceLevel
        {
            get { return mServiceLevel; }
            set { mServiceLevel = value; }
        }

        public long ReportPhoto
        {
            // ReportPhoto is a long, so an unset value reads as 0 rather than null.
            get { return mReportPhoto; }
            set { mReportPhoto = value; }
        }

        public string CustomerTypeID
        {
            get { return _CustomerTypeID; }
            set { _CustomerTypeID = value; }
        }

        public string MYPrecinctID
        {
            get { return _MYPrecinctID; }
            set { _MYPrecinctID = value; }
        }

        public string Ftype
        {
            get { return _Ftype; }
            set { _Ftype = value; }
        }
        /// <summary>
        /// 维修单编号
        /// </summary>
        public string ServiceCode
        {
            // The setter is declared before the getter; the order has no effect on behaviour.
            set
            {
                _ServiceCode = value;
            }
            get
            {
                return _ServiceCode;
            }
        }

        /// <summary>
        /// 预约人登录账号
        /// </summary>
        public string LoginName
        {
            set
            {
                // The account name is stored verbatim, with no trimming or case change.
                _loginName = value;
            }
            get
            {
                return _loginName;
            }
        }
    }
    /// <summary>
    /// Unrelated to ServiceOwner by inheritance, so values are not shared and must be copied
    /// property by property between the two types.
    /// </summary>
    public class ServiceOwnerVt
    {
        /// <summary>
        /// Same meaning and type as ServiceOwner.BusinessID, but stored separately in this object.
        /// </summary>
        private long _BusinessID;

        /// <summary>
        /// Mirrors ServiceOwner.ReportPhoto as a long and defaults to 0.
        /// </summary>
        private long mReportPhoto;

        /// <summary>
        /// 维修项目ID
        /// </summary>
        private string _ServicesID;


        public long BusinessID
        {
            get { return _BusinessID; }
            set { _BusinessID = value; }
        }

        public long ReportPhoto
        {
            get { return mReportPhoto; }
            set { mReportPhoto = value; }
        }


        /// <summary>
        /// 维修项目ID
        /// </summary>
        public string ServicesID
        {
            // The project ID is stored as a string, so numeric formatting is left to the caller.
            set
            {
                _ServicesID = value;
            }
            get
            {
                return _ServicesID;
            }
        }
    }
}
