/*
 * Creates, updates and reads service request records in SR_Services by building T-SQL text and
 * running it through COSystemLib.DataSource. add resolves the room and precinct and then sends one
 * batch that generates a serial ServicesID, inserts the row and returns its identity. The update
 * overloads, UpdateService, UpdateColumn, UpdateAnnex and Fulfil rewrite columns of one row, and
 * most of them also stamp LastTime. UpdateService also re-points System_File rows and syncs the
 * linked Crm_Record through GetRecordID and Record.ESBInterFace. The other methods read single
 * records, transfer logs, parameter lists and workflow assignment. Values are spliced into the SQL
 * through EscapeSqlText, and column names through QuoteIdentifier.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Ado.SQLTableLib;
using System.Web.SessionState;
using System.Web;
using ServiceLib.CallCenter;
using COSystemLib.WorkFlowLib;

namespace ServiceLib
{
    public partial class Service : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 受理服务
        /// </summary>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="CustomerTypeID">客户类型：1(业主)、2(物业)、3(租客)、4(市场)、9(其它)</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="CustomerRoomID">物业房屋ID</param>
        /// <param name="CustomerRoomName">物业房屋名称</param>
        /// <param name="ContactName">联系人</param>
        /// <param name="ContactPhone">联系电话</param>
        /// <param name="ContactAddress">联系地址</param>
        /// <param name="AgentName">代办人</param>
        /// <param name="AgentPhoto">代办人照片</param>
        /// <param name="ServiceTypeID">服务类型</param>
        /// <param name="ServiceLevel">服务级别，关联System_ParamValue（ParamTypeID=20070409）</param>
        /// <param name="Sources">来源方式</param>
        /// <param name="Title">标题</param>
        /// <param name="Content">服务内容</param>
        /// <param name="AppointDate">预约时间</param>
        /// <param name="ExpectedDate">期望时间</param>
        /// <param name="ReceptionDate">受理时间</param>
        /// <param name="ReceptionUserID">转接人ID</param>
        /// <param name="CustomerManager">维保人ID</param>
        /// <param name="Annex">附件</param>
        /// <param name="RecordingAnnex">语音附件</param>
        /// <param name="Costs">费用</param>
        /// <param name="IsRepeat">是否回访</param>
        /// <param name="RelatedServicesID">回访相关客户投诉ID</param>
        /// <param name="CreateDate">创建时间</param>
        /// <param name="CreateUserID">创建人ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="HouseType">房屋属性：1(自住)、2(出租)</param>
        /// <param name="FlowID">服务流程ID</param>
        /// <param name="LeaderRemark">领导批示</param>
        /// <param name="ConsentDay">约定上门时间差天</param>
        /// <param name="LastServicesID">上次相同来源投诉的单号</param>
        /// <param name="MultiServiceTypeID">联合来源 0其他 1首次投诉客户 2建议/意见 3回访未处理问题 4员工投诉</param>
        /// <returns></returns>
        /// <remarks>不会签发流程非坐席服务(2013-09-05 10:54 修改)</remarks>
        public long add(long PrecinctID, string CustomerID, string CustomerTypeID, string CustomerName, string CustomerRoomID,
            string CustomerRoomName, string ContactName, string ContactPhone, string ContactAddress, string AgentName, string AgentPhoto,
            int ServiceTypeID, string ServiceLevel, string Sources, string Title, string Content, DateTime AppointDate, DateTime ExpectedDate,
            DateTime ReceptionDate, int ReceptionUserID, int CustomerManager, string Annex, string RecordingAnnex, decimal Costs, string IsRepeat,
            string RelatedServicesID, DateTime CreateDate, int CreateUserID, string Remark, string HouseType, string ItemTypeID,
            string FlowID, string LeaderRemark, string ConsentDay, string LastServicesID, string MultiServiceTypeID,int IsWarranty ,int IsTitle )
        {
            // Holds the whole T-SQL batch built below, which the server runs as a single request.
            string sql = string.Empty;
            string strEquipID = string.Empty;
            long precinctIDTemp = 0;
            // For customer type "5", the incoming CustomerRoomID holds an equipment ID. It is
            // moved to strEquipID, which is written to EquipID. Clearing the room then makes the
            // next branch look the room up by CustomerRoomName. If GetHouseID returns 0,
            // PrecinctID itself is stored as the room ID.
            if (CustomerTypeID.Equals("5"))
            {
                strEquipID = CustomerRoomID;
                CustomerRoomID = "";
            }
            //根据房屋名称查找房屋
            if (CustomerRoomID == "")
                CustomerRoomID = GetHouseID(CustomerRoomName) == 0 ? PrecinctID.ToString() : GetHouseID(CustomerRoomName).ToString();
            else if (PublicFuction.CNullToInt64(CustomerRoomID) > 0)
            {
                // Only runs for a positive room ID. An empty name from GetHouseName means no room
                // could be found for that ID.
                string customerRoomName = GetHouseName(PublicFuction.CNullToInt64(CustomerRoomID));

                if (string.IsNullOrEmpty(customerRoomName))
                {
                    // When the room ID cannot be resolved, it is replaced by the precinct ID for
                    // every company except CompanyID 172, which keeps the ID it was given.
                    if (!SystemCompany.Company.CompanyID.Equals(172))
                    {
                        CustomerRoomID = PublicFuction.CNullToStr(PrecinctID);
                    }
                }
                else
                {
                    // A resolved room decides the precinct. For example, PrecinctID 10 with a room
                    // whose precinct is 12 stores 12. A result of 0 or less leaves the passed
                    // precinct as it is.
                    precinctIDTemp = GetPrecinctIDbyRoomID(CustomerRoomID);
                    if (precinctIDTemp > 0 && precinctIDTemp != PrecinctID)
                    {
                        PrecinctID = precinctIDTemp;   //根据房屋ID 重新取值小区ID
                    }
                }
            }
            // A non-zero ConsentDay sets the finish date to ReceptionDate plus that many days, at
            // the same time of day, so 3 days after a 09:30 reception gives 09:30 three days
            // later. A zero value leaves fServiceEndDate empty, and the CASE in the batch turns
            // that into a NULL @FinishiDate.
            int consentDay = PublicFuction.CNullToInt(ConsentDay);
            string fServiceEndDate = string.Empty;
            if (consentDay != 0)
            {
                fServiceEndDate = ReceptionDate.AddDays(consentDay).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // Batch order: @Source is set to 1 when the creator's department has TypeID 2, and to
            // 2 otherwise. Services_GetServiceID supplies the prefix, @id and @ServiceIDLen, and
            // the loop raises @id until prefix plus padded number is unused. The number is padded
            // by taking the right @ServiceIDLen characters of 1000000+@id, so @id 42 with length 4
            // gives "0042". After the insert, any code that now appears more than once is moved to
            // the next free number by updating the row with the SCOPE_IDENTITY ID. @flag becomes
            // '1,2' only when the parameter row matches and the service type has StyleID 'W'.
            sql += @" declare @ServiceID varchar(50),@FinishiDate datetime,@TempServiceID varchar(50),@PrecinctName varchar(100),@year VarChar(2),@month VarChar(4),@day varchar(2),@id int,@ServiceIDLen int,@format varchar(500),@Source int,@FlowID bigint,@CodeRegular varchar(500),@IsOK int 
 BEGIN TRANSACTION 
 select @year='',@month='',@day='', @ServiceID='',@FlowID="+ PublicFuction.CNullToInt64(FlowID)+",@CodeRegular='',@IsOK=0,@FinishiDate= case when '"+fServiceEndDate+@"'='' then null else convert(datetime,'"+fServiceEndDate+@"') end 
Select @Source=(Case When TypeID=2 Then 1 Else 2 End )  From System_Department Where DepartmentID IN(Select DepartmentID From System_Users Where UserID="+CreateUserID+@")
 Exec Services_GetServiceID @PrecinctID="+PrecinctID+@",@FlowID=@FlowID,@id=@id output,@ServiceID=@ServiceID output,@ServiceIDLen=@ServiceIDLen output 
  While(@IsOK IN(0)) 
  Begin 
 IF Exists(Select 1 From SR_Services   WITH(NOLOCK) Where ServicesID=(@ServiceID + right(convert(varchar(20),1000000+@id),@ServiceIDLen) )) 
  Begin 
         Set @id=IsNull(@id,0)+1 
End 
Else 
Begin
     Set @IsOK=1 
End
 End 
 select @TempServiceID=@ServiceID 
 select @ServiceID=@ServiceID + right(convert(varchar(20),1000000+@id),@ServiceIDLen) 
declare @flag varchar(20) =''  
IF EXISTS(SELECT 1 FROM System_ParamValue WHERE ParamTypeID='60200016' AND ParamValueID=6 and ParamValue='2')   
 AND EXISTS(SELECT 1 FROM	 SR_ServiceType c  where c.ServiceTypeID ='" + ServiceTypeID + @"' and  C.StyleID='W' ) 
begin  
 select @flag='1,2' 
 End 
 insert into SR_Services(ServicesID,PrecinctID,CustomerID,CustomerTypeID,CustomerName,CustomerRoomID,CustomerRoomName,ContactName, 
 ContactPhone,ContactAddress,AgentName,AgentPhoto,ServiceTypeID,ServiceLevel,Sources,Title,Content,AppointDate, 
 ExpectedDate,ReceptionDate,ReceptionUserID,CustomerManager,Annex,RecordingAnnex,SpotCircs,PhotoAnnex,ProtocolAnnex,ProgramAnnex, 
 Costs,IsRepeat,RelatedServicesID,CreateDate,CreateUserID,HouseType,Remark,ItemTypeID ,FlowID,EquipID,LeaderRemark,Source,LastTime,FinishDate,LastServicesID,ServiceState,TreatmentTimeOut,MultiServiceTypeID,IsWarranty,IsTitle) 
 values(@ServiceID,'" + PrecinctID + "','" + EscapeSqlText(CustomerID) + "','" + EscapeSqlText(CustomerTypeID) + "','" + EscapeSqlText(CustomerName) + "','" + PublicFuction.CNullToInt64(CustomerRoomID) + "','" + EscapeSqlText(CustomerRoomName) + "','" + EscapeSqlText(ContactName) + "','" + EscapeSqlText(ContactPhone) + "','" + EscapeSqlText(ContactAddress) + "','" + EscapeSqlText(AgentName) + "','" + EscapeSqlText(AgentPhoto) + "','" + ServiceTypeID + "','" + EscapeSqlText(ServiceLevel) + "','" + EscapeSqlText(Sources) + "','" + EscapeSqlText(Title) + "','" + EscapeSqlText(Content) + "','" + CNullToDate(AppointDate) + "','" + CNullToDate(ExpectedDate) + "','" + CNullToDate(ReceptionDate) + "','" + ReceptionUserID + "','" + CustomerManager + "','" + EscapeSqlText(Annex) + "','" + EscapeSqlText(RecordingAnnex) + "','','','','','" + Costs + "','" + EscapeSqlText(IsRepeat) + "','" + EscapeSqlText(RelatedServicesID) + "','" + PublicFuction.CNullToDate(CreateDate, "yyyy-MM-dd HH:mm:ss") + "','" + CreateUserID + "','" + EscapeSqlText(HouseType) + "','" + EscapeSqlText(Remark) + "','" + ItemTypeID.Replace("'", "") + "','" + EscapeSqlText(FlowID) + "','" + EscapeSqlText(strEquipID) + "','" + EscapeSqlText(LeaderRemark) + "',@Source,GetDate(),@FinishiDate,'" + EscapeSqlText(LastServicesID) + "',0,@flag,'" + EscapeSqlText(MultiServiceTypeID) + "',"+IsWarranty+","+IsTitle+@") 
	IF @@Error  !=0  
	BEGIN 
	ROLLBACK TRANSACTION 
	END 
Declare @SID bigint 
 Select @SID=SCOPE_IDENTITY() 
 While Exists(Select 1 From ( Select Count(*) C From SR_Services   WITH(NOLOCK) Where ServicesID=(@TempServiceID+ right(convert(varchar(20),1000000+@id),@ServiceIDLen)) ) G Where G.C>1 ) 
   Begin 
         Select @id=IsNull(@id,0)+1,@IsOK=0 
 End 
IF(@IsOK=0) 
Begin 
  Update SR_Services Set ServicesID=(@TempServiceID+ right(convert(varchar(20),1000000+@id),@ServiceIDLen)) Where ID=@SID 
End 
Select @SID As ID 
 COMMIT TRANSACTION 
 SET NOCOUNT OFF 
";


            // The batch ends with "Select @SID As ID", so dt receives a single row holding the new
            // identity.
            DataTable dt = new DataTable();
            ReturnCode rtc = COSystemLib.DataSource.Query(sql, null, dt);

            // A negative code from the data source aborts the call with an exception that carries
            // its summary, so callers never see -1 for a failed batch.
            if (rtc.Code < 0)
            {
                throw new Exception(string.Format("事务创建失败！\n详细错误：{0}", rtc.Summary));
            }

            // Returns the numeric SR_Services ID, not the generated ServicesID code, or -1 when no
            // row came back.
            if (dt != null && dt.Rows.Count > 0)
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                return -1;
        }

        /// <summary>
        /// 删除服务
        /// </summary>
        /// <param name="ID"></param>
        public int delete(long ID)
        {
            // Adds an ID condition to the inherited Parameters, and submit then runs a delete for
            // it. The return value is whatever submit reports.
            base.Parameters.addConditions("AND", "ID=" + Convert.ToString(ID));
            return submit(COSystemLib.BusinessBase.OperatorType.del);
        }

        /// <summary>
        /// Overwrites every listed column of one row. Dates are written to the second, the room ID
        /// is converted to a number, quotes are stripped from ItemTypeID, and LastTime is
        /// refreshed. Unlike add, it does not re-resolve the room or the precinct. The Execute
        /// result is discarded.
        /// </summary>
        public  void update(long ID, long PrecinctID, string CustomerID, string CustomerTypeID, string CustomerName, string CustomerRoomID,
            string CustomerRoomName, string ContactName, string ContactPhone, string ContactAddress, string AgentName, string AgentPhoto,
            int ServiceTypeID, string ServiceLevel, string Sources, string Title, string Content, DateTime AppointDate, DateTime ExpectedDate,
            DateTime ReceptionDate, int ReceptionUserID, string HouseType, string ItemTypeID, string LeaderRemark )
        {
            string strSQL = @" update SR_Services set 
 PrecinctID='" + PrecinctID + @"', CustomerID='" + EscapeSqlText(CustomerID) + @"', CustomerTypeID='" + EscapeSqlText(CustomerTypeID) + @"', CustomerName='" + EscapeSqlText(CustomerName) + @"', CustomerRoomID='" + PublicFuction.CNullToInt64(CustomerRoomID) + @"', CustomerRoomName='" + EscapeSqlText(CustomerRoomName) + @"', ContactName='" + EscapeSqlText(ContactName) + @"', ContactPhone='" + EscapeSqlText(ContactPhone) + @"', ContactAddress='" + EscapeSqlText(ContactAddress) + @"', AgentName='" + EscapeSqlText(AgentName) + @"', AgentPhoto='" + EscapeSqlText(AgentPhoto) + @"', ServiceTypeID='" + ServiceTypeID + @"', ServiceLevel='" + EscapeSqlText(ServiceLevel) + @"', Sources='" + EscapeSqlText(Sources) + @"', Title='" + EscapeSqlText(Title) + @"', Content='" + EscapeSqlText(Content) + @"', AppointDate='" + AppointDate.ToString("yyyy-MM-dd HH:mm:ss") + @"', ExpectedDate='" + ExpectedDate.ToString("yyyy-MM-dd HH:mm:ss") + @"', ReceptionDate='" + ReceptionDate.ToString("yyyy-MM-dd HH:mm:ss") + @"', ReceptionUserID='" + ReceptionUserID + @"', ItemTypeID='" + ItemTypeID.Replace("'", "") + @"',LeaderRemark='" + EscapeSqlText(LeaderRemark) + @"', HouseType='" + EscapeSqlText(HouseType) + @"',LastTime=GetDate() where ID=" + ID;
            COSystemLib.DataSource.Execute(strSQL, null);
        }

        public ReturnCode SaveTransferChangeLog(long servicesID, string customerName, string changeStr, long userID)
        {
            // Appends one entry to the transfer change log with the current server time.
            // customerName does not take part in the insert.
            ReturnCode result = new ReturnCode();
            string sql = @"insert into SR_Service_TransferChangeLog(ServicesID,Content,CreateDate,CreateUserID) 
";
            sql += @"select " + "'" + servicesID + "'," + "'" + EscapeSqlText(changeStr) + "'" + ",GETDATE()," + "'" + userID + "'" + @" 
";
            result = COSystemLib.DataSource.Execute(sql, null);
            return result;
        }

        /// <summary>
        /// Pages the transfer log of one service, newest ID first. currentPage counts from zero.
        /// </summary>
        public DataTable GetTransferChangeLog(int pageSize, int currentPage, string condition, out int totalCount)
        {
            ReturnCode result = new ReturnCode();
            StringBuilder sql1 = new StringBuilder();

            #region sql1
            sql1.AppendLine(" from SR_Service_TransferChangeLog a   WITH(NOLOCK) ");
            sql1.AppendLine(" left join System_Users c   WITH(NOLOCK) on c.UserID = a.CreateUserID ");

            // condition is compared with ServicesID, the generated code, not the numeric ID.
            sql1.AppendLine(" where ServicesID= '" + EscapeSqlText(condition) + "'");
            #endregion

            #region sql
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select * from ( ");

            // The CreateDate column is cut to its date part as yyyy-mm-dd, using style 120
            // truncated to 10 characters.
            sb.AppendLine(" select row_number()over (order by a.ID desc) rowIndex,a.ID,a.ServicesID,a.Content,Convert(varchar(10),a.CreateDate,120) CreateDate,a.CreateUserID,c.UserName ");

            sb.AppendLine(sql1.ToString());

            sb.AppendLine(" ) info ");

            // Row range for the page: pageSize 10 with currentPage 2 selects rows 21 to 30.
            sb.AppendLine(@" where info.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));

            // A second statement in the same batch counts all matching rows, so the DataSet
            // receives two tables.
            sb.AppendLine(" select COUNT(*) ");
            sb.AppendLine(sql1.ToString());

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);

            // Table 1 holds the count, which is returned through the out parameter, and table 0
            // holds the page rows.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];

            #endregion

        }

        /// <summary>
        /// Narrow overload that changes only the type, the level and the item type, and refreshes
        /// LastTime.
        /// </summary>
        public void update(long ID, int ServiceTypeID, string ServiceLevel, string ItemTypeID)
        {
            string strSQL = @" update SR_Services set 
 ServiceTypeID='" + ServiceTypeID + @"', ServiceLevel='" + EscapeSqlText(ServiceLevel) + @"', ItemTypeID='" + ItemTypeID.Replace("'", "") + @"',LastTime=GetDate() where ID=" + ID;
            COSystemLib.DataSource.Execute(strSQL, null);
        }
        public ReturnCode SetRelateID(long RelateID,long ID)
        {
            // Copies the ID and ServicesID code of record RelateID into RelateID and
            // RelateServiceID of record ID. Because of the LEFT JOIN ON 1=1, a RelateID with no
            // row sets both columns to NULL instead of leaving them untouched.
            string strSQL = @"Update SR_Services Set  
 RelateID=B.RelateID,RelateServiceID=B.RelateServicesID 
 From SR_Services A   WITH(NOLOCK) 
  Left Join (Select ID As RelateID,ServicesID As RelateServicesID From SR_Services   WITH(NOLOCK) Where ID=" + RelateID + @" 
) B On 1=1
 where A.ID=" + ID;
            return COSystemLib.DataSource.Execute(strSQL, null);
        }
        public DataTable Get(long ID)
        {
            // Returns all raw columns of one record, or an empty table when the ID is not found.
            string sql = @"Select A.* From SR_Services A WITH(NOLOCK) Where A.ID={0}";
            sql = string.Format(sql, ID);

            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }

        public DataTable findbyID(long ID)
        {
            // Adds display names to the record. OriginUserName takes OriginName first, then
            // BackOrderUserName, and otherwise the user name of OriginID. The LEFT JOIN to the
            // charge details can return more than one row when several detail rows point to the
            // same service.
            string sql1 = @"select a.*,c.StyleID,b.UserName ReceptionUserName,u.UserName As ReceiveUserName,c.ServiceTypeName,c.AncestorName,Case When IsNull(A.OriginName,'')<>'' Then A.OriginName when ISNULL(A.BackOrderUserName,'')!='' then A.BackOrderUserName  Else d.UserName End As OriginUserName,e.ChargeItemID,e.ChargeID,e.ShouldChargeDate,e.IsCheck, 
 P3.ParamValueName As RemindName ,pc.CompanyName As ConcertCompanyName,dbo.F_GetMultiServiceTypeName(ISNULL(a.MultiServiceTypeID,'')) MultiServiceTypeName  
 from SR_Services a   WITH(NOLOCK) 
 left join System_Users b   WITH(NOLOCK) on a.ReceptionUserID=b.UserID 
 left join System_Users d   WITH(NOLOCK) on a.OriginID=d.UserID 
 left join System_Users u   WITH(NOLOCK) on a.ReceiveUserID=u.UserID 
 left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID 
 left join System_ParamValue P3   WITH(NOLOCK) on P3.ParamTypeID='60200015' and a.Remind=P3.ParamValueID  
 left join Wygl_Charge_CustomerChargeDetail e   WITH(NOLOCK) on a.ID=e.ServicesID 
 left join CRM_PurveyCompany pc   WITH(NOLOCK) on pc.ID=a.ConcertCompanyID 
 where a.ID=" + PublicFuction.CNullToStr(ID) + "";
            DataTable dt = new DataTable();
            DataSource.Query(sql1, null, dt);
            return dt;
        }

        public void DealWith(long ServiceID, string SpotCircs)
        {
            // Writes SpotCircs only, and unlike most updates here it leaves LastTime unchanged.
            string sql = @" update SR_Services set SpotCircs='" + EscapeSqlText(SpotCircs) + @"' where ID=" + ServiceID;
            COSystemLib.DataSource.Execute(sql, null);
        }

        public ReturnCode UpdateService(long ServiceID, System.Collections.Hashtable ht)
        {
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();
            // ht maps SR_Services column names to new values. Each batch variable holds the
            // attachment ID currently stored for one attachment column.
            sb.AppendLine(@" Declare @T bigint ,@ServiceID bigint,@PhotoAnnexID bigint,@ReportPhoto bigint,@DealPhoto bigint,@ConfirmationForm bigint,@AcceptancePhoto bigint,@ThirdUnitPhoto bigint 
Select @ServiceID=" + ServiceID + @"  
");

            // This and the five blocks after it share one rule. When a positive new attachment ID
            // differs from a positive stored one, System_File rows with the old FileID are given
            // the new one. These blocks must come before the SR_Services update, because they read
            // the stored value before it is overwritten.
            if (ht["PhotoAnnexID"] != null && PublicFuction.CNullToInt64(ht["PhotoAnnexID"]) > 0)
            {
                sb.AppendLine(@"Select @PhotoAnnexID=PhotoAnnexID From SR_Services WITH(NOLOCK) Where ID=@ServiceID");
                sb.AppendLine(@"IF(@PhotoAnnexID>0 and @PhotoAnnexID!=" + PublicFuction.CNullToInt64(ht["PhotoAnnexID"]) + ")");
                sb.AppendLine(@"Begin
");
                sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["PhotoAnnexID"]) + " Where FileID=@PhotoAnnexID");
                sb.AppendLine(@"End
");
            }

            if (ht["ReportPhoto"] != null && PublicFuction.CNullToInt64(ht["ReportPhoto"]) > 0)
            {
                sb.AppendLine(@"Select @ReportPhoto=ReportPhoto From SR_Services WITH(NOLOCK) Where ID=@ServiceID");
                sb.AppendLine(@"IF(@ReportPhoto>0 and @ReportPhoto!=" + PublicFuction.CNullToInt64(ht["ReportPhoto"]) + ")");
                sb.AppendLine(@"Begin
");
                sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["ReportPhoto"]) + " Where FileID=@ReportPhoto");
                sb.AppendLine(@"End
");
            }

            if (ht["DealPhoto"] != null && PublicFuction.CNullToInt64(ht["DealPhoto"]) > 0)
            {
                sb.AppendLine(@"Select @DealPhoto=DealPhoto From SR_Services WITH(NOLOCK) Where ID=@ServiceID");
                sb.AppendLine(@"IF(@DealPhoto>0 and @DealPhoto!=" + PublicFuction.CNullToInt64(ht["DealPhoto"]) + ")");
                sb.AppendLine(@"Begin
");
                sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["DealPhoto"]) + " Where FileID=@DealPhoto");
                sb.AppendLine(@"End
");
            }

            if (ht["ConfirmationForm"] != null && PublicFuction.CNullToInt64(ht["ConfirmationForm"]) > 0)
            {
                sb.AppendLine(@"Select @ConfirmationForm=ConfirmationForm From SR_Services WITH(NOLOCK) Where ID=@ServiceID");
                sb.AppendLine(@"IF(@ConfirmationForm>0 and @ConfirmationForm!=" + PublicFuction.CNullToInt64(ht["ConfirmationForm"]) + ")");
                sb.AppendLine(@"Begin
");
                sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["ConfirmationForm"]) + " Where FileID=@ConfirmationForm");
                sb.AppendLine(@"End
");
            }

            if (ht["AcceptancePhoto"] != null && PublicFuction.CNullToInt64(ht["AcceptancePhoto"]) > 0)
            {
                sb.AppendLine(@"Select @AcceptancePhoto=AcceptancePhoto From SR_Services WITH(NOLOCK) Where ID=@ServiceID");
                sb.AppendLine(@"IF(@AcceptancePhoto>0 and @AcceptancePhoto!=" + PublicFuction.CNullToInt64(ht["AcceptancePhoto"]) + ")");
                sb.AppendLine(@"Begin
");
                sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["AcceptancePhoto"]) + " Where FileID=@AcceptancePhoto");
                sb.AppendLine(@"End
");
            }

            if (ht["ThirdUnitPhoto"] != null && PublicFuction.CNullToInt64(ht["ThirdUnitPhoto"]) > 0)
            {
                sb.AppendLine(@"Select @ThirdUnitPhoto=ThirdUnitPhoto From SR_Services WITH(NOLOCK) Where ID=@ServiceID");
                sb.AppendLine(@"IF(@ThirdUnitPhoto>0 and @ThirdUnitPhoto!=" + PublicFuction.CNullToInt64(ht["ThirdUnitPhoto"]) + ")");
                sb.AppendLine(@"Begin
");
                sb.AppendLine("Update System_File Set FileID=" + PublicFuction.CNullToInt64(ht["ThirdUnitPhoto"]) + " Where FileID=@ThirdUnitPhoto");
                sb.AppendLine(@"End
");
            }

            sb.AppendLine(@"Update SR_Services set 
");
            IDictionaryEnumerator itor = ht.GetEnumerator();
            ReturnCode rtc = new ReturnCode();
            // Reached only after the attachment blocks have been written into the batch.
            if (ht != null && ht.Count < 0)
            {
                rtc.Summary = "没有需要更新的数据";
                rtc.Code = -99;
                return rtc;
            }
            while (itor.MoveNext())
            {
                // Every other entry becomes a bracket-quoted column assignment. LastTime is
                // skipped because the server clock sets it at the end.
                if (itor.Key.ToString().ToUpper() != "LastTime".ToUpper())
                {
                    // The text "null", in any letter case, becomes a SQL Null. All other values
                    // are written as quoted strings.
                    sb.Append(QuoteIdentifier(itor.Key.ToString()) + "="
                        + (PublicFuction.CNullToStr(itor.Value).ToUpper().Equals("NULL") ? "Null" : "'" + PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(itor.Value)) + "'")
                        + ",");
                    // A ServiceState of "3" or "4" queues a statement that stamps AccomplishTime,
                    // but only when it is still null, so the first completion time is kept. It
                    // runs after the main update.
                    if (itor.Key.ToString().ToUpper().Equals("SERVICESTATE")
                        && (itor.Value.ToString().Equals("3") || itor.Value.ToString().Equals("4")))
                    {
                        sSql = "  Update SR_Services set AccomplishTime=GetDate() Where AccomplishTime Is Null And ID=" + ServiceID.ToString() + " \n";
                    }
                }
            }

            // Closes the SET list with LastTime and a dummy assignment to @T, which ensures the
            // list never ends with a comma.
            sb.Append("LastTime=GetDate(),@T=1 Where ID=" + ServiceID.ToString());
            if (ht["RecordID"] != null && PublicFuction.CNullToInt64(ht["RecordID"]) > 0)
            {
                // A positive RecordID links that Crm_Record to this service and sets its Status to
                // 1.
                sb.Append("Update Crm_Record Set ServiceID=@ServiceID,Status=1 Where ID=" + PublicFuction.CNullToInt64(ht["RecordID"]) + " \n");
                // This notification is sent at once, before the batch below has run.
                new Record().ESBInterFace(1, PublicFuction.CNullToInt64(ht["RecordID"]));
            }
            if (ht.ContainsKey("ServiceState"))
            {
                // Equals on the stored object matches only the string values "3" and "4". Any
                // other value, including a non-string, takes the else branch and sets the
                // maintenance plan status to '1'.
                if (ht["ServiceState"].Equals("3") || ht["ServiceState"].Equals("4"))
                {
                    sb.Append("\n update wygl_equip_maintainplan set status ='2' where ServiceID = " + ServiceID.ToString());
                }
                else
                {
                    sb.Append("\n update wygl_equip_maintainplan set status ='1' where ServiceID = " + ServiceID.ToString());
                }

                int OldStatus = 0;
                // Gets the first Crm_Record linked to this service and its current Status, so that
                // the record is updated and notified only when the state really changes.
                long RecordID = GetRecordID(ServiceID, ref OldStatus);
                if (RecordID > 0 && OldStatus != PublicFuction.CNullToInt(ht["ServiceState"]))
                {
                    sb.Append("\n Update Crm_Record Set Status=" + PublicFuction.CNullToInt(ht["ServiceState"]) + " Where ID=" + RecordID + " \n");
                    new Record().ESBInterFace(PublicFuction.CNullToInt(ht["ServiceState"].ToString()), RecordID);
                }
            }
            // Everything queued above, including the AccomplishTime statement appended last, runs
            // inside one explicit transaction.
            rtc = COSystemLib.DataSource.Execute("Begin Transaction \n" + sb.ToString() + sSql + " \nCommit Transaction", null);
            return rtc;
        }

        public ReturnCode UpdateFServicecode(long ServiceID, string FServicecode)
        {
            // Sets only FServicecode. The ID is written as a quoted literal and compared with the
            // ID column.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"Update SR_Services set 
");
            sb.AppendLine(@"FServicecode = '" + EscapeSqlText(FServicecode) + @"' 
");
            sb.AppendLine(@"Where ID = '" + ServiceID + @"' 
");
            ReturnCode rtc = COSystemLib.DataSource.Execute("Begin Transaction \n" + sb.ToString() + " \nCommit Transaction", null);
            return rtc;
        }
        /// <summary>
        /// 获得服务当前处理状态
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public long GetServiceState(long ID,ref string GBID)
        {
            // Returns 0 and an empty GBID when no row exists, so callers cannot tell a missing
            // record from state 0.
            string sql = @"Select ServiceState,GBID From SR_Services   WITH(NOLOCK) Where ID={0}";
            sql = string.Format(sql, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            long ServiceState = 0;
            GBID = string.Empty;
            if (dt.Rows.Count > 0)
            {
                ServiceState = PublicFuction.CNullToInt64(dt.Rows[0]["ServiceState"]);
                GBID = PublicFuction.CNullToStr(dt.Rows[0]["GBID"]);
            }

            return ServiceState;
        }

        public long GetRecordID(long ServiceID,ref int OLDStatus)
        {
            // When several Crm_Record rows point to the service, only the first one returned is
            // used. When there are none, the method returns 0 and OLDStatus is reset to 0.
            string sql = @"Select ID,Status From Crm_Record  WITH(NOLOCK) Where ServiceID={0}";
            sql = string.Format(sql, ServiceID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            long RecordID = 0;
            OLDStatus = 0;
            if (dt.Rows.Count > 0)
            {
                RecordID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                OLDStatus = PublicFuction.CNullToInt(dt.Rows[0]["Status"]);
            }

            return RecordID;
        }

        public void UpdateAnnex(long ServiceID, string column, string values)
        {
            // column is bracket-quoted, so any single SR_Services column can be set. LastTime is
            // refreshed and the result is discarded.
            string strSQL = @" update SR_Services set 
" + QuoteIdentifier(column) + @"='" + EscapeSqlText(values) + @"',LastTime=GetDate() where ID=" + ServiceID;
            COSystemLib.DataSource.Execute(strSQL, null);
        }

        
        public int UpdateColumn(long ServiceID,string column, string values)
        {
            // Same statement as UpdateAnnex, but the data source return code is handed back to the
            // caller.
            string strSQL = @" update SR_Services set 
"+QuoteIdentifier(column)+@"='"+EscapeSqlText(values)+@"',LastTime=GetDate() where ID="+ServiceID;
            ReturnCode rtc= COSystemLib.DataSource.Execute(strSQL, null);
            return rtc.Code;
        }

        public void Fulfil(long ServiceID, string Costs, string IsRepeat)
        {
            // Costs is stored as the given text. CostsTime and LastTime both take the server time.
            string strSQL = @"update SR_Services set 
 Costs='" + EscapeSqlText(Costs) + @"',  CostsTime=getdate(),  IsRepeat='" + EscapeSqlText(IsRepeat) + @"',LastTime=GetDate() where ID=" + ServiceID;
            COSystemLib.DataSource.Execute(strSQL, null);
            return;
        }
        /// <summary>
        /// 是否为我的服务
        /// </summary>
        public bool IsToMeService(long ServiceID)
        {
            // Needs a live HttpContext with UserID in the session, or it fails before any query
            // runs. The service counts as the caller's when an open subprogress, one whose
            // operatorstatus is not 4, 5 or 6, is either assigned to the user or is unassigned
            // (userid 0) while WF_ProgressUser lists the user for the same step and flow.
            string sql = " Declare @UserID Bigint \n" +
 " Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n" +
 " \n" +
 " Select distinct wsp.progressid  from wf_subprogress wsp   WITH(NOLOCK) \n" +
 " Left join WF_ProgressUser wsu   WITH(NOLOCK) On wsp.progressid = wsu.progressid  \n" +
 " And wsu.stepid=wsp.stepid  \n" +
 " And wsu.flowid=wsp.flowid  \n" +
 " Where wsp.progressid IN( \n" +
 " \tSelect ProgressID From WF_MainProgress   WITH(NOLOCK) \n" +
 " \tWhere BusinessID IN( " + ServiceID.ToString() + ") \n" +
 " ) \n" +
 " And wsp.operatorstatus not in ('4','5','6')  \n" +
 " and (wsp.userid=@UserID or ( \n" +
 "\twsp.userid=0 \t\n" +
 "\tand wsu.userid =@UserID \n" +
 " ) ) \n"
;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            // Any matching row means true, and the number of rows found makes no difference.
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获得服务来源
        /// </summary>
        /// <returns></returns>
        public DataTable GetSourcesName()
        {
            // Lists every source option of parameter type 3015, in no fixed order.
            string sql = "select ParamValueName,ParamValueID from System_ParamValue    WITH(NOLOCK) WHERE ParamTypeID='3015'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        public DataTable GetSourcesName2()
        {
            // Same list as GetSourcesName, limited to rows with status 1.
            string sql = "select ParamValueName,ParamValueID from System_ParamValue    WITH(NOLOCK) WHERE ParamTypeID='3015' and status = 1";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获得服务办理状态
        /// </summary>
        /// <returns></returns>
        public DataTable GetServiceState()
        {
            // Handling-state options, sorted by the orderid column.
            string sql = "select ParamValueName,ParamValueID from System_ParamValue    WITH(NOLOCK) WHERE ParamTypeID='3040' order by orderid";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获得服务办结状态
        /// </summary>
        /// <returns></returns>
        public DataTable GetSatisfaction()
        {
            // Satisfaction options with their IDs, sorted by orderid.
            string sql = "select ParamValueName,ParamValueID from System_ParamValue    WITH(NOLOCK) WHERE ParamTypeID='3025' order by orderid";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable GetSatisfactionNameDT()
        {
            // Returns names only, sorted by ID rather than orderid, so the order can differ from
            // GetSatisfaction.
            string strSql = @"select ParamValueName from System_ParamValue where ParamTypeID='3025' order by ID ";
          
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        private static string EscapeSqlText(string value)
        {
            // Doubles single quotes for use inside a quoted SQL literal, so "it's" becomes
            // "it''s". Null becomes an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        private static string QuoteIdentifier(string name)
        {
            // Wraps a name in brackets and doubles any "]", so "a]b" becomes "[a]]b]". Null gives
            // "[]".
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
     }
}
