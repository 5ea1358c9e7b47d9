/*
 * Pushes local project, invoice-title and consignee-address data as signed JSON to an external
 * endpoint, with AutoSync running the three pushes in order once it wins a timestamp lock kept in
 * the database. Each Sync method reads rows with SQL and maps them into entity lists. It stamps
 * the payload with an appKey, a 16-character random string and a SHA-1 signature from GetSign,
 * wraps it in a model object, posts it, and accepts only a reply whose msgCode is "200" and
 * data.result is "0". All settings come from values of one system parameter type. Results come
 * back as a ReturnCode: 100 for success, -100 for failure with a summary.
 */
using COSystemLib.Base;
using Newtonsoft.Json;
using Obtelix.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// Holds no state; every method reads its configuration and data fresh from the database on
    /// each call, so instances can be created per call.
    /// </summary>
    public class SyncBasicInfo
    {
        /// <summary>
        /// 自动同步
        /// </summary>
        public void AutoSync()
        {
            // Every failure here, including losing the lock, lands in the catch below and ends the
            // run silently, so AutoSync never reports whether anything was sent.
            try
            {
                //判断是否开启了自动同步
                if (PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "1")) == 1)
                {
                    //加锁，确保只有一个同步
                    string sqllock = @"IF EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID='305020201014' and ParamValueID=2 AND DATEDIFF(mi,CONVERT(DATETIME,ParamValue),getdate()) < 60)
	                            BEGIN
		                            SELECT -1
	                            END
                            ELSE 
	                            BEGIN
		                            UPDATE System_ParamValue SET ParamValue=CONVERT(VARCHAR(100), GETDATE(), 20) WHERE ParamTypeID='305020201014' and ParamValueID=2
		                            SELECT 1
	                            END";
                    // The SQL both tests and takes the lock in one batch. If value 2 holds a time
                    // less than 60 minutes old it returns -1. Otherwise it stores the current time
                    // and returns 1. Nothing here resets that time, so another run proceeds only
                    // once 60 minutes have passed since the last accepted run.
                    DataTable datalock = new DataTable();
                    COSystemLib.DataSource.Query(sqllock, null, datalock);
                    if (datalock != null && datalock.Rows.Count > 0)
                    {
                        // Throwing here is how a lost lock skips all three syncs, because the
                        // outer catch swallows the exception.
                        if (PublicFuction.CNullToInt(datalock.Rows[0][0]) == -1)
                        {
                            Exception ex = new Exception();
                            throw ex;
                        }
                    }
                    //同步项目信息
                    SyncProject();
                    //同步发票抬头
                    SyncInvoiceTitle();
                    //同步收货人
                    SyncConsigneeInfo();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 项目同步
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode SyncProject()
        {
            // Code starts as 100 (success). It stays 100 when the query finds no rows, in which
            // case nothing is posted.
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            rc.Code = 100;
            ProjectE projecte = new ProjectE();
            projecte.purchaseProjectSyncVOs = new List<purchaseProjectSyncVO>();
            //发送
            try
            {
                //先取出当前项目信息
                string sql = @"SELECT a.ID AS HouseID,a.HouseName,a.DepartmentID,c.AreaName,d.AreaName as CityName,d.AreaCode as CityID FROM CRM_HouseInfo a WITH(NOLOCK)
                                  left join  Wygl_Res_Precinct b WITH(NOLOCK) on a.ID=b.HouseID
                                  left join System_Area c WITH(NOLOCK) on b.ProvinceCode=c.AreaCode
                                  left join System_Area d with(nolock) on b.CityCode=d.AreaCode
                                  WHERE a.ResKind=1 AND a.IsDelete=0 AND ISNULL(c.AreaName,'') !=''
                    ";
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt, true, 1);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The appKey, random string and signature are set only when there is data to
                    // send. GetSign must receive the same randomStr that goes in the payload so
                    // the receiver can recompute the signature.
                    projecte.appKey = new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "3");
                    projecte.randomStr = GetRandomString(16);
                    projecte.sign = GetSign(projecte.randomStr);
                    //取外部库连接地址
                    System.Data.SqlClient.SqlConnection Conn1 = new System.Data.SqlClient.SqlConnection();
                    // The department lookups below run against a second database whose connection
                    // string is stored encrypted in the DBAccessID=3 row. If that row is missing,
                    // Conn1 stays an unconfigured connection.
                    string sqlget = "select DBConn from System_DBModule where DBAccessID=3 ";
                    DataTable dtget = new DataTable();
                    COSystemLib.DataSource.Query(sqlget, null, dtget);
                    if (dtget != null && dtget.Rows.Count > 0)
                    {
                        Conn1 = new System.Data.SqlClient.SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(PublicFuction.CNullToStr(dtget.Rows[0][0])));
                    }
                    // A house is added only when its department is found in the second database
                    // and that department has a Layer=3 ancestor. Houses failing either lookup are
                    // left out of the payload without any error.
                    foreach (DataRow dr in dt.Rows)
                    {
                        //取外部库部门信息
                        string sqldepart = "select DepartmentID from System_Department with(nolock) where ID='" + PublicFuction.CNullToStr(dr["DepartmentID"]).Replace("'", "''") + "'";
                        DataTable dtdepart = new DataTable();
                        COSystemLib.DataSource.Query(Conn1, sqldepart, null, dtdepart);

                        string sqlcompany = "";
                        // Embedded values have single quotes doubled so a quote inside an ID
                        // cannot end the SQL string literal early.
                        if (dtdepart != null && dtdepart.Rows.Count > 0)
                        {
                            sqlcompany = sqlcompany + " select * from  FN_System_Department_Father('" + PublicFuction.CNullToStr(dtdepart.Rows[0]["DepartmentID"]).Replace("'", "''") + "') where Layer=3";
                            DataTable dtcompany = new DataTable();
                            COSystemLib.DataSource.Query(Conn1, sqlcompany, null, dtcompany);
                            if (dtcompany != null && dtcompany.Rows.Count > 0)
                            {
                                purchaseProjectSyncVO subpurchaseProjectSyncVO = new purchaseProjectSyncVO();
                                subpurchaseProjectSyncVO.projectId = PublicFuction.CNullToStr(dr["HouseID"]);
                                subpurchaseProjectSyncVO.projectName = PublicFuction.CNullToStr(dr["HouseName"]);
                                subpurchaseProjectSyncVO.provinceName = PublicFuction.CNullToStr(dr["AreaName"]);
                                subpurchaseProjectSyncVO.cityId = PublicFuction.CNullToStr(dr["CityID"]);
                                subpurchaseProjectSyncVO.cityName = PublicFuction.CNullToStr(dr["CityName"]);
                                // The company ID and name come from the first Layer=3 ancestor row
                                // returned for the department.
                                subpurchaseProjectSyncVO.companyId = PublicFuction.CNullToStr(dtcompany.Rows[0]["DepartmentID"]);
                                subpurchaseProjectSyncVO.companyName = PublicFuction.CNullToStr(dtcompany.Rows[0]["DepartmentName"]);
                                projecte.purchaseProjectSyncVOs.Add(subpurchaseProjectSyncVO);
                            }
                        }

                    }

                    // Each sync reads its own endpoint from a different value of the same
                    // parameter type: 5 for projects, 6 for invoice titles, 7 for address updates
                    // and 8 for deletions.
                    string url = new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "5");
                    ModelProjectE projectj = new ModelProjectE();
                    projectj.model = projecte;
                    string jsonPost = JsonConvert.SerializeObject(projectj);

                    // If the reply is empty or lacks data, the reads in the check below throw. The
                    // catch then reports the exception message with code -100.
                    String returnMsg = JsonPost.PostHttp(url, jsonPost);
                    HTReturngMsg returnMsgT = JsonConvert.DeserializeObject<HTReturngMsg>(returnMsg);


                    // Success needs both the transport code "200" and a business result of "0".
                    // Anything else records the server's message as the failure summary.
                    if (!(returnMsgT.msgCode == "200" && returnMsgT.data.result == "0"))
                    {
                        rc.Code = -100;
                        rc.Summary = returnMsgT.message;
                    }
                }

            }
            catch (Exception ex)
            {
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }

        /// <summary>
        /// 发票抬头同步
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode SyncInvoiceTitle()
        {
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            rc.Code = 100;
            InvoiceTitleE invoiceTitleE = new InvoiceTitleE();
            invoiceTitleE.invoiceTitleSyncVOs = new List<invoiceTitleSyncVOs>();

            try
            {
                //先取出发票抬头信息
                string sql = @"SELECT (SELECT TOP 1 DBPartitionID  FROM System_Configs) AS DBID,a.ID,c.SubHouseID AS projectId,CASE a.InvoiceType WHEN 0 THEN 1 ELSE 2 END AS subordinateUnits,a.Invoice AS titleName
                                    FROM SH_StoreHouseInvoice a WITH(NOLOCK)
                                    LEFT JOIN SH_StoreHouse b WITH(NOLOCK) ON a.StoreHouseID = b.ID
                                    LEFT JOIN CRM_HouseInfo c WITH(NOLOCK) ON b.HouseId = c.ID
                                    WHERE ISNULL(c.SubHouseID,0) != 0 AND ISNULL(a.Invoice,'') != ''"
                ;
                // Unlike consignee sync, this query has no sync-date filter, so every qualifying
                // invoice title is sent on each run.
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt, true, 2);
                if (dt != null && dt.Rows.Count > 0)
                {
                    invoiceTitleE.appKey = new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "3");
                    invoiceTitleE.randomStr = GetRandomString(16);
                    invoiceTitleE.sign = GetSign(invoiceTitleE.randomStr);
                    foreach (DataRow dr in dt.Rows)
                    {
                        invoiceTitleSyncVOs subInvoiceTitleSyncVOs = new invoiceTitleSyncVOs();
                        subInvoiceTitleSyncVOs.projectId = PublicFuction.CNullToStr(dr["projectId"]);
                        // The query maps InvoiceType 0 to 1 and every other type to 2. For
                        // example, a row with InvoiceType 3 is sent as subordinateUnits 2.
                        subInvoiceTitleSyncVOs.subordinateUnits = PublicFuction.CNullToInt(dr["subordinateUnits"]);
                        subInvoiceTitleSyncVOs.titleName = PublicFuction.CNullToStr(dr["titleName"]);
                        // thirdId is the partition ID concatenated with the local ID, with no
                        // separator. Partition "7" and ID "15" give "715".
                        subInvoiceTitleSyncVOs.thirdId = PublicFuction.CNullToStr(dr["DBID"]) + PublicFuction.CNullToStr(dr["ID"]);
                        invoiceTitleE.invoiceTitleSyncVOs.Add(subInvoiceTitleSyncVOs);
                    }

                    string url = new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "6");
                    ModelInvoiceTitleE invoiceTitleE2 = new ModelInvoiceTitleE();
                    invoiceTitleE2.model = invoiceTitleE;
                    string jsonPost = JsonConvert.SerializeObject(invoiceTitleE2);

                    String returnMsg = JsonPost.PostHttp(url, jsonPost);
                    HTReturngMsg returnMsgT = JsonConvert.DeserializeObject<HTReturngMsg>(returnMsg);

                    if (!(returnMsgT.msgCode == "200" && returnMsgT.data.result == "0"))
                    {
                        rc.Code = -100;
                        rc.Summary = returnMsgT.message;
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }

        /// <summary>
        /// 收货人同步
        /// </summary>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode SyncConsigneeInfo()
        {
            // Runs in two phases: first live addresses changed since their last sync are sent as
            // upserts, then deleted ones are sent as ID-only deletions. A failure in the first
            // phase returns before the deletion phase runs.
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            rc.Code = 100;
            ConsigneeInfoE consigneeInfoE = new ConsigneeInfoE();
            consigneeInfoE.userAddressVOs = new List<userAddressVO>();

            try
            {
                //先取出收货人信息
                string sql = @"SELECT (SELECT TOP 1 DBPartitionID  FROM System_Configs) AS DBID,sh.ID,sh.Place,ch.SubHouseID AS HouseId,sh.Contacts,sh.SHManageUserName,sh.SHManageUserID,su.Account
                                    FROM SH_StoreHouse sh WITH(NOLOCK)
                                    LEFT JOIN CRM_HouseInfo ch WITH(NOLOCK) ON sh.HouseId = ch.ID
                                    LEFT JOIN System_Users su WITH(NOLOCK) ON CASE WHEN  charindex(',',SHManageUserID) > 0 THEN REPLACE(LEFT(SHManageUserID,charindex(',',SHManageUserID)-1),',','') ELSE sh.SHManageUserID END = CAST(su.UserID AS VARCHAR(100))
                                    WHERE ISNULL(sh.Place,'') != '' AND sh.IsDel != 1 AND sh.UpdateDate > ISNULL(sh.HTSyncDate,'1990-01-01') AND ISNULL(ch.SubHouseID,0) != 0
                                    ";
                // A row qualifies when UpdateDate is newer than HTSyncDate, and a null HTSyncDate
                // counts as 1990-01-01. The user join takes only the first ID of a comma-separated
                // SHManageUserID, so "12,34" matches user 12.
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt, true, 2);
                if (dt != null && dt.Rows.Count > 0)
                {
                    consigneeInfoE.appKey = new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "3");
                    consigneeInfoE.randomStr = GetRandomString(16);
                    consigneeInfoE.sign = GetSign(consigneeInfoE.randomStr);
                    foreach (DataRow dr in dt.Rows)
                    {
                        userAddressVO subuserAddressVO = new userAddressVO();
                        // Uses the same partition-plus-ID thirdId scheme as invoice titles. The
                        // deletion phase relies on this to build matching IDs.
                        subuserAddressVO.thirdId = PublicFuction.CNullToStr(dr["DBID"]) + PublicFuction.CNullToStr(dr["ID"]);
                        subuserAddressVO.address = PublicFuction.CNullToStr(dr["Place"]);
                        subuserAddressVO.consignee = PublicFuction.CNullToStr(dr["SHManageUserName"]);
                        subuserAddressVO.mobile = PublicFuction.CNullToStr(dr["Contacts"]);
                        subuserAddressVO.projectId = PublicFuction.CNullToStr(dr["HouseId"]);
                        // The account comes from the left-joined user row, so it is sent as an
                        // empty string when no user matches.
                        subuserAddressVO.emsAccount = PublicFuction.CNullToStr(dr["Account"]);
                        consigneeInfoE.userAddressVOs.Add(subuserAddressVO);
                    }

                    string url = new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "7");
                    ModelConsigneeInfoE consigneeInfoE2 = new ModelConsigneeInfoE();
                    consigneeInfoE2.model = consigneeInfoE;
                    string jsonPost = JsonConvert.SerializeObject(consigneeInfoE2);

                    String returnMsg = JsonPost.PostHttp(url, jsonPost);
                    HTReturngMsg returnMsgT = JsonConvert.DeserializeObject<HTReturngMsg>(returnMsg);
                    // HTSyncDate is updated only after the server accepts the batch, so rejected
                    // rows still qualify and are resent on the next run.
                    if (returnMsgT.msgCode == "200" && returnMsgT.data.result == "0")
                    {
                        //更新同步时间
                        sql = @"UPDATE sh SET sh.HTSyncDate = GETDATE()
                                FROM SH_StoreHouse sh WITH(NOLOCK)
                                LEFT JOIN CRM_HouseInfo ch WITH(NOLOCK) ON sh.HouseId = ch.ID
                                WHERE ISNULL(sh.Place, '') != '' AND sh.IsDel != 1 AND sh.UpdateDate > ISNULL(sh.HTSyncDate, '1990-01-01') AND ISNULL(ch.SubHouseID, 0) != 0";
                        // The UPDATE goes through the same Query helper, reusing dt as an unused
                        // result table.
                        COSystemLib.DataSource.Query(sql, null, dt, true, 2);
                    }
                    else
                    {
                        rc.Code = -100;
                        rc.Summary = returnMsgT.message;
                        return rc;
                    }
                }

                // The deletion phase always runs after a successful or empty update phase. It has
                // its own auth fields because the payload is a separate object.
                ConsigneeInfoDelE consigneeInfoDelE = new ConsigneeInfoDelE();
                // The same filter as the update phase, but with IsDel = 1, so only deleted
                // storehouses changed since their last sync are picked.
                sql = @"SELECT (SELECT TOP 1 DBPartitionID  FROM System_Configs) AS DBID,sh.ID,sh.Place,ch.SubHouseID AS HouseId,sh.Contacts,sh.SHManageUserName,sh.SHManageUserID,su.Account
                                    FROM SH_StoreHouse sh WITH(NOLOCK)
                                    LEFT JOIN CRM_HouseInfo ch WITH(NOLOCK) ON sh.HouseId = ch.ID
                                    LEFT JOIN System_Users su WITH(NOLOCK) ON CASE WHEN  charindex(',', SHManageUserID) > 0 THEN REPLACE(LEFT(SHManageUserID, charindex(',', SHManageUserID) - 1), ',', '') ELSE sh.SHManageUserID END = CAST(su.UserID AS VARCHAR(100))
                                    WHERE ISNULL(sh.Place, '') != '' AND sh.IsDel = 1 AND sh.UpdateDate > ISNULL(sh.HTSyncDate, '1990-01-01') AND ISNULL(ch.SubHouseID,0) != 0";
                dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt, true, 2);

                if (dt != null && dt.Rows.Count > 0)
                {
                    consigneeInfoDelE.appKey = new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "3");
                    consigneeInfoDelE.randomStr = GetRandomString(16);
                    consigneeInfoDelE.sign = GetSign(consigneeInfoDelE.randomStr);

                    // Deletions send only the IDs, built the same way as thirdId in the update
                    // phase so the receiver can match them.
                    List<string> thirdIds = new List<string>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        thirdIds.Add(PublicFuction.CNullToStr(dr["DBID"]) + PublicFuction.CNullToStr(dr["ID"]));
                    }
                    consigneeInfoDelE.thirdIds = thirdIds.ToArray();

                    string url = new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "8");
                    ModelConsigneeDelInfoE consigneeInfoE2 = new ModelConsigneeDelInfoE();
                    consigneeInfoE2.model = consigneeInfoDelE;
                    string jsonPost = JsonConvert.SerializeObject(consigneeInfoE2);

                    String returnMsg = JsonPost.PostHttp(url, jsonPost);
                    HTReturngMsg returnMsgT = JsonConvert.DeserializeObject<HTReturngMsg>(returnMsg);
                    if (returnMsgT.msgCode == "200" && returnMsgT.data.result == "0")
                    {
                        //更新同步时间
                        sql = @"UPDATE sh SET HTSyncDate = GETDATE() 
                                    FROM SH_StoreHouse sh WITH(NOLOCK)
                                    LEFT JOIN CRM_HouseInfo ch WITH(NOLOCK) ON sh.HouseId = ch.ID
                                    WHERE ISNULL(sh.Place, '') != '' AND sh.IsDel = 1 AND sh.UpdateDate > ISNULL(sh.HTSyncDate, '1990-01-01') AND ISNULL(ch.SubHouseID,0) != 0";
                        // Stamping HTSyncDate on deleted rows stops them from being resent, since
                        // the filter requires UpdateDate to be newer than it.
                        COSystemLib.DataSource.Query(sql, null, dt, true, 2);
               
                    }
                    else
                    {
                        rc.Code = -100;
                        // The summary says the update part succeeded, since this branch is reached
                        // only after the update phase passed or had nothing to send.
                        rc.Summary = "收货地址更新同步成功，收货地址删除同步失败，失败原因：" + returnMsgT.message;
                        return rc;
                    }
                }

            }
            catch (Exception ex)
            {
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }

        /// <summary>
        /// The signature is the SHA-1 of the UTF-8 string
        /// "appSecret={secret}&amp;randomStr={random}", with the secret taken from value 4. It is
        /// returned as 40 lowercase hex characters, two per byte.
        /// </summary>
        public string GetSign(string randomStr)
        {
            string appSecret = PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("305020201014", "4"));
            var sha1 = SHA1.Create();
            var signStr = $"appSecret={appSecret}&randomStr={randomStr}";
            byte[] bytSignStr = Encoding.UTF8.GetBytes(signStr);
            byte[] bytResult = sha1.ComputeHash(bytSignStr);
            // The "x2" format pads each byte to two lowercase digits, so byte 0x0A becomes "0a"
            // and the result length is always 40.
            return string.Join("", bytResult.Select(b => string.Format("{0:x2}", b)).ToArray());
        }

        /// <summary>
        /// Draws characters until len distinct ones are collected, skipping any already present, so
        /// no character repeats. The alphabet has 59 characters, so len must not exceed 59 or the
        /// loop never ends.
        /// </summary>
        private static string GetRandomString(int len)
        {
            // Leaves out zero and both cases of the letter o.
            string baseStr = "123456789abcdefghijklmnpqrstuvwxyzABCDEFGHIJKLMNPQRSTUVWXYZ";
            string tmp = string.Empty;

            Random rnd = new Random(getNewSeed());

            // The loop repeats until it has collected len distinct characters, rejecting
            // duplicates. Each draw is uniform over the 59 characters, so the number of tries
            // grows as the string fills.
            while (tmp.Length < len)
            {
                string ch = baseStr[rnd.Next(0, baseStr.Length)].ToString();
                if (tmp.IndexOf(ch) == -1)
                    tmp += ch;
            }

            return tmp;
        }

        /// <summary>
        /// Seeds Random from four cryptographically random bytes so that instances created in quick
        /// succession do not share a time-based seed and produce the same string.
        /// </summary>
        private static int getNewSeed()
        {
            byte[] bytes = new byte[4];
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            rng.GetBytes(bytes);
            // The seed can be any Int32 value, including negatives.
            return BitConverter.ToInt32(bytes, 0);
        }
    }

}
