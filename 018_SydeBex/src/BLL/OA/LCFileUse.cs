/*
 * Starts a workflow instance over HTTP for a file-use request and records its detail rows.
 * SendBPMFileUse reads the server address from a system parameter and resolves the account through
 * CheckUserAccount, which fills user and department fields on the entity. It then saves a token
 * built by GetExID, builds the XML form with GetFileXml and GetHasEntityValue, and posts it. On a
 * reported success it writes each list row with InsertListData under the returned serial number.
 * Outcomes come back as a ResponseData code and message rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.BPMWorkFlow;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SydeBex.Entity.OA;
using System.Data;

namespace SydeBex.BLL.OA
{
    /// <summary>
    /// Holds no state; each SendBPMFileUse call builds its own helpers, so calls share nothing
    /// through the instance.
    /// </summary>
    public class LCFileUse
    {
        /// <summary>
        /// 工作中心-通用接口-档案利用发起流程
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResponseData SendBPMFileUse(LCFileEntity entity)
        {
            // Starts as success with code "0000"; later steps overwrite the code and message only
            // on failure, so an untouched response means the post and every detail insert
            // succeeded.
            ResponseData respData = new ResponseData();
            respData.Record = new List<object>();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "流程发起成功!";

            // Created before the try so it is still appended after an exception; its SerialNum
            // stays null unless the server reports success.
            DetailInfo _DetailInfo = new DetailInfo();
            try
            {               
                //获取服务站点
                SystemParamValue sysParValue = new SystemParamValue();
                // The address is joined directly with the service path below, so the stored value
                // needs its own trailing separator; an empty value returns code -300 before
                // anything is added to Record.
                string url = sysParValue.getParamValue("30320001", "1").ToString();
                if (url.Equals(""))
                {
                    //—300FAIL:找不到对应的物业系统地址
                    respData.NWRespCode = "-300";
                    respData.NWErrMsg = "流程发起失败，原因:找不到对应的物业系统地址！";
                    return respData;
                }

                //判断User是否存在
                if (!CheckUserAccount(entity))
                {
                    // The account lookup must come before the token and XML steps, because it
                    // fills entity.UserID, UserName and the department fields that both of them
                    // use; an unknown account returns -100 with an empty Record.
                    respData.NWRespCode = "-100";
                    respData.NWErrMsg = "流程发起失败，原因:该账号在系统中未找到，请联系管理员！";
                    return respData;
                }


                //根据获取JS类是Mobile_Login.cs的MobileServiceCertSave方法
                string guid = GetExID(entity.UserID, "mac"); 
                // Example: for UserID 1024 the key is "1024_mac"; the value saved under it is the
                // encoded exid for that user, which is also sent URL-encoded as the NWExID query
                // value.
                string tokenKey = entity.UserID + "_mac";
                Login _Login = new Login();
                _Login.MobileTokenKeySave(tokenKey, guid);

                // GetHasEntityValue scans the request's own list rows, so the HasEntity flag in
                // the form matches the rows that InsertListData writes later.
                string xml = GetFileXml(entity, GetHasEntityValue(entity));
                Common common = new Common();
                // The full XML is logged before sending, so a failed post still leaves a log
                // entry.
                common.AddLog(0, xml, "", "SendBPMFile", 2);
                //发送请求
                string result = common.DoHttpPost(xml, url + "BPMSite/XMLService/PostForServer.aspx?NWExID=" + System.Web.HttpUtility.UrlEncode(guid));

                //转换成JObject类型
                JObject jsonObj = JObject.Parse(result);
                // A body that is not JSON, or one with no success key, throws, and the catch turns
                // that into code -200 with the exception message; the comparison ignores case, so
                // "True" also counts.
                string success = jsonObj["success"].ToString();
                if (success.ToLower().Equals("true"))
                {
                    //发起流程实例编号
                    string bpmInstanceID = jsonObj["SN"].ToString();
                    // The SN value is stored before the detail insert, so the caller receives the
                    // serial number even when that insert fails.
                    _DetailInfo.SerialNum = bpmInstanceID;

                    //录入列表
                    string strMsg = InsertListData(entity,  bpmInstanceID);
                    //如果明细数据插入有误
                    if (!string.IsNullOrEmpty(strMsg))
                    {
                        //-300FAIL:明细数据插入失败
                        respData.NWRespCode = "-300";
                        // Code -300 here means the workflow instance already exists while only
                        // some or none of the list rows were written.
                        respData.NWErrMsg = "流程发起成功，但是明细数据插入有误，原因:" + strMsg;
                    }
                }
                else
                {
                    //-200FAIL:流程发起失败。返回原因说明
                    respData.NWRespCode = "-200";
                    // Reads errorMessage from the reply; if that key is absent, the resulting
                    // exception replaces this message with the one set in the catch.
                    respData.NWErrMsg = "流程发起失败，原因:" + jsonObj["errorMessage"].ToString();
                }
            }
            catch (Exception ex)
            {
                respData.NWRespCode = "-200";
                respData.NWErrMsg = "流程发起失败，原因:" + ex.Message;
            }

            // Reached on every path except the two early returns, so Record then holds exactly one
            // DetailInfo.
            respData.Record.Add(_DetailInfo);
            return respData;
        }

        /// <summary>
        /// 得到exid从SERVERCALL传入
        /// exid组成：guid+','+userid+','+mac地址
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        private string GetExID(long UserID, string mac)
        {
            // Example: for UserID 1024 the text before encoding is 32 hex digits from a new GUID
            // followed by ",1024,mac"; the fresh GUID makes each exid differ.
            string exid = Guid.NewGuid().ToString("n") + "," + UserID.ToString() + "," + mac;
            exid = COSystemLib.Util.Encode(exid);
            return exid;
        }

        /// <summary>
        /// 验证员工编码
        /// </summary>
        /// <returns></returns>
        private bool CheckUserAccount(LCFileEntity entity)
        {
            bool IsuserState = false;

            string sqlIsExistsUser = @" SELECT ISNULL(a.DepartmentID,'1') NewDepartmentID,ISNULL(b.AncestorName,'未设置') DepartmentName, a.* FROM System_Users a ";
            sqlIsExistsUser += " LEFT JOIN dbo.System_Department b ON a.DepartmentID=b.DepartmentID ";
            sqlIsExistsUser += " WHERE a.Account=@UserAccount ";
            ParameterList parsIsExistsUser = new ParameterList();
            parsIsExistsUser.addParameter("@UserAccount", SqlDbType.VarChar, 50, entity.UserAccount);
            System.Data.DataTable dtIsExistUserAccount = new System.Data.DataTable();//获取到是否存在该用户
            // Runs a parameterised query on Account; the ISNULL defaults supply department id '1'
            // and a fixed placeholder name when the user has no department or the department has
            // no ancestor name.
            COSystemLib.DataSource.Query(sqlIsExistsUser, parsIsExistsUser, dtIsExistUserAccount);
            //如果存在该用户则读取用户及部门信息
            if (dtIsExistUserAccount != null)
            {
                if (dtIsExistUserAccount.Rows.Count > 0)
                {
                    // Only the first matching row is used; it overwrites the caller's entity
                    // fields, and that is how later steps receive the resolved user and
                    // department.
                    entity.UserName = COSystemLib.Base.PublicFuction.CNullToStr(dtIsExistUserAccount.Rows[0]["UserName"]);
                    entity.UserID = COSystemLib.Base.PublicFuction.CNullToInt64(dtIsExistUserAccount.Rows[0]["UserID"]);
                    entity.DepartmentID = COSystemLib.Base.PublicFuction.CNullToStr(dtIsExistUserAccount.Rows[0]["NewDepartmentID"]);
                    entity.DepartmentName = COSystemLib.Base.PublicFuction.CNullToStr(dtIsExistUserAccount.Rows[0]["DepartmentName"]);
                    IsuserState = true;
                }
            }
            return IsuserState;
        }

        /// <summary>
        /// 得到xml字符串
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private string GetFileXml(LCFileEntity entity, int HasEntity)
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            xml.Append("<XForm>");
            xml.Append("<Header>");
            xml.Append("<Method>Post</Method>");
            xml.Append("<ProcessName>02.02.10 档案利用流程</ProcessName>");
            xml.Append("<ProcessVersion>1.0</ProcessVersion>");
            xml.Append("<DraftGuid/>");
            xml.Append("<OwnerMemberFullName/>");//发起人 若不填写则表示以当前发起工作流的用户为发起人
            xml.Append("<Action>同意</Action>");
            xml.Append("<AgreeAction>1</AgreeAction>");
            xml.Append("<UrgentLevel>0</UrgentLevel>");
            xml.Append("<Comment>同意原文意见</Comment>");
            xml.Append("<InviteIndicateUsers/>");
            xml.Append(" <TID>-1</TID>");//null为生成实例编号，-1则指用于测试
            xml.Append("<StepName>开始</StepName>");
            xml.Append("</Header>");
            xml.Append("<FormData>");
            xml.Append("<BPM_2017_020210档案利用流程>");
            xml.Append("<文件名称>" + XmlText(entity.Title) + "</文件名称>");
            // Built from the fixed prefix, then the department id, a hyphen and the name; for
            // example, id 12 and name Sales give the prefix followed by "12-Sales".
            xml.Append("<DepartmentFullName>ObtelixOU://" + XmlText(entity.DepartmentID) + "-" + XmlText(entity.DepartmentName) + "</DepartmentFullName>");
            xml.Append("<Department>" + XmlText(entity.DepartmentName) + "</Department>");
            xml.Append("<Number/>");
            // Uses the server's local time in 24-hour form, so 2:05 pm is written as 14:05:00.
            xml.Append("<CreateDate>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</CreateDate>");
            xml.Append("<DraftAccount>" + XmlText(entity.UserAccount) + "</DraftAccount>");
            xml.Append("<DraftPerson>" + XmlText(entity.UserName) + "</DraftPerson>");
            xml.Append("<利用档案范围>" + XmlText(entity.FileArea) + "</利用档案范围>");
            // HasEntity is an int and is written without escaping; every text field passes through
            // XmlText.
            xml.Append("<HasEntity>" + HasEntity + "</HasEntity>");
            xml.Append("<利用事由>" + XmlText(entity.ReasonType) + "</利用事由>");
            xml.Append("<金额>" + XmlText(entity.Amount) + "</金额>");
            xml.Append("<文字描述>" + XmlText(entity.Reason) + "</文字描述>");
            xml.Append("<uuid>" + XmlText(entity.uuid) + "</uuid>");
            xml.Append("<FileSubject/>");
            xml.Append("<FileFullName/>");
            xml.Append("<Fileid/>");
            xml.Append("<IMWake>1</IMWake>");
            xml.Append("<EMailWake>0</EMailWake>");
            xml.Append("<SMSWake>0</SMSWake>");
            xml.Append("</BPM_2017_020210档案利用流程>");
            xml.Append("</FormData>");
            xml.Append("</XForm>");
            return xml.ToString();
        }

        private static string XmlText(object value)
        {
            // Null gives an empty element body; otherwise SecurityElement.Escape replaces <, >, &,
            // quote and apostrophe with entities, so "A&B" is written as "A&amp;B".
            return value == null ? string.Empty : System.Security.SecurityElement.Escape(value.ToString());
        }

        /// <summary>
        /// 利用明细清单中是否含有电子文档查看
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private int GetHasEntityValue(LCFileEntity entity)
        {
            List<ListData> listData = entity.ListData;
            if (listData == null)
            {
                // A null list means there are no rows, so the flag is 0; an empty list reaches the
                // final return and also gives 0.
                return 0;
            }
            for (int i = 0; i < listData.Count; i++)
            {
                ListData record = listData[i];
                // Stops at the first row whose UseType converts to 4; for UseType values "1", "4",
                // "2" the result is 1 after the second row.
                if (PublicFuction.CNullToInt(record.UseType) == 4)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// 录入列表数据
        /// </summary>
        /// <param name="SerialNum"></param>
        /// <returns></returns>
        private string InsertListData(LCFileEntity entity, string SerialNum)
        {
            string Msg = string.Empty;
            try
            {
                List<ListData> listData = entity.ListData;
                if (listData != null && listData.Count > 0)
                {
                    string sql = string.Empty;
                    // The same batch runs once per row: it looks up TaskID for the serial number,
                    // then inserts one row; if no task row matches, @TaskID stays NULL and the
                    // insert receives NULL for TaskID.
                    sql += " DECLARE @TaskID BIGINT \n";
                    // Both table names are prefixed with BPMDBSetting.DBNameSql, so the statements
                    // target whatever database that prefix names.
                    sql += " SELECT @TaskID=TaskID FROM " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBNameSql + "BPMInstTasks WITH(NOLOCK) WHERE SerialNum=@SerialNum \n";
                    sql += " INSERT INTO " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBNameSql + "BPM_档案利用流程_利用清单(TaskID,SN,FileID,FileNum,FileName,UseType,Remark,uuid) \n";
                    sql += " SELECT @TaskID,@SerialNum,@FileID,@FileNum,@FileName,@UseType,@Remark,@uuid";
                    for (int i = 0; i < listData.Count; i++)
                    {
                        ListData record = listData[i];
                        // A fresh parameter list per row keeps each execution's values separate;
                        // only the serial number repeats across rows.
                        ParameterList parameterList = new ParameterList();
                        parameterList.addParameter("@SerialNum", SqlDbType.VarChar, 0, SerialNum);
                        parameterList.addParameter("@FileID", SqlDbType.VarChar, 50, record.FileID);
                        parameterList.addParameter("@FileNum", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(record.FileNum));
                        parameterList.addParameter("@FileName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(record.FileName));
                        parameterList.addParameter("@UseType", SqlDbType.Int, 0, PublicFuction.CNullToInt(record.UseType));
                        parameterList.addParameter("@Remark", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(record.Remark));
                        parameterList.addParameter("@uuid", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(record.uuid));
                        //执行语句
                        COSystemLib.DataSource.Execute(sql, parameterList);
                    }
                }
            }
            catch (Exception ex)
            {

                // The loop stops at the first failing row, and rows written before it are not
                // undone by this method; the message goes back to SendBPMFileUse as the -300
                // reason, while an empty or null list returns an empty string.
                Msg = ex.Message;
            }
            return Msg;
        }
    }
    /// <summary>
    /// Carries the workflow serial number back to callers inside ResponseData.Record.
    /// </summary>
    public class DetailInfo
    {
        private string _SerialNum;

        public string SerialNum
        {
            get { return _SerialNum; }
            set { _SerialNum = value; }
        }
    }
}
