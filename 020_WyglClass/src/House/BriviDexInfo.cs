/*
 * Pulls project, product-type, building and room-to-customer records from an external SOAP service
 * and writes them into local tables through stored procedures. Each fetch builds a daily sign
 * string (md5string, then Base64Encode), calls one ServiceSoapClient operation, logs the raw JSON
 * reply twice, deserializes it with Newtonsoft.Json into one of the *Result classes, and hands
 * each row to the matching Update method, which runs one CRM_HouseInfo_UpdateERP_* procedure. The
 * building and room fetches take comma-separated key lists whose values match the pk_myprojectid
 * and pk_mybuilding fields that project and building rows carry. CheckBriviDex is a separate
 * existence lookup against CRM_HouseInfo.
 */
using COSystemLib.Base;
using COSystemLib.Log;
using Obtelix.Interface.SSC.Org;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using WyglClass.BriviDex;

namespace WyglClass.House
{
    /// <summary>
    /// 明源房产对接接口
    /// </summary>
    public class BriviDexInfo
    {
        /// <summary>
        /// Static, so one logger is shared by every instance; each fetch sends the full response
        /// text here as well as to InsertSystemLog.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="sourcestring"></param>
        /// <param name="encoder"></param>
        /// <returns></returns>
        public static string md5string(string sourcestring, Encoding encoder)
        {
            // Hashes the encoded bytes of sourcestring with MD5 and returns the 16-byte digest as
            // 32 lowercase hex characters; the caller picks the encoding, and every fetch in this
            // class passes UTF-8.
            string strResult = "";
            MD5 m = MD5.Create();
            byte[] hash = m.ComputeHash(encoder.GetBytes(sourcestring));
            for (int i = 0; i < hash.Length; i++)
            {
                // ToString("x") drops the leading zero of small bytes, so PadLeft keeps each byte
                // at two digits: 0x0A gives "a", padded to "0a"; without it the digest text would
                // lose its fixed 32-character length.
                strResult += hash[i].ToString("x").PadLeft(2, '0');
            }
            return strResult;
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="message"></param>
        private void InsertSystemLog(string message)
        {
            // Writes one entry to the system operation log through a new SystemOperationLog object
            // on each call.
            new COSystemLib.Ado.SystemOperationLog().add(message);
        }

        /// <summary>
        /// Base64加密
        /// </summary>
        /// <param name="encodeType"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string Base64Encode(Encoding encodeType, string source)
        {
            // Returns the Base64 text of source's bytes in the given encoding, or the unchanged
            // source if conversion throws. Example: the 32-character hex digest from md5string is
            // 32 UTF-8 bytes, which Base64 turns into 44 characters.
            string strResult = string.Empty;
            byte[] bytes = encodeType.GetBytes(source);
            try
            {
                strResult = Convert.ToBase64String(bytes);
            }
            catch
            {
                strResult = source;
            }
            return strResult;
        }

        /// <summary>
        /// 5.2　获取ERP项目档案信息
        /// </summary>
        /// <returns></returns>
        public ProjectResult getERP_Project()
        {
            try
            {
                // The sign is rebuilt on every call from a fixed prefix and the local date as
                // yyyyMMdd, so it changes at local midnight and all calls on one day send the same
                // value; the same two steps are repeated in each of the five fetches, so a change
                // to the scheme must be made in all of them.
                string signStr = md5string("YOUR_SIGN_PREFIX_" + DateTime.Now.ToString("yyyyMMdd"), Encoding.UTF8);
                signStr = Base64Encode(Encoding.UTF8, signStr);

                ServiceSoapClient House = new ServiceSoapClient();
                // An empty key list is passed, and this overload returns the parsed reply without
                // writing anything to the database, unlike the overload below, which stores each
                // row.
                string strResult = House.getERP_Project("", signStr);
                dbLog.LogMessage("查询明源房产返回" + strResult);
                InsertSystemLog("查询明源房产返回" + strResult);

                // The JSON is mapped onto ProjectResult by property name; IsError and ErrorInfo
                // are filled but not checked here, so a service-side error reaches the caller only
                // through those fields.
                ProjectResult records = JsonConvert.DeserializeObject<ProjectResult>(strResult);
                return records;

            }
            catch (Exception ex)
            {
                // Any failure, from the SOAP call, the logging or the JSON parsing, is replaced by
                // a new Exception whose message is a fixed prefix plus the original message; the
                // original exception is not attached as the inner exception.
                throw new Exception("查询明源房产失败：" + ex.Message);
            }
        }




        /// <summary>
        /// 5.2　获取ERP项目档案信息
        /// </summary>
        /// <param name="pk_corpList"> 机构主键集合 </param>
        /// <returns></returns>
        public int getERP_Project(string pk_corpList)
        {
            try
            {
                int num = 0;
                string signStr = md5string("YOUR_SIGN_PREFIX_" + DateTime.Now.ToString("yyyyMMdd"), Encoding.UTF8);
                signStr = Base64Encode(Encoding.UTF8, signStr);

                ServiceSoapClient House = new ServiceSoapClient();
                // pk_corpList is forwarded unchanged; which records come back is decided by the
                // service.
                string strResult = House.getERP_Project(pk_corpList, signStr);
                dbLog.LogMessage("获取ERP项目档案信息返回" + strResult);
                InsertSystemLog("获取ERP项目档案信息返回" + strResult);

                ProjectResult records = JsonConvert.DeserializeObject<ProjectResult>(strResult);
                // totalCount arrives as a string and is converted with PublicFuction.CNullToInt;
                // when the result is not positive, no row is stored and 0 is returned.
                if (PublicFuction.CNullToInt(records.totalCount) > 0)
                {
                    if (records.DataRows.Count > 0)
                    {
                        for (int i = 0; i < records.DataRows.Count; i++)
                        {
                            // Each row is a separate procedure call in reply order; if the third
                            // of five rows fails, the loop stops there, the exception propagates,
                            // and the rows already sent are not undone by this method.
                            UpdateERP_Project(records.DataRows[i].pk_myprojectid, records.DataRows[i].pk_mycorp, records.DataRows[i].projectcode, records.DataRows[i].projectname);
                        }
                    }
                    // The count reported comes from the service, so it can differ from
                    // DataRows.Count; a failed update throws before it is reported.
                    num = PublicFuction.CNullToInt(records.totalCount);
                }
                return num;
            }
            catch (Exception ex)
            {
                throw new Exception("获取ERP项目档案信息失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 5.5　获取ERP业态数据
        /// </summary>
        /// <returns></returns>
        public int getERP_ProductType()
        {
            try
            {
                int num = 0;
                string signStr = md5string("YOUR_SIGN_PREFIX_" + DateTime.Now.ToString("yyyyMMdd"), Encoding.UTF8);
                signStr = Base64Encode(Encoding.UTF8, signStr);

                ServiceSoapClient House = new ServiceSoapClient();
                // The product-type operation takes no key list, only the sign.
                string strResult = House.getERP_ProductType(signStr);
                dbLog.LogMessage("获取ERP业态返回" + strResult);
                InsertSystemLog("获取ERP业态返回" + strResult);

                ProductTypeResult records = JsonConvert.DeserializeObject<ProductTypeResult>(strResult);
                if (PublicFuction.CNullToInt(records.totalCount) > 0)
                {
                    if (records.DataRows.Count > 0)
                    {
                        for (int i = 0; i < records.DataRows.Count; i++)
                        {
                            // Each type is stored by its vcode and vname; the timestamp field of
                            // ProductTypeBody is not sent.
                            UpdateERP_ProductType(records.DataRows[i].vcode, records.DataRows[i].vname);
                        }
                    }
                    num = PublicFuction.CNullToInt(records.totalCount);
                }
                return num;
            }
            catch (Exception ex)
            {
                throw new Exception("获取ERP业态失败：" + ex.Message);
            }
        }


        /// <summary>
        /// 5.17　获取楼栋档案数据
        /// </summary>
        /// <param name="pk_myprojectidList"> 明源项目主键集合： 在原有的明源主键格式后，以“,”逗号分隔格式传入。 </param>
        /// <returns></returns>
        public int getERP_Building(string pk_myprojectidList)
        {
            try
            {
                int num = 0;
                string signStr = md5string("YOUR_SIGN_PREFIX_" + DateTime.Now.ToString("yyyyMMdd"), Encoding.UTF8);
                signStr = Base64Encode(Encoding.UTF8, signStr);

                ServiceSoapClient House = new ServiceSoapClient();
                // pk_myprojectidList is a comma-separated list of project keys; each building row
                // comes back with its pk_myprojectid, which is stored alongside the building.
                string strResult = House.getERP_Building(pk_myprojectidList, signStr);
                dbLog.LogMessage("获取ERP楼栋档案数据返回" + strResult);
                InsertSystemLog("获取ERP楼栋档案数据返回" + strResult);

                BuildingResult records = JsonConvert.DeserializeObject<BuildingResult>(strResult);
                if (PublicFuction.CNullToInt(records.totalCount) > 0)
                {
                    if (records.DataRows.Count > 0)
                    {
                        for (int i = 0; i < records.DataRows.Count; i++)
                        {
                            UpdateERP_Building(records.DataRows[i].pk_mybuilding, records.DataRows[i].pk_myprojectid, records.DataRows[i].buildingcode, records.DataRows[i].buildingname);
                        }
                    }
                    num = PublicFuction.CNullToInt(records.totalCount);
                }
                return num;
            }
            catch (Exception ex)
            {
                throw new Exception("获取ERP楼栋档案数据失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取ERP房产客户关系明细档案数据
        /// </summary>
        /// <param name="pk_mybuilding"> 明源楼栋主键： 在原有的明源主键格式后，以“,”逗号分隔格式传入。 </param>
        /// <returns></returns>
        public int getERP_RoomToCustomerDetail(string pk_mybuilding)
        {
            try
            {
                int num = 0;
                string signStr = md5string("YOUR_SIGN_PREFIX_" + DateTime.Now.ToString("yyyyMMdd"), Encoding.UTF8);
                signStr = Base64Encode(Encoding.UTF8, signStr);

                ServiceSoapClient House = new ServiceSoapClient();
                // pk_mybuilding may hold several building keys separated by commas, as the
                // parameter doc says; the whole string goes to the service unchanged.
                string strResult = House.getERP_RoomToCustomerDetail(pk_mybuilding, signStr);
                dbLog.LogMessage("获取ERP房产客户关系明细档案数据返回" + strResult);
                InsertSystemLog("获取ERP房产客户关系明细档案数据返回" + strResult);

                RoomToCustomer records = JsonConvert.DeserializeObject<RoomToCustomer>(strResult);
                if (PublicFuction.CNullToInt(records.totalCount) > 0)
                {
                    if (records.DataRows.Count > 0)
                    {
                        for (int i = 0; i < records.DataRows.Count; i++)
                        {
                            // The whole row object is passed, unlike the other fetches, which pass
                            // selected fields, because UpdateRoomToCustomerDetail sends every
                            // property of it.
                            UpdateRoomToCustomerDetail(records.DataRows[i]);
                        }
                    }
                    num = PublicFuction.CNullToInt(records.totalCount);
                }
                return num;
            }
            catch (Exception ex)
            {
                throw new Exception("获取ERP房产客户关系明细档案数据失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 更新业态表
        /// </summary>
        public void UpdateERP_ProductType(string vcode, string vname)
        {
            try
            {
                ParameterList paramList = new ParameterList();
                ReturnCode rc = new ReturnCode();
                // Every text value goes through PublicFuction.CNullToStr before it is bound as
                // VarChar(1000); the parameter names here must match those the procedure declares.
                paramList.addParameter("@Vcode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(vcode));
                paramList.addParameter("@Vname", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(vname));
                // The acting user comes from the static COSystemLib.Ado.SystemUsers.UserID, so the
                // stored row is attributed to whatever user that holds at call time.
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                rc = COSystemLib.DataSource.RunProc("CRM_HouseInfo_UpdateERP_ProductType", paramList);
                // A negative Code is the failure signal: its Summary becomes the exception
                // message, which the calling fetch then wraps with its own prefix. Zero and
                // positive codes count as success.
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// 更新项目表
        /// </summary>
        public void UpdateERP_Project(string pk_myprojectid, string pk_mycorp, string projectcode, string projectname)
        {
            try
            {
                ParameterList paramList = new ParameterList();
                ReturnCode rc = new ReturnCode();
                paramList.addParameter("@Pk_myprojectid", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(pk_myprojectid));
                paramList.addParameter("@Pk_mycorp", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(pk_mycorp));
                paramList.addParameter("@Projectname", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(projectname));
                paramList.addParameter("@Projectcode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(projectcode));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                // Same pattern as the product-type update: one procedure call per project row,
                // with a negative return code raised as an exception.
                rc = COSystemLib.DataSource.RunProc("CRM_HouseInfo_UpdateERP_Project", paramList);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 更新楼栋表
        /// </summary>
        public void UpdateERP_Building(string pk_mybuilding, string pk_myprojectid, string buildingcode, string buildingname)
        {
            try
            {
                ParameterList paramList = new ParameterList();
                ReturnCode rc = new ReturnCode();
                paramList.addParameter("@Pk_mybuilding", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(pk_mybuilding));
                paramList.addParameter("@Pk_myprojectid", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(pk_myprojectid));
                paramList.addParameter("@Buildingcode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(buildingcode));
                paramList.addParameter("@Buildingname", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(buildingname));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                // One call per building row; the building key, its project key, code and name are
                // all sent as text.
                rc = COSystemLib.DataSource.RunProc("CRM_HouseInfo_UpdateERP_Building", paramList);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 更新房产信息表
        /// </summary>
        /// <param name="room"></param>
        public void UpdateRoomToCustomerDetail(RoomToCustomerDetail room)
        {
            try
            {
                ParameterList paramList = new ParameterList();
                ReturnCode rc = new ReturnCode();
                // All 24 properties of RoomToCustomerDetail are bound, each as VarChar(1000) text,
                // including dates, areas and floor numbers; nothing is parsed here before the
                // call.
                paramList.addParameter("@pk_brividexcusid", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.pk_brividexcusid));
                paramList.addParameter("@pk_brividex", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.pk_brividex));
                paramList.addParameter("@nbuildarea", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.nbuildarea));
                paramList.addParameter("@pk_mybuilding", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.pk_mybuilding));
                paramList.addParameter("@pk_myprojectid", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.pk_myprojectid));
                paramList.addParameter("@pk_mycorp", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.pk_mycorp));
                paramList.addParameter("@floornum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.floornum));
                paramList.addParameter("@infloor", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.infloor));
                paramList.addParameter("@vhcell", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.vhcell));
                paramList.addParameter("@housecode", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.housecode));
                paramList.addParameter("@housename", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.housename));
                paramList.addParameter("@vhnum", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.vhnum));
                paramList.addParameter("@contdate", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.contdate));
                paramList.addParameter("@mysituationname", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.mysituationname));
                paramList.addParameter("@begindate", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.begindate));
                paramList.addParameter("@recearea", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.recearea));
                // The *List fields stay single strings: however many customers one room has, each
                // field reaches the procedure as one value.
                paramList.addParameter("@custIDList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.custIDList));
                paramList.addParameter("@cusnameList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.cusnameList));
                paramList.addParameter("@birthdayList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.birthdayList));
                paramList.addParameter("@fsexList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.fsexList));
                paramList.addParameter("@addrList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.addrList));
                paramList.addParameter("@licensecodeList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.licensecodeList));
                paramList.addParameter("@mobilephoneList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.mobilephoneList));
                paramList.addParameter("@postcodeList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(room.postcodeList));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                // One procedure call per room row; on a negative code the Summary text is thrown,
                // and the calling fetch stops at this row.
                rc = COSystemLib.DataSource.RunProc("CRM_HouseInfo_UpdateERP_RoomToCustomer", paramList);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 判断系统是否存在
        /// </summary>
        /// <returns></returns>
        public int CheckBriviDex(string pk_myprojectid)
        {
            // Returns 1 when at least one CRM_HouseInfo row has Ming_Yuan_HouseID equal to the
            // given key and 0 otherwise; several matching rows still give 1.
            int num = 0;
            //判断系统是否存在
            string sqlExists = "select 1 from CRM_HouseInfo WITH(NOLOCK) where Ming_Yuan_HouseID=@HouseID";
            // The key is passed as @HouseID rather than placed into the SQL text.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(pk_myprojectid));
            DataTable dtExists = new DataTable();
            // WITH(NOLOCK) lets the query read rows that other transactions have not yet
            // committed, so a result can reflect an insert that is later rolled back.
            COSystemLib.DataSource.Query(sqlExists, paramList, dtExists);
            if (dtExists.Rows.Count > 0)
            {
                num = 1;
            }
            return num;
        }
    }
}
