/*
 * Serves client requests for the newest software version and its files, sales customer clues,
 * follow-up records, phone calls, text messages and the projects a user may see, returning each
 * answer as a ResponseData whose Record list holds entity objects. Most public methods preset code
 * "0000", fetch a DataTable through a sales-process helper or a private SQL helper near the end of
 * the class, copy each row into an entity, and turn any caught exception into a failure code,
 * mostly "4000". The class keeps no fields, so calls may come in any order; GetVersion relies on
 * IsNeedForcedUpdate, and the broker overload of QueryCustomerInfo falls back to the plain one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using WyglClass.Tenement;
using COSystemLib.Ado;
using SydeBex.Entity.CustomerTrack;
using System.Configuration;

namespace SydeBex.BLL
{
    /// <summary>
    /// No fields are declared; every method builds its own helper objects and parameter lists, so
    /// one instance carries nothing from one call to the next.
    /// </summary>
    public class CustomerTrack
    {
        /// <summary>
        /// Returns one VersionEntity for the newest non-canceled release of softName, or a
        /// placeholder named "0.0.0" when none exists; whether ClientVersionName is empty decides
        /// if the forced-update flag comes from that row or from IsNeedForcedUpdate.
        /// </summary>
        public ResponseData GetVersion(string softName, string ClientVersionName)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            // The success code and message are set first and replaced only in the catch block, so
            // a lookup that finds no version still reports success.
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";

            try
            {
                // Takes the single row with the highest VersionNumber for the software, skipping
                // canceled ones, and attaches the largest System_File ID among files sharing its
                // FileID; FileID is converted to varchar(20) for the join comparison, and a
                // version with no files gets a null FileMaxID from the left join.
                string sql = @"SELECT top 1 a.*,z.FileMaxID FROM System_Version a
                                                    left join (
	                                                    select MAX(b.ID) FileMaxID ,b.FileID from System_File b
	                                                    group by b.FileID
                                                    ) z on z.FileID=convert(varchar(20),a.FileID)
                                                     WHERE a.SoftName =  @SoftName and a.iscanceled=0 order by a.VersionNumber desc
                                                    ";
                ParameterList parameters = new ParameterList();
                // softName is bound as a parameter of up to 200 characters instead of being
                // written into the SQL text.
                parameters.addParameter("@SoftName", SqlDbType.VarChar, 200, softName);
                
                DataTable dt = new DataTable();
                DataSource.Query(sql, parameters, dt);
                VersionEntity version = new VersionEntity();
                // The server time is set before the row check, so the client receives it in both
                // the found answer and the "0.0.0" answer.
                version.ServerDatetime = DateTime.Now;
                if (dt != null && dt.Rows.Count>0)
                {
                    version.VersionID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                    version.VersionNumber = PublicFuction.CNullToInt(dt.Rows[0]["VersionNumber"]);
                    version.VersionName = PublicFuction.CNullToStr(dt.Rows[0]["VersionName"]);
                    // FileID is read as a 64-bit value here, although the join above compares it
                    // as text.
                    version.FileID = PublicFuction.CNullToInt64(dt.Rows[0]["FileID"]);
                    version.IsCustomizeDownload = PublicFuction.CNullToInt(dt.Rows[0]["IsCustomizeDownload"]);
                    version.CustomizeDownload = PublicFuction.CNullToStr(dt.Rows[0]["CustomizeDownload"]);
                    version.BrowserUpgradeUrl = PublicFuction.CNullToStr(dt.Rows[0]["BrowserUpgradeUrl"]);
                    // With no client version given, the newest row's own NeedForcedUpdate is used;
                    // with one, any newer forced release counts. Example: client at VersionNumber
                    // 12, newest 14 not forced but 13 forced → the row holds 0, yet
                    // IsNeedForcedUpdate finds 13 and 1 is sent.
                    if(string.IsNullOrEmpty(ClientVersionName)){
                        version.NeedForcedUpdate = PublicFuction.CNullToInt(dt.Rows[0]["NeedForcedUpdate"]);
                    }else{
                        version.NeedForcedUpdate = IsNeedForcedUpdate(softName,ClientVersionName)?1:0;
                    }
                    // The release notes start with a fixed notice that embeds VersionName,
                    // followed by a line break and then the stored VersionFeature text.
                    version.VersionFeature  = "存在新版本" +version.VersionName+",请升级！\r\n" +  PublicFuction.CNullToStr(dt.Rows[0]["VersionFeature"]);
                    version.SystemType = PublicFuction.CNullToInt(dt.Rows[0]["SystemType"]);
                    // Only APK releases get a FileUrl, built from a value read through
                    // SystemParamValue plus the company ID and version name. Example: base P,
                    // company 7, version 2.1.0 give P?CompanyID=7&v=2.1.0. Other system types
                    // leave FileUrl unset.
                    if (version.SystemType == (int)EVersionType.APK)
                    {
                        string paramValue = new SystemParamValue().getParamValue("9010055010", "5");
                        int companyID = new SystemCompany().CompanyID;
                        version.FileUrl = paramValue + "?CompanyID=" + companyID+"&v="+version.VersionName;
                    }
                    // A null FileMaxID from the left join becomes an empty string through ToString
                    // on DBNull, so the encrypted ID is produced only for versions that have
                    // files.
                    if (dt.Rows[0]["FileMaxID"].ToString() != "")
                    {
                        version.FileEncryptMaxID=PublicFuction.Encrypt(dt.Rows[0]["FileMaxID"].ToString());
                    }

                    data.Record.Add(version);
                }
                else
                {
                    // With no matching version, the client gets an entity whose VersionName is
                    // "0.0.0" and whose other fields keep their defaults, apart from
                    // ServerDatetime.
                    version.VersionName = "0.0.0";
                    data.Record.Add(version);
                }

            }
            catch (Exception e)
            {
                // On failure Record stays empty, because each branch adds the entity only as its
                // last step.
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！";
            }

            return data;
        }

        /// <summary>
        /// 客户端版本是否需要强制更新
        /// </summary>
        /// <param name="softName"></param>
        /// <param name="ClientVersionName"></param>
        /// <returns></returns>
        public bool IsNeedForcedUpdate(string softName, string ClientVersionName)
        {
            // @VersionNumber starts at 0 and is overwritten only when a row with the client's
            // VersionName exists, so an unknown client version is compared against 0 and any
            // forced release of the software makes the result true.
            string sql = @" declare @VersionNumber int=0
                select @VersionNumber = VersionNumber from System_Version where SoftName=@SoftName and VersionName=@VersionName
                select NeedForcedUpdate from System_Version where SoftName=@SoftName and VersionNumber>@VersionNumber and NeedForcedUpdate=1
            ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@VersionName", SqlDbType.VarChar, 200, ClientVersionName);
            parameters.addParameter("@SoftName", SqlDbType.VarChar, 200, softName);
            DataTable dt = new DataTable();
            // Exceptions are not caught here; when the call comes from GetVersion they land in its
            // catch and become code "4000".
            DataSource.Query(sql, parameters, dt);
            // The returned rows are only counted: one or more forced newer versions means true,
            // none means false. Example: client version stored as 12, rows 13 (forced) and 14 (not
            // forced) → one row returned → true.
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists download paths for the files of one version, each formed as FilePath + "/" +
        /// FName, all packed into the LsFile list of a single VersionEntity.
        /// </summary>
        public ResponseData GetVersionFiles(int versionId)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";

            try
            {
                SystemVersion v = new SystemVersion();
                // The file rows come from SystemVersion.GetVersionFiles; this method only reshapes
                // them.
                DataTable dtFiles = v.GetVersionFiles(versionId);
                List<string> files = new List<string>();
                if (dtFiles != null && dtFiles.Rows.Count > 0)
                {
                    for (int i = 0; i < dtFiles.Rows.Count; i++)
                    {
                        string fName = PublicFuction.CNullToStr(dtFiles.Rows[i]["FName"]);
                        string pathName = PublicFuction.CNullToStr(dtFiles.Rows[i]["FilePath"]);
                        // Example: FilePath "upd/v2" and FName "a.dll" give "upd/v2/a.dll"; a
                        // FilePath that converts to an empty string gives "/a.dll".
                        string downloadUrl = pathName + "/" + fName;
                        files.Add(downloadUrl);
                    }
                    // The entity is added only when at least one file row exists; otherwise Record
                    // is empty while the code stays "0000".
                    VersionEntity versionFiles = new VersionEntity();
                    versionFiles.LsFile = files;
                    data.Record.Add(versionFiles);
                }

            }
            catch (Exception e)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！";
            }

            return data;
        }

        #region 客户
        /// <summary>
        /// 查询客户信息
        /// </summary>
        /// <param name="PrecinctId">项目ID</param> 
        /// <param name="CustomerID">客户ID</param>
        /// <param name="CustomerName">客户姓名</param>
        /// <returns></returns>
        public ResponseData QueryCustomerInfo(long UserID, long PrecinctId, long CustomerID, string CustomerName, string MobilePhone1, long BrokerID, string BrokerName, long ConsultantID, int SourceType)
        {
            ResponseData data = new ResponseData();
            // A BrokerID of 0 means no broker filter, and the request goes to the five-argument
            // overload, so BrokerName, ConsultantID and SourceType are ignored on that path.
            if (BrokerID == 0)
            {
                //原逻辑
                data = QueryCustomerInfo(UserID, PrecinctId, CustomerID, CustomerName, MobilePhone1);
                return data;
            }

            //按经济人查询线索信息
            data.Record = new List<object>();
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerClue clue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
                // The returned DataSet is read as two tables: table 0 holds a status cell of the
                // form "code|message", table 1 holds the clue rows.
                DataSet ds = clue.QueryNewByBroker(UserID, PrecinctId, CustomerID, CustomerName, MobilePhone1, BrokerID, BrokerName, ConsultantID, SourceType);
                DataTable dt = new DataTable();
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Rows[0] is read without a row-count check, so an empty first table throws
                    // here and the catch reports "-100".
                    string temp = ds.Tables[0].Rows[0][0].ToString();
                    // IndexOf must be greater than 0, so a status text with no "|" or one that
                    // starts with "|" is skipped and Record stays empty. Example: "1|ok" splits
                    // into code "1" and message "ok".
                    if (temp.IndexOf("|") > 0)
                    {
                        data.NWRespCode = temp.Split('|')[0];
                        data.NWErrMsg = temp.Split('|')[1];
                        // Only a positive numeric code loads rows; "0|none" or "-1|error" still
                        // passes its message to the client but adds no records.
                        if (PublicFuction.CNullToInt(temp.Split('|')[0]) > 0)
                        {
                            // Table 1 goes through CustomerInfo.DecryptPhoneForSales before
                            // mapping, so the phone columns read below come from the table it
                            // returns, not straight from the DataSet.
                            dt = new CustomerInfo().DecryptPhoneForSales(ds.Tables[1]);
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                // The field mapping matches the loop in the five-argument
                                // overload, so a change to the CustomerClueEntity columns has to
                                // be made in both places.
                                CustomerClueEntity cu = new CustomerClueEntity();
                                long ttt = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                                cu.ClueID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                                cu.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[i]["PrecinctID"]);//项目ID
                                cu.CustomerID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);//客户编码
                                cu.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["ClueName"]);//客户名称
                                cu.Sex = PublicFuction.CNullToInt(dt.Rows[i]["CustomerSex"]);//性别
                                cu.Age = PublicFuction.CNullToInt(dt.Rows[i]["CustomerAgeRange"]);//年龄段
                                cu.MobilePhone1 = PublicFuction.CNullToStr(dt.Rows[i]["CustomerMPhone"]);//手机1
                                cu.MobilePhone2 = PublicFuction.CNullToStr(dt.Rows[i]["CustomerMPhone2"]);//手机2
                                cu.CustomerHPhone = PublicFuction.CNullToStr(dt.Rows[i]["CustomerHPhone"]);//座机

                                cu.FirstCTime = PublicFuction.CNullToDate(dt.Rows[i]["FirstVisitedDate"], "yyyy-MM-dd HH:mm:ss");//首次接触时间
                                cu.FirstCContent = PublicFuction.CNullToStr(dt.Rows[i]["FirstCContent"]);//首次接触内容
                                cu.LastCTime = PublicFuction.CNullToDate(dt.Rows[i]["LastVisitedDate"], "yyyy-MM-dd HH:mm:ss");//最近接触时间
                                cu.LastCContent = PublicFuction.CNullToStr(dt.Rows[i]["LastCContent"]);//最近接触内容
                                cu.Intention = PublicFuction.CNullToInt(dt.Rows[i]["IntentionLevel"]);//意向度
                                cu.CustomerState = PublicFuction.CNullToInt(dt.Rows[i]["CustomerState"]);//当前状态
                                cu.ConsultantID = PublicFuction.CNullToInt64(dt.Rows[i]["ConsultantID"]);//置业顾问编号
                                data.Record.Add(cu);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This path reports "-100" on an exception while the other methods use "4000";
                // callers checking the code must allow for both.
                data.NWRespCode = "-100";

                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }

        /// <summary>
        /// 查询客户信息--2015.6.4,修改为from Sales_CustomerClue（原来是Crm_HouseCustomer）
        /// </summary>
        /// <param name="PrecinctId">项目ID</param> 
        /// <param name="CustomerID">客户ID</param>
        /// <param name="CustomerName">客户姓名</param>
        /// <returns></returns>
        public ResponseData QueryCustomerInfo(long UserID, long PrecinctId, long CustomerID, string CustomerName, string MobilePhone1)
        {
            ResponseData data = new ResponseData();
            //客户信息
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerClue clue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
                // Clue rows come from SalesCustomerClue.QueryNew, which decides how the filters
                // apply; this method only maps columns.
                DataTable dt_clue = clue.QueryNew(UserID, PrecinctId, CustomerID, CustomerName, MobilePhone1);
                if (dt_clue != null && dt_clue.Rows.Count > 0)
                {
                    // Each row becomes one CustomerClueEntity; ClueName supplies CustomerName, and
                    // both visit dates are converted with the "yyyy-MM-dd HH:mm:ss" format.
                    for (int i = 0; i < dt_clue.Rows.Count; i++)
                    {
                        CustomerClueEntity cu = new CustomerClueEntity();
                        long ttt = PublicFuction.CNullToInt64(dt_clue.Rows[i]["ID"]);
                        cu.ClueID = PublicFuction.CNullToInt64(dt_clue.Rows[i]["ID"]);
                        cu.PrecinctID = PublicFuction.CNullToInt64(dt_clue.Rows[i]["PrecinctID"]);//项目ID
                        cu.CustomerID = PublicFuction.CNullToInt64(dt_clue.Rows[i]["CustomerID"]);//客户编码
                        cu.CustomerName = PublicFuction.CNullToStr(dt_clue.Rows[i]["ClueName"]);//客户名称
                        cu.Sex = PublicFuction.CNullToInt(dt_clue.Rows[i]["CustomerSex"]);//性别
                        cu.Age = PublicFuction.CNullToInt(dt_clue.Rows[i]["CustomerAgeRange"]);//年龄段
                        cu.MobilePhone1 = PublicFuction.CNullToStr(dt_clue.Rows[i]["CustomerMPhone"]);//手机1
                        cu.MobilePhone2 = PublicFuction.CNullToStr(dt_clue.Rows[i]["CustomerMPhone2"]);//手机2
                        cu.CustomerHPhone = PublicFuction.CNullToStr(dt_clue.Rows[i]["CustomerHPhone"]);//座机
                        
                        cu.FirstCTime = PublicFuction.CNullToDate(dt_clue.Rows[i]["FirstVisitedDate"], "yyyy-MM-dd HH:mm:ss");//首次接触时间
                        cu.FirstCContent = PublicFuction.CNullToStr(dt_clue.Rows[i]["FirstCContent"]);//首次接触内容
                        cu.LastCTime = PublicFuction.CNullToDate(dt_clue.Rows[i]["LastVisitedDate"], "yyyy-MM-dd HH:mm:ss");//最近接触时间
                        cu.LastCContent = PublicFuction.CNullToStr(dt_clue.Rows[i]["LastCContent"]);//最近接触内容
                        cu.Intention = PublicFuction.CNullToInt(dt_clue.Rows[i]["IntentionLevel"]);//意向度
                        cu.ConsultantID = PublicFuction.CNullToInt64(dt_clue.Rows[i]["ConsultantID"]);//置业顾问编号
                        cu.CustomerState = PublicFuction.CNullToInt(dt_clue.Rows[i]["CustomerState"]);
                        data.Record.Add(cu);
                    }
                }
            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";

                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }

        /// <summary>
        /// 查询跟进
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="ClueID"></param>
        /// <returns></returns>
        public ResponseData QueryFollowInfo(long UserID,long ClueID,long CustomerID,long PrecinctID,string Key,string BeginVisiteDate,string EndVisiteDate)
        {
            ResponseData data = new ResponseData();
            //跟进信息
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerTrack salesTrack=new ObteLix.Sales.SalesProcess.SalesCustomerTrack();
                // The helper takes PrecinctID before CustomerID, the reverse of this method's own
                // parameter order, so both lists must be kept in step when either changes.
                DataTable dt_track = salesTrack.Query(UserID,ClueID,PrecinctID,CustomerID,Key, BeginVisiteDate, EndVisiteDate);
                if (dt_track != null && dt_track.Rows.Count > 0)
                {
                    for (int i = 0; i < dt_track.Rows.Count; i++)
                    {
                        CustomerTrackEntity ct = new CustomerTrackEntity();
                        ct.ReceptionUserID = PublicFuction.CNullToInt64(dt_track.Rows[i]["ReceptionUserID"]);
                        ct.PrecinctID = PublicFuction.CNullToInt64(dt_track.Rows[i]["PrecinctID"]);//项目ID
                        ct.ClueID = PublicFuction.CNullToInt64(dt_track.Rows[i]["ClueID"]);
                        ct.TrackID = PublicFuction.CNullToInt64(dt_track.Rows[i]["ID"]);
                        // CustomerID is kept as a string on the track entity, unlike the long used
                        // on clue entities.
                        ct.CustomerID = PublicFuction.CNullToStr(dt_track.Rows[i]["CustomerID"]);//客户ID
                        ct.CTime = PublicFuction.CNullToDate(dt_track.Rows[i]["VisiteDate"], "yyyy-MM-dd HH:mm:ss");//接触时间
                        ct.FolType = PublicFuction.CNullToInt(dt_track.Rows[i]["VisiteWay"]);//跟进方式
                        ct.FolContent = PublicFuction.CNullToStr(dt_track.Rows[i]["ActualTalkContent"]);//跟进内容
                        ct.NextDate = PublicFuction.CNullToDate(dt_track.Rows[i]["NextInviteDate"], "yyyy-MM-dd HH:mm:ss");//下次预约日期
                        ct.State = PublicFuction.CNullToInt(dt_track.Rows[i]["CustomerState"]);//当前状态
                        ct.CreateUserID=PublicFuction.CNullToInt64(dt_track.Rows[i]["CreateUserID"]);
                        // The creator's name is read from the CreateUser column, while the ID
                        // comes from CreateUserID.
                        ct.CreateUserName=PublicFuction.CNullToStr(dt_track.Rows[i]["CreateUser"]);
                        data.Record.Add(ct);
                    }
                }
            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }

        /// <summary>
        /// 新增客户接口
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="ClueName"></param>
        /// <param name="CustomerSex"></param>
        /// <param name="CustomerAgeRange"></param>
        /// <param name="CustomerMPhone"></param>
        /// <param name="CustomerMPhone2"></param>
        /// <param name="CustomerHPhone"></param>
        /// <param name="FirstVisitedDate"></param>
        /// <param name="Intention"></param>
        /// <returns></returns>
        public ResponseData AddCustomerInfo(long UserID, long PrecinctID, string ClueName, int CustomerSex, int CustomerAgeRange, string CustomerMPhone,
            string CustomerMPhone2, string CustomerHPhone, string FirstVisitedDate, int Intention )
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                ClueIDEntity cuid=new ClueIDEntity();
                // Today's date in yyyy-MM-dd form fills two date arguments of AddClueInfo, while
                // the caller's FirstVisitedDate is passed as given.
                string LastVisitedDate = DateTime.Now.ToString("yyyy-MM-dd");
                // The literal zeros, the repeated UserID and the final true are positional
                // arguments of AddClueInfo; their order must match its signature exactly.
                cuid.ClueID = new ObteLix.Sales.SalesProcess.SalesCustomerClue().AddClueInfo(PrecinctID, LastVisitedDate, ClueName, CustomerSex, CustomerAgeRange, CustomerMPhone,
                    CustomerMPhone2, CustomerHPhone, Intention, 0, 0, 0, UserID, UserID, LastVisitedDate, UserID, FirstVisitedDate, 0, UserID, 0, 0, true);
                // The customer ID is looked up afterwards from the new clue ID through a second
                // SalesCustomerClue instance, so both IDs return together in one ClueIDEntity.
                cuid.CustomerID = new ObteLix.Sales.SalesProcess.SalesCustomerClue().GetCustomerID(cuid.ClueID);
                data.Record.Add(cuid);

            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }
        #endregion
        #region 跟进

        /// <summary>
        /// Creates a follow-up record when TrackID is 0, otherwise appends to the existing track,
        /// and returns the track ID in a TrackIDEntity.
        /// </summary>
        public ResponseData AddFollow(long userId,long ReceptionUserID,long TrackID, long ClueID, long PrecinctID, string VisiteDate, int VisiteWay, string ActualTalkContent, string NextInviteDate, int CustomerState)
        {
            ResponseData data = new ResponseData();
            //跟进信息
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerTrack track = new ObteLix.Sales.SalesProcess.SalesCustomerTrack();
                long tempTrackID = 0;
                // A receiver of 0 defaults to the calling user, so a receiver is always passed on.
                if (ReceptionUserID == 0)
                {
                    ReceptionUserID = userId;
                }
                if (TrackID == 0)
                {
                    // NextInviteDate is passed twice, and the literal 1 and empty strings fill
                    // positional slots of CreateTackInfo whose order must match that helper.
                    tempTrackID = track.CreateTackInfo(ClueID, PrecinctID, 0, ActualTalkContent, "", "", ReceptionUserID, NextInviteDate, NextInviteDate, 1, userId,"",VisiteWay,"",VisiteDate,"",CustomerState);
                }
                else
                {
                    long sucRow = track.AddTrackInfo(ReceptionUserID,TrackID, VisiteWay, ActualTalkContent, CustomerState, NextInviteDate, VisiteDate);
                    // A result of 0 still counts as success; only a negative result throws, and
                    // the catch turns that into "4000". Example: sucRow 0 → the given TrackID is
                    // echoed back; sucRow -1 → failure response.
                    if (sucRow >= 0)
                    {
                        tempTrackID = TrackID;
                    }
                    else
                    {
                        // The thrown text is not passed on; the catch replaces it with the generic
                        // failure message.
                        throw new Exception("保存失败！");
                    }
                }
                TrackIDEntity trackID = new TrackIDEntity();
                trackID.TrackID = tempTrackID;
                data.Record.Add(trackID);

            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }
        #endregion

        #region 电话模块
        /// <summary>
        /// 新增电话
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="clueID"></param>
        /// <param name="startTime"></param>
        /// <param name="pickUpTime"></param>
        /// <param name="endTime"></param>
        /// <param name="callerType"></param>
        /// <param name="callerNum"></param>
        /// <param name="recordFile"></param>
        /// <returns></returns>
        public ResponseData AddCallInfo(long userId, long clueID, DateTime startTime, DateTime pickUpTime, DateTime endTime, int callerType, string callerNum, string recordFile)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                IDEntity id = new IDEntity();
                // AddCallInOut returns the new row's identity, or -1 when the insert returns no
                // row, and that value is sent back unchanged under code "0000".
                id.ID = AddCallInOut(userId,clueID,startTime,pickUpTime,endTime,callerType,callerNum,recordFile);
                data.Record.Add(id);

            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }
        /// <summary>
        /// 查询电话
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="clueID"></param>
        /// <param name="callerNum"></param>
        /// <returns></returns>
        public ResponseData QueryCallInOut(long userId, long clueID, string callerNum )
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                // Rows are always limited to userId; a clueID of 0 and an empty callerNum switch
                // off those two filters.
                DataTable dt = QueryCallInfo(userId, clueID, callerNum);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        CallInOutEntity call = new CallInOutEntity();
                        call.ID = PublicFuction.CNullToInt64( dt.Rows[i]["ID"]);
                        call.PhoneNumber = PublicFuction.CNullToStr(dt.Rows[i]["CallerNum"]);
                        // These date columns are converted without the explicit format string used
                        // in the clue and track mappings.
                        call.CallTime = PublicFuction.CNullToDate(dt.Rows[i]["StartTime"]);
                        call.PickUpTime = PublicFuction.CNullToDate(dt.Rows[i]["PickUpTime"]);
                        call.EndTime = PublicFuction.CNullToDate(dt.Rows[i]["EndTime"]);
                        call.CallType = PublicFuction.CNullToInt(dt.Rows[i]["CallerType"]);
                        call.RecordFile = PublicFuction.CNullToStr(dt.Rows[i]["RecordFileName"]);
                        data.Record.Add(call);
                    }
                }
            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }
        #endregion


        #region 短息模块
        //插入短信表
        public ResponseData SendMsg(long customerId, string phoneNum, string content)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {

                SystemSendMobile sms = new SystemSendMobile();
                // customerId is passed as text, and the integer from UserSend decides success: 1 →
                // IsSuccess true, 0 or -1 → false.
                int result = sms.UserSend(customerId.ToString(), phoneNum, content);
                MsgEntity me = new MsgEntity();
                // The code stays "0000" even when IsSuccess is false, so callers must read
                // IsSuccess to learn the send result.
                me.IsSuccess = (result>0?true:false);
                data.Record.Add(me);
                return data;

            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }
        /// <summary>
        /// 短信查询
        /// </summary>
        /// <param name="id"></param>
        /// <param name="customerID"></param>
        /// <param name="phone"></param>
        /// <returns></returns>
        public ResponseData QuerySendMsg(long id,long customerID,string phone )
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                // An id of 0 and an empty phone skip those filters; the customer filter always
                // applies.
                DataTable dt = QuerySendMessage(id, customerID, phone);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MessageSendEntity ms = new MessageSendEntity();
                        ms.ID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        // Destination carries the phone number and MessageContent the text.
                        ms.MsgPhone = PublicFuction.CNullToStr(dt.Rows[i]["Destination"]);
                        ms.MsgContent = PublicFuction.CNullToStr(dt.Rows[i]["MessageContent"]);
                        data.Record.Add(ms);
                    }
                }
            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }
        #endregion



        #region 常用函数
        /// <summary>
        /// 项目信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResponseData QueryPrecinctByUserId(long userId, int showCompany)
        {
            ResponseData data = new ResponseData();
            //项目
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = QueryPrecinct(userId);

                // With showCompany 1, a synthetic first entry holds the company name from system
                // parameters, with HouseID 0 and empty city, picture and location; it appears
                // ahead of the real projects even when the user has none.
                if (showCompany == 1)
                {
                    string companyName = new SystemParamValue().getParamValueName("251104", "1");
                    data.Record.Add(new PrecinctEntity()
                    {
                        HouseID = 0,
                        HouseName = companyName,
                        CityID = 0,
                        CityName="",
                        PrecinctPicUrl="",
                        Baidu_LatLng=""
                    });
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The picture base address comes from the appSettings key "IpadPicAddress";
                    // when it is missing, the empty prefix leaves the stored relative path alone.
                    string pic_url = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PrecinctEntity pe = new PrecinctEntity();
                        pe.HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["id"]);
                        pe.HouseName = PublicFuction.CNullToStr(dt.Rows[i]["resname"]);
                        pe.CityID = PublicFuction.CNullToInt64(dt.Rows[i]["CityID"]);
                        string CityName = PublicFuction.CNullToStr(dt.Rows[i]["CityName"]);
                        // Any city name containing 杭州 is shortened to exactly that text, so a
                        // longer name holding it is sent as just 杭州.
                        if (CityName.IndexOf("杭州") >= 0){
                            CityName = "杭州";
                        }
                        pe.CityName = CityName;
                        if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["PrecinctPicUrl"])))
                        {
                            // Backslashes in the stored path become forward slashes before the
                            // base is prefixed: base "B/" and "img\p1.jpg" give "B/img/p1.jpg". An
                            // empty path stays empty instead of becoming the bare base.
                            pe.PrecinctPicUrl = pic_url + PublicFuction.CNullToStr(dt.Rows[i]["PrecinctPicUrl"]).Replace("\\", "/");
                        }
                        else
                        { pe.PrecinctPicUrl = ""; }
                        // Coordinates pass through as the stored text.
                        pe.Baidu_LatLng = PublicFuction.CNullToStr(dt.Rows[i]["Baidu_LatLng"]);
                        data.Record.Add(pe);
                    }
                }
            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }

        #endregion

        #region 移动端跟进

        /// <summary>
        /// 移动端跟进-查询
        /// </summary>
        /// <param name="ClueID"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData MobileCustomerTrackQuery(long ClueID, int PageIndex, int PageSize, long UserID)
        {
            ResponseData data = new ResponseData();
            //跟进信息
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerTrack salesTrack = new ObteLix.Sales.SalesProcess.SalesCustomerTrack();
                // Paging is done by the helper; PageIndex and PageSize are passed through
                // untouched.
                DataTable dt_track = salesTrack.MobileCustomerTrackQuery(ClueID,  PageIndex, PageSize, UserID);
                if (dt_track != null && dt_track.Rows.Count > 0)
                {
                    // Voice files reuse the "IpadPicAddress" base that also serves project
                    // pictures.
                    string pic_url = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";
                    for (int i = 0; i < dt_track.Rows.Count; i++)
                    {
                        MobileCustomerTrackEntity track = new MobileCustomerTrackEntity();
                        track.TrackID = PublicFuction.CNullToInt64(dt_track.Rows[i]["TrackID"]);
                        track.ActualTalkContent = PublicFuction.CNullToStr(dt_track.Rows[i]["ActualTalkContent"]);
                        track.VisiteDate = PublicFuction.CNullToStr(dt_track.Rows[i]["VisiteDate"]);
                        track.VisiteWayName = PublicFuction.CNullToStr(dt_track.Rows[i]["VisiteWayName"]);
                        track.ReceptionUserID = PublicFuction.CNullToInt64(dt_track.Rows[i]["ReceptionUserID"]);
                        track.ReceptionUserName = PublicFuction.CNullToStr(dt_track.Rows[i]["ReceptionUserName"]);
                        track.PositionDes = PublicFuction.CNullToStr(dt_track.Rows[i]["PositionDes"]);
                        track.FileType = PublicFuction.CNullToInt(dt_track.Rows[i]["FileType"]);
                        track.VoiceFileLength = PublicFuction.CNullToInt(dt_track.Rows[i]["VoiceFileLength"]);
                        // ToString gives an empty string for DBNull, so rows without a voice file
                        // leave VoiceFileUrl unset.
                        string voiceFileUrl = dt_track.Rows[i]["VoiceFileUrl"].ToString();
                        if (!string.IsNullOrEmpty(voiceFileUrl))
                        {
                            track.VoiceFileUrl = pic_url + voiceFileUrl.Replace("\\", "/");
                        }
                        data.Record.Add(track);
                    }
                    // RecordCount is the number of rows on this page, not a total across pages,
                    // and is set only when the page has rows.
                    data.RecordCount=dt_track.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败！"; ;
            }
            return data;
        }

        /// <summary>
        /// 移动端跟进-新增/修改
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData MobileAddCustomerTrack(MobileCustomerTrackAddEntity queryEntity,long UserID)
        {
            ResponseData data = new ResponseData();
            //跟进信息
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";

            //创建接触记录必需字段不能为null
            //ClueID,ReceptionUserID,ActualTalkContent,IntentionLevel ,FileType 
            if (queryEntity.ClueID == 0)
            {
                throw new Exception("销售线索ID为0不能保存");
            }
            if (queryEntity.ReceptionUserID == 0)
            {
                // A missing receiver falls back to the static CurrentUserID of SalesCustomerTrack;
                // if that is also 0 the save is refused.
                queryEntity.ReceptionUserID = ObteLix.Sales.SalesProcess.SalesCustomerTrack.CurrentUserID;
            }
            if (queryEntity.ReceptionUserID == 0)
            {
                throw new Exception("经纪人为空不能保存");
            }
            // An IntentionLevel of 0 is replaced by the clue's stored level; the lookup must
            // return exactly one row, so no row or several rows stop the save.
            if (queryEntity.IntentionLevel == 0)
            {
                DataTable dt=new ObteLix.Sales.SalesProcess.SalesCustomerClue().Query(queryEntity.ClueID);
                if (dt.Rows.Count ==1)
                {
                    queryEntity.IntentionLevel = PublicFuction.CNullToInt(dt.Rows[0]["IntentionLevel"]);
                }
                else
                {
                    throw new Exception("销售线索不存在");
                }
            }
            if (queryEntity.CustomerState == 0)
            {
                // A CustomerState of 0 is sent to the helper as -1.
                queryEntity.CustomerState = -1;
            }
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerTrack track = new ObteLix.Sales.SalesProcess.SalesCustomerTrack();
                // The creator argument is ReceptionUserID when positive, else UserID; since
                // ReceptionUserID is non-zero here, UserID is used only for a negative receiver.
                // SourceType values up to 1 become 1, e.g. 0 → 1 and 3 → 3, and the record is
                // tagged with ETrackCreateBy.经纪人APP.
                long tempTrackID = track.CreateTackInfo(queryEntity.ClueID, queryEntity.PrecinctID, 0, queryEntity.ActualTalkContent, "", "", queryEntity.ReceptionUserID, queryEntity.NextInviteDate,
                    "", 1, (queryEntity.ReceptionUserID>0?queryEntity.ReceptionUserID:UserID), "", queryEntity.VisiteWay, "", queryEntity.VisiteDate, "", queryEntity.CustomerState, 0, queryEntity.IntentionLevel,
                    queryEntity.VoiceFileID,ObteLix.Sales.SalesProcess.ETrackCreateBy.经纪人APP,queryEntity.SourceType>1?queryEntity.SourceType:1,queryEntity.PositionDes,queryEntity.FileType,queryEntity.NtraDeason);
                TrackIDEntity trackID = new TrackIDEntity();
                trackID.TrackID = tempTrackID;
                data.Record.Add(trackID);
            }
            catch (Exception ex)
            {
                data.NWRespCode = "4000";
                // Unlike the other methods, the failure message here carries the exception text.
                data.NWErrMsg = "处理失败："+ex.Message; ;
            }
            return data;
        }

        #endregion



        #region BI专用 函数

        /// <summary>
        /// Builds one row per visible project: id, resname, the user ID echoed as OperatorCode, a
        /// city ID and name, a picture path and coordinates.
        /// </summary>
        private DataTable QueryPrecinct(long userID)
        {
            StringBuilder build = new StringBuilder();
            // A project's own city row is used when its LayerID is below 3; otherwise the city
            // comes from a second Sales_ProjectCity row, and a missing city yields ID 0 and an
            // empty name.
            build.Append("select hf.id , resname," + userID.ToString() + " as OperatorCode,case when f.LayerID < 3 then ISNULL(f.ID,0) else ISNULL(g.ID,0) end as CityID,case when f.LayerID < 3 then ISNULL(f.CityName,'') else ISNULL(g.CityName,'') end as CityName,isnull(pp.ProjectImageUrl,'') as PrecinctPicUrl,isnull(pp.Baidu_LatLng,'') as Baidu_LatLng  \r\n");
            build.Append("from crm_houseinfo hf \r\n");
            build.Append("left join Knowledge_ProjectProduct pp on pp.ProjectHouseID = hf.ID   \r\n");
            build.Append("left join Sales_ProjectCity f on f.ID = isnull(pp.CityID,0) \r\n");
            // The ancestor path is formed as AncestorID + own ID + '|' and passed with separator
            // '|' and index 4 to dbo.Get_StrArrayStrOfIndex, whose result selects the row g.
            build.Append("left join Sales_ProjectCity g on g.ID = dbo.Get_StrArrayStrOfIndex(f.AncestorID + convert(varchar,f.ID) + '|','|',4) \r\n");
            build.Append("where reskind = 1 \r\n");
            // Only reskind 1 projects linked to the user in CRM_OperatorHouse are candidates.
            build.AppendFormat("and hf.ID in (select HouseID from CRM_OperatorHouse where OperatorCode= {0})\r\n", userID);
            // A project is dropped when the user holds some role on it without a System_RoleRight
            // entry for menu '250513' and no role on it with that entry. Example: roles A (no
            // entry) and B (entry) → kept; only A → dropped; no role rows at all → kept.
            build.Append("and hf.id not in (\r\n");
            build.AppendFormat("select PrecinctID from Sales_UserPrecinctRole where UserID = {0} and RoleID not in (\r\n", userID);
            build.Append("SELECT RoleID FROM System_RoleRight where MenuID = '250513'\r\n");
            build.Append(") \r\n");
            build.Append("and PrecinctID not in ( \r\n");
            build.AppendFormat("select PrecinctID from Sales_UserPrecinctRole where UserID = {0}  and RoleID in (\r\n", userID);
            build.Append("SELECT RoleID FROM System_RoleRight where MenuID = '250513'\r\n");
            build.Append(")\r\n");
            build.Append(")\r\n");
            build.Append(")\r\n");
            DataTable dtResult = new DataTable();
            // No parameter list is passed, because the user ID is already written into the SQL
            // text.
            DataSource.Query(build.ToString(), null, dtResult);
            return dtResult;
        }

        /// <summary>
        /// Returns ActualTalkContent from the first row of SalesCustomerClue.QueryFirstTrack, or an
        /// empty string when there are no rows.
        /// </summary>
        private string QueryFirstTrackContent(string clueID)
        {
            string str = string.Empty;
            ObteLix.Sales.SalesProcess.SalesCustomerClue salesClue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            DataTable dt = salesClue.QueryFirstTrack(clueID);
            if (dt != null && dt.Rows.Count > 0)
            {
                str = PublicFuction.CNullToStr(dt.Rows[0]["ActualTalkContent"]);
            }
            return str;
        }

        /// <summary>
        /// Same shape as QueryFirstTrackContent, reading from QueryLastTrack instead.
        /// </summary>
        private string QueryLastTrackContent(string clueID)
        {
            string str = string.Empty;
            ObteLix.Sales.SalesProcess.SalesCustomerClue salesClue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            DataTable dt = salesClue.QueryLastTrack(clueID);
            if (dt != null && dt.Rows.Count > 0)
            {
                str = PublicFuction.CNullToStr(dt.Rows[0]["ActualTalkContent"]);
            }
            return str;
        }
        /// <summary>
        /// 该方法已作废，建议使用SalesCustomerClue类里的Query
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="CustomerName"></param>
        /// <returns></returns>
        [Obsolete("该方法已作废，建议使用SalesCustomerClue类里的Query")]
        private DataTable QueryCustomerClue(long UserID, long PrecinctID, string CustomerID, string CustomerName)
        {
            // Empty date bounds and an IntentionLevel of -1 switch those filters off in the full
            // overload.
            return QueryCustomerClue(UserID, PrecinctID, CustomerID, CustomerName, "", "", "", "", -1);
        }


        /// <summary>
        /// 该方法已作废，建议使用SalesCustomerClue类里的Query
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="CustomerName"></param>
        /// <returns></returns>
        [Obsolete("该方法已作废，建议使用SalesCustomerClue类里的Query")]
        private DataTable QueryCustomerClue(long UserID, long PrecinctID, string CustomerID, string CustomerName,
            string FirstVisitedBeginDate, string FirstVisitedEndDate, string LastVisitedBeginDate, string LastVisitedEndDate
            , int IntentionLevel)
        {

            StringBuilder buildBehavior = new StringBuilder();
            ParameterList parameter = new ParameterList();
            buildBehavior.Append("SELECT a.*,\r\n");
            // Two correlated subqueries take the earliest and latest track content per clue by
            // ordering track ID ascending or descending; a clue without tracks gets null in both.
            buildBehavior.Append("(SELECT TOP 1 ActualTalkContent FROM Sales_CustomerTrack WHERE ClueID = a.ID ORDER BY ID) AS FirstCContent,\r\n");
            buildBehavior.Append("(SELECT TOP 1 ActualTalkContent FROM Sales_CustomerTrack WHERE ClueID = a.ID ORDER BY ID DESC) AS LastCContent \r\n");
            buildBehavior.Append("FROM Sales_CustomerClue a\r\n");
            buildBehavior.Append("WHERE 1 = 1\r\n");
            // ConsultantID and PrecinctID are always filtered; the remaining conditions are added
            // only for non-empty values, and IntentionLevel -1 means no intention filter.
            buildBehavior.AppendFormat(" AND a.ConsultantID = {0}", UserID);
            buildBehavior.AppendFormat(" AND a.PrecinctID = {0}", PrecinctID);
            if (!string.IsNullOrEmpty(CustomerID))
            {
                buildBehavior.Append(" AND a.CustomerID = @CustomerID");
                parameter.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            }
            if (!string.IsNullOrEmpty(CustomerName))
            {
                // The name filter is a substring match, so a search for "Li" matches any ClueName
                // containing it.
                buildBehavior.Append("AND a.ClueName LIKE '%' + @CustomerName + '%'\r\n");
                parameter.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
            }
            if (!string.IsNullOrEmpty(FirstVisitedBeginDate))
            {
                buildBehavior.Append("AND a.FirstVisitedDate >= @FirstVisitedBeginDate\r\n");
                parameter.addParameter("@FirstVisitedBeginDate", SqlDbType.VarChar, 50, FirstVisitedBeginDate);
            }
            if (!string.IsNullOrEmpty(FirstVisitedEndDate))
            {
                buildBehavior.Append("AND a.FirstVisitedDate <= @FirstVisitedEndDate\r\n");
                parameter.addParameter("@FirstVisitedEndDate", SqlDbType.VarChar, 50, FirstVisitedEndDate);
            }
            if (!string.IsNullOrEmpty(LastVisitedBeginDate))
            {
                buildBehavior.Append("AND a.LastVisitedDate >= @LastVisitedBeginDate\r\n");
                parameter.addParameter("@LastVisitedBeginDate", SqlDbType.VarChar, 50, LastVisitedBeginDate);
            }
            if (!string.IsNullOrEmpty(LastVisitedEndDate))
            {
                buildBehavior.Append("AND a.LastVisitedDate <= @LastVisitedEndDate\r\n");
                parameter.addParameter("@LastVisitedEndDate", SqlDbType.VarChar, 50, LastVisitedEndDate);
            }
            if (IntentionLevel != -1)
            {
                buildBehavior.AppendFormat("AND a.IntentionLevel = {0}\r\n", IntentionLevel);
            }
            DataTable dtResult = new DataTable();
            DataSource.Query(buildBehavior.ToString(), parameter, dtResult);
            return dtResult;
        }

        /// <summary>
        /// 该方法已作废，建议使用SalesCustomerTrack类里的Query
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="CustomerName"></param>
        /// <param name="VisiteBeginDate"></param>
        /// <param name="VisiteEndDate"></param>
        /// <param name="VisiteWay"></param>
        /// <param name="CustomerState"></param>
        /// <returns></returns>
        [Obsolete("该方法已作废，建议使用SalesCustomerTrack类里的Query")]
        private DataTable QueryCustomerTrack(string CustomerID, string CustomerName, string VisiteBeginDate, string VisiteEndDate, string VisiteWay, int CustomerState)
        {

            StringBuilder buildBehavior = new StringBuilder();
            ParameterList parameter = new ParameterList();
            // Each track row carries the clue's CustomerState and CustomerID through a left join
            // on ClueID.
            buildBehavior.Append("SELECT a.*,b.CustomerState,b.CustomerID \r\n");
            buildBehavior.Append("FROM Sales_CustomerTrack a\r\n");
            buildBehavior.Append("LEFT JOIN Sales_CustomerClue b ON a.ClueID = b.ID\r\n");
            buildBehavior.Append("WHERE 1 = 1\r\n");
            if (!string.IsNullOrEmpty(CustomerID))
            {
                buildBehavior.Append("AND b.CustomerID = @CustomerID\r\n");
                parameter.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            }
            if (!string.IsNullOrEmpty(CustomerName))
            {
                buildBehavior.Append("AND b.ClueName LIKE '%' + @CustomerName + '%'\r\n");
                parameter.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
            }
            if (!string.IsNullOrEmpty(VisiteBeginDate))
            {
                buildBehavior.Append("AND a.VisiteDate >= @VisiteBeginDate\r\n");
                parameter.addParameter("@VisiteBeginDate", SqlDbType.VarChar, 50, VisiteBeginDate);
            }
            if (!string.IsNullOrEmpty(VisiteEndDate))
            {
                buildBehavior.Append("AND a.VisiteDate <= @VisiteEndDate\r\n");
                parameter.addParameter("@VisiteEndDate", SqlDbType.VarChar, 50, VisiteEndDate);
            }
            if (!string.IsNullOrEmpty(VisiteWay))
            {
                buildBehavior.Append("AND a.VisiteWay = @VisiteWay\r\n");
                parameter.addParameter("@VisiteWay", SqlDbType.VarChar, 50, VisiteWay);
            }
            // CustomerState -1 disables the state filter; any other value, including 0, filters on
            // it.
            if (CustomerState != -1)
            {
                buildBehavior.AppendFormat("AND b.CustomerState = {0}\r\n", CustomerState);
            }

            DataTable dtResult = new DataTable();
            DataSource.Query(buildBehavior.ToString(), parameter, dtResult);
            return dtResult;
        }


        /// <summary>
        /// 该方法已作废，建议使用SystemShortMessage类里的SysSend
        /// </summary>
        /// <param name="phoneNum"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [Obsolete("该方法已作废，建议使用SystemShortMessage类里的SysSend")]
        private long SendMessage(string phoneNum, string content)
        {
            long id = -1;
            // The insert and SCOPE_IDENTITY run in one batch, so the returned ID is the identity
            // of this row; -1 stays when no row comes back.
            string sql = @"insert into CRM_MessageSend(Destination,MessageContent)values(@Destination,@MessageContent)
Select SCOPE_IDENTITY()
";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Destination", SqlDbType.VarChar, 12, phoneNum);
            // The content parameter is given size 0, while the phone is limited to 12 characters.
            parameter.addParameter("@MessageContent", SqlDbType.VarChar, 0, content);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), parameter, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return id;
        }

        private DataTable QuerySendMessage(long id, long customerId, string phone)
        {
            StringBuilder build = new StringBuilder();
            ParameterList parameter = new ParameterList();
            build.Append("SELECT a.ID,a.MessageID,a.Destination,a.MessageContent,b.CustomerID \r\n");
            build.Append("FROM CRM_MessageSend a\r\n");
            // Because the WHERE tests b.CustomerID, rows without a matching Crm_MessageInfo row
            // are dropped despite the LEFT JOIN.
            build.Append("LEFT JOIN Crm_MessageInfo b ON a.MessageID = b.ID\r\n");
            build.AppendFormat("WHERE b.CustomerID = {0}",customerId);

            // An id of 0 means no ID filter; the phone filter is a substring match.
            if (id != 0)
            {
                build.AppendFormat("AND a.ID = '{0}'",id);
            }
            if (!string.IsNullOrEmpty(phone))
            {
                build.Append("AND a.Destination like '%' + @Phone + '%'");
                parameter.addParameter("@Phone", SqlDbType.VarChar, 50, phone);
            }

            DataTable dtResult = new DataTable();
            DataSource.Query(build.ToString(), parameter, dtResult);
            return dtResult;
        }

        private long AddCallInOut(long userId, long clueID, DateTime startTime, DateTime pickUpTime, DateTime endTime, int callerType, string callerNum, string recordFile)
        {
             long id = -1;
                StringBuilder build = new StringBuilder("declare @LogID int\r\n");
                // New rows get a LogID below every existing one: with a minimum of -5 the new
                // LogID is -6; with an empty table ISNULL gives 0 and the result is -1; if the
                // smallest LogID is positive, say 3, the result is -1.
                build.Append("select @LogID=(Case When Min(LogID)>0 Then -1 Else ISNULL(Min(LogID),0)-1 End ) from Crm_CallInOut\r\n");
                // AgentID is fixed at 0, and the call is tied to the clue through ClueID.
                build.Append("INSERT INTO CRM_CallInOut(UserID,LogID,AgentID,StartTime,PickUpTime,EndTime,CallerType,CallerNum,RecordFileName,ClueID) values(@UserID,@LogID,0,@StartTime,@PickUpTime,@EndTime,@CallerType,@CallerNum,@RecordFileName,@ClueID)\r\n");
                build.Append("select SCOPE_IDENTITY()\r\n");
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
                parameter.addParameter("@ClueID", SqlDbType.BigInt, 0, clueID);
                parameter.addParameter("@StartTime", SqlDbType.DateTime, 0, startTime);
                parameter.addParameter("@PickUpTime", SqlDbType.DateTime, 0, pickUpTime);
                parameter.addParameter("@EndTime", SqlDbType.DateTime, 0, endTime);
                parameter.addParameter("@CallerType", SqlDbType.Int, 0, callerType);
                parameter.addParameter("@CallerNum", SqlDbType.VarChar, 50, callerNum);
                parameter.addParameter("@RecordFileName", SqlDbType.VarChar, 500, recordFile);
                DataTable dt = new DataTable();
                DataSource.Query(build.ToString(), parameter, dt);
                // The identity from SCOPE_IDENTITY is returned, or -1 when no row comes back.
                if (dt != null && dt.Rows.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
                return id;
        }

        private DataTable QueryCallInfo(long UserID, long clueID, string callerNum)
        {
            StringBuilder build = new StringBuilder();
            ParameterList parameter = new ParameterList();
            // Every query is limited to UserID; a clueID of 0 drops the clue filter and an empty
            // callerNum drops the exact-number filter.
            build.AppendFormat("SELECT * FROM dbo.CRM_CallInOut WHERE UserID = {0}\r\n",UserID);
            if (clueID != 0)
            {
                build.AppendFormat("AND ClueID = {0}\r\n",clueID);
            }
            if (!string.IsNullOrEmpty(callerNum))
            {
                build.Append("AND CallerNum = @CallerNum\r\n");
                parameter.addParameter("@CallerNum", SqlDbType.VarChar, 50, callerNum);
            }
            DataTable dtResult = new DataTable();
            DataSource.Query(build.ToString(), parameter, dtResult);
            return dtResult;
        }
        /// <summary>
        /// 该方法已作废，建议使用SalesCustomerClue类里的AddClueInfo方法
        /// </summary>
        /// <param name="ClueName"></param>
        /// <param name="CustomerSex"></param>
        /// <param name="CustomerAgeRange"></param>
        /// <param name="CustomerMPhone"></param>
        /// <param name="CustomerMPhone2"></param>
        /// <param name="FirstVisitedDate"></param>
        /// <param name="LastVisitedDate"></param>
        /// <param name="IntentionLevel"></param>
        /// <returns></returns>
        [Obsolete("该方法已作废，建议使用SalesCustomerClue类里的AddClueInfo方法")]
        private long AddCustomer(string ClueName, int CustomerSex, int CustomerAgeRange, string CustomerMPhone,
            string CustomerMPhone2, string FirstVisitedDate, string LastVisitedDate, int IntentionLevel)
        {
            long CID = 0;
            string sql = "";
            sql += "DECLARE @CID BIGINT\r\n";
            // A Wygl_Tenement_CustomerInfo row is created first with a new GUID as CustomerID and
            // kind 1, and its identity is kept in @CID to become the clue's CustomerID.
            sql += "insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind) VALUES (newid(),@ClueName,1)\r\n";
            sql += "select @CID = SCOPE_IDENTITY()\r\n";
            sql += "INSERT INTO Sales_CustomerClue(PrecinctID,CustomerID,ClueName,CustomerSex,CustomerAgeRange,CustomerType,CustomerMPhone,CustomerMPhone2,FirstVisitedDate,LastVisitedDate,IntentionLevel) values ( \r\n";
            sql += "@PrecinctID,@CID,@ClueName,@CustomerSex,@CustomerAgeRange,0,@CustomerMPhone,\r\n";
            sql += "@CustomerMPhone2,@FirstVisitedDate,@LastVisitedDate,@IntentionLevel )\r\n";
            // The last SCOPE_IDENTITY belongs to the clue insert, so the method returns the clue
            // ID, not the customer ID; 0 stays when nothing comes back.
            sql += "select SCOPE_IDENTITY()";
            ParameterList parameter = new ParameterList();
            // The method takes no project argument, so PrecinctID is stored as 0.
            parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, 0);
            parameter.addParameter("@ClueName", SqlDbType.VarChar, 50, ClueName);
            parameter.addParameter("@CustomerSex", SqlDbType.Int, 0, PublicFuction.CNullToInt(CustomerSex));
            parameter.addParameter("@CustomerAgeRange", SqlDbType.Int, 0, PublicFuction.CNullToInt(CustomerAgeRange));
            parameter.addParameter("@CustomerMPhone", SqlDbType.VarChar, 50, CustomerMPhone);
            parameter.addParameter("@CustomerMPhone2", SqlDbType.VarChar,50,CustomerMPhone2);
            // Dates are sent as text of up to 10 characters, which fits the yyyy-MM-dd form
            // exactly.
            parameter.addParameter("@FirstVisitedDate", SqlDbType.VarChar,10,FirstVisitedDate);
            parameter.addParameter("@LastVisitedDate", SqlDbType.VarChar,10,LastVisitedDate);
            parameter.addParameter("@IntentionLevel", SqlDbType.Int, 0, IntentionLevel);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameter, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                CID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return CID;
        }

        private void AddTrackMessage()
        {
        }
        #endregion
    }
}
