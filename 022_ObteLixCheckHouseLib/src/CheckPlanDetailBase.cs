/*
 * Data holders with no logic beyond their properties. CCheckPlanDetailBase mirrors one
 * CheckHouse_CheckPlanDetail row; CCheckPlanDetail.List fills it, and SaveByHouse reads its Remark
 * and TemplateID to choose between updating a template and re-marking the row. CCheckHouseList
 * pairs one room's header data, a CCheckHouse, with its list of CCheckHouseCheckItem rows, and
 * each item carries two project and explanation pairs.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;

using System.Data.SqlClient;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// 验房计划子表
    /// </summary>
    public class CCheckPlanDetailBase
    {
        /// <summary>ID</summary>
        private Int64 id;
        /// <summary>验房计划ID</summary>
        private Int64 checkPlanID;
        /// <summary>分盘ID</summary>
        private Int64 precinctID;
        /// <summary>房间ID</summary>
        private Int64 houseID;
        /// <summary>验房人ID</summary>
        private Int64 customerID;
        /// <summary>状态(指验房人客户确认)</summary>
        private int status;
        /// <summary>序号</summary>
        private int checkOrder;
        /// <summary>备注</summary>
        private string remark;
        /// <summary>创建人</summary>
        private Int64 createUserID;
        /// <summary>验房时间</summary>
        private System.DateTime createDate;
        /// <summary>修改人</summary>
        private Int64 updateUserID;
        /// <summary>图片ID</summary>
        private Int64 flloorPicID;
        /// <summary>更新时间</summary>
        private System.DateTime updateDate;
        /// <summary>模板ID</summary>
        private Int64 templateID;
        /// <summary>ID</summary>
        public Int64 ID
        {
            // Key of the detail row; List orders by it in descending order.
            get { return id; }
            set { id = value; }
        }
        /// <summary>验房计划ID</summary>
        public Int64 CheckPlanID
        {
            // Plan the row belongs to; every query and delete in CCheckPlanDetail filters on it.
            get { return checkPlanID; }
            set { checkPlanID = value; }
        }
        /// <summary>分盘ID</summary>
        public Int64 PrecinctID
        {
            // The inserts fill it from the F_GetAllParentHouse row with ResKind 1. List parses it
            // with long.Parse, so a NULL stored there makes List throw.
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>房间ID</summary>
        public Int64 HouseID
        {
            // House the row belongs to; the save methods delete and insert rows by this ID within
            // a plan.
            get { return houseID; }
            set { houseID = value; }
        }
        /// <summary>验房人ID</summary>
        public Int64 CustomerID
        {
            // List sets 0 when the stored value does not parse, and every insert writes 0.
            get { return customerID; }
            set { customerID = value; }
        }
        /// <summary>状态(指验房人客户确认)</summary>
        public int Status
        {
            // Every insert writes 0 here.
            get { return status; }
            set { status = value; }
        }
        /// <summary>序号</summary>
        public int CheckOrder
        {
            // Every insert writes 1 here.
            get { return checkOrder; }
            set { checkOrder = value; }
        }
        /// <summary>备注</summary>
        public string Remark
        {
            // Holds a template-type code as text: '99' for rows saved by layout, the enum value
            // for parent-house or single-house saves; the CheckExists queries skip rows holding
            // '0'.
            get { return remark; }
            set { remark = value; }
        }
        /// <summary>创建人</summary>
        public Int64 CreateUserID
        {
            // The inserts write the operator's ID both here and in UpdateUserID.
            get { return createUserID; }
            set { createUserID = value; }
        }
        /// <summary>验房时间</summary>
        public System.DateTime CreateDate
        {
            // The inserts set it with GETDATE() on the database server.
            get { return createDate; }
            set { createDate = value; }
        }
        /// <summary>修改人</summary>
        public Int64 UpdateUserID
        {
            get { return updateUserID; }
            set { updateUserID = value; }
        }
        /// <summary>图片ID</summary>
        public Int64 FloorPicID
        {
            // Backed by flloorPicID; List takes it from the layout's PattenGraph column, not from
            // the detail row itself.
            get { return flloorPicID; }
            set { flloorPicID = value; }
        }
        /// <summary>更新时间</summary>
        public System.DateTime UpdateDate
        {
            // The inserts set it with GETDATE() as well, and the update in SaveByHouse changes
            // only Remark and TemplateID, not this value.
            get { return updateDate; }
            set { updateDate = value; }
        }
        /// <summary>模板ID</summary>
        public Int64 TemplateID
        {
            // SaveByHouse reuses this ID only when Remark marks a house template.
            get { return templateID; }
            set { templateID = value; }
        }
    }

    /// <summary>
    /// 验房房间
    /// </summary>
    public class CCheckHouseList
    {
        /// <summary>
        /// Header data of the room.
        /// </summary>
        public CCheckHouse Room;
        /// <summary>
        /// Check items listed for that room.
        /// </summary>
        public List<CCheckHouseCheckItem> Project;
    }
    /// <summary>
    /// 房间验房信息
    /// </summary>
    public class CCheckHouse
    {
        private string _RoomNo;
        public string RoomNo
        {
            get { return _RoomNo; }
            set { _RoomNo = value; }
        }

        private string _CarBit;
        public string CarBit
        {
            get { return _CarBit; }
            set { _CarBit = value; }
        }

        private string _MasterName;
        public string MasterName
        {
            get { return _MasterName; }
            set { _MasterName = value; }
        }

        private string _LinkPhone;
        public string LinkPhone
        {
            get { return _LinkPhone; }
            set { _LinkPhone = value; }
        }

        private string _EntrustMan;
        public string EntrustMan
        {
            get { return _EntrustMan; }
            set { _EntrustMan = value; }
        }

        private string _AgentPhone;
        public string AgentPhone
        {
            get { return _AgentPhone; }
            set { _AgentPhone = value; }
        }

        private string _Other;
        public string Other
        {
            get { return _Other; }
            set { _Other = value; }
        }

        private string _KeyInfo;
        public string KeyInfo
        {
            get { return _KeyInfo; }
            set { _KeyInfo = value; }
        }

        private string _Annex;
        public string Annex
        {
            get { return _Annex; }
            set { _Annex = value; }
        }
        private string _SignatureFileUrl; //计划打印客户签名位置
        public string SignatureFileUrl
        {
            get { return _SignatureFileUrl; }
            set { _SignatureFileUrl = value; }
        }
    }
    /// <summary>
    /// 验房检查项目
    /// </summary>
    public class CCheckHouseCheckItem
    {
        /// <summary>
        /// Each item holds two project columns, each paired with its own explanation.
        /// </summary>
        private string _Project1;
        public string Project1
        {
            get { return _Project1; }
            set { _Project1 = value; }
        }

        private string _ProjectExplain1;
        public string ProjectExplain1
        {
            get { return _ProjectExplain1; }
            set { _ProjectExplain1 = value; }
        }

        private string _Project2;
        public string Project2
        {
            get { return _Project2; }
            set { _Project2 = value; }
        }

        private string _ProjectExplain2;
        public string ProjectExplain2
        {
            get { return _ProjectExplain2; }
            set { _ProjectExplain2 = value; }
        }
    }
}
