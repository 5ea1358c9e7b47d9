/*
 * Lists complaint work orders for a contact phone and room through the BPM_SearchComplaints
 * procedure, then enriches each row. For every report it queries SR_RelationList, joined to users,
 * parameter values and call records, to build the follow-up history. It also appends a read-form
 * link carrying a token from SecurityHelper.GenToken for the row's ID. ContactPhone and
 * CustomerRoomID must be set before GetServices is called. A negative procedure result yields null
 * instead of a list.
 */
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using XFormDesigner.Framework;

namespace SydeBex.BLL.CRM.ServiceManagement
{
    /// <summary>
    /// Error and Code hold the details; the base Exception is constructed without a message.
    /// </summary>
    class NewServerException : Exception
    {
        public string Error { get; set; }
        public NewServerException(string error, int code)
        {
            this.Error = error;
            this.Code = code;
        }

        public int Code { get; set; }
    }
    public class ServiceComplain
    {
        public string UserID { get; set; }
        /// <summary>
        /// 房间主键
        /// </summary>
        public string CustomerRoomID { get; set; }
        /// <summary>
        /// 业主联系方式
        /// </summary>
        public string ContactPhone { get; set; }
        /// <summary>
        /// 服务投诉查询 
        /// 
        /// </summary>
        /// <returns></returns>
        internal NSList<ServiceComplainReport> GetServices()
        {
            DataSet ds = new DataSet();
            ParameterList ps = new ParameterList();
            ps.addParameter("@ContactPhone", SqlDbType.VarChar, 200, ContactPhone);  //电话

            // A null or empty room becomes "0", so the procedure always receives a value for that
            // parameter.
            string roomid = PublicFuction.CNullToStr(CustomerRoomID);
            roomid = string.IsNullOrEmpty(roomid) ? "0" : roomid;
            ps.addParameter("@CustomerRoomID", SqlDbType.VarChar, 50, roomid);  //业主房间名称
            // The creator filter comes from the static SystemUsers.UserID, not from this object's
            // UserID property.
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);   //工单创建者

            ReturnCode rc = COSystemLib.DataSource.RunProc("BPM_SearchComplaints", ps, ds);
            // A negative return code yields null rather than an empty list, so callers must check
            // for null.
            if (rc.Code < 0)
            {
                return null;
            }
            // Only the first table of the procedure's result set is turned into report entities.
            DataTable dt = ds.Tables[0];
            NSList<ServiceComplainReport> rpt = new NSList<ServiceComplainReport>(dt);       //结果集实体解析
            if (rpt != null)
            {
                // Fetches follow-up rows for one ServiceID, newest first. BusinessName is '是' when
                // IsContact is '0' and '否' otherwise, including null. LinkTypeName comes from
                // parameter type 3015, and the recording file name comes from the call log matched
                // on LogID.
                string strSQL1 = " select a.*,b.UserName,c.ParamValueName LinkTypeName,cio.RecordFileName,case when isnull(a.IsContact,'')='0' then '是' else '否' end as BusinessName  from SR_RelationList a  WITH(NOLOCK) \n" +
                " left join System_Users b  WITH(NOLOCK) on a.UserID=b.UserID \n" +
                " left join System_ParamValue c  WITH(NOLOCK) on a.LinkType = c.ParamValueID and c.ParamTypeID='3015' \n" +
                " left join CRM_CallInOut cio  WITH(NOLOCK) on cio.LogID=a.LogID \n" +
                " where 1=1 and ServiceID = @ServiceID  order by WorkTime desc";

                // One detail query runs per report, so N reports cost N+1 database round trips.
                for (int i = 0; i < rpt.Count; i++)
                {
                    string tID = rpt[i].ID.ToString();
                    // The token is generated from the row's ID as text, and the same text is sent
                    // as tid in the link.
                    string CSSFToken = XFormDesigner.Framework.SecurityHelper.GenToken(tID);
                    //进度详情
                    DataTable dt_ProgressDetail = new DataTable();

                    ParameterList psDetail = new ParameterList();
                    // Follow-ups are matched on the complaint number ServicesID, not on the row ID
                    // used for the link.
                    psDetail.addParameter("@ServiceID", SqlDbType.VarChar, 200, rpt[i].ServicesID);
                    COSystemLib.DataSource.Query(strSQL1, psDetail, dt_ProgressDetail);
                    NSList<ProgressDetail> pd = new NSList<ProgressDetail>(dt_ProgressDetail);       //结果集实体解析
                    // The URL from the procedure row serves as the base, and the form path is
                    // appended to it. For example, ID 15 yields a URL ending in
                    // "read.aspx?tid=15&token=" followed by the token. When the base is empty, the
                    // link is relative.
                    rpt[i].URL = rpt[i].URL + "bpmsite/forms/read.aspx?tid=" + tID + "&token=" + CSSFToken;
                    rpt[i].ProgressAction = pd;
                }
            }
            return rpt;
        }
    }

    /// <summary>
    /// Holds the row shape for BPM_SearchComplaints results. URL and ProgressAction are completed
    /// by GetServices after loading.
    /// </summary>
    public class ServiceComplainReport : NSEntityBase
    {
        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName { get; set; }
        /// <summary>
        /// 投诉编号
        /// </summary>
        public string ServicesID { get; set; }
        /// <summary>
        /// 投诉级别
        /// </summary>
        public string ServiceLevel { get; set; }
        /// <summary>
        /// 处理部门
        /// </summary>
        public string DealDeptName { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType { get; set; }
        /// <summary>
        /// 业务类型名称
        /// </summary>
        public string BusinessTypeName { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// 房间主键值
        /// </summary>
        public string CustomerRoomID { get; set; }
        /// <summary>
        /// 房间名称
        /// </summary>
        public string CustomerRoomName { get; set; }
        /// <summary>
        /// 业主姓名
        /// </summary>
        public string ContactName { get; set; }
        /// <summary>
        /// 业主电话
        /// </summary>
        public string ContactPhone { get; set; }
        /// <summary>
        /// 起草人
        /// </summary>
        public string DraftPerson { get; set; }
        /// <summary>
        /// 问题分类/小类
        /// </summary>
        public string ServiceTypeID { get; set; }
        /// <summary>
        /// 问题分类、小类名称
        /// </summary>
        public string ServiceTypeName { get; set; }
        /// <summary>
        /// 处理人
        /// </summary>
        public string ProjectManagerName { get; set; }
        /// <summary>
        /// 服务经理
        /// </summary>
        public string ServicerLeaderName { get; set; }
        /// <summary>
        /// 当前客服
        /// </summary>
        public string MainPrincipalName { get; set; }
        /// <summary>
        /// 投诉来源
        /// </summary>
        public string HandlerName { get; set; }
        /// <summary>
        /// 投诉内容
        /// </summary>
        public string RecordFileName { get; set; }
        /// <summary>
        /// 记录时间
        /// </summary>
        public string ReceptionDate { get; set; }
        /// <summary>
        /// 完成时间
        /// </summary>
        public string FinishAt { get; set; }
        /// <summary>
        /// 处理时长
        /// </summary>
        public string DealTimeLength { get; set; }
        /// <summary>
        /// 处理方式
        /// </summary>
        public string DealMethod { get; set; }
        /// <summary>
        /// 是否及时处理
        /// </summary>
        public string IsTimeLy { get; set; }
        /// <summary>
        /// 投诉升级
        /// </summary>
        public string ServiceUpgrade { get; set; }
        /// <summary>
        /// 客户满意度
        /// </summary>
        public string CustomerSatisfy { get; set; }
        /// <summary>
        /// 公司承担费
        /// </summary>
        public string CompanyFee { get; set; }
        /// <summary>
        /// 其他责任费
        /// </summary>
        public string OtherFee { get; set; }
        /// <summary>
        /// APP跳转地址
        /// </summary>
        public string URL { get; set; }
        /// <summary>
        /// 服务跟进详情
        /// </summary>
        public List<ProgressDetail> ProgressAction { get; set; }
    }
    /// <summary>
    /// 服务跟进详情
    /// </summary>
    public class ProgressDetail : NSEntityBase
    {
        /// <summary>
        ///跟进时间
        /// </summary>
        public string WorkTime { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// 录音文件名
        /// </summary>
        public string RecordFileName { get; set; }
        /// <summary>
        /// 录音文件接口
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 业务名称
        /// </summary>
        public string BusinessName { get; set; }
        /// <summary>
        /// 联系内容
        /// </summary>
        public string LinkContent { get; set; }
        /// <summary>
        /// 业主意向
        /// </summary>
        public string CustomerIdea { get; set; }
        /// <summary>
        /// 联系类型
        /// </summary>
        public string LinkTypeName { get; set; }
        /// <summary>
        /// 录入人
        /// </summary>
        public string UserName { get; set; }
    }
}
