/*
 * Serves callers through public methods that each run a query, a stored procedure or a call into
 * the check and sales business classes, copy the rows into small entity objects and return them in
 * a ResponseData Record together with a code and a message. Check data moves both ways: plans,
 * classes, input assists, results and summaries are read out, and uploads are written back through
 * uploadOneCheck and uploadOneReCheck. uploadOneReCheck refuses an upload when a stored check-in
 * time is newer than the client's, and uploadOneCheck refuses when its add reports 9. Customer
 * identity runs through CheckOwner or UptinfoPhoneOrCarId, which call a stored procedure and then
 * stamp AuthDate on the customer row. HTTP POST helpers, AES string encryption, an MD5 hex digest
 * and AddLog overloads feeding the operation log table or the DBLogger complete the class, and
 * every instance shares one static SalesMapDao.
 */
using SydeBex.BLL;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing.Imaging;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.SysManagerUtils;
using ObteLix.Sales.SalesMap;
using ObteLix.CheckHouseLib;
using COSystemLib.Ado;

namespace SydeBex
{
    /// <summary>
    /// Most ResponseData methods follow one convention. The response starts with code 0000, the
    /// success message and a fresh Record list, and only a caught exception switches it to -999
    /// with the exception text appended to the failure message. Rows added before the exception
    /// stay in Record, so a -999 reply can still carry a partial list. CheckHouseIDAndPhone,
    /// CheckOwner and UptinfoPhoneOrCarId have no catch, so their exceptions reach the caller.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Per-instance logger behind the six-argument AddLog. The level passed there picks whether
        /// it logs a debug time, a message or an exception.
        /// </summary>
        private ILogger dbLog = new DBLogger();
        /// <summary>
        /// Static, so a single SalesMapDao is shared by every Common instance and by concurrent
        /// requests. This class stores nothing in it and only calls through it.
        /// </summary>
        private static readonly SalesMapDao salesDao = new SalesMapDao();
        private static COSystemLib.Log.ServiceLogger logsr = new COSystemLib.Log.ServiceLogger();

        /// <summary>
        /// Row shape returned by GetProjectCode. GroupCode carries the PrecinctID column and
        /// GetProjectCode sets GroupName empty.
        /// </summary>
        public class GroupEntity
        {
            public string GroupCode;
            public string GroupName;
        }

        /// <summary>
        /// Looks up precinct rows for a phone number through Project.GetPrecinctCode and returns at
        /// most one GroupEntity. A null table or no rows gives success with an empty Record, and
        /// the count written to resultNum is not used.
        /// </summary>
        public ResponseData GetProjectCode(string Phone)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                long resultNum = 0;
                Project project = new Project();
                DataTable GroupTable = project.GetPrecinctCode(Phone, out resultNum);
                if (GroupTable != null && GroupTable.Rows.Count > 0)
                {
                    // The i < 1 bound stops after the first row. Even when several precincts match
                    // the phone, only the first one in the table's order is returned, while len
                    // caps the loop at the table size.
                    for (int i = 0, len = GroupTable.Rows.Count; i < len && i < 1; i++)
                    {
                        DataRow dr = GroupTable.Rows[i];
                        GroupEntity group = new GroupEntity();
                        group.GroupCode = dr["PrecinctID"].ToString();
                        group.GroupName = string.Empty;
                        response.Record.Add(group);
                    }
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        
        /// <summary>
        /// Single-field result that UptinfoPhoneOrCarId adds to Record when its name-and-phone
        /// lookup finds a customer row. The ID is kept as the text of the first column.
        /// </summary>
        public class FamilyCustomerID
        {
            public string CustomerID { get; set; }
        }

        /// <summary>
        /// Result of CheckOwner, filled almost entirely from the procedure's parameters read back
        /// by position. Each field is the parameter value's ToString, so numbers and dates arrive
        /// as text and a database null becomes an empty string.
        /// </summary>
        public class CheckData
        {
            public string CustomerID { get; set; }
            /// <summary>
            /// 手机号
            /// </summary>
            public string CheckMobilePhone { get; set; }
            /// <summary>
            /// 身份证号
            /// </summary>
            public string CheckIDNumber { get; set; }
            /// <summary>
            /// 客户姓名
            /// </summary>
            public string CheckCustomerName { set; get; }
            /// <summary>
            /// 访问唯一码
            /// </summary>
            public string UUID { get; set; }
            /// <summary>
            /// 应收租金
            /// </summary>
            public string Amount { get; set; }
            /// <summary>
            /// 租赁交付日期
            /// </summary>
            public string DeliverDate { get; set; }

            public string IDType { get; set; }
            public string IdNumber { get; set; }
            public string Gender { get; set; }
            public string Birthday { get; set; }

            public string PrecinctID { get; set; }
            public string CustomerRealName { get; set; }
            public string RoomStatusValue { get; set; }
            public string RoomStatusName { get; set; }
            /// <summary>
            /// Set only when CheckOwner gets a positive customer ID and an IsManage above 0.
            /// Otherwise it stays null.
            /// </summary>
            public List<HouseInfoEntityObj> HouseLists { get; set; }

        }

        /// <summary>
        /// Row type that ConvertHelper.FillModel builds from the table returned by
        /// Wygl_Tenement_CustomerInfo_GetHouseCustomers inside CheckOwner.
        /// </summary>
        public class HouseInfoEntityObj
        {
            public string HouseID { get; set; }
            public string HouseName { get; set; }
        }

        /// <summary>
        /// Returned by UptinfoPhoneOrCarId when IsManage is 1. CustomerID is the procedure's return
        /// code, which that method uses as the customer row ID once it is 0 or more. The two status
        /// fields come from the room status query and are empty when that query finds nothing.
        /// </summary>
        public class ExternalCustomer
        {
            public int CustomerID { get; set; }
            public string RoomStatusName { get; set; }
            public string RoomStatusValue { get; set; }
        }

        /// <summary>
        /// Round-trip check of Encrypt and Decrypt. EncryptString holds the input, and
        /// DecryptString holds the result of decrypting the fresh ciphertext with the same key, so
        /// the two match when the key works. A key whose UTF-8 length is not 16, 24 or 32 bytes
        /// makes Encrypt throw, which lands here as -999.
        /// </summary>
        public ResponseData TestAES(string str, string key)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                AESEntity entity = new AESEntity();
                entity.EncryptString = str;

                //加密
                string encryptContent = Encrypt(str, key);
                entity.DecryptString = Decrypt(encryptContent, key);
                response.Record.Add(entity);
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Records a view through SalesMapDao.AddViewLog, passing 0 as its middle argument, and
        /// returns its boolean result as MsgEntity.IsSuccess. A false result still carries code
        /// 0000.
        /// </summary>
        public ResponseData AddProjectViewLog(int houseId, int userId)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                MsgEntity msgEntity = new MsgEntity();
                msgEntity.IsSuccess = salesDao.AddViewLog(houseId, 0, userId);
                response.Record.Add(msgEntity);
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// 获取系统参数
        /// </summary>
        /// <param name="paramTypeId"></param>
        /// <returns></returns>
        public ResponseData GetParamByTypeId(string paramTypeId, long PrecinctID)
        {
            // Reads System_ParamValue rows for one or more comma-separated ParamTypeID values,
            // optionally limited to one precinct, and orders them by OrderID.
            ResponseData response = new ResponseData();

            // Null or empty input returns code 4000 before Record is created, so this early reply
            // has no Record list set here.
            if (string.IsNullOrEmpty(paramTypeId))
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "查询参数不能为空！";
                return response
                    ;
            }

            ParameterList pl = new ParameterList();
            List<string> typeParams = new List<string>();
            // Each entry is trimmed of spaces, then of single quotes, then of spaces again, and
            // bound as its own VarChar(50) parameter named by its position. For input "'1001',
            // 1002" the values are 1001 and 1002 and the clause becomes
            // in(@ParamTypeID0,@ParamTypeID1). An empty entry, such as the one after a trailing
            // comma, still adds a parameter with an empty value.
            foreach (string typeId in paramTypeId.Split(','))
            {
                string typeValue = typeId.Trim().Trim('\'').Trim();
                string paramName = "@ParamTypeID" + typeParams.Count.ToString();
                pl.addParameter(paramName, System.Data.SqlDbType.VarChar, 50, typeValue);
                typeParams.Add(paramName);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("select ParamTypeID,ParamValue,ParamValueName,OrderId,ParamFlag,ParamFlagName\r\n");
            sb.AppendFormat("from System_ParamValue where ParamTypeID in({0})  \r\n", string.Join(",", typeParams.ToArray()));
            // A PrecinctID of 0 or below drops the precinct filter, so rows for every precinct
            // come back.
            if (PrecinctID > 0)
            {
                sb.AppendFormat("and PrecinctID ={0}  \r\n", PrecinctID.ToString());
            }
            sb.Append("ORDER BY OrderID");

            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                DataTable dt = new DataTable();
                DataSource.Query(sb.ToString(), pl, dt);

                
                //记录数大于0
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        SystemParamEntity systemEntity = new SystemParamEntity();

                        // ParamTypeID and OrderId go through the PublicFuction converters. The
                        // text columns use ToString, which gives an empty string for a database
                        // null.
                        systemEntity.ParamTypeID = PublicFuction.CNullToInt64(dt.Rows[i]["ParamTypeID"]);
                        systemEntity.ParamValue = dt.Rows[i]["ParamValue"].ToString();
                        systemEntity.ParamValueName = dt.Rows[i]["ParamValueName"].ToString();
                        systemEntity.OrderID = PublicFuction.CNullToInt(dt.Rows[i]["OrderId"]);
                        systemEntity.ParamFlag = dt.Rows[i]["ParamFlag"].ToString();
                        systemEntity.ParamFlagName = dt.Rows[i]["ParamFlagName"].ToString();

                        response.Record.Add(systemEntity);
                    }
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// 关系
        /// </summary>
        /// <returns></returns>
        public ResponseData GetFamilyListID()
        {
            ResponseData response = new ResponseData();

            StringBuilder sb = new StringBuilder();
            // Collapses CRM_CustomerRelationSet to one row per RelationName and takes the smallest
            // ID as its value. A repeated relation name therefore appears once, and the list is
            // ordered by that smallest ID.
            sb.Append("select min(ID) ParamValueID,  RelationName ParamValueName ");
            sb.Append("from CRM_CustomerRelationSet with(nolock) ");
            sb.Append("group by RelationName ");
            sb.Append("order by ParamValueID ");

            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                DataTable dt = new DataTable();
                DataSource.Query(sb.ToString(), null, dt);


                //记录数大于0
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        SystemParamEntity systemEntity = new SystemParamEntity();
                        systemEntity.ParamValue = dt.Rows[i]["ParamValueID"].ToString();
                        systemEntity.ParamValueName = dt.Rows[i]["ParamValueName"].ToString();

                        response.Record.Add(systemEntity);
                    }
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// 判断是否存在掌上新一验房功能IPad
        /// </summary>
        /// <returns></returns>
        public ResponseData IsExistsIPad(string udid)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                IsExistsEntity iseEntity = new IsExistsEntity();

                // Wraps the DAO's answer for the device identifier in an IsExistsEntity. A null or
                // empty udid is handed to the DAO as is.
                iseEntity.IsExists = salesDao.IsExistsIpad(udid);
                response.Record.Add(iseEntity);
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Builds the user's business menu from the menu rows and the permission map fetched for
        /// the fixed menu argument 250515 and the project, with projectId passed as text. Only
        /// menus whose permission value is exactly "1" are kept.
        /// </summary>
        public ResponseData GetMyBusiness(int userId,int specialPermission,int projectId)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                DataTable dt = salesDao.GetSalesMenuDt("250515");
                Dictionary<string, string> dic = salesDao.GetSalesControlPermission("250515", userId, projectId.ToString());
                if(dt!=null && dt.Rows.Count>0)//已认购和已签约换成已预定和已签约
                {
                    for(int i = 0; i < dt.Rows.Count; i++)
                    {
                        BusinessMenuEntity entity = new BusinessMenuEntity();
                        string MenuKey = dt.Rows[i]["MenuID"].ToString();
                        string MenuName = dt.Rows[i]["MenuName"].ToString();
                        // The two menus matched by name here are never returned, whatever their
                        // permission.
                        if (MenuName != "我的业务" && MenuName != "我的审核")
                        {
                            // With specialPermission 1, a permitted menu must also carry one of
                            // the two names tested on the next line. Any other value returns every
                            // permitted menu. A menu missing from the permission map is skipped in
                            // both branches.
                            if (specialPermission == 1)
                            {
                                if (dic.ContainsKey(MenuKey) && dic[MenuKey] == "1" && (MenuName == "预定" || MenuName == "签约"))
                                {
                                    entity.MenuId = MenuKey;
                                    // The display name wraps the menu name as 我 + name + 的, so a
                                    // menu named X shows as 我X的. StatusName keeps the bare name.
                                    entity.MenuName = "我" + MenuName + "的";
                                    entity.StatusName = MenuName;
                                    response.Record.Add(entity);
                                }
                            }
                            else {
                                if (dic.ContainsKey(MenuKey) && dic[MenuKey] == "1")
                                {
                                    entity.MenuId = MenuKey;
                                    entity.MenuName = "我" + MenuName + "的";
                                    entity.StatusName = MenuName;
                                    response.Record.Add(entity);
                                }
                               
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Lists pictures for a house from SalesMapDao.GetFloorOrHousePic. typeId chooses which
        /// name column labels each picture.
        /// </summary>
        public ResponseData GetFloorOrHousePic(int houseId, int typeId)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                DataTable dt = salesDao.GetFloorOrHousePic(houseId, typeId);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The IpadPicAddress setting is read once per call and prefixed to every
                    // non-empty URL. When the setting is absent the prefix is empty and URLs pass
                    // through unchanged.
                    string ipadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] == null ? "" : System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A null or empty URL column yields an empty url, and otherwise the result
                        // is prefix plus URL with no separator added. A prefix P/ with URL a.jpg
                        // gives P/a.jpg, while a prefix P with a.jpg gives Pa.jpg.
                        string url = dt.Rows[i].IsNull("URL") ? "" : dt.Rows[i]["URL"].ToString() == "" ? "" : ipadPicAddress + dt.Rows[i]["URL"].ToString();

                        HousePicEntity entity = new HousePicEntity();
                        // int.Parse throws on a null or non-integer HouseId. That ends the loop
                        // and returns -999 with the rows read so far.
                        entity.HouseId = int.Parse(dt.Rows[i]["HouseId"].ToString());
                        entity.Url = url;
                        // PicSize is forced to "0" whenever there is no URL, so the FileSize
                        // column is reported only for pictures that have an address.
                        entity.PicSize = url == "" ?"0": dt.Rows[i]["FileSize"].ToString();
                        // typeId 0 names the picture from RoomDetailName. Any other value,
                        // negative ones included, uses FloorPlanName.
                        if (typeId == 0)
                        {
                            entity.PicName = dt.Rows[i].IsNull("RoomDetailName") ? "" : dt.Rows[i]["RoomDetailName"].ToString();
                        }
                        else {
                            entity.PicName = dt.Rows[i].IsNull("FloorPlanName") ? "" : dt.Rows[i]["FloorPlanName"].ToString();
                        }
                        response.Record.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData GetProjectIntroduction(int projectId)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                DataTable dt = salesDao.GetProjectIntroduction(projectId);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ProjectIntroductionEntity entity = new ProjectIntroductionEntity();
                        // A null ProjectId maps to 0 and a null Category maps to an empty string.
                        // A non-integer ProjectId makes int.Parse throw, and the reply becomes
                        // -999.
                        entity.ProjectId = dt.Rows[i].IsNull("ProjectId") ? 0 : int.Parse(dt.Rows[i]["ProjectId"].ToString());
                        entity.Category = dt.Rows[i].IsNull("Category") ? "" : dt.Rows[i]["Category"].ToString(); 
                        response.Record.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData GetCategoryInfo(int projectId,string categoryName)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                DataTable dt = salesDao.GetCategoryInfo(projectId, categoryName);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string ipadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] == null ? "" : System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // There is no IsNull check on URL here, but a database null still ends as
                        // an empty url because DBNull's ToString returns an empty string.
                        string url =  dt.Rows[i]["URL"].ToString() == "" ? "" : ipadPicAddress + dt.Rows[i]["URL"].ToString();
                        CategoryInfoEntity entity = new CategoryInfoEntity();
                        entity.PicName = dt.Rows[i].IsNull("FileName") ? "" : dt.Rows[i]["FileName"].ToString();
                        entity.Url = url;
                        response.Record.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData GetCustomerInfo(int projectId, string customerName, string idNumber, string mobilePhone)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                DataTable dt = salesDao.CustomerClueSearch(projectId, customerName, idNumber, mobilePhone);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {                    
                        CustomerEntity entity = new CustomerEntity();
                        entity.ProjectName = dt.Rows[i]["PrecinctName"].ToString();
                        // CustomerID and ConsultantID go through int.Parse. A null or non-numeric
                        // value in either column stops the loop and turns the reply into -999,
                        // while the customers added before it are kept.
                        entity.CustomerID = int.Parse(dt.Rows[i]["CustomerID"].ToString());
                        entity.CustomerName = dt.Rows[i]["CustomerName"].ToString();
                        entity.ConsultantID = int.Parse(dt.Rows[i]["ConsultantID"].ToString());
                        entity.ConsultantName = dt.Rows[i]["ConsultantName"].ToString();
                        entity.GenderName = dt.Rows[i]["GenderName"].ToString();
                        entity.IDNumber = dt.Rows[i]["IDNumber"].ToString();
                        entity.IDTypeName = dt.Rows[i]["IDTypeName"].ToString();
                        entity.MobilePhone = dt.Rows[i]["MobilePhone"].ToString();
                        entity.HomePhone = dt.Rows[i]["HomePhone"].ToString(); 
                        response.Record.Add(entity);
                    }
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Lists check classes for the operator when templateIDs is null or empty, and otherwise
        /// for each template ID in a comma-separated list. Results for several templates are
        /// concatenated in input order, so a class under two listed templates, or a repeated ID,
        /// appears more than once.
        /// </summary>
        public ResponseData getCheckClasses(string templateIDs, long UserID)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckClass oCheckClass = new CCheckClass();
                List<CCheckClassBase> li = null;

                if (string.IsNullOrEmpty(templateIDs))
                {
                    li = oCheckClass.ListByUserOperator(UserID);
                    foreach (CCheckClassBase i in li)
                    {
                        CCheckClassBase item = i;
                        response.Record.Add(item);
                    }
                }
                else
                {
                    foreach (string templateIDTemp in templateIDs.Split(','))
                    {
                        long templateID = PublicFuction.CNullToInt64(templateIDTemp);
                        // Entries that convert to 0 or less are skipped without an error. A list
                        // holding only such entries returns success with an empty Record.
                        if (templateID <= 0)
                        {
                            continue;
                        }

                        // Matches classes whose AncestorID contains the ID wrapped in pipes.
                        // Template 5 matches |5| but not |15|. Rows come back ordered by OrderStr
                        // within each template.
                        li = oCheckClass.List(" where AncestorID like '%|" + templateID + "|%' Order By OrderStr asc ");
                        foreach (CCheckClassBase i in li)
                        {
                            CCheckClassBase item = i;
                            response.Record.Add(item);
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getInputAssists(long checkclassid)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckClassInputAssist oCheckClassInputAssist = new CCheckClassInputAssist();
                // Returns the input assists attached directly to one check class, found by
                // CheckClassID equality.
                List<CCheckClassInputAssistBase> li = oCheckClassInputAssist.List(" Where CheckClassID=" + checkclassid.ToString());
                foreach (CCheckClassInputAssistBase i in li)
                {
                    CCheckClassInputAssistBase item = i;
                    response.Record.Add(item);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getInputAssistsByCheckTemplate(long checkclassid)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckClassInputAssist oCheckClassInputAssist = new CCheckClassInputAssist();
                // Matches the ID wrapped in pipes inside AncestorID instead of by equality. It
                // therefore returns assists for every class that has this ID anywhere in its
                // ancestor path.
                List<CCheckClassInputAssistBase> li = oCheckClassInputAssist.List(" Where AncestorID like '%|" + checkclassid + "|%'");
                foreach (CCheckClassInputAssistBase i in li)
                {
                    CCheckClassInputAssistBase item = i;
                    response.Record.Add(item);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Lists check plans with IsPublish 1. The user filter is added only for a positive
        /// doUserId, and a non-positive precinctID switches to the precincts linked to userID.
        /// </summary>
        public ResponseData getCheckPlans(long doUserId, long precinctID, long userID)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckPlan oCheckPlan = new CCheckPlan();
                string strCondition = " where 1=1 and IsPublish=1 ";
                if (doUserId > 0)
                {
                    // A plan matches the user when DoUserID equals it, when DoUserIDs contains the
                    // ID with a comma on both sides, or when IsHasMaster is null or 0. Plans
                    // without that flag therefore match every user. DoUserIDs ",7,9," matches user
                    // 9, but "7,9" without the outer commas does not.
                    strCondition += " and  (a.DoUserID =" + doUserId.ToString() + " or  a.DoUserIDs like '%," + doUserId.ToString() + ",%' or isnull(a.IsHasMaster,0)=0 ) ";
                }
                if (precinctID > 0)
                {
                    strCondition += " and a.PrecinctID=" + precinctID;
                }
                else {
                    // With no precinct given, plans are limited to PrecinctID values listed as
                    // HouseID in CRM_OperatorHouse for OperatorCode = userID. A user with no rows
                    // there gets an empty list.
                    strCondition += " and a.PrecinctID in (SELECT HouseID FROM dbo.CRM_OperatorHouse WHERE OperatorCode= " + userID + ")";
                }
                List<CCheckPlanBase> li = oCheckPlan.List(strCondition);
                foreach (CCheckPlanBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getCheckPlanDetails(long checkPlanId)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckPlanDetail oCheckPlanDetail = new CCheckPlanDetail();
                // Returns every detail row whose CheckPlanID equals checkPlanId, with no other
                // filter.
                string strCondition = " where a.CheckPlanID=" + checkPlanId.ToString();
                List<CCheckPlanDetailBase> li = oCheckPlanDetail.List(strCondition);
                foreach (CCheckPlanDetailBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getCheckResults(long planId, long houseId, long projectId)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckResult oCheckDetail = new CCheckResult();
                // Each non-positive argument drops its filter, so all three at 0 leave where 1=1
                // and list every check result. planId is compared with CheckPlanDetailID and
                // projectId with PrecinctID.
                string strCondition = " where 1=1 ";
                if (planId > 0)
                {
                    strCondition += " and CheckPlanDetailID=" + planId.ToString();
                }

                if (houseId > 0)
                {
                    strCondition += " and CheckHouse_CheckResult.HouseID=" + houseId.ToString();
                }

                if (projectId > 0)
                {
                    strCondition += " and CheckHouse_CheckResult.PrecinctID=" + projectId.ToString();
                }

                List<CCheckResultBase> li = oCheckDetail.List(strCondition);
                foreach (CCheckResultBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getCheckResultsLog(long HouseID, long CheckPlanID, long CheckResultID)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
               
                CCheckHouse_CheckResultLog checkLog = new CCheckHouse_CheckResultLog();
                // Copies the log rows returned for the house, plan and result IDs into Record, in
                // the order the list gives them.
                List<CCheckHouse_CheckResultLogBase> li = checkLog.ListCheckResultLog(HouseID, CheckPlanID, CheckResultID);
                foreach (CCheckHouse_CheckResultLogBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getCheckResultDetails(long planId, long houseId, long projectId)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckResult oCheckResult = new CCheckResult();
                // Builds the same optional filters as getCheckResults, each prefixed with
                // CheckHouse_CheckResult, but reads through ListDetail instead of List.
                string strCondition = " where 1=1 ";
                if (planId > 0)
                {
                    strCondition += " and CheckHouse_CheckResult.CheckPlanDetailID=" + planId.ToString();
                }

                if (houseId > 0)
                {
                    strCondition += " and CheckHouse_CheckResult.HouseID=" + houseId.ToString();
                }

                if (projectId > 0)
                {
                    strCondition += " and CheckHouse_CheckResult.PrecinctID=" + projectId.ToString();
                }

                List<CCheckResultBase> li = oCheckResult.ListDetail(strCondition);
                foreach (CCheckResultBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getFloorPlan(long doUserId, long projectId)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCHouseFloor oHouseFloor = new CCHouseFloor();
                // Returns the HouseFloor list that LoadProject builds for the user and the
                // project.
                List<HouseFloor> li = oHouseFloor.LoadProject(doUserId, projectId);
                foreach (HouseFloor i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData updateCheckResult(string master,string details)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData deleteCheckResult(long id)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {

            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData deleteCheckResultDetail(long id)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {

            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData uploadCheckResultFile(long houseId, long contentId,HttpFileCollection files)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                // Saves under the site's Upload/CheckHouse folder with houseId/contentId as the
                // target. Only the house folder is created here, and the full path including
                // contentId is handed to SaveAsFile.
                string path = HttpContext.Current.Server.MapPath("~/Upload/CheckHouse/");
                string pathHouse = Path.Combine(path.ToString(), houseId.ToString());
                if (!Directory.Exists(pathHouse))
                {
                    Directory.CreateDirectory(pathHouse);
                }
                string pathContent = Path.Combine(pathHouse.ToString(), contentId.ToString());
                // Only files[0] is saved and any further files are ignored. An empty collection
                // makes the indexer throw, which returns -999.
                HttpPostedFile file2 = files[0];
                COSystemLib.Tools.FileUoload.SaveAsFile(file2, pathContent);
            
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Accepts a recheck upload for one house and plan detail. It first rejects with -9 or -10
        /// when a stored check-in or recheck check-in time is newer than the client's copy. It then
        /// stamps a new recheck check-in time, returning -11 if that update fails. Finally it
        /// deletes the old recheck records of the sent result and inserts the sent ones, parents
        /// first.
        /// </summary>
        public ResponseData uploadOneReCheck(checkResultEntity oCheckResult)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckResult oCheckResultBLL = new CCheckResult();
                // The client's time gets .999 appended, and any row with a later CheckInTime
                // counts as a conflict. Stored times in the same second as the client's time are
                // therefore not treated as newer. A null stored time falls back to the early
                // ISNULL default.
                string strCondition = "where CheckHouse_CheckResult.HouseID = " + oCheckResult.houseID +
                    " and  CheckHouse_CheckResult.CheckPlanDetailID = " + oCheckResult.checkPlanDetailID +
                    " and isnull(CheckInTime,'1900-1-1')> '" + oCheckResult.checkInTime + ".999' Order by ID desc";
                List<CCheckResultBase> li = oCheckResultBLL.List(strCondition);
                if (li.Count > 0)
                {
                    response.NWRespCode = "-9";
                    response.NWErrMsg = "[冲突]他人已经更新验房信息,前先同步！";
                    return response;
                }

                // Runs the same test on ReCheckCheckInTime, reported as -10. It runs only after
                // the check-in test has passed.
                strCondition = "where CheckHouse_CheckResult.HouseID = " + oCheckResult.houseID +
                    " and  CheckHouse_CheckResult.CheckPlanDetailID = " + oCheckResult.checkPlanDetailID +
                    " and isnull(ReCheckCheckInTime,'1900-1-1')> '" + oCheckResult.ReCheckCheckInTime + ".999' Order by ID desc";

                li = oCheckResultBLL.List(strCondition);
                if (li.Count > 0)
                {
                    response.NWRespCode = "-10";
                    response.NWErrMsg = "[冲突]他人已经更新复检信息,前先同步！";
                    return response;
                }


                DateTime checkInTime = DateTime.Now;

                checkUploadResultEntity checkUploadResult = new checkUploadResultEntity();

                // The new recheck time comes from the server clock and is returned in checkintime
                // only when the update succeeds. By this point the conflict tests have already
                // passed.
                if (oCheckResultBLL.UpdateReCheckCheckInTime(oCheckResult.houseID, oCheckResult.checkPlanDetailID, checkInTime))
                {
                    checkUploadResult.checkintime = checkInTime;
                }
                else {
                    response.NWRespCode = "-11";
                    response.NWErrMsg = "更新签入时间失败！";
                    return response;
                
                }

                checkUploadResult.checkresultid = 0;
                checkUploadResult.detailsid = new List<long>();
                // With no Detailes the reply is 0000 and Record stays empty, even though the
                // recheck time has already been updated.
                if (oCheckResult.Detailes != null)
                {
                    //先删除数据
                    //1.找到旧的id
                    CCheckResultDetail oCheckResultDetail = new CCheckResultDetail();
                    // Old detail rows are found by the result ID the client sent
                    // (oCheckResult.id), not by the house and plan detail tested above.
                    List<CCheckResultDetailBase> details = oCheckResultDetail.List(oCheckResult.id);

                    StringBuilder detailids = new StringBuilder();
                    detailids.Append("(");
                    foreach (CCheckResultDetailBase detail in details)
                    {
                        detailids.Append(detail.ID + ",");
                    }

                    // The closing 0 keeps the list free of a trailing comma and non-empty. Details
                    // 12 and 15 give (12,15,0), and no details give (0).
                    detailids.Append("0)");
                    //2.删除
                    CCheckResultDetailRecode oCheckResultDetailRecode = new CCheckResultDetailRecode();
                    // The deletion runs once, before any of the inserts below.
                    oCheckResultDetailRecode.DeleteReCheck(detailids.ToString());

                    checkUploadResult.checkresultid = oCheckResult.id;

                    CCheckHouse_TaskContactDetail oCompTaskContactDetail = new CCheckHouse_TaskContactDetail();
                    foreach (checkResultDetailEntity item in oCheckResult.Detailes)
                    {
                        //记录父记录关系,item.type =5 为父记录
                        Dictionary<long, int> relatedata = new Dictionary<long, int>();
                        // Recodes with type 5 are the parents. relatedata maps each parent's
                        // ipadId to the ID its insert returned, and it is rebuilt for every
                        // detail, so parent links are matched only within one detail. A null
                        // Recodes list throws here and gives -999.
                        List<checkResultDetailRecodeEntity> lstParent = item.Recodes.FindAll(e => e.type == 5);

                        //增加父记录
                        //下一步,添加子记录
                        if (lstParent != null && lstParent.Count > 0)
                        {
                            // A detail whose DoResult is "3" also has its result written through
                            // UpdateDoResult with the detail id. This happens only for details
                            // that carry at least one parent.
                            if (item.DoResult == "3")
                            {
                                oCompTaskContactDetail.UpdateDoResult(item.id, item.DoResult);
                            }

                            foreach (checkResultDetailRecodeEntity entity in lstParent)
                            {
                                checkResultDetailRecodeEntity oRecord = entity;
                                int recodeid = 0;
                                AddCheckResultDetailRecode(oRecord, item.id, out recodeid);
                                // Only the first parent with a given ipadId enters the map. A
                                // later parent with the same ipadId is still inserted but is not
                                // tracked.
                                if (!relatedata.ContainsKey(oRecord.ipadId))
                                {
                                    relatedata.Add(oRecord.ipadId, recodeid);
                                }
                            }

                            //增加子记录
                            foreach (checkResultDetailRecodeEntity entity in item.Recodes)
                            {
                                checkResultDetailRecodeEntity oRecord = entity;
                                // This pass walks every recode, parents included, and inserts each
                                // one whose ipadParentId is the ipadId of a parent inserted above.
                                // Recodes whose parent is absent are dropped. The stored parent
                                // link remains the client's ipadParentId, because the new IDs in
                                // the map are not passed on.
                                if (relatedata.ContainsKey(oRecord.ipadParentId))
                                {
                                    int recodeid = 0;
                                    AddCheckResultDetailRecode(oRecord, item.id, out recodeid);
                                }
                            }
                        }
                    }

                    // checkresultid echoes the client's result ID, and detailsid stays empty on
                    // this path.
                    response.Record.Add(checkUploadResult);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }



        /// <summary>
        /// 验房完成保存
        /// </summary>
        /// <param name="oRecord">房间情况</param>
        private void AddCheckResultDetailRecode(checkResultDetailRecodeEntity oRecord, long resultDetailID, out int recodeid)
        {
            // Copies one client recode into a CCheckResultDetailRecodeBase, turning numeric fields
            // into text, and inserts it under resultDetailID. The new row ID comes back in
            // recodeid. User IDs and dates are taken as sent, without the fallbacks that
            // uploadOneCheck applies.
            CCheckResultDetailRecode oResultRecodeRecode = new CCheckResultDetailRecode();
            CCheckResultDetailRecodeBase record = new CCheckResultDetailRecodeBase();
            record.CheckResultDetailID = resultDetailID.ToString();
            record.Type = oRecord.type.ToString();
            record.OrderID = oRecord.orderID.ToString();
            record.Content = oRecord.content;
            record.Remark = oRecord.remark;
            record.AssistID = oRecord.assistId.ToString();
            record.AssistName = oRecord.assistName;
            record.CreateUserID = oRecord.CreateUserID.ToString();
            record.CreateDate = oRecord.CreateDate;
            record.UpdateUserID = oRecord.UpdateUserID.ToString();
            record.UpdateDate = oRecord.UpdateDate;
            record.ipadId = oRecord.ipadId.ToString();
            record.ipadParentId = oRecord.ipadParentId.ToString();
            record.ipadLinkId = oRecord.ipadLinkId.ToString();
            record.IsSolved = oRecord.IsSolved;
            oResultRecodeRecode.Add(record, out recodeid);
        }
        /// <summary>
        /// Saves a first check as one result row, then one detail row per item, with one recode row
        /// per recode under it. Record gets a checkUploadResultEntity holding the new result ID,
        /// the client's check-in time and the detail IDs. Index n of detailsid is the ID stored for
        /// Detailes[n].
        /// </summary>
        public ResponseData uploadOneCheck(checkResultEntity oCheckResult)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            int checkresultid = 0;

            try
            {
                CCheckResultBase checkResultEntity = new CCheckResultBase();
                // The client's customerName is overwritten with houseOwner before it is copied, so
                // the stored customer name comes from the house owner field.
                oCheckResult.customerName = oCheckResult.houseOwner;
                checkResultEntity.CustomerName = oCheckResult.customerName;
                checkResultEntity.CheckPlanDetailID = oCheckResult.checkPlanDetailID.ToString();
                checkResultEntity.HouseID = oCheckResult.houseID.ToString();
                checkResultEntity.CustomerPhone = oCheckResult.customerPhone;
                checkResultEntity.Agent = oCheckResult.agent;
                checkResultEntity.AgentPhone = oCheckResult.agentPhone;
                checkResultEntity.BeginDate = oCheckResult.beginDate;
                checkResultEntity.EndDate = oCheckResult.endDate;
                checkResultEntity.Result = oCheckResult.result.ToString();
                checkResultEntity.DoUserID = oCheckResult.doUserID.ToString();
                checkResultEntity.ResultContent = oCheckResult.resultContent;
                checkResultEntity.Remark = oCheckResult.remark;
                // The create and update user are both doUserID, and both dates are the same server
                // time. The detail rows below reuse these values.
                checkResultEntity.CreateUserID = oCheckResult.doUserID.ToString();
                checkResultEntity.CreateDate = DateTime.Now;
                checkResultEntity.UpdateUserID = oCheckResult.doUserID.ToString();
                checkResultEntity.UpdateDate = DateTime.Now;
                checkResultEntity.HouseName = oCheckResult.houseName;
                checkResultEntity.PrecinctID = oCheckResult.projectId.ToString();
                checkResultEntity.CheckInTime = oCheckResult.checkInTime;
                checkResultEntity.CheckNo = oCheckResult.isRecheck;

                CCheckResult resultClass = new CCheckResult();

                int recodeid = 0;
                // Add returns the new result ID and a second code in recodeid, and the value 9 is
                // tested next.
                resultClass.Add(checkResultEntity, out checkresultid, out recodeid);
                

                checkUploadResultEntity checkUploadResult = new checkUploadResultEntity();
                checkUploadResult.checkresultid = 0;
                checkUploadResult.detailsid = new List<long>();

                // recodeid 9 aborts with the conflict reply -9 before any detail is written, and
                // Record stays empty.
                if (recodeid == 9)
                {
                    response.NWRespCode = "-9";
                    response.NWErrMsg = "[冲突]他人已经更新验房信息,前先同步！";
                    return response;
                    
                }
               


                // A non-positive checkresultid or a null Detailes ends with 0000 and an empty
                // Record, because the upload entity is added only inside this block.
                if (checkresultid > 0 && oCheckResult.Detailes != null)
                {
                    
                    checkUploadResult.checkresultid = checkresultid;
                    checkUploadResult.checkintime = checkResultEntity.CheckInTime;
                    //检查结果子项
                    CCheckResultDetail oResultDetailBLL = new CCheckResultDetail();
                    CCheckResultDetailRecode oResultRecodeRecode = new CCheckResultDetailRecode();
                    foreach (checkResultDetailEntity item in oCheckResult.Detailes)
                    {
                        CCheckResultDetailBase checkResultDetailEntity = new CCheckResultDetailBase();
                        checkResultDetailEntity.CheckResultID = checkresultid.ToString();
                        checkResultDetailEntity.Result = item.result.ToString();
                        checkResultDetailEntity.CheckClassID = item.checkClassId.ToString();
                        checkResultDetailEntity.InputAssistName = item.inputAssistName;
                        checkResultDetailEntity.Remark = item.remark;
                        checkResultDetailEntity.Position = PublicFuction.CNullToStr(item.Position);
                        checkResultDetailEntity.CreateUserID = checkResultEntity.CreateUserID;
                        checkResultDetailEntity.CreateDate = checkResultEntity.CreateDate;
                        checkResultDetailEntity.UpdateUserID = checkResultEntity.UpdateUserID;
                        checkResultDetailEntity.UpdateDate = checkResultEntity.UpdateDate;
                        int detailid = 0;

                        oResultDetailBLL.Add(checkResultDetailEntity, out detailid);

                        foreach (checkResultDetailRecodeEntity item2 in item.Recodes)
                        {
                            //保存检查问题项目
                            CCheckResultDetailRecodeBase detailRecode = new CCheckResultDetailRecodeBase();
                            detailRecode.CheckResultDetailID = detailid.ToString();
                            detailRecode.Type = item2.type.ToString();
                            detailRecode.OrderID = item2.orderID.ToString();
                            detailRecode.Content = item2.content;
                            detailRecode.Remark = item2.remark;
                            detailRecode.AssistID = item2.assistId.ToString();
                            detailRecode.AssistName = item2.assistName;
                            // Each recode keeps its own user IDs and dates when they are set. A
                            // user ID of 0 or less, or a date equal to default(DateTime), falls
                            // back to the result's doUserID and server time.
                            detailRecode.CreateUserID = item2.CreateUserID > 0 ? item2.CreateUserID.ToString() : checkResultEntity.CreateUserID;
                            detailRecode.CreateDate = item2.CreateDate == default(DateTime) ? checkResultEntity.CreateDate : item2.CreateDate;
                            detailRecode.UpdateUserID = item2.UpdateUserID >0 ? item2.UpdateUserID.ToString() : checkResultEntity.UpdateUserID;
                            detailRecode.UpdateDate = item2.UpdateDate == default(DateTime) ? checkResultEntity.UpdateDate : item2.UpdateDate;
                            detailRecode.ipadId = item2.ipadId.ToString();
                            detailRecode.ipadParentId = item2.ipadParentId.ToString();
                            detailRecode.ipadLinkId = item2.ipadLinkId.ToString();
                            detailRecode.IsSolved = item2.IsSolved;
                            int recodeid2 = 0;
                            oResultRecodeRecode.Add(detailRecode, out recodeid2);




                        }
                        // The detail ID is appended after all of its recodes are saved, which
                        // keeps detailsid in the same order as Detailes.
                        checkUploadResult.detailsid.Add(detailid);
                        detailid = 0;
                    }

                    response.Record.Add(checkUploadResult);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getCheckStatusSummary(long checkPlanID)
        { 
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckSummary oCheckResult = new CCheckSummary();
                
                // Returns the summary rows that ListSummary computes for one plan.
                List<CCheckSummaryBase> li = oCheckResult.ListSummary(checkPlanID);
                foreach (CCheckSummaryBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }



        public ResponseData getCheckStatusClassItemSummary(long checkPlanID,string beginDate,string endDate)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckSummary oCheckResult = new CCheckSummary();

                // beginDate and endDate are parsed with DateTime.Parse under the server's current
                // culture. A null or unparsable string throws, which becomes -999.
                List<CCheckSummaryBase> li = oCheckResult.ListClassSummary(checkPlanID, DateTime.Parse(beginDate), DateTime.Parse(endDate));
                foreach (CCheckSummaryBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getCheckStatusProblemSummary(long checkPlanID, string beginDate, string endDate,string problemType)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                CCheckSummary oCheckResult = new CCheckSummary();

                // problemType is passed through as text, together with the parsed date range.
                List<CCheckSummaryBase> li = oCheckResult.ListProblemSummary(checkPlanID, DateTime.Parse(beginDate), DateTime.Parse(endDate),problemType);
                foreach (CCheckSummaryBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }


        /// <summary>
        /// Uses the same date handling as the other summary methods, with summaryType converted to
        /// EnumCheckStatusHistoryOptions before ListHistorySummary is called.
        /// </summary>
        public ResponseData getCheckStatusHistorySummary(long checkPlanID, string beginDate, string endDate, int summaryType)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            EnumCheckStatusHistoryOptions summary = default(EnumCheckStatusHistoryOptions);

            try
            {
                try
                {
                    summary = (EnumCheckStatusHistoryOptions)summaryType;
                }
                catch (Exception)
                {

                    summary = default(EnumCheckStatusHistoryOptions);
                }

                CCheckSummary oCheckResult = new CCheckSummary();

                List<CCheckSummaryBase> li = oCheckResult.ListHistorySummary(checkPlanID, DateTime.Parse(beginDate), DateTime.Parse(endDate),summary);
                foreach (CCheckSummaryBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public ResponseData getCheckStatusClassSummary(long checkPlanID, string beginDate, string endDate)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            
            try
            {
                CCheckSummary oCheckResult = new CCheckSummary();
                // Class-level status summary for one plan over the parsed date range.
                List<CCheckSummaryBase> li = oCheckResult.ListCheckStatusClassSummary(checkPlanID, DateTime.Parse(beginDate), DateTime.Parse(endDate));
                foreach (CCheckSummaryBase i in li)
                {
                    response.Record.Add(i);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "-999";
                response.NWErrMsg = "处理失败！" + ex.Message;
            }

            return response;
        }

        public long GetCheckPlanDetailFloorPicID(long CheckPlanDetailID)
        {
            // Follows a plan detail to its house, room and room detail, and returns PattenGraph
            // from the first row as a long. The joins are LEFT, so a plan detail with no room
            // still yields a row with a null value, while an ID that matches no plan detail yields
            // 0. There is no catch here.
            string strsql = @"SELECT rd.PattenGraph FROM dbo.CheckHouse_CheckPlanDetail cpd 
                              LEFT JOIN dbo.CRM_HouseInfo hi ON hi.ID = cpd.HouseID
                              LEFT JOIN dbo.CRM_RoomInfo ri ON ri.HouseID = hi.ID
                              LEFT JOIN dbo.CRM_RoomDetail rd ON rd.ID = ri.RoomDetailID
                              WHERE cpd.ID="+CheckPlanDetailID;
            DataTable dt = new DataTable();
            DataSource.Query(strsql,null,dt);
            long result = 0;
            if (dt.Rows.Count > 0) {
                result =  PublicFuction.CNullToInt64(dt.Rows[0][0]);

            }

            return result;

        }

        /// <summary>
        /// 动态表单专用，可以逐步替换老方法
        /// </summary>
        /// <param name="TemplateIDs"></param>
        /// <returns></returns>
        public List<CCheckTemplateDetailBase> GetTemplateDetailList(string TemplateIDs)
        {
            CCheckTemplateDetail oDetailClass = new CCheckTemplateDetail();

            List<string> templateIDList = new List<string>();
            // A null TemplateIDs is treated as an empty string. Each entry is converted to a long
            // and back to text, so the IN list holds only numbers: " 4, 7" becomes in(4,7).
            foreach (string templateIDTemp in (TemplateIDs ?? "").Split(','))
            {
                templateIDList.Add(PublicFuction.CNullToInt64(templateIDTemp.Trim()).ToString());
            }

            // The condition starts with and rather than where, unlike the conditions passed to the
            // other List calls in this class.
            return oDetailClass.List(" and TemplateID in(" + string.Join(",", templateIDList.ToArray()) + ")");
           


        }


        /// <summary>
        /// 判断苹果IPad手机对应的人员当前是否可以签约
        /// </summary>
        /// <param name="houseid"></param>
        /// <param name="mobilephone"></param>
        /// <returns></returns>
        public ResponseData CheckHouseIDAndPhone(int houseid, string mobilephone)
        {
            //判断房间号和手机号是否吻合
            string strsql = @"
SELECT 1 FROM dbo.Sales_Contract  a
JOIN Sales_ContractCustomer b ON a.ID = b.ContractID
JOIN Wygl_Tenement_IndividualInfo c ON b.CustomerID = c.CustomerID
WHERE a.IsCanceled =0 AND a.IsSubmitCheck = 2 AND a.BStatus = 0 
AND c.MobilePhone = @MobilePhone
AND a.HouseID = @HouseID";
            // Both values are bound as parameters. A row exists only for a contract on this house
            // that is not canceled and has IsSubmitCheck 2 and BStatus 0, with a linked customer
            // whose mobile phone matches.
            ParameterList pl = new ParameterList();
            pl.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 100, mobilephone);
            pl.addParameter("@HouseID", System.Data.SqlDbType.Int, 0, houseid);
            DataTable dt = new DataTable();
            DataSource.Query(strsql, pl, dt);

            ResponseData response = new ResponseData();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            response.Record = new List<object>();
            // Record holds a single boolean, true when at least one such contract exists. A query
            // failure is not caught here.
            if (dt.Rows.Count > 0)
            {
                response.Record.Add(true);

            }
            else {
                response.Record.Add(false);
            
            }

            return response;

        }



        /// <summary>
        /// 苹果IPAD：客户身份认证
        /// </summary>
        public ResponseData CheckOwner(QueryEntity queryEntity)
        {
            

            // Runs Wygl_Tenement_Sales_CheckOwner and reads results back from the same list by
            // position, so the order of these addParameter calls matters. Position 0 is @ErrMsg,
            // and positions 6 to 18 run from @CheckIDNumber to @CustomerRealName. Inserting or
            // removing a parameter before position 18 shifts every read below.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, queryEntity.HouseID);
            pl.addParameter("@IdNumber", System.Data.SqlDbType.NVarChar, 255, queryEntity.IdNumber);
            pl.addParameter("@MobilePhone", System.Data.SqlDbType.NVarChar, 100,queryEntity.MobilePhone);
            pl.addParameter("@CustomerName", System.Data.SqlDbType.NVarChar, 100,queryEntity.CustomerName);
            pl.addParameter("@IdentityType", System.Data.SqlDbType.Int, 100, queryEntity.IdentityType);
            // The parameters from here through @CustomerRealName get no value. They are the ones
            // read back after the call.
            pl.addParameter("@CheckIDNumber", System.Data.SqlDbType.Int, 100);
            pl.addParameter("@CheckCustomerName", System.Data.SqlDbType.Int, 100);
            pl.addParameter("@CheckMobilePhone", System.Data.SqlDbType.Int, 100);
            pl.addParameter("@CustomerID", System.Data.SqlDbType.Int, 100);

            pl.addParameter("@UUID", System.Data.SqlDbType.NVarChar,100);
            pl.addParameter("@Amount", System.Data.SqlDbType.Decimal,18);
            pl.addParameter("@DeliverDate", System.Data.SqlDbType.DateTime, 100);

            pl.addParameter("@IDType", System.Data.SqlDbType.BigInt, 0);
            pl.addParameter("@IdCar", System.Data.SqlDbType.NVarChar, 100);
            pl.addParameter("@Gender", System.Data.SqlDbType.Int, 0);
            pl.addParameter("@Birthday", System.Data.SqlDbType.VarChar, 100);
            pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0);
            pl.addParameter("@CustomerRealName", System.Data.SqlDbType.NVarChar, 500);

            pl.addParameter("@RelationName", System.Data.SqlDbType.VarChar, 0, queryEntity.RelationName);/*客户关系*/
            pl.addParameter("@CustomerKind", System.Data.SqlDbType.Int, 0, queryEntity.CustomerKind);/*客户角色*/
            pl.addParameter("@RentStartDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(queryEntity.RentStartDate));/*起租日期*/
            pl.addParameter("@RentEndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(queryEntity.RentEndDate));/*到期日期*/

            // @DecryptMobilePhone is added last and only for a non-empty phone, so whether it is
            // present does not shift the positions read below.
            if (PublicFuction.CNullToStr(queryEntity.MobilePhone) != "")
            {
                pl.addParameter("@DecryptMobilePhone", System.Data.SqlDbType.VarChar, 50, PublicFuction.Decrypt(queryEntity.MobilePhone));
            }

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_Sales_CheckOwner", pl);

            ResponseData response = new ResponseData();
            CheckData data = new CheckData();
            response.Record = new List<object>();

            response.NWRespCode = "0000";
            response.NWErrMsg = "认证成功";

            // A return code other than 100 gives 0001 with the @ErrMsg text. The method still goes
            // on to read the outputs, stamp AuthDate and add CheckData.
            if (rc.Code != 100)
            {
                response.NWRespCode = "0001";
                response.NWErrMsg = pl.getParameter(0).Value.ToString();
            }

            // Positions map as follows: 6 CheckIDNumber, 7 CheckCustomerName, 8 CheckMobilePhone,
            // 9 CustomerID, 10 UUID, 11 Amount, 12 DeliverDate, 13 IDType, 14 IdCar (read into
            // IdNumber), 15 Gender, 16 Birthday, 17 PrecinctID, 18 CustomerRealName.
            data.CheckIDNumber = pl.getParameter(6).Value.ToString();
            data.CheckCustomerName = pl.getParameter(7).Value.ToString();
            data.IdNumber = pl.getParameter(14).Value.ToString();
            data.CheckMobilePhone = pl.getParameter(8).Value.ToString();
            data.CustomerID = pl.getParameter(9).Value.ToString();
            data.UUID = pl.getParameter(10).Value.ToString();
            data.Amount = pl.getParameter(11).Value.ToString();
            data.DeliverDate = pl.getParameter(12).Value.ToString();
            data.IDType = pl.getParameter(13).Value.ToString();
            data.Gender = pl.getParameter(15).Value.ToString();
            data.Birthday = pl.getParameter(16).Value.ToString();
            data.PrecinctID = pl.getParameter(17).Value.ToString();
            data.CustomerRealName = pl.getParameter(18).Value.ToString();

            //更新外部客户ID
            string ExternalUserID = PublicFuction.CNullToStr(queryEntity.ExternalUserID);
            string updateuser = "";
            ParameterList updatePl = null;
            // With an ExternalUserID, the update also stores that ID and ExternalDate. The
            // external ID is bound as a parameter, while the customer ID from position 9 is
            // formatted into the text as an int. Without one, only AuthDate is set and updatePl
            // stays null.
            if(ExternalUserID!="")
            {
                updateuser = @"
                    update Wygl_tenement_CustomerInfo set AuthDate=getdate(),ExternalUserID=@ExternalUserID,ExternalDate=getdate() where ID={0}";

                updateuser = string.Format(updateuser, PublicFuction.CNullToInt(pl.getParameter(9).Value));
                updatePl = new ParameterList();
                updatePl.addParameter("@ExternalUserID", System.Data.SqlDbType.NVarChar, 0, ExternalUserID);
            }else{
            updateuser = "update Wygl_tenement_CustomerInfo set AuthDate=getdate() where ID=" + PublicFuction.CNullToInt(pl.getParameter(9).Value);
            }
            // This update runs on every call, whatever the return code.
            DataSource.Execute(updateuser, updatePl);

            //查询房间状态
            string strsql = @"select isnull(sp.ParamValueName,'') RoomStatusName ,isnull(a.SpecialIdentity,0) RoomStatusValue 
from CRM_CustomerBusiness a with(nolock)
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.CustomerID
inner join System_ParamValue sp with(nolock) on sp.ParamTypeID='1006' and sp.ParamValue=a.SpecialIdentity
where b.ID={0}";
            // The customer row ID from position 9 selects CRM_CustomerBusiness rows through the
            // customer join, and SpecialIdentity is named through System_ParamValue type 1006.
            // Only the first row is used, and no row leaves both status fields null.
            strsql = string.Format(strsql, PublicFuction.CNullToInt(pl.getParameter(9).Value));
            DataTable dt1 = new DataTable();
            DataSource.Query(strsql,null,dt1);
            if(dt1!=null && dt1.Rows.Count>0){
            data.RoomStatusName = PublicFuction.CNullToStr(dt1.Rows[0][0]);
            data.RoomStatusValue = PublicFuction.CNullToStr(dt1.Rows[0][1]);
            }

            //查询用户能查询到的房间信息
            if (PublicFuction.CNullToInt(pl.getParameter(9).Value) > 0
                && PublicFuction.CNullToInt(queryEntity.IsManage) > 0)
            {
                // The house list is fetched only for a positive customer ID with IsManage above 0.
                // ConvertHelper turns the table into HouseInfoEntityObj rows.
                DataTable houseListDT = GetHouseByCustomerIDMethod(PublicFuction.CNullToStr(pl.getParameter(9).Value));
                List<HouseInfoEntityObj> lists = new List<HouseInfoEntityObj>();
                lists = ConvertHelper<HouseInfoEntityObj>.FillModel(houseListDT);
                data.HouseLists = lists;
            }
      

            response.Record.Add(data);

            return response;
        }



        /// <summary>
        /// Runs Wygl_Tenement_CustomerInfo_GetHouseCustomers with the customer ID bound as text and
        /// returns the filled table. The parameters are cleared after the call, and the return code
        /// is not inspected.
        /// </summary>
        public DataTable GetHouseByCustomerIDMethod(string CustomerID)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 0, CustomerID);
            DataSource.RunProc("Wygl_Tenement_CustomerInfo_GetHouseCustomers", pl, dt);
            pl.clareParameters();
            return dt;
        }


        /// <summary>
        /// 根据手机号和证件号查询客户ID，并修改客户证件OR修改客户联系方式OR根据客户证件ID创建数据
        /// </summary>
        public ResponseData UptinfoPhoneOrCarId(QueryEntity queryEntity)
        {

            // Runs Wygl_Tenement_Sales_uptinfo and takes its return code as the result. A code of
            // -1 or lower is a failure reported with @ErrMsg. Any other code is used as the
            // customer row ID for the lookups and the AuthDate update that follow.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, queryEntity.HouseID);
            pl.addParameter("@MobilePhone", System.Data.SqlDbType.NVarChar, 100, queryEntity.MobilePhone);
            pl.addParameter("@CustomerName", System.Data.SqlDbType.NVarChar, 100, queryEntity.CustomerName);
            pl.addParameter("@IDType", System.Data.SqlDbType.Int, 100, queryEntity.IDType);
            pl.addParameter("@IDNumber", System.Data.SqlDbType.NVarChar, 100, queryEntity.IdNumber);
            pl.addParameter("@CarId", System.Data.SqlDbType.NVarChar, 100);
            pl.addParameter("@IdentityType", System.Data.SqlDbType.Int, 4, queryEntity.IdentityType);
            pl.addParameter("@Type", System.Data.SqlDbType.Int, 4, queryEntity.Type);
            pl.addParameter("@FromSource", System.Data.SqlDbType.Int, 4, queryEntity.FromSource);
            pl.addParameter("@RelationName", System.Data.SqlDbType.VarChar, 50, queryEntity.RelationName);

            pl.addParameter("@IsManage", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(queryEntity.IsManage));


            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_Sales_uptinfo", pl);

            ResponseData response = new ResponseData();
            string roomname = "";
            string roomvalue = "";
            // On failure only the code and the message are set. Record is not created and no
            // update runs.
            if (rc.Code <= -1)
            {
                response.NWRespCode = "0001";
                response.NWErrMsg = pl.getParameter(0).Value.ToString();
            }
            else
            {
                response.NWRespCode = "0000";
                response.NWErrMsg = "处理成功";

                DataTable dt = new DataTable();
                // IdentityType "1" always gets a Record list. Other values get one only when
                // IsManage is 1, and otherwise the reply carries codes but no Record set here.
                if (queryEntity.IdentityType == "1")
                {
                    response.Record = new List<object>();
                    //如果是公司，取群组对象的联系人，并且返回联系人对于的客户ID

                    //根据customerName和phone号查询最匹配的群组客户ID
                    if (new SystemCompany().CompanyID == 194) 
                    {
                    // Only when SystemCompany's CompanyID is 194 is the customer found by name and
                    // phone instead of by the return code. The search takes the row with the
                    // highest ID whose name matches and whose individual MobilePhone or group
                    // LinkPhone equals the phone. A match is returned as FamilyCustomerID, and no
                    // match returns the bare return code.
                    string strsql = @"select top 1 a.ID from Wygl_tenement_CustomerInfo a with(nolock) 
left join Wygl_Tenement_IndividualInfo b with(nolock) on a.ID=b.CustomerID
left join Wygl_Tenement_GroupInfo c with(nolock) on c.CustomerID=a.ID
where a.CustomerName=@CustomerName and (b.MobilePhone=@MobilePhone or c.LinkPhone=@MobilePhone) order by a.ID desc";
                    string bPhone = PublicFuction.CNullToStr(queryEntity.MobilePhone);
                    ParameterList queryPl = new ParameterList();
                    queryPl.addParameter("@CustomerName", System.Data.SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(queryEntity.CustomerName));
                    queryPl.addParameter("@MobilePhone", System.Data.SqlDbType.NVarChar, 0, bPhone);
                    DataSource.Query(strsql, queryPl, dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string CustomerID = PublicFuction.CNullToStr(dt.Rows[0][0]);


                        FamilyCustomerID familyid = new FamilyCustomerID { CustomerID = CustomerID };

                        response.Record.Add(familyid);
                    }
                    else
                    {
                        // Record then holds an int rather than an object, so this reply's Record
                        // can carry either shape.
                        response.Record.Add(rc.Code);
                    }
                    }
                    else {

                        // For other companies, IsManage 1 returns an ExternalCustomer with room
                        // status, and any other IsManage value returns the bare return code.
                        if (PublicFuction.CNullToInt(queryEntity.IsManage) == 1)
                        {
                            //查询房间状态
                            string strsql = @"select isnull(sp.ParamValueName,'') RoomStatusName ,isnull(a.SpecialIdentity,0) RoomStatusValue 
from CRM_CustomerBusiness a with(nolock)
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.CustomerID
inner join System_ParamValue sp with(nolock) on sp.ParamTypeID='1006' and sp.ParamValue=a.SpecialIdentity
where b.ID={0}";
                            // rc.Code is 0 or more at this point, so the formatted ID is a plain
                            // number.
                            strsql = string.Format(strsql, rc.Code);

                            DataTable dt1 = new DataTable();
                            DataSource.Query(strsql, null, dt1);
                            if (dt1 != null && dt1.Rows.Count > 0)
                            {
                                roomname = PublicFuction.CNullToStr(dt1.Rows[0][0]);
                                roomvalue = PublicFuction.CNullToStr(dt1.Rows[0][1]);
                            }

                            ExternalCustomer external = new ExternalCustomer()
                            {
                                CustomerID = rc.Code,
                                RoomStatusName = roomname,
                                RoomStatusValue = roomvalue
                            };
                            response.Record.Add(external);
                        }
                        else
                        {

                            response.Record.Add(rc.Code);
                        }
                    
                    }

                    




                }
                else
                {
                    // For IdentityType other than "1", the room status is looked up the same way,
                    // and the reply carries an ExternalCustomer only when IsManage is 1.
                    if (PublicFuction.CNullToInt(queryEntity.IsManage) == 1)
                    {
                        //查询房间状态
                        string strsql = @"select isnull(sp.ParamValueName,'') RoomStatusName ,isnull(a.SpecialIdentity,0) RoomStatusValue 
from CRM_CustomerBusiness a with(nolock)
inner join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID=b.CustomerID
inner join System_ParamValue sp with(nolock) on sp.ParamTypeID='1006' and sp.ParamValue=a.SpecialIdentity
where b.ID={0}";

                        strsql = string.Format(strsql, rc.Code);

                        DataTable dt1 = new DataTable();
                        DataSource.Query(strsql, null, dt1);
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            roomname = PublicFuction.CNullToStr(dt1.Rows[0][0]);
                            roomvalue = PublicFuction.CNullToStr(dt1.Rows[0][1]);
                        }


                        response.Record = new List<object>();
                        ExternalCustomer external = new ExternalCustomer()
                        {
                            CustomerID = rc.Code,
                            RoomStatusName = roomname,
                            RoomStatusValue = roomvalue
                        };
                        response.Record.Add(external);
                    }
                }




                //更新外部客户ID
                string ExternalUserID = PublicFuction.CNullToStr(queryEntity.ExternalUserID);
                string updateuser = "";
                ParameterList updatePl = null;
                // The row stamped is always the one whose ID equals rc.Code, in every branch
                // above.
                if (ExternalUserID != "")
                {
                    updateuser = @"
                    update Wygl_tenement_CustomerInfo set AuthDate=getdate(),ExternalUserID=@ExternalUserID,ExternalDate=getdate() where ID={0}";

                    updateuser = string.Format(updateuser, rc.Code);
                    updatePl = new ParameterList();
                    updatePl.addParameter("@ExternalUserID", System.Data.SqlDbType.NVarChar, 0, ExternalUserID);
                }
                else
                {
                    updateuser = "update Wygl_tenement_CustomerInfo set AuthDate=getdate() where ID=" + rc.Code;
                }
                // Execute gets a null parameter list when no ExternalUserID was sent.
                DataSource.Execute(updateuser, updatePl);


            }

            return response;
        }

        /// <summary>
        /// Overload that discards the ReturnCode. The returned string is the body, an HTTP failure
        /// text, -10001 or -10002.
        /// </summary>
        public string DoHttpPost(string json, string url)
        {
            ReturnCode rc = null;
            return DoHttpPost(json, url, out rc);
        }

        /// <summary>
        /// Posts the text as UTF-8 with content type text/xml and returns the response body. rc
        /// starts at 100 and becomes -10000 for a non-OK status, -10001 for a WebException and
        /// -10002 for any other exception, with the reason in Summary.
        /// </summary>
        public string DoHttpPost(string json, string url, out ReturnCode rc)
        {
            rc = new ReturnCode
            {
                Code = 100
            };

            string result = "";

            // ContentLength is the UTF-8 byte count, not the character count: a string of two
            // Chinese characters is 6 bytes.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(json);
            try
            {
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
                httpRequest.Method = "POST";
                httpRequest.ContentLength = data.Length;
                httpRequest.ContentType = "text/xml";
                // 写入请求参数
                using (Stream reqStream = httpRequest.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }

                // GetResponse raises WebException for error statuses such as 404 or 500, so those
                // arrive in the -10001 branch. The non-OK branch here sees only the statuses the
                // call returns normally.
                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                // 读取返回结果
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                {
                    string s = String.Format("POST failed. Received HTTP {0}", httpResponse.StatusCode);
                    result = s;

                    rc.Code = -10000;
                    rc.Summary = s;
                }
                else
                {
                    Stream stream = httpResponse.GetResponseStream();
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();
                    reader.Close();
                    stream.Close();
                }

                httpResponse.Close();
            }
            catch (WebException e)
            {
                // Exceptions are logged at level 0 with the exception, which the six-argument
                // AddLog sends to LogException.
                AddLog(0, e.ToString(), "", "DealHttpPost", 0, e);
                result = "-10001";
                rc.Code = -10001;
                rc.Summary = e.Message;
            }
            catch (Exception e)
            {
                AddLog(0, e.ToString(), "", "DealHttpPost", 0, e);
                result = "-10002";
                rc.Code = -10002;
                rc.Summary = e.Message;
            }
            finally
            {
                // The finally block logs the URL at level 2, as a message, on both success and
                // failure.
                AddLog(0, "POST URL[" + url + "]", "", "", 2);
            }
            return result;
        }

        /// <summary>
        /// Same flow as DoHttpPost for a raw byte payload, still labelled text/xml, but without a
        /// ReturnCode. The caller sees the body, the HTTP failure text, -10001 or -10002.
        /// </summary>
        public string DoHttpPostFile(byte[] bytes, string url)
        {
            string result = "";

            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                webRequest.Method = "POST";
                webRequest.ContentLength = bytes.Length;
                webRequest.ContentType = "text/xml";
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }

                HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse();
                // 读取返回结果
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                {
                    string s = String.Format("POST failed. Received HTTP {0}", httpResponse.StatusCode);
                    result = s;
                }
                else
                {
                    Stream stream = httpResponse.GetResponseStream();
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();
                    reader.Close();
                    stream.Close();
                }
                httpResponse.Close();
            }
            catch (WebException e)
            {
                AddLog(0, e.ToString(), "", "DealHttpPostFile", 0, e);
                result = "-10001";
            }
            catch (Exception e)
            {
                AddLog(0, e.ToString(), "", "DealHttpPostFile", 0, e);
                result = "-10002";
            }
            finally
            {
                AddLog(0, "POST File URL[" + url + "]", "", "", 2);
            }
            return result;
        }

        /// <summary>
        /// AES encryption through RijndaelManaged with its default 128-bit block, ECB mode and
        /// PKCS7 padding, returning Base64. The key is the UTF-8 bytes of the key string and must
        /// be 16, 24 or 32 bytes long, or setting Key throws. An input of 5 bytes pads to 16 and
        /// gives 24 Base64 characters, while exactly 16 bytes gain a full padding block, giving 32
        /// bytes and 44 characters.
        /// </summary>
        public string Encrypt(string toEncrypt, string key)
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();

            byte[] endResult = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(endResult, 0, endResult.Length);
        }

        /// <summary>
        /// Reverses Encrypt under the same key rules. Any failure, such as bad Base64, a wrong key
        /// length or a padding error, returns the input unchanged, so a caller cannot tell a failed
        /// decryption from text that was never encrypted.
        /// </summary>
        public string Decrypt(string toDecrypt, string key)
        {
            try
            {
                byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
                byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

                RijndaelManaged rDel = new RijndaelManaged();
                rDel.Key = keyArray;
                rDel.Mode = CipherMode.ECB;
                rDel.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = rDel.CreateDecryptor();

                byte[] endResult = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                return System.Text.Encoding.UTF8.GetString(endResult);
            }
            catch (Exception)
            {

                return toDecrypt;
            }

        }

        /// <summary>
        /// Logs with an empty method name.
        /// </summary>
        public void AddLog(int userId, string summary, string ip)
        {
            AddLog(userId, summary, ip, "");
        }

        /// <summary>
        /// Inserts one System_OperationLog row with TypeID 66, the database's getDate() time and
        /// methodName in TypeIDName, running the insert through DataSource.Query.
        /// </summary>
        public void AddLog(int userId, string summary, string ip, string methodName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into System_OperationLog\r\n");
            strSql.Append("(UserID,Summary,OperatorDate,IP,TypeID,TypeIDName)\r\n");
            strSql.Append("values(@UserID,@Summary,getDate(),@IP,66,@TypeIDName)");

            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.Int, 0, userId);
            pl.addParameter("@Summary", System.Data.SqlDbType.VarChar, 0, summary);
            pl.addParameter("@IP", System.Data.SqlDbType.VarChar, 50, ip);
            pl.addParameter("@TypeIDName", System.Data.SqlDbType.VarChar, 100, methodName);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pl, dt);
        }

        /// <summary>The logLevel of AddLog for the lines of a call to another system: request and answer go in as messages.</summary>
        public enum LogType
        {
            Request = 2,
            Response = 2
        }

        public void AddLog(int userId, string msg, string ip, string methodName, int logLevel)
        {
            AddLog(userId, msg, ip, methodName, logLevel, null);
        }

        /// <summary>
        /// Dispatches on logLevel: 1 logs a debug time and 2 logs a message. Any other level writes
        /// only when an exception is given, so level 0 without an exception logs nothing.
        /// </summary>
        public void AddLog(int userId, string msg, string ip, string methodName, int logLevel, Exception ex)
        {
            if (logLevel == 1)
            {
                dbLog.LogDebugTime(msg);
            }
            else if (logLevel == 2)
            {
                dbLog.LogMessage(msg);
            }
            else
            {
                if (ex != null)
                {
                    dbLog.LogException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Posts a form-encoded UTF-8 body and returns the response read as UTF-8. There is no
        /// catch, so network errors, and the WebException that GetResponse raises for error
        /// statuses, reach the caller.
        /// </summary>
        public static string HttpPost(string url, string body)
        {
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] buffer = encoding.GetBytes(body);
            request.ContentLength = buffer.Length;
            request.GetRequestStream().Write(buffer, 0, buffer.Length);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as lowercase hex, two characters per byte and 32
        /// characters in all.
        /// </summary>
        public static string GetMD5(string sDataIn)
        {
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
            byte[] bytValue, bytHash;
            bytValue = System.Text.Encoding.UTF8.GetBytes(sDataIn);
            bytHash = MD5.ComputeHash(bytValue);
            MD5.Clear();
            string sTemp = "";
            for (int i = 0; i < bytHash.Length; i++)
            {
                // The "x" format drops leading zeros, and PadLeft restores them: byte 10 formats
                // as a and becomes 0a.
                sTemp += bytHash[i].ToString("x").PadLeft(2, '0');
            }
            return sTemp;
        }
    }
}
