/*
 * Holds the full detail of one service work order. This covers the customer and room, reception
 * data, the service kind, level, type and state, contact details, satisfaction, appointment,
 * review data, source, photo and attachment IDs with their matching photo lists, interface
 * settings and a house ID. Every member is a plain stored property except SourceName, which maps
 * the Sources code to a channel label each time it is read. Dates that may be absent are nullable
 * DateTime values that start as null, numeric IDs start at 0, and strings and lists start at null.
 * Photo ID fields and photo lists are set independently, and nothing here keeps them consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using COSystemLib.Base;
using COSystemLib;
using ORMapping;
using SydeBex.Entity.CRM;
using SydeBex.Entity.O2O;
using SydeBex.Entity.BPM;
using System.Data.SqlClient;
namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class EldadexServiceRepairE
    {
        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        public EldadexServiceRepairE()
        {
        }
        #endregion

        private string _CustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            set { _CustomerName = value; }
            get { return _CustomerName; }
        }


        private string _CustomerRoomName;
        /// <summary>
        /// 客户房间
        /// </summary>
        public string CustomerRoomName
        {
            set { _CustomerRoomName = value; }
            get { return _CustomerRoomName; }
        }


        /// <summary>
        /// CustomerRoomID and HouseID are separate fields with no link enforced here, so each must
        /// be filled on its own.
        /// </summary>
        private long _CustomerRoomID;
        /// <summary>
        /// 房间ID
        /// </summary>
        public long CustomerRoomID
        {
            set { _CustomerRoomID = value; }
            get { return _CustomerRoomID; }
        }


        /// <summary>
        /// CustomerID is a long here, while ServiceCustomerE holds it as text, so moving a value
        /// between the two needs a conversion.
        /// </summary>
        private long _CustomerID;
        /// <summary>
        /// CustomerID
        /// </summary>
        public long CustomerID
        {
            set { _CustomerID = value; }
            get { return _CustomerID; }
        }


        /// <summary>
        /// Nullable, so an order with no reception date can be told apart from one with a real
        /// date; the same holds for AppointDate and CheckDate.
        /// </summary>
        private DateTime? _ReceptionDate = null;
        /// <summary>
        /// 接待日期
        /// </summary>
        public DateTime? ReceptionDate
        {
            set { _ReceptionDate = value; }
            get { return _ReceptionDate; }
        }


        /// <summary>
        /// This is an int while CheckUserID below is a long, so a checker ID cannot be assigned
        /// here without a cast.
        /// </summary>
        private int _ReceptionUserID;
        /// <summary>
        /// 接待人
        /// </summary>
        public int ReceptionUserID
        {
            set { _ReceptionUserID = value; }
            get { return _ReceptionUserID; }
        }


        private string _ReceptionUserName;
        /// <summary>
        /// 经用人姓名
        /// </summary>
        public string ReceptionUserName
        {
            set { _ReceptionUserName = value; }
            get { return _ReceptionUserName; }
        }


        private long _ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }


        private string _Title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            set { _Title = value; }
            get { return _Title; }
        }


        private string _Content;
        /// <summary>
        /// 服务内容（业主描述）
        /// </summary>
        public string Content
        {
            set { _Content = value; }
            get { return _Content; }
        }


        /// <summary>
        /// ServiceKind and ServiceLevel are bare ints whose meanings are not defined in this class;
        /// an unset order holds 0.
        /// </summary>
        private int _ServiceKind;
        /// <summary>
        /// 服务性质
        /// </summary>
        public int ServiceKind
        {
            set { _ServiceKind = value; }
            get { return _ServiceKind; }
        }


        private int _ServiceLevel;
        /// <summary>
        /// 紧急程度
        /// </summary>
        public int ServiceLevel
        {
            set { _ServiceLevel = value; }
            get { return _ServiceLevel; }
        }


        /// <summary>
        /// Text work order number, separate from the numeric ID above.
        /// </summary>
        private string _ServicesID;
        /// <summary>
        /// 工单编号
        /// </summary>
        public string ServicesID
        {
            set { _ServicesID = value; }
            get { return _ServicesID; }
        }


        /// <summary>
        /// ServiceState and ServiceStateName are set independently; nothing here derives one from
        /// the other.
        /// </summary>
        private string _ServiceState;
        /// <summary>
        /// 服务状态
        /// </summary>
        public string ServiceState
        {
            set { _ServiceState = value; }
            get { return _ServiceState; }
        }

        private string _ServiceStateName;
        /// <summary>
        /// 服务状态名称
        /// </summary>
        public string ServiceStateName
        {
            set { _ServiceStateName = value; }
            get { return _ServiceStateName; }
        }


        private int _ServiceTypeID;
        /// <summary>
        /// 服务类型
        /// </summary>
        public int ServiceTypeID
        {
            set { _ServiceTypeID = value; }
            get { return _ServiceTypeID; }
        }


        private string _ServiceTypeName;
        /// <summary>
        /// 服务类型名称
        /// </summary>
        public string ServiceTypeName
        {
            set { _ServiceTypeName = value; }
            get { return _ServiceTypeName; }
        }


        private string _ContactName;
        /// <summary>
        /// 联系人名称
        /// </summary>
        public string ContactName
        {
            set { _ContactName = value; }
            get { return _ContactName; }
        }


        /// <summary>
        /// Stored as given; no format check is made.
        /// </summary>
        private string _ContactPhone;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactPhone
        {
            set { _ContactPhone = value; }
            get { return _ContactPhone; }
        }


        /// <summary>
        /// Defaults to 0 when no rating has been stored.
        /// </summary>
        private int _Satisfaction;
        /// <summary>
        /// 客户满意度
        /// </summary>
        public int Satisfaction
        {
            set { _Satisfaction = value; }
            get { return _Satisfaction; }
        }


        /// <summary>
        /// Null means no appointment time has been set.
        /// </summary>
        private DateTime? _AppointDate = null;
        /// <summary>
        /// 预约时间
        /// </summary>
        public DateTime? AppointDate
        {
            set { _AppointDate = value; }
            get { return _AppointDate; }
        }


        private string _ContactAddress;
        /// <summary>
        /// 地址（业主联系地址）
        /// </summary>
        public string ContactAddress
        {
            set { _ContactAddress = value; }
            get { return _ContactAddress; }
        }


        private DateTime? _CheckDate = null;
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? CheckDate
        {
            set { _CheckDate = value; }
            get { return _CheckDate; }
        }


        /// <summary>
        /// CheckDepartment and CheckDepartmentName, like CheckUserID and CheckUserName, are stored
        /// separately with no lookup between them.
        /// </summary>
        private long _CheckDepartment;
        /// <summary>
        /// 审核部门编号
        /// </summary>
        public long CheckDepartment
        {
            set { _CheckDepartment = value; }
            get { return _CheckDepartment; }
        }


        private string _CheckDepartmentName;
        /// <summary>
        /// 审核部门
        /// </summary>
        public string CheckDepartmentName
        {
            set { _CheckDepartmentName = value; }
            get { return _CheckDepartmentName; }
        }


        private string _CheckRemark;
        /// <summary>
        /// 客服审核备注
        /// </summary>
        public string CheckRemark
        {
            set { _CheckRemark = value; }
            get { return _CheckRemark; }
        }


        private long _CheckUserID;
        /// <summary>
        /// 审核人
        /// </summary>
        public long CheckUserID
        {
            set { _CheckUserID = value; }
            get { return _CheckUserID; }
        }


        private string _CheckUserName;
        /// <summary>
        /// 审核人姓名
        /// </summary>
        public string CheckUserName
        {
            set { _CheckUserName = value; }
            get { return _CheckUserName; }
        }


        /// <summary>
        /// Stored as text; SourceName reads it to pick a label, so only the exact codes "1" to "10"
        /// map to a specific channel.
        /// </summary>
        private string _Sources;
        /// <summary>
        /// 工单来源
        /// </summary>
        public string Sources
        {
            set { _Sources = value; }
            get { return _Sources; }
        }


        /// <summary>
        /// 工单来源名称
        /// </summary>
        public string SourceName
        {
            // Recomputed on every read and never stored, so it changes as soon as Sources changes.
            get
            {
                var rtn = "";
                // Matching compares whole strings exactly: "2" gives 电话 and "9" gives 微信, but
                // "02", " 2" or "11" match no case.
                switch (Sources)
                {
                    case "1":
                        rtn = "面谈";
                        break;
                    case "2":
                        rtn = "电话";
                        break;
                    case "3":
                        rtn = "电子邮件";
                        break;
                    case "4":
                        rtn = "信函";
                        break;
                    // Code "5" and every unmatched value produce the same label, so the label
                    // alone cannot tell a real "5" from an unknown code.
                    case "5":
                        rtn = "其它形式";
                        break;
                    case "6":
                        rtn = "短信";
                        break;
                    case "7":
                        rtn = "移动物管";
                        break;
                    case "8":
                        rtn = "业主APP";
                        break;
                    case "9":
                        rtn = "微信";
                        break;
                    case "10":
                        rtn = "网站";
                        break;
                    // A null Sources also lands here because null matches no case, so the getter
                    // never returns an empty string.
                    default:
                        rtn = "其它形式";
                        break;
                }
                return rtn;
            }
        }

        /// <summary>
        /// An int flag; the values it takes are not defined in this class.
        /// </summary>
        private int _IsHouseHolder;
        /// <summary>
        /// 是否房主
        /// </summary>
        public int IsHouseHolder
        {
            set { _IsHouseHolder = value; }
            get { return _IsHouseHolder; }
        }

        /// <summary>
        /// ReportPhoto, DealPhoto, PhotoAnnexID, AcceptancePhoto, ConfirmationForm and
        /// ThirdUnitPhoto each hold one long ID that is 0 when unset; the matching lists below are
        /// filled separately.
        /// </summary>
        private long _ReportPhoto;
        /// <summary>
        /// 报修图片
        /// </summary>
        public long ReportPhoto
        {
            set { _ReportPhoto = value; }
            get { return _ReportPhoto; }
        }

        private long _DealPhoto;
        /// <summary>
        /// 处理过程图片
        /// </summary>
        public long DealPhoto
        {
            set { _DealPhoto = value; }
            get { return _DealPhoto; }
        }

        private long _PhotoAnnexID;
        /// <summary>
        /// 申报文件图片
        /// </summary>
        public long PhotoAnnexID
        {
            set { _PhotoAnnexID = value; }
            get { return _PhotoAnnexID; }
        }

        private long _AcceptancePhoto;
        /// <summary>
        /// 验收附件图片
        /// </summary>
        public long AcceptancePhoto
        {
            set { _AcceptancePhoto = value; }
            get { return _AcceptancePhoto; }
        }

        private long _ConfirmationForm;
        /// <summary>
        /// 工单附件图片
        /// </summary>
        public long ConfirmationForm
        {
            set { _ConfirmationForm = value; }
            get { return _ConfirmationForm; }
        }

        private long _ThirdUnitPhoto;
        /// <summary>
        /// 三方图片
        /// </summary>
        public long ThirdUnitPhoto
        {
            set { _ThirdUnitPhoto = value; }
            get { return _ThirdUnitPhoto; }
        }

        //客户报修图片列表
        private List<ReportPhotoList> _ReportPhotoList;
        /// <summary>
        /// Each photo list is null until assigned, so readers must handle null as well as empty;
        /// nothing here loads them from the ID fields above.
        /// </summary>
        public List<ReportPhotoList> ReportPhotoList
        {
            get { return _ReportPhotoList; }
            set { _ReportPhotoList = value; }
        }

        //申报文件图片列表
        private List<PhotoAnnexList> _PhotoAnnexList;
        public List<PhotoAnnexList> PhotoAnnexList
        {
            get { return _PhotoAnnexList; }
            set { _PhotoAnnexList = value; }
        }

        //处理过程图片列表
        private List<DealPhotoList> _DealPhotoList;
        public List<DealPhotoList> DealPhotoList
        {
            get { return _DealPhotoList; }
            set { _DealPhotoList = value; }
        }

        //工单附件图片列表
        private List<ConfirmationFormList> _ConfirmationFormList;
        public List<ConfirmationFormList> ConfirmationFormList
        {
            get { return _ConfirmationFormList; }
            set { _ConfirmationFormList = value; }
        }

        //验收附件图片列表
        private List<AcceptancePhotoList> _AcceptancePhotoList;
        public List<AcceptancePhotoList> AcceptancePhotoList
        {
            get { return _AcceptancePhotoList; }
            set { _AcceptancePhotoList = value; }
        }

        //三方处理图片列表
        private List<ThirdUnitPhotoList> _ThirdUnitPhotoList;
        public List<ThirdUnitPhotoList> ThirdUnitPhotoList
        {
            get { return _ThirdUnitPhotoList; }
            set { _ThirdUnitPhotoList = value; }
        }

        //工单接口配置列表
        private List<ServicesGetConfing> _ServicesGetConfing;
        /// <summary>
        /// Null until assigned; nothing in this class reads it.
        /// </summary>
        public List<ServicesGetConfing> ServicesGetConfing
        {
            get { return _ServicesGetConfing; }
            set { _ServicesGetConfing = value; }
        }

        //房屋编号
        private long _HouseID;
        /// <summary>
        /// 房屋编号
        /// </summary>
        public long HouseID
        {
            // HouseID is stored on its own; nothing here copies it from or to CustomerRoomID.
            set { _HouseID = value; }
            get { return _HouseID; }
        }
    }
}
