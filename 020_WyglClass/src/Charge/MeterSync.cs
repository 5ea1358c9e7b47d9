/*
 * Connects the property system to a smart-meter platform and to external systems that push meter
 * data. SyncMeterData gets an access token through GetAccessToken, then uses Post to ask the
 * platform for each in-use meter's reading, and stores nonzero readings through
 * Charge_HouseMeterDegrees_Add. It does this first with no explicit connection and then,
 * optionally, in each partition database. SetMeterPrice posts a meter's charge-standard price to a
 * separately configured URL. MeterAdd and MeterChange each take a JSON array and pass every object
 * to EachItem, which turns each database outcome into a SyncResult; HouseSync reuses EachItem the
 * same way.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WyglClass.Charge
{
    /// <summary>
    /// 智能仪表平台对接：读数同步到抄表记录，下发仪表单价，外部系统新增仪表和同步表底数
    /// 平台地址、client_id、client_secret 为参数 303502573 的 1、2、3（同 MeterDegrees 的智能仪表）
    /// </summary>
    public class MeterSync
    {
        /// <summary>
        /// One parameter reader serves every lookup, and getParamValue is called again for each
        /// request rather than once per instance.
        /// </summary>
        private readonly SystemParamValue param = new SystemParamValue();

        /// <summary>
        /// 向平台发JSON，返回应答（ErrNo 为 "0" 时成功）
        /// </summary>
        private JObject Post(string path, object data)
        {
            // The path is joined to the configured base with no separator added, so a base ending
            // in a slash would give a double slash before "/access_token" or "/elemeters_read".
            string url = PublicFuction.CNullToStr(param.getParamValue("303502573", "1"));
            // The reply must be a JSON object; any other text makes JObject.Parse throw, and
            // inside SyncMeterData that ends the whole run in its catch.
            return JObject.Parse(DoHttpPost.DoPostJson(JsonConvert.SerializeObject(data), url + path));
        }

        private string GetAccessToken()
        {
            // The client id and secret are items 2 and 3 of the same parameter that holds the base
            // address.
            JObject token = Post("/access_token", new { client_id = PublicFuction.CNullToStr(param.getParamValue("303502573", "2")), client_secret = PublicFuction.CNullToStr(param.getParamValue("303502573", "3")) });
            // A non-"0" ErrNo throws, so SyncMeterData logs the message and returns false without
            // reading any meter.
            if (PublicFuction.CNullToStr(token["ErrNo"]) != "0")
            {
                throw new Exception("获取access_token失败：" + PublicFuction.CNullToStr(token["ErrMsg"]));
            }
            return PublicFuction.CNullToStr(token["access_token"]);
        }

        /// <summary>
        /// 读取在用仪表的平台读数（正向有功总电能，没有时取累积流量），生成抄表记录；有同步到的返回true
        /// isUsingDBAccess 为1时各分区数据库的仪表也同步
        /// </summary>
        public bool SyncMeterData(int isUsingDBAccess = 0)
        {
            // With no platform address configured, the method returns false before querying any
            // database.
            if (PublicFuction.CNullToStr(param.getParamValue("303502573", "1")) == "")
            {
                return false;
            }
            List<SqlConnection> databases = new List<SqlConnection>();
            // The null entry makes the first pass query with no explicit connection; partition
            // connections are appended after it only when isUsingDBAccess is 1.
            databases.Add(null);
            if (isUsingDBAccess == 1)
            {
                DataTable dbs = new DataTable();
                DataSource.Query("select ConnString from Wygl_System_SubConnConfig with(nolock)", null, dbs);
                foreach (DataRow row in dbs.Rows)
                {
                    // Partition connection strings are stored encrypted and decrypted here, giving
                    // one connection per configured row.
                    databases.Add(new SqlConnection(PublicFuction.Decrypt(PublicFuction.CNullToStr(row["ConnString"]))));
                }
            }
            // Counts stored readings across all databases, so the result is true once at least one
            // reading is stored.
            int synced = 0;
            try
            {
                // One token is fetched per run and reused for every meter in every database.
                string accessToken = GetAccessToken();
                foreach (SqlConnection conn in databases)
                {
                    DataTable meters = new DataTable();
                    DataSource.Query(conn, "select ID from Wygl_Charge_HouseMeter with(nolock) where IsUsing=1", null, meters);
                    foreach (DataRow meter in meters.Rows)
                    {
                        string meterID = PublicFuction.CNullToStr(meter["ID"]);
                        // The meter's ID column is sent as the platform uuid, with one request per
                        // meter.
                        JObject read = Post("/elemeters_read", new { access_token = accessToken, uuid = meterID });
                        // PositiveElec is preferred, and AccumulateFlux is read when that key is
                        // absent; with no data object the degree is 0. Example: data
                        // {"AccumulateFlux": 12.5} gives a degree of 12.5.
                        decimal degree = read["data"] == null ? 0 : PublicFuction.CNullToDec(read["data"]["PositiveElec"] ?? read["data"]["AccumulateFlux"]);
                        // A failed read or a zero reading is skipped without a record, so a
                        // reading of exactly 0 is never stored.
                        if (PublicFuction.CNullToStr(read["ErrNo"]) != "0" || degree == 0)
                        {
                            continue;
                        }
                        ParameterList p = new ParameterList();
                        p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(meterID));
                        p.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 11, degree);
                        p.addParameter("@UseDegree", SqlDbType.Decimal, 11, 0m);
                        p.addParameter("@CurrentRemainDegree", SqlDbType.Decimal, 11, 0m);
                        p.addParameter("@CurrentChargeSum", SqlDbType.Decimal, 11, 0m);
                        p.addParameter("@BudgetDegree", SqlDbType.Decimal, 14, 0m);
                        p.addParameter("@BudgetDegreeDiff", SqlDbType.Decimal, 14, 0m);
                        // The reading date is today as yyyy-MM-dd, and the usage, remain, charge
                        // and budget figures are all passed as zero.
                        p.addParameter("@CurrentReadDate", SqlDbType.VarChar, 20, DateTime.Now.ToString("yyyy-MM-dd"));
                        p.addParameter("@ReaderName", SqlDbType.VarChar, 20, "智能仪表");
                        p.addParameter("@Remark", SqlDbType.VarChar, 250, "");
                        p.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                        p.addParameter("@SaleID", SqlDbType.BigInt, 0, 0);
                        p.addParameter("@RentID", SqlDbType.BigInt, 0, 0);
                        p.addParameter("@Flag", SqlDbType.Int, 0, 0);
                        p.addParameter("@LicenseNumber", SqlDbType.VarChar, 20, "");
                        // Only a positive procedure code counts as stored; a zero or negative code
                        // is not counted and not reported.
                        if (DataSource.RunProc(conn, "Charge_HouseMeterDegrees_Add", p, new DataTable()).Code > 0)
                        {
                            synced++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the token, HTTP, parsing or the database, stops the
                // remaining meters and databases and is only logged. Readings stored before it
                // stay counted, so the method can still return true.
                new SystemOperationLog().add("智能仪表读数同步失败：" + ex.Message);
            }
            return synced > 0;
        }

        /// <summary>
        /// 把仪表收费标准的单价下发到仪表平台（MeterPriceUrl）
        /// </summary>
        public void SetMeterPrice(long houseMeterID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, houseMeterID);
            DataTable dt = new DataTable();
            // The inner join needs the meter's ChargeID to match a charge standard; a meter
            // without one yields no row and so the exception below.
            ReturnCode rc = DataSource.Query("select a.ID uuid,a.MeterID,b.Price price from Wygl_Charge_HouseMeter a with(nolock) inner join Wygl_Charge_ChargeStandard b with(nolock) on b.ID=a.ChargeID where a.ID=@ID", p, dt);
            if (rc.Code < 0 || dt.Rows.Count == 0)
            {
                throw new Exception("仪表[" + houseMeterID + "]的单价未找到" + rc.Summary);
            }
            // The whole table is serialized, so the body is a JSON array of rows each holding
            // uuid, MeterID and price; the reply is not read.
            HttpHelper.Post(ConfigurationManager.AppSettings["MeterPriceUrl"], JsonConvert.SerializeObject(dt), "application/json");
        }

        /// <summary>
        /// 外部系统新增仪表：JSON数组，每项为 Wygl_Charge_HouseMeter 的列（HouseID、MeterID 必填）
        /// </summary>
        public List<SyncResult> MeterAdd(string json)
        {
            return EachItem(json, "MeterID", item =>
            {
                // HouseID must convert to a positive number and MeterID must be nonempty,
                // otherwise the item fails with no database call.
                if (PublicFuction.CNullToInt64((string)item["HouseID"]) <= 0 || PublicFuction.CNullToStr((string)item["MeterID"]) == "")
                {
                    return new ReturnCode(-1, "房间ID和表号不能为空");
                }
                ParameterList p = new ParameterList();
                p.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64((string)item["HouseID"]));
                p.addParameter("@MeterID", SqlDbType.VarChar, 100, (string)item["MeterID"]);
                p.addParameter("@MeterTypeID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr((string)item["MeterTypeID"]));
                p.addParameter("@ChargeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64((string)item["ChargeID"]));
                p.addParameter("@InstallDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr((string)item["InstallDate"]));
                p.addParameter("@Position", SqlDbType.VarChar, 100, PublicFuction.CNullToStr((string)item["Position"]));
                // An absent Dynameter key defaults to 1.
                p.addParameter("@Dynameter", SqlDbType.Decimal, 0, item["Dynameter"] == null ? 1m : PublicFuction.CNullToDec((string)item["Dynameter"]));
                p.addParameter("@BaseDegree", SqlDbType.Decimal, 0, PublicFuction.CNullToDec((string)item["BaseDegree"]));
                p.addParameter("@MaxDegree", SqlDbType.Decimal, 0, PublicFuction.CNullToDec((string)item["MaxDegree"]));
                p.addParameter("@Remark", SqlDbType.VarChar, 250, PublicFuction.CNullToStr((string)item["Remark"]));
                // Both inserts run as one batch. The meter row gets MeterKindID 1, IsUsing 1, and
                // today's date when InstallDate is empty. SCOPE_IDENTITY then picks that new row
                // to add a house charge standard from its InstallDate, but only when ChargeID is
                // above 0.
                return DataSource.Execute(@"insert into Wygl_Charge_HouseMeter(MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark)
values(@MeterID,@HouseID,@MeterTypeID,@ChargeID,isnull(nullif(@InstallDate,''),getdate()),@Position,@Dynameter,@BaseDegree,@MaxDegree,1,1,@Remark)
insert into Wygl_Charge_HouseChargeStandard(MeterID,HouseID,ChargeID,BeginDate) select ID,HouseID,ChargeID,InstallDate from Wygl_Charge_HouseMeter where ID=SCOPE_IDENTITY() and ChargeID>0", p);
            });
        }

        /// <summary>
        /// 外部系统同步表底数：JSON数组，每项按表号（MeterID）改 BaseDegree
        /// </summary>
        public List<SyncResult> MeterChange(string json)
        {
            return EachItem(json, "MeterID", item =>
            {
                ParameterList p = new ParameterList();
                p.addParameter("@MeterID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr((string)item["MeterID"]));
                p.addParameter("@BaseDegree", SqlDbType.Decimal, 0, PublicFuction.CNullToDec((string)item["BaseDegree"]));
                DataTable dt = new DataTable();
                // The select after the update returns how many rows matched, so an unknown MeterID
                // can be told apart from a database error; every row with that MeterID is updated.
                ReturnCode rc = DataSource.Query("update Wygl_Charge_HouseMeter set BaseDegree=@BaseDegree where MeterID=@MeterID select @@ROWCOUNT", p, dt);
                // A successful statement that touched 0 rows becomes a failure naming the meter,
                // and every other outcome, including a query error, is returned as it came.
                // Example: an unknown MeterID "X9" gives @@ROWCOUNT 0 and RetMsg "表号[X9]不存在".
                return rc.Code >= 0 && PublicFuction.CNullToInt(dt.Rows.Count > 0 ? dt.Rows[0][0] : null) == 0 ? new ReturnCode(-1, "表号[" + (string)item["MeterID"] + "]不存在") : rc;
            });
        }

        /// <summary>
        /// 逐项处理JSON数组，每项一个结果（RetCode "0" 成功）；数据不是JSON数组时一个失败结果
        /// </summary>
        internal static List<SyncResult> EachItem(string json, string keyName, Func<JObject, ReturnCode> deal)
        {
            List<SyncResult> results = new List<SyncResult>();
            JArray items;
            try
            {
                // Anything but a JSON array, such as an object, plain text or empty input, fails
                // here and gives a single result with no Key.
                items = JArray.Parse(json);
            }
            catch (Exception ex)
            {
                results.Add(new SyncResult { RetCode = "-1", RetMsg = "数据格式错误：" + ex.Message });
                return results;
            }
            // Only object elements are processed, so [1, {"MeterID":"A"}] yields one result, and
            // an empty array yields an empty list.
            foreach (JObject item in items.Children<JObject>())
            {
                // deal runs with no try around it, so an exception from one item ends the whole
                // call and the results gathered so far are not returned.
                ReturnCode rc = deal(item);
                // Negative codes become "-1" with the summary as the message; zero and positive
                // codes become "0" with an empty message.
                results.Add(new SyncResult { Key = PublicFuction.CNullToStr((string)item[keyName]), RetCode = rc.Code < 0 ? "-1" : "0", RetMsg = rc.Code < 0 ? rc.Summary : "" });
            }
            return results;
        }
    }

    /// <summary>
    /// 同步一项的结果：RetCode "0" 成功，否则 RetMsg 为原因
    /// </summary>
    public class SyncResult
    {
        /// <summary>
        /// The value of the caller's key field in the item; it is left unset for a parse failure.
        /// </summary>
        public string Key { get; set; }
        public string RetCode { get; set; }
        public string RetMsg { get; set; }
    }
}
