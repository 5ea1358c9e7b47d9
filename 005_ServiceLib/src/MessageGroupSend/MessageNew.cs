/*
 * Data access for group text-message tasks. It writes, updates and deletes group records through
 * stored procedures or parameterized statements, and it reads templates, menu rights, houses,
 * charge items and paged lists as DataTables. Most calls use the default DataSource connection.
 * Overloads that take a DBAccessID run the same queries against another database, whose connection
 * comes from DBConnection. SyncMessageGroup copies one group row from the default database into
 * every database listed under a fixed System_ParamValue type, inserting or updating it in each one
 * and counting failures. GetDicMessageGroupKindList supplies the code mapping that both list
 * queries apply to their kind filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ServiceLib.MessageGroupSend
{
    /// <summary>
    /// Has no fields. Each method builds its own parameter list, DataSet or DataTable, so instances
    /// share no state apart from the static SystemUsers.UserID that several methods read.
    /// </summary>
    public class MessageNew
    {
        /// <summary>
        /// Sends every field of the entity, plus the signed-in user's ID, to CRM_Message_Save and
        /// returns that procedure's ReturnCode, with the -9010 handling below applied.
        /// </summary>
        public ReturnCode Save(MessageEntity message)
        {
            ParameterList list = new ParameterList();
            // @ID is added first, so it is the parameter that getParameter(0) reads back when the
            // procedure reports a code of -9010 or lower.
            list.addParameter("@ID", SqlDbType.BigInt, 8, message.ID);
            list.addParameter("@DBID", SqlDbType.VarChar, 2, message.DBID);
            list.addParameter("@MessageGroupCode", SqlDbType.VarChar, 255, message.MessageGroupCode);
            list.addParameter("@MessageGroupKind", SqlDbType.Int, 8, message.MessageGroupKind);
            list.addParameter("@MessageGroupStatus", SqlDbType.Int, 8, message.MessageGroupStatus);
            list.addParameter("@MessageGroupSendKind", SqlDbType.Int, 8, message.MessageGroupSendKind);
            list.addParameter("@TemplateID", SqlDbType.BigInt, 8, message.TemplateID);
            list.addParameter("@MessageContent", SqlDbType.NVarChar, 500, message.MessageContent);
            list.addParameter("@CustomerType", SqlDbType.VarChar, 100, message.CustomerType);
            list.addParameter("@CustomerTag", SqlDbType.VarChar, 50, message.CustomerTag);

            //工作流类型
            list.addParameter("@FlowLayerID", SqlDbType.Int, 100, message.WorkFlowType);
            list.addParameter("@Profession", SqlDbType.VarChar, 100, message.Profession);

            list.addParameter("@ParkChargeDateBegin", SqlDbType.DateTime, 8, message.ParkChargeDateBegin);
            list.addParameter("@ParkChargeDateEnd", SqlDbType.DateTime, 8, message.ParkChargeDateEnd);
            list.addParameter("@PackageKind", SqlDbType.VarChar, 100, message.PackageKind);

            list.addParameter("@ShouldChargeDateBegin", SqlDbType.DateTime, 8, message.ShouldChargeDateBegin);
            list.addParameter("@ShouldChargeDateEnd", SqlDbType.DateTime, 8, message.ShouldChargeDateEnd);
            list.addParameter("@CalcBeginDate", SqlDbType.DateTime, 8, message.CalcBeginDate);
            list.addParameter("@CalcEndDate", SqlDbType.DateTime, 8, message.CalcEndDate);

            list.addParameter("@chargeSubject", SqlDbType.VarChar, 2000, message.ChargeSubject);
            list.addParameter("@ChargeSumBegin", SqlDbType.Decimal, 18, message.ChargeSumBegin);
            list.addParameter("@ChargeSumEnd", SqlDbType.Decimal, 18, message.ChargeSumEnd);

            // A size of -1 is the ADO.NET convention for an nvarchar(max) parameter, so the house
            // ID list is not cut to a fixed length.
            list.addParameter("@HouseID", SqlDbType.NVarChar, -1, message.HouseID);

            list.addParameter("@IsIncludeDelaySum", SqlDbType.Int, 8, message.IsIncludeDelaySum);
            list.addParameter("@IsRepeatControl", SqlDbType.Int, 8, message.IsRepeatControl);
            list.addParameter("@MessageGroupSendTime", SqlDbType.DateTime, 8, message.MessageGroupSendTime);
            list.addParameter("@Remark", SqlDbType.NVarChar, 500, message.Remark);
            // The operator is taken from SystemUsers.UserID, the current user, and not from the
            // entity.
            list.addParameter("@OpUserID", SqlDbType.BigInt, 100, SystemUsers.UserID);
            
            ReturnCode rtn = COSystemLib.DataSource.RunProc("CRM_Message_Save", list);
            // Codes of -9010 or lower replace Summary with the first parameter's value as text.
            // Higher codes, including success, are returned unchanged. The same rule is repeated
            // after the other procedure calls in this class.
            if (rtn.Code <= -9010)
            {
                rtn.Summary = list.getParameter(0).Value.ToString();
            }
            return rtn;
        }

        /// <summary>
        /// Sets FlowTaskID on every CRM_MessageGroup row whose MessageGroupCode equals MessageCode.
        /// It returns Execute's ReturnCode as is, without the -9010 summary step.
        /// </summary>
        public ReturnCode UpdateTaskID(string MessageCode,string TaskID)
        {
            string cmdText = "UPDATE CRM_MessageGroup SET FlowTaskID=@TaskID WHERE MessageGroupCode=@MessageCode ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID);
            paramList.addParameter("@MessageCode", SqlDbType.VarChar, 0, MessageCode);
            return COSystemLib.DataSource.Execute(cmdText, paramList);
        }

        /// <summary>
        /// Both arguments arrive as strings. They are bound as BigInt and VarChar(10) parameters
        /// for CRM_Message_UpdateStatus, with the same -9010 summary handling as Save.
        /// </summary>
        public ReturnCode UpdateMessageGroupStatus(string strMessageGroupID, string strMessageGroupStatus)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, strMessageGroupID);
            list.addParameter("@MessageGroupStatus", SqlDbType.VarChar, 10, strMessageGroupStatus);
            ReturnCode rtn = COSystemLib.DataSource.RunProc("CRM_Message_UpdateStatus", list);
            if (rtn.Code <= -9010)
            {
                rtn.Summary = list.getParameter(0).Value.ToString();
            }
            return rtn;
        }

        /// <summary>
        /// Unlike UpdateMessageGroupStatus, this writes RegularJobStatus with a direct UPDATE keyed
        /// on ID instead of a procedure, and it returns Execute's result without the -9010 summary
        /// step.
        /// </summary>
        public ReturnCode UpdateRegularJobStatus(string strMessageGroupID, string strRegularJobStatus)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, strMessageGroupID);
            list.addParameter("@RegularJobStatus", SqlDbType.Int, 8, strRegularJobStatus);
            string cmdText = "UPDATE CRM_MessageGroup SET RegularJobStatus=@RegularJobStatus WHERE ID=@MessageGroupID ";
            return COSystemLib.DataSource.Execute(cmdText, list);
        }

        public ReturnCode Delete(string strMessageGroupID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, strMessageGroupID);
            ReturnCode rtn = COSystemLib.DataSource.RunProc("CRM_Message_Delete", list);
            if (rtn.Code <= -9010)
            {
                rtn.Summary = list.getParameter(0).Value.ToString();
            }
            return rtn;
        }

        public ReturnCode DeleteDetailPre(string strMessageGroupID, string strID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, strMessageGroupID);
            list.addParameter("@ID", SqlDbType.BigInt, 8, strID);
            ReturnCode rtn = COSystemLib.DataSource.RunProc("CRM_MessageDetailPre_Delete", list);
            if (rtn.Code <= -9010)
            {
                rtn.Summary = list.getParameter(0).Value.ToString();
            }
            return rtn;
        }


        /// <summary>
        /// Reads the group row with ID MessageGroupID from the default database, so that row must
        /// already exist there. It then sends a single insert-or-update batch to each target
        /// database. The result's Summary describes the outcome, and its text always begins by
        /// reporting the main save as successful.
        /// </summary>
        public ReturnCode SyncMessageGroup(long MessageGroupID, MessageEntity message)
        {
            //总同步计数
            int iCount = 0;
            // Holds the result for one target database. Only its Code is read, to decide whether
            // that target counts as failed.
            ReturnCode rtnCode;
            //返回结果
            ReturnCode rtn = new ReturnCode();
            //数据源连接
            DataSet ds = new DataSet();
            //工作流任务
            DataTable dtMessageGroup = new DataTable();
            //参数
            ParameterList list = new ParameterList();
            //sql拼接
            StringBuilder sbSql = new StringBuilder();
            try
            {
                #region 取出工作流任务
                // Reads the source group together with its template type name, template name,
                // creator name and department names. The joined columns feed the
                // CRM_MessageGroupMaster insert and update below. MessageGroupID is a long, so
                // concatenating it adds only digits.
                COSystemLib.DataSource.Query(@"select a.*,f.DepartmentName,f.AncestorName,c.TemplateTypeName,b.TemplateName,d.UserName UpdateUserName
                                       from CRM_MessageGroup a with(nolock)
                                       left join CRM_Template b with(nolock) on b.ID=a.TemplateID
                                       left join CRM_TemplateType c with(nolock) on c.ID=b.TemplateType
                                       left join System_Users d with(nolock) on d.UserID=a.CreateUserID
                                       left join System_Department f with(nolock) on f.DepartmentID=a.DepartmentID
                                       where a.ID=" + MessageGroupID, null, dtMessageGroup);
                #endregion
                // Lists the target databases. Each row's ParamValueID becomes the copy's DBID, and
                // its ParamValue holds an encrypted connection string. ParamValueID 1 is excluded.
                // The ReturnCode returned here replaces rtn, and its Summary is then overwritten
                // below.
                rtn = COSystemLib.DataSource.QueryDataSet("SELECT * FROM System_ParamValue with(nolock) WHERE ParamTypeID = '90100585' AND ParamValueID <> 1 Order By ParamValueID", null, ds);
                // Syncing needs at least one target row and the source group row. If either is
                // missing, the summary reports that no branch database needs syncing.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && dtMessageGroup.Rows.Count>0)
                {
                    // Only the first returned source row is copied to the targets.
                    DataRow drTask=dtMessageGroup.Rows[0];
                    #region 同步至分库
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // A new builder is created for each target, so each database receives its
                        // own self-contained batch and not text left over from the previous one.
                        sbSql = new StringBuilder();
                        // Holds the identity of the group row inserted in this batch, so that the
                        // master-link insert can reference it.
                        sbSql.Append(" declare @tempMessageGroupID bigint \n");

                        #region 添加数据
                        // A copy counts as existing only when a CRM_MessageGroup row with this
                        // MasterDBMessageGroupID also has a joined CRM_MessageGroupMaster row.
                        // Otherwise a new pair of rows is inserted.
                        sbSql.Append(string.Format(" if not exists(select 1 from CRM_MessageGroup a with(nolock) inner join CRM_MessageGroupMaster b with(nolock) on a.ID=b.MessageGroupID where a.MasterDBMessageGroupID={0}) \n", MessageGroupID));
                        sbSql.Append(" begin \n");
                        // ToSqlValue adds the quotes itself, so NULL source columns stay NULL.
                        // DBID and DepartmentID are quoted here. DepartmentID is fixed at 1
                        // instead of being copied, and MasterDBMessageGroupID is set to the source
                        // ID.
                        sbSql.Append(string.Format(" insert into CRM_MessageGroup(DBID,MessageGroupCode,MessageGroupKind,MessageGroupStatus,MessageGroupSendKind,MessageGroupSendTime,IsRepeatControl,TemplateID,MessageContent,DepartmentID,Remark,FlowLayerID,CustomerType,PreStatus,MasterDBMessageGroupID,CreateUserID,UpdateUserID)values('{0}',{1},{2},{3},{4},{5},{6},{7},{8},'{9}',{10},{11},{12},{13},'{14}',{15},{16}) \n", ToSqlText(dr["ParamValueID"]), ToSqlValue(drTask["MessageGroupCode"]), ToSqlValue(drTask["MessageGroupKind"]), ToSqlValue(drTask["MessageGroupStatus"]), ToSqlValue(drTask["MessageGroupSendKind"]), ToSqlValue(drTask["MessageGroupSendTime"]), ToSqlValue(drTask["IsRepeatControl"]), ToSqlValue(drTask["TemplateID"]), ToSqlValue(drTask["MessageContent"]), 1, ToSqlValue(drTask["Remark"]), ToSqlValue(drTask["FlowLayerID"]), ToSqlValue(drTask["CustomerType"]), ToSqlValue(drTask["PreStatus"]), MessageGroupID, ToSqlValue(drTask["CreateUserID"]), ToSqlValue(drTask["UpdateUserID"])));
                        // SCOPE_IDENTITY gives the identity created by the insert just above,
                        // within this batch's scope. This keeps the link row pointed at the new
                        // group row even if triggers insert elsewhere.
                        sbSql.Append(" set @tempMessageGroupID=SCOPE_IDENTITY() \n");
                        // These values go through ToSqlText inside literal quotes, so a NULL name
                        // is stored as an empty string and not as NULL. CreateUserID and
                        // UpdateUserID are fixed at 1.
                        sbSql.Append(string.Format(" insert into CRM_MessageGroupMaster(MessageGroupID,MasterDBMessageGroupID,TemplateTypeName,TemplateName,DepartmentName,AncestorName,UpdateUserName,CreateUserID,UpdateUserID)values(@tempMessageGroupID,'{0}','{1}','{2}','{3}','{4}','{5}',1,1) \n", MessageGroupID, ToSqlText(drTask["TemplateTypeName"]), ToSqlText(drTask["TemplateName"]), ToSqlText(drTask["DepartmentName"]), ToSqlText(drTask["AncestorName"]), ToSqlText(drTask["UpdateUserName"])));
                        sbSql.Append(" end \n");
                        #endregion
                        #region 更新数据
                        sbSql.Append(" else \n");
                        sbSql.Append(" begin \n");
                        // An existing copy has only its flow layer, template, content, send time
                        // and remark refreshed, and UpdateDate set to the server time. Kind,
                        // status, code and send kind keep the values from the first copy.
                        sbSql.Append(string.Format(" update CRM_MessageGroup set FlowLayerID={1},TemplateID={2},MessageContent={3},MessageGroupSendTime={4},Remark={5},UpdateDate=getdate() where MasterDBMessageGroupID='{0}' \n", MessageGroupID, ToSqlValue(drTask["FlowLayerID"]), ToSqlValue(drTask["TemplateID"]), ToSqlValue(drTask["MessageContent"]), ToSqlValue(drTask["MessageGroupSendTime"]), ToSqlValue(drTask["Remark"])));
                        // Keeps the copied updater name on the link row in step with the source
                        // row.
                        sbSql.Append(string.Format(" update CRM_MessageGroupMaster set UpdateUserName='{1}' where MasterDBMessageGroupID='{0}' \n", MessageGroupID, ToSqlText(drTask["UpdateUserName"])));
                        sbSql.Append(" end \n");
                        #endregion

                        try
                        {
                            // Each target gets its own SqlConnection, built from its decrypted
                            // ParamValue. Errors are caught per target, so one failing database
                            // does not stop the others.
                            rtnCode = COSystemLib.DataSource.Execute(new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(dr["ParamValue"].ToString())), sbSql.ToString(), null);
                            // The failure threshold is a code of -9010 or lower, the same one the
                            // procedure wrappers above use.
                            if (rtnCode.Code <= -9010)
                            { iCount = iCount + 1; }
                        }
                        catch (Exception)
                        {
                            // Any exception from decrypting, connecting or executing counts as one
                            // failed target.
                            iCount = iCount + 1;
                        }
                    }
                    #endregion
                    // Example: 5 target rows with 2 failures produce a summary of 5 to sync, 2
                    // failed and 5 - 2 = 3 succeeded.
                    if (iCount > 0)
                    {
                        rtn.Summary = "主库数据保存成功，共计" + ds.Tables[0].Rows.Count + "个分库数据需同步，其中" + iCount + "个同步失败，" + (ds.Tables[0].Rows.Count - iCount) + "个同步成功！";
                    }
                    else
                    {
                        rtn.Summary = "主库数据保存成功，共计" + ds.Tables[0].Rows.Count + "个分库数据需同步且全部同步成功！";
                    }
                }
                else
                {
                    rtn.Summary = "主库数据保存成功，无分库数据需同步！";
                }
            }
            catch (Exception)
            {
                // An exception outside the per-target try, for example in either of the two reads,
                // returns a generic sync-exception summary without any counts.
                rtn.Summary = "主库数据保存成功，分库同步出现异常！";
            }
            return rtn;
        }

        private static string ToSqlText(object value)
        {
            // Converts the value to text and doubles each single quote so it fits inside a T-SQL
            // quoted literal. For example, it's becomes it''s. DBNull converts to an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        private static string ToSqlValue(object value)
        {
            // DBNull becomes the bare keyword NULL. Any other value is escaped and wrapped in
            // quotes, so 5 becomes '5' and SQL Server converts it to the column type.
            return value == DBNull.Value ? "NULL" : "'" + ToSqlText(value) + "'";
        }

        /// <summary>
        /// Returns the first table of the result: all CRM_Template columns for templates of the
        /// given type.
        /// </summary>
        public DataTable GetTemplateByType(int type)
        {
            DataSet ds = new DataSet();
            string strSQL = "select * from CRM_Template WITH(NOLOCK) where TemplateType=@Type ";
            ParameterList list = new ParameterList();
            list.addParameter("@Type", SqlDbType.Int, 0, type);
            COSystemLib.DataSource.QueryDataSet(strSQL, list, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same as GetTemplateByType, but it matches on the template ID. The returned table has
        /// zero or more rows.
        /// </summary>
        public DataTable GetTemplateByID(int intID)
        {
            DataSet ds = new DataSet();
            string strSQL = "select * from CRM_Template WITH(NOLOCK) where ID=@ID ";
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.Int, 0, intID);
            COSystemLib.DataSource.QueryDataSet(strSQL, list, ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // CRM_MessageSend_GetByQuery is expected to return two result sets: the requested page
            // first, then the total count in the first cell of the second set. The current user ID
            // goes in with the page arguments.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            COSystemLib.DataSource.RunProc("CRM_MessageSend_GetByQuery", paramList, ds);
            // CNullToInt turns the count cell into an int for the out parameter before the page
            // table is returned.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetDetailByQuery(int pageSize, int currentPage, string condition, string orderby, string dbaccessid, string messagegroupid, string houseid, out int totalCount)
        {
            // Uses the same two-result-set paging contract as GetByQuery, narrowed by group, house
            // and database. dbaccessid is bound as two characters under the parameter name
            // @DBAcessID.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.VarChar, 8000, condition);        
            paramList.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, messagegroupid);
            paramList.addParameter("@DBAcessID", SqlDbType.VarChar, 2, dbaccessid);
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 1000, houseid);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            COSystemLib.DataSource.RunProc("CRM_MessageSend_GetDetailByQuery", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same as GetDetailByQuery, but it adds a house-name filter and calls the pre-send detail
        /// procedure.
        /// </summary>
        public DataTable GetDetailPreByQuery(int pageSize, int currentPage, string condition, string orderby, string dbaccessid, string messagegroupid, string houseid, string housename, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.VarChar, 8000, condition);
            paramList.addParameter("@MessageGroupID", SqlDbType.BigInt, 8, messagegroupid);
            paramList.addParameter("@DBAcessID", SqlDbType.VarChar, 2, dbaccessid);
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 1000, houseid);
            paramList.addParameter("@HouseName", SqlDbType.VarChar, 1000, housename);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            COSystemLib.DataSource.RunProc("CRM_MessageSend_GetDetailPreByQuery", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询数据列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="ht"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetMessageDataList(int pageSize, int currentPage, Hashtable ht, out int totalCount)
        {
            // messageGroupKind collects the mapped kind codes. messageGroupKinds receives each
            // single lookup result.
            string messageGroupKind = string.Empty;
            string messageGroupKinds = string.Empty;
            if (ht["MessageGroupKind"] != null)
            {
                string[] Arr = ht["MessageGroupKind"].ToString().Split(',');
                foreach (string str in Arr)
                {
                    // A new mapping dictionary is built on every loop pass. An unknown code sets
                    // the out value to null, which adds only a comma. Example: "70201210,70201220"
                    // builds "2,4,", which becomes "2,4" after TrimEnd. "999,70201210" gives ",2",
                    // because TrimEnd removes only trailing commas.
                    GetDicMessageGroupKindList().TryGetValue(str, out messageGroupKinds);
                    messageGroupKind = messageGroupKind + messageGroupKinds + ",";
                }
            }

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // Values come straight from the Hashtable by key. A key that is absent yields null for
            // that parameter.
            paramList.addParameter("@OperatorID", SqlDbType.VarChar, 20, ht["OperatorID"]);
            paramList.addParameter("@DQCompanyID", SqlDbType.VarChar, 20, ht["DQCompanyID"]);
            paramList.addParameter("@HouseID", SqlDbType.NVarChar, 4000, ht["HouseID"]);
            paramList.addParameter("@MessageGroupKind", SqlDbType.VarChar, 50, messageGroupKind.TrimEnd(','));
            paramList.addParameter("@BeginSendDate", SqlDbType.VarChar, 10, ht["BeginSendDate"]);
            paramList.addParameter("@EndSendDate", SqlDbType.VarChar, 10, ht["EndSendDate"]);
            paramList.addParameter("@SendStatus", SqlDbType.VarChar, 20, ht["SendStatus"]);
            paramList.addParameter("@ArriveStatus", SqlDbType.VarChar, 20, ht["ArriveStatus"]);
            paramList.addParameter("@Destination", SqlDbType.VarChar, 20, ht["Destination"]);
            paramList.addParameter("@CustomerName", SqlDbType.VarChar, 50, ht["CustomerName"]);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.RunProc("CRM_MessageSend_GetMessageDataList", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询数据列表
        /// </summary>
        /// <param name="houseids">房屋</param>
        /// <param name="precincts">项目</param>
        /// <param name="messageGroupKinds">群组类型</param>
        /// <param name="beginSendDate">发送开始日期</param>
        /// <param name="endSendDate">发送结束日期</param>
        /// <param name="operatorID"></param>
        /// <param name="groupKind">kind类型值</param>
        /// <returns></returns>
        public DataTable GetMessageDataList_Post(string houseids, string precincts, string messageGroupKinds, string beginSendDate, string endSendDate, string operatorID, int groupKind)
        {
            // str1 receives each mapped kind code, and PrecinctIDs holds whichever ID list wins
            // the filter choice below.
            string messageGroupKind = string.Empty;
            string str1 = string.Empty;
            string PrecinctIDs = string.Empty;
            ParameterList list = new ParameterList();
            #region 群组类型过滤
            if (!string.IsNullOrEmpty(messageGroupKinds))
            { 
                // Uses the same mapping and comma handling as GetMessageDataList. An empty or null
                // messageGroupKinds leaves the list empty.
                foreach (string str in messageGroupKinds.Split(','))
                {
                    GetDicMessageGroupKindList().TryGetValue(str, out str1);
                    messageGroupKind = messageGroupKind + str1 + ",";
                }
            }
            #endregion

            #region 房屋类型过滤
            // A house list takes priority over a precinct list. An empty string or "0" counts as
            // no filter. Both strings are read with Length, so neither may be null.
            if (houseids.Length > 0 && houseids != "0")
            {
                //如果房屋条件不为 空
                PrecinctIDs = houseids;
            }
            else if (precincts.Length > 0 && precincts != "0")
            {
                //如果满足项目要求
                PrecinctIDs = precincts;
            }
            #endregion

            // The mapped list is bound even when empty, along with the date strings, operator and
            // groupKind, before the branch below picks how the ID list is passed.
            list.addParameter("@MessageGroupKinds", SqlDbType.NVarChar, 100, messageGroupKind.TrimEnd(',').ToString());
            list.addParameter("@BeginSendDate", SqlDbType.VarChar, 10, beginSendDate);
            list.addParameter("@EndSendDate", SqlDbType.VarChar, 10, endSendDate);
            list.addParameter("@OperatorID", SqlDbType.NVarChar, 50, operatorID);
            list.addParameter("@GroupKind", SqlDbType.Int, 4, groupKind);
            DataTable dt = new DataTable();
            // With house IDs, the list is bound as @PrecinctIDs. With precinct IDs, it goes to a
            // different RunProc overload as extra arguments instead of a parameter. With neither,
            // the procedure runs without any ID list.
            if (houseids.Length > 0 && houseids !="0")
            {
                list.addParameter("@PrecinctIDs", SqlDbType.NVarChar, 0, PrecinctIDs);
                COSystemLib.DataSource.RunProc("CRM_MessageSend_GetMessageDataList_Post", list, dt);
            }
            else if (precincts.Length > 0 && precincts != "0")
            {
                COSystemLib.DataSource.RunProc("CRM_MessageSend_GetMessageDataList_Post", list, dt, PrecinctIDs, 0);
            }
            else
            {
                COSystemLib.DataSource.RunProc("CRM_MessageSend_GetMessageDataList_Post", list, dt);
            }
            return dt;
        }

        /// <summary>
        /// 查询群组类型
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetDicMessageGroupKindList()
        {
            //设置群组类型
            Dictionary<string, string> dicList = new Dictionary<string, string>(); ;
            // Maps eight fixed codes, in order, to the strings "1" through "8". A new dictionary
            // is built on every call.
            dicList.Add("70201205", "1");
            dicList.Add("70201210", "2");
            dicList.Add("70201215", "3");
            dicList.Add("70201220", "4");
            dicList.Add("70201225", "5");
            dicList.Add("70201230", "6");
            dicList.Add("70201235", "7");
            dicList.Add("70201240", "8");
            return dicList;
        }

        /// <summary>
        /// Lists templates from the database selected by DBAccessID. The parameterless overload
        /// reads template types instead, from the default database.
        /// </summary>
        public DataTable GetTemplate(string DBAccessID)
        {
            DataTable dt = new DataTable();
            string strSQL = "select ID,TemplateType,TemplateName,TemplateContent from CRM_Template WITH(NOLOCK) order by ID";
            COSystemLib.DataSource.Query(DBConnection(PublicFuction.CNullToInt(DBAccessID)), strSQL, null, dt);
            return dt;
        }
        public DataTable GetTemplate()
        {
            DataTable dt = new DataTable();
            string strSQL = "select ID,TemplateTypeName from CRM_TemplateType WITH(NOLOCK) order by ID";
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        public DataTable GetAllTemplate()
        {
            DataTable dt = new DataTable();
            // The left join keeps templates that have no matching type row, giving them a null
            // TemplateTypeName.
            string strSQL = "select b.TemplateTypeName,a.ID,a.TemplateType,a.TemplateName,a.TemplateContent from CRM_Template a WITH(NOLOCK) left join CRM_TemplateType b WITH(NOLOCK) on a.TemplateType = b.ID order by a.ID";
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }
        public DataTable GetAllTemplate(string Status)
        {
            DataTable dt = new DataTable();
            // Status arrives as a string but is bound as an Int parameter. The unqualified Status
            // column is filtered in the WHERE clause.
            string strSQL = "select b.TemplateTypeName,a.ID,a.TemplateType,a.TemplateName,a.TemplateContent from CRM_Template a WITH(NOLOCK) left join CRM_TemplateType b WITH(NOLOCK) on a.TemplateType = b.ID where Status = @Status order by a.ID";
            ParameterList list = new ParameterList();
            list.addParameter("@Status", SqlDbType.Int, 4, Status);
            COSystemLib.DataSource.Query(strSQL, list, dt);
            return dt;
        }
        public DataTable GetTemplateByMessageType(string MessageType)
        {
            DataTable dt = new DataTable();
            // Filtering on b.TemplateTypeName removes templates that have no type row, even though
            // the join is a left join.
            string strSQL = "select b.TemplateTypeName,a.ID,a.TemplateType,a.TemplateName,a.TemplateContent from CRM_Template a WITH(NOLOCK) left join CRM_TemplateType b WITH(NOLOCK) on a.TemplateType = b.ID where b.TemplateTypeName = @MessageType order by a.ID";
            ParameterList list = new ParameterList();
            list.addParameter("@MessageType", SqlDbType.NVarChar, 0, MessageType);
            COSystemLib.DataSource.Query(strSQL, list, dt);
            return dt;
        }
        public DataTable GetTemplateByMessageType(long CurrentTemplateID, string MessageType)
        {
            DataTable dt = new DataTable();
            // The union adds the current template even when its type name differs, and DISTINCT
            // removes the duplicate when it also matches. CurrentTemplateID is a long, so
            // concatenating it adds only digits.
            string strSQL = "select distinct a.* from("
                            + "select b.TemplateTypeName,a.ID,a.TemplateType,a.TemplateName,a.TemplateContent from CRM_Template a WITH(NOLOCK) left join CRM_TemplateType b WITH(NOLOCK) on a.TemplateType = b.ID where b.TemplateTypeName = @MessageType "
                            + "union all "
                            + "select b.TemplateTypeName,a.ID,a.TemplateType,a.TemplateName,a.TemplateContent from CRM_Template a WITH(NOLOCK) left join CRM_TemplateType b WITH(NOLOCK) on a.TemplateType = b.ID where a.ID = " + CurrentTemplateID + " "
                            + ") a order by a.ID";
            ParameterList list = new ParameterList();
            list.addParameter("@MessageType", SqlDbType.NVarChar, 0, MessageType);
            COSystemLib.DataSource.Query(strSQL, list, dt);
            return dt;
        }
        public DataTable GetTemplateByMessageType(string Status, string MessageType)
        {
            DataTable dt = new DataTable();
            // Requires both a matching template status and a matching type name. Status is a
            // string bound as Int.
            string strSQL = "select b.TemplateTypeName,a.ID,a.TemplateType,a.TemplateName,a.TemplateContent from CRM_Template a WITH(NOLOCK) left join CRM_TemplateType b WITH(NOLOCK) on a.TemplateType = b.ID where a.Status = @Status and b.TemplateTypeName = @MessageType order by a.ID";
            ParameterList list = new ParameterList();
            list.addParameter("@Status", SqlDbType.Int, 4, Status);
            list.addParameter("@MessageType", SqlDbType.NVarChar, 0, MessageType);
            COSystemLib.DataSource.Query(strSQL, list, dt);
            return dt;
        }
        /// <summary>
        /// 获取消息类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetMessageType()
        {
            DataSet ds = new DataSet();
            // Returns every System_Menu row whose parent is one fixed menu ID.
            string strSQL = "select * from System_Menu WITH(NOLOCK) where FatherMenuID='702012'";
            COSystemLib.DataSource.QueryDataSet(strSQL, null, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取当前用户的权限信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetOpRoleList()
        {
            // Returns layer-3 menus whose MenuID contains the fixed code and that at least one
            // role of the current user grants. GROUP BY removes duplicates when several roles
            // grant the same menu.
            string cmdText = @"select a.MenuID,a.MenuName from System_Menu a WITH(NOLOCK) 
inner join System_RoleRight b WITH(NOLOCK) on b.MenuID=a.MenuID 
where a.MenuID like '%702012%' and a.Layer=3 
and b.RoleID in(select RoleID from System_RoleUser WITH(NOLOCK) where UserID =@UserID) 
group by a.MenuID,a.MenuName 
";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dsUpd = new DataTable();
            COSystemLib.DataSource.Query(cmdText, paramList, dsUpd);
            // The result table is named OpRoleList. The DBAccessID overload uses the same name.
            dsUpd.TableName = "OpRoleList";
            return dsUpd;
        }

        /// <summary>
        /// 获取当前用户在该数据库的权限信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetOpRoleList(string DBAccessID)
        {
            // Same query as the parameterless overload, but it runs on the database selected by
            // DBAccessID and looks up roles there with the same current user ID.
            string cmdText = @"select a.MenuID,a.MenuName from System_Menu a WITH(NOLOCK) 
inner join System_RoleRight b WITH(NOLOCK) on b.MenuID=a.MenuID 
where a.MenuID like '%702012%' and a.Layer=3 
and b.RoleID in(select  RoleID from System_RoleUser WITH(NOLOCK) where UserID =@UserID) 
group by a.MenuID,a.MenuName 
";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            DataTable dsUpd = new DataTable();
            COSystemLib.DataSource.Query(DBConnection(PublicFuction.CNullToInt(DBAccessID)), cmdText, paramList, dsUpd);
            dsUpd.TableName = "OpRoleList";
            return dsUpd;
        }

        /// <summary>
        /// 获取分库单据详情
        /// </summary>
        /// <returns></returns>
        public DataTable GetMessageGroupItemByDBAccessID(string DBAccessID, string strMasterDBMessageGroupID)
        {
            // Uses the same column list and joins as the source read in SyncMessageGroup. Despite
            // the parameter's name, it matches the row's own ID in the selected database.
            string strSQL = "select a.*,f.DepartmentName,f.AncestorName,c.TemplateTypeName,b.TemplateName,d.UserName UpdateUserName from CRM_MessageGroup a WITH(NOLOCK) \n"
             + "left join CRM_Template B with(nolock) on b.ID=a.TemplateID \n"
             + "left join CRM_TemplateType c with(nolock) on c.ID=b.TemplateType \n"
             + "left join System_Users d with(nolock) on d.UserID=a.CreateUserID \n"
             + "left join System_Department f with(nolock) on f.DepartmentID=a.DepartmentID \n"
             + "where a.ID=@MasterDBMessageGroupID\n";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MasterDBMessageGroupID", SqlDbType.BigInt, 8, strMasterDBMessageGroupID);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(DBConnection(PublicFuction.CNullToInt(DBAccessID)), strSQL, paramList, dt);
            return dt;
        }

        public DataTable GetDQCompanyList()
        {
            // Returns layer-3 departments of type 1 from the default database.
            string strSQL = @"SELECT DepartmentID,DepartmentName FROM System_Department WITH(NOLOCK) WHERE Layer=3 and TypeID=1";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        public DataTable GetPrecinctList()
        {
            // The numeric user ID is concatenated into the batch. User 1, or a user named admin,
            // gets every ResKind 1 house. Other users get houses linked through CRM_OperatorHouse:
            // the house appears in the assignment's pipe-delimited AncestorID path, equals the
            // assigned HouseID, or has the assigned house in its own path. Stopped and deleted
            // houses are excluded. Example: an AncestorID of "|3|7|" matches houses 3 and 7.
            string strSQL = @" DECLARE @UserID bigint
                            SET @UserID="+ SystemUsers.UserID +@"
                            IF EXISTS(select 1 from System_Users a WITH(NOLOCK) where a.UserID=@UserID and (@UserID=1 or a.UserName='admin'))
                            BEGIN
                              SELECT ID,HouseName FROM CRM_HouseInfo WITH(NOLOCK) WHERE ResKind=1
                            END
                            ELSE
                            BEGIN
                              SELECT A.ID,A.HouseName
                              FROM CRM_HouseInfo A WITH(NOLOCK)
                              INNER JOIN CRM_OperatorHouse B with(nolock) ON B.AncestorID like '%|' + CONVERT(VARCHAR(20),A.ID) + '|%' or (A.ID=B.HouseID) or A.AncestorID like + '%|' + CONVERT(VARCHAR(20),B.HouseID) + '|%'
                              WHERE B.OperatorCode = @UserID AND A.ResKind=1 AND ISNULL(A.IsStop,0)=0 AND ISNULL(A.IsDelete,0)=0
                            END";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        public DataTable GetChargeSubjectList()
        {
            DataTable dt = new DataTable();
            // ISNULL treats a missing IsWork as active and a missing ChargeItemInTypeID as 0, so
            // rows with nulls in those columns are included. Rows are sorted by ChargeItem.
            string strSQL = "SELECT [ID],[ChargeItem],[ChargeItemName],[ChargeItemTypeID] FROM Wygl_Charge_ChargeItem WITH (NOLOCK) WHERE 1=1 AND ISNULL(IsWork,1)=1 AND ISNULL(ChargeItemInTypeID,0)=0 Order By ChargeItem";
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        public DataTable GetChargeSubjectList(string DBAccessID)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT [ID],[ChargeItem],[ChargeItemName],[ChargeItemTypeID] FROM Wygl_Charge_ChargeItem WITH (NOLOCK) WHERE 1=1 AND ISNULL(IsWork,1)=1 AND ISNULL(ChargeItemInTypeID,0)=0 Order By ChargeItem";
            // Same charge-item query, run on the database selected by DBAccessID.
            COSystemLib.DataSource.Query(DBConnection(PublicFuction.CNullToInt(DBAccessID)), strSQL, null, dt);
            return dt;
        }

        public DataTable GetByID(long ID)
        {
            ParameterList paramList = new ParameterList();
            // Passes the ID to CRM_MessageSend_GetByID and returns its rows in a DataTable.
            paramList.addParameter("ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("CRM_MessageSend_GetByID", paramList, dt);
            return dt;
        }

        public DataTable GetByID(string DBAccessID, long ID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            // Same procedure as the single-argument overload, but it runs on the connection built
            // for DBAccessID.
            COSystemLib.DataSource.RunProc(DBConnection(PublicFuction.CNullToInt(DBAccessID)), "CRM_MessageSend_GetByID", paramList, dt);
            return dt;
        }

        public DataTable GetDetailPreByMessageGroupID(long MessageGroupID)
        {
            // Follows group, room pre, room-send pre and send pre through inner joins, so a group
            // without link rows returns nothing. Only groups with MessageGroupStatus 4 and
            // PreStatus 1 qualify, and each row carries the group ID as MessageGroupID.
            string strSql = @"select a.ID as MessageGroupID,d.* from CRM_MessageGroup a with(nolock)
                             join CRM_MessageGroupRoomPre b with(nolock) on b.MessageGroupID=a.id
                             join CRM_MessageGroupRoomSendPre c with(nolock) on c.MessageGroupRoomPreID=b.id
                             join CRM_MessageSendPre d with(nolock) on d.id=c.MessageSendPreID
                            where a.MessageGroupStatus=4 and a.PreStatus=1 and a.ID=" + MessageGroupID; ;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        public DataTable GetMessageGroupDataByKind(string MessageKind, long ID)
        {
            // Returns the other groups of the same kind, excluding ID itself. MessageKind arrives
            // as a string and is bound as Int.
            string strSql = "select a.* from CRM_MessageGroup a with(nolock) where a.ID <> " + ID + " and a.MessageGroupKind=@MessageKind";
            ParameterList list = new ParameterList();
            list.addParameter("@MessageKind", SqlDbType.Int, 4, MessageKind);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, list, dt);
            return dt;
        }

        public DataTable GetKeyWords()
        {
            // Returns the sensitive keyword rows whose ISDel is 0.
            string strSql = @"select * from Msg_SensitiveKeyWords a WITH (NOLOCK) where ISDel=0 
";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
        public DataTable GetMessageReplyList(string condition)
        {
            // condition is appended directly after WHERE 1=1, so it must begin with a connective
            // such as " and ...". Replies come back newest first.
            string strSql = "select a.* from CRM_MessageSendMo a WITH (NOLOCK) where 1=1" + condition + " Order by a.ReplyDate desc";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Looks up the stored connection string for the database ID, decrypts it and returns a new
        /// SqlConnection that is not opened here. Every call creates a separate connection object.
        /// </summary>
        public System.Data.SqlClient.SqlConnection DBConnection(int dBAccessID)
        {
            string serverConn = new COSystemLib.Base.DBAccessPageUrl().GetServerConnStringByDBID(dBAccessID);
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(serverConn));
            return conn;
        }
    }
}
