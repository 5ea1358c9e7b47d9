/*
 * Validates and stores complaint records that arrive with contact details, attachments, a project
 * name and a kind code. Add first runs ChkSave, which checks the required fields, fills ProjectID
 * and KindID through lookups, builds a default title, appends the customer comment and stores
 * attachments through AddFile. Add then writes a Hashtable of columns through the call-center
 * Record service, and when a new ID comes back it runs the send-message stored procedure. Edit
 * loads an existing record, refuses once Status exceeds 1, and saves only the non-empty fields
 * plus the reception time and any new attachments. ChkSave and GetProjectID take the entity by
 * ref, so the values they set are seen by the caller's later steps.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using SydeBex.Entity.CRM.Record;
using ServiceLib;
using ServiceLib.CallCenter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;

namespace SydeBex.BLL.CRM.Record
{
    public class Record
    {
        /// <summary>
        /// 校验用户账号信息
        /// </summary>
        /// <param name="Account"></param>
        /// <returns></returns>
        public long ChkAccount(string Account)
        {
            // The first row returned for the account supplies the UserID; when no row comes back
            // the method returns 0.
            DataTable dtUser = new SystemUsers().Login(Account);
            if (dtUser.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToInt64(dtUser.Rows[0]["UserID"]);
            }
            return 0;
        }

        /// <summary>
        /// 新增附件信息
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public long AddFile(RecordE e)
        {
            List<FileInfoE> lFileInfo = e.FileInfo;
            // A null attachment list leaves nothing to store, so the incoming FileID is returned
            // unchanged.
            if (lFileInfo == null)
                return e.FileID;
            // All attachments share one FileID: the existing group ID when it is positive,
            // otherwise a fresh one from getFileId. For example, FileID 0 with three files gives
            // one new ID and three rows under it.
            long lFileId = e.FileID > 0 ? e.FileID : new SystemFile().getFileId();
            for (int i = 0, item = lFileInfo.Count; i < item; i++)
            {
                FileInfoE fileInfo = lFileInfo[i];
                Hashtable ht = new Hashtable();
                ht.Add("FileID", lFileId);
                ht.Add("FileName", fileInfo.FileName);
                ht.Add("URL", fileInfo.URL);
                ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                ht.Add("CreateUserID", e.CreateUserID);
                //插入附件信息
              var newFileID=  new SystemFile().Add(ht);
            }
            // With an empty list a new ID is still allocated and returned although no row is
            // written; both callers only reach this point with at least one item.
            return lFileId;
        }
        /// <summary>
        /// 系统中项目信息主键值
        /// </summary>
        /// <param name="e"></param>
        public void GetProjectID(ref RecordE e)
        {
            // An existing positive ProjectID is kept. The name lookup runs only when there is no
            // ID and the name is non-empty; otherwise ProjectID stays as it was.
            if (e.ProjectID > 0)
                return;
            if (String.IsNullOrEmpty(e.ProjectName))
                return;
            e.ProjectID = new HouseInfo().GetProjectID(e.ProjectName);
        }
        /// <summary>
        /// 获取投诉分类主键
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public int GetKindID(RecordE e, ref string KindName)
        {
            // A non-positive KindID returns 0 and leaves KindName untouched, so the caller's
            // default name stays.
            if (!(e.KindID > 0)) return 0;
            //如果存在KindID那么就取真正值
            DataTable dtKind = new SystemParamValue().queryParam(String.Format(" And ParamTypeID='602060' And ParamFlag={0} ", e.KindID));
            // The incoming kind code is matched against ParamFlag within parameter type 602060 and
            // translated into that row's ParamValueID. When no row matches, the method returns 0
            // and KindName keeps its default.
            if (dtKind.Rows.Count > 0)
            {
                DataRow row = dtKind.Rows[0];
                KindName = row["ParamValueName"].ToString();//真正名称
                return COSystemLib.Base.PublicFuction.CNullToInt(row["ParamValueID"]);//投诉分类主键
            }
            return 0;
        }

        /// <summary>
        /// 投诉校验保存数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ResponseData ChkSave(ref RecordE e)
        {
            //处理返回结果
            ResponseData resp = new ResponseData("0000", "处理成功");
            //校验是否有效
            if (String.IsNullOrEmpty(e.Content))
            {
                // The checks run in the order content, phone, name. The first missing field
                // returns its own code (-1, -2 or -3) before any lookup or insert happens.
                resp = new ResponseData("-1", "投诉内容不能为空！");
                return resp;
            }
            if (String.IsNullOrEmpty(e.ContactPhone))
            {
                resp = new ResponseData("-2", "联系电话不能为空！");
                return resp;
            }
            if (String.IsNullOrEmpty(e.ContactName))
            {
                resp = new ResponseData("-3", "联系人不能为空！");
                return resp;
            }
            //获取系统的PrecinctID
            GetProjectID(ref e);
            //获取投诉分类主键值
            string KindName = "其他投诉";
            // KindID is overwritten with the mapped key, so after this step it holds a
            // ParamValueID rather than the caller's flag, and 0 when the flag is unmapped.
            e.KindID = GetKindID(e, ref KindName);
              // For example, contact 张三 with no kind match and no title gives "张三的其他投诉".
              e.Title = !String.IsNullOrEmpty(e.Title) ? e.Title : String.Format("{0}的{1}", e.ContactName, KindName);
            // The customer comment is appended after a line break with a label; without a comment
            // the content is left as sent.
            e.Content = !String.IsNullOrEmpty(e.CustomerComment) ? e.Content + "\r\n客户评价：" + e.CustomerComment : e.Content; //把客户评价插入到咨询内容
            // Any FileID sent by the caller is discarded, so a new record never joins an existing
            // attachment group; AddFile then allocates a fresh one.
            e.FileID = 0; //初始化照片主键值
            //新增附件信息
            if (e.FileInfo != null && e.FileInfo.Count > 0)
            {
                e.FileID = AddFile(e);
                // AddFile returning a non-positive ID gives code -100, which also stops Add.
                if (!(e.FileID > 0))
                {
                    resp = new ResponseData("-100", "附件信息插入失败，FILEINFO内容异常！");
                    return resp;
                }
            }

            // On success the code stays "0000", which Add reads as non-negative and continues.
            return resp;
        }
        /// <summary>
        /// 编辑咨询|投诉信息 
        /// 
        /// 1、投诉内容截止目前只能编辑一次，重新编辑则覆盖之前编辑的内容
        /// 2、如果进入处理流程就不允许修改状态为601002
        /// 3、修改操作，由于状态为草稿不允许发短信
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ResponseData Edit(RecordE e)
        {
            ResponseData resp = new ResponseData("0000", "处理成功");
            if (!(e.ID > 0)) { resp = new ResponseData("-100", "ID不正确或者不存在！"); return resp; }
            DataTable dt = new ServiceLib.CallCenter.Record().Get(e.ID);
            if (dt == null || dt.Rows.Count <= 0) return new ResponseData("-100", string.Format("ID为{0}的信息不存在！", e.ID));
            DataRow dataRow = dt.Rows[0];
            // Status above 1 counts as already in processing; only records with Status 0 or 1 can
            // be edited.
            if (COSystemLib.Base.PublicFuction.CNullToInt(dataRow["Status"]) > 1)
            {
                //如果已经进入处理流程就提示不允许修改
                return new ResponseData("-100", string.Format("ID为{0}的信息已经进入处理流程不允许修改！", e.ID));
            }


            // Only non-empty title, content and phone are written, so blank inputs leave those
            // columns as they were. ReceptionTime is always written.
            Hashtable ht = new Hashtable();
            if (!(String.IsNullOrEmpty(e.Title)))
            {
                ht.Add("Title", e.Title);//标题
            }
            if (!(String.IsNullOrEmpty(e.Content)))
            {
                ht.Add("Content", e.Content);//内容
            }
            if (!(String.IsNullOrEmpty(e.ContactPhone)))
            {
                ht.Add("CallInPhone", e.ContactPhone);//联系电话
            }
            ht.Add("ReceptionTime", e.ReceptionDate.CNullToDate("yyyy-MM-dd HH:mm:ss"));//记录时间为空则取当前时间
            //处理照片
            if (e.FileInfo != null && e.FileInfo.Count > 0)
            {
                // The record's existing FileID is reused so new attachments join its group; when
                // it is 0, AddFile allocates a new group.
                e.FileID = dataRow["FileID"].CNullToInt64() > 0 ? dataRow["FileID"].CNullToInt64() : 0;
                e.FileID = AddFile(e);
                ht.Add("FileID", e.FileID);//附件主键值
            }
            var rc = new ServiceLib.CallCenter.Record().Save(ht, e.ID);
            IDEntity idEntity = new IDEntity();
            idEntity.ID = e.ID;
            List<Object> lst = new List<object>();
            lst.Add(idEntity);
            resp.Record = lst;
            resp.NWErrMsg = rc.Summary;
            // Any non-negative service code becomes "0000" and a negative one is passed on as
            // text; Summary is copied into NWErrMsg in both cases.
            resp.NWRespCode = rc.Code >= 0 ? "0000" : rc.Code.ToString();
            return resp;
        }
        /// <summary>
        /// 根据投诉的ID自动发送通知短信
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode SendMessage(long ID,long SendUserID)
        {
            // The record ID and sending user are passed to the CRM_Record_SendMessage procedure,
            // and its ReturnCode is returned as is.
            COSystemLib.Base.ParameterList ps = new COSystemLib.Base.ParameterList();
            ps.addParameter("@RecordID", SqlDbType.BigInt, 0, ID);
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, SendUserID);
            return COSystemLib.DataSource.RunProc("CRM_Record_SendMessage", ps);

        }

        /// <summary>
        /// 添加投诉信息
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ResponseData Add(RecordE e)
        {
            //校验数据是否正确
            var resp = ChkSave(ref e);
            // ChkSave's failure codes (-1, -2, -3, -100) are negative, so any of them is returned
            // here before anything is inserted.
            if (resp.NWRespCode.CNullToInt() < 0) return resp;
            //配置请求报文体
            Hashtable ht = new Hashtable();
            ht.Add("Title", e.Title);   //标题
            ht.Add("Content", e.Content); //内容
            ht.Add("FileID", e.FileID); //照片主键值
            ht.Add("CallerNum", e.ContactPhone); //联系电话
            ht.Add("CallInPhone", e.ContactPhone); //来电号码
            ht.Add("ContactName", e.ContactName); //联系人
            ht.Add("Key", "603001"); //投诉 603002咨询
            ht.Add("CallerType", "2"); //来电人类别  1 业主 2租客
            ht.Add("Kind", e.KindID); //投诉分类
                                      //判断房屋业主主键是否为有效,如果有效则插入业主主键
            if (e.CustomerID > 0)
                ht.Add("CustomerID", e.CustomerID); //业主主键值
            ht.Add("PrecinctID", e.ProjectID); //小区主键值
            ht.Add("HouseName", e.ContactAddress); //联系地址用房间字段接收
            if (e.HouseID > 0)
                ht.Add("HouseID", e.HouseID);//房间主键值
            ht.Add("ReceptionTime", e.ReceptionDate.CNullToDate("yyyy-MM-dd HH:mm:ss")); //记录时间，如果为空则取当前时间
            ht.Add("CreateUserID", e.CreateUserID);//记录人
            long ComplaintKnowledgeBaseID = 0;
            // The new record's ID comes back through the out parameter. The message is sent only
            // when that ID is positive, and its ReturnCode is not checked, so the response does
            // not reflect it.
            var rc = new ServiceLib.CallCenter.Record().Add(ht, out ComplaintKnowledgeBaseID);
            if (ComplaintKnowledgeBaseID > 0)
            {
                //自动发送短信通知
                this.SendMessage(ComplaintKnowledgeBaseID, e.CreateUserID);
            }

            // When the service gave no ID, the returned Record list holds an entity with ID 0.
            IDEntity idEntity = new IDEntity();
            idEntity.ID = ComplaintKnowledgeBaseID;
            List<Object> lst = new List<object>();
            lst.Add(idEntity);
            resp.Record = lst;
            resp.NWErrMsg = rc.Summary;
            resp.NWRespCode = rc.Code >= 0 ? "0000" : rc.Code.ToString();
            return resp;

        }
    }
}
