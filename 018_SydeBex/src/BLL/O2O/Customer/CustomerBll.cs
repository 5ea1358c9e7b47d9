/*
 * Handles owner account, address, delivery-address and notice requests by checking the incoming
 * query object, calling an OwnerDao (or, for adding an owner address, an OwnerService) and mapping
 * the returned DataTable rows into result objects inside a ResponseData envelope. Every method
 * starts from the same success state: NWRespCode "0000" and an empty Record list. That state
 * becomes "4000" plus the exception message when the data call or the row mapping throws. Argument
 * checks sit before each try block, so a failed check reaches the caller as a thrown exception
 * rather than as a "4000" response. The class keeps no state between calls; each method creates
 * its own DAO or service object and runs check, data call and mapping in that order.
 */
using System;
using System.Collections.Generic;
using SydeBex.BLL.O2O.Base;
using ObteLix.O2O.Common;
using ObteLix.O2O.Customer.Dao;
using System.Data;
using COSystemLib.Base;
using ObteLix.O2O.Customer.Service;

namespace SydeBex.BLL.O2O.Customer
{
    /// <summary>
    /// Declares no fields, so calls share no state. From O2OBase it uses GetImageUrl, which is fed
    /// picture ID columns such as HeadPicID, ServiceCallLogoID and PicID after conversion to Int64.
    /// </summary>
    public class CustomerBll : O2OBase
    {
        /// <summary>
        /// O2O上传头像
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OUploadHead(HouseQueryBase queryEntity)
        {
            // The envelope is built in the success state first. Later code either leaves code and
            // message as they are, or the catch overwrites both together.
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // This check is outside the try, so an OwnerID of 0 throws straight to the caller
            // instead of producing a 4000 response.
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // The DAO receives the whole query object, and only the first row of the table it
                // returns is read.
                DataTable dt = dao.UploadHead(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    UploadResult item = new UploadResult();
                    // FileID comes from the HeadPicID column. UploadFile, BusinessFlag and
                    // FilePath are fixed values sent back on every upload that returns a row,
                    // whatever else the row contains.
                    item.FileID = PublicFuction.CNullToInt(dt.Rows[0]["HeadPicID"]);
                    item.UploadFile = 1;
                    item.BusinessFlag = 5;
                    item.FilePath = "Upload/HeadPic/";
                    data.Record.Add(item);
                }
                // RecordCount is 1 even when the DAO returns no rows and Record stays empty, so
                // callers have to inspect Record itself to know whether a result came back.
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                // Worked example: if the DAO throws with the message "timeout", the reply carries
                // code 4000 and the message 处理失败：timeout. The item is added as the last step of
                // mapping, so nothing reaches Record on that path.
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O业主登录
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OOwnerLogin(OwnerQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Account and Password must each be non-null and non-empty; a whitespace-only string
            // passes. Account is checked first, so a request missing both reports only the account
            // message.
            if (string.IsNullOrEmpty(queryEntity.Account))
            {
                throw new Exception("账号不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.Password))
            {
                throw new Exception("密码不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // A login counts as matched only when rows come back. A null or empty table leaves
                // Record empty while the code stays 0000 and RecordCount is 1.
                DataTable dt = dao.OwnerLogin(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    OwnerResult item = new OwnerResult();
                    // Columns are read by name, so if the result set lacks any of these columns
                    // the DataRow indexer throws, and the catch turns that into a 4000 response.
                    item.OwnerID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                    item.NickName = PublicFuction.CNullToStr(dt.Rows[0]["NickName"]);
                    // Picture IDs are converted to Int64 before being passed to the inherited
                    // GetImageUrl. The service-call logo below goes through the same conversion.
                    item.LogoUrl = GetImageUrl(PublicFuction.CNullToInt64(dt.Rows[0]["HeadPicID"]));
                    item.PrecinctID = PublicFuction.CNullToInt(dt.Rows[0]["PrecinctID"]);
                    item.PrecinctName = PublicFuction.CNullToStr(dt.Rows[0]["PrecinctName"]);
                    item.IsReceivePush = PublicFuction.CNullToByte(dt.Rows[0]["IsReceivePush"]);
                    item.ServiceCall = PublicFuction.CNullToStr(dt.Rows[0]["ServiceCall"]);
                    item.ServiceCallLogo = GetImageUrl(PublicFuction.CNullToInt64(dt.Rows[0]["ServiceCallLogoID"]));
                    item.CompanyCall = PublicFuction.CNullToStr(dt.Rows[0]["CompanyCall"]);
                    data.Record.Add(item);
                }
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O业主退出
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OOwnerLogout(O2OQueryEntity queryEntity, out string mobilePhone)
        {
            // The phone number goes back through the out parameter, not through Record. The
            // language requires it to be assigned on every path, so the no-row branch and the
            // catch each set it to an empty string.
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            try
            {
                OwnerDao dao = new OwnerDao();
                DataTable dt = dao.OwnerLogout(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The phone is read from the first column by position, so the DAO's first
                    // selected column has to be the phone number.
                    mobilePhone = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                else
                {
                    mobilePhone = "";
                }
                // RecordCount is 0 because nothing is ever placed in Record by this method.
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                // Assigned again here because the exception may have occurred before either branch
                // above ran.
                mobilePhone = "";
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O获取验证码
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetVerifyCode(OwnerQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Only the mobile phone is checked here; any other OwnerQueryBase fields go to the DAO
            // as they are.
            if (string.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // Nothing from the returned table is copied into the response. Success depends
                // only on the call finishing without an exception.
                DataTable dt = dao.GetVerifyCode(queryEntity);
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O业主注册
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OOwnerRegister(OwnerQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Phone, SMS code and password are checked in that order. A request missing several of
            // them reports only the first one missing.
            if (string.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.SMSCode))
            {
                throw new Exception("验证码不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.Password))
            {
                throw new Exception("密码不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // The return value is not read. A refusal by the data layer has to arrive as an
                // exception to reach the caller as 4000; a normal return always yields 0000.
                dao.OwnerRegister(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O更换手机号
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OOwnerChangeMobilePhone(OwnerQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Four checks run in order: owner ID, current phone, new phone, then SMS code. The
            // first failure throws and the rest are not evaluated.
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            if (string.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.NewMobilePhone))
            {
                throw new Exception("新手机号码不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.SMSCode))
            {
                throw new Exception("验证码不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // No result is read back, so RecordCount is 0 and the caller learns only success
                // or failure.
                dao.OwnerChangeMobilePhone(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O重置密码
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OResetPassword(OwnerQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Uses the same three checks as registration, in the same order: phone, SMS code,
            // password.
            if (string.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.SMSCode))
            {
                throw new Exception("验证码不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.Password))
            {
                throw new Exception("密码不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // The first row's ID column becomes the OwnerID of the reply. No other OwnerResult
                // field is filled, so the others keep their defaults.
                DataTable dt = dao.OwnerResetPassword(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    OwnerResult item = new OwnerResult();
                    item.OwnerID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                    data.Record.Add(item);
                }
                // Set to 1 whether or not a row came back, as in the other single-record methods.
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O修改密码
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OModifyPassword(OwnerQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Owner ID, old password and new password are checked in that order. The two passwords
            // are not compared here, so both values are passed to the DAO unchanged.
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            if (string.IsNullOrEmpty(queryEntity.OldPassword))
            {
                throw new Exception("老密码不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.NewPassword))
            {
                throw new Exception("新密码不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                dao.OwnerModifyPassword(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O获取业主信息
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetOwnerInfo(HouseQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // Keyed by the HouseQueryBase object. Only OwnerID is required, and other fields
                // on the query go to the DAO unchanged.
                DataTable dt = dao.GetOwnerInfo(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    OwnerInfoResult item = new OwnerInfoResult();
                    item.NickName = PublicFuction.CNullToStr(dt.Rows[0]["NickName"]);
                    item.OwnerName = PublicFuction.CNullToStr(dt.Rows[0]["OwnerName"]);
                    // Birthday goes to CNullToDate with the .NET custom format yyyy-MM-dd: a
                    // four-digit year, then a two-digit month and a two-digit day, separated by
                    // hyphens.
                    item.Birthday = PublicFuction.CNullToDate(dt.Rows[0]["Birthday"], "yyyy-MM-dd");
                    item.SexName = PublicFuction.CNullToStr(dt.Rows[0]["SexName"]);
                    item.MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                    item.IsReceivePush = PublicFuction.CNullToByte(dt.Rows[0]["IsReceivePush"]);
                    // The head picture ID is converted to Int64 and passed to GetImageUrl, the
                    // same way the login reply builds LogoUrl.
                    item.LogoUrl = GetImageUrl(PublicFuction.CNullToInt64(dt.Rows[0]["HeadPicID"]));
                    data.Record.Add(item);
                }
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O修改业主信息
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OModifyOwnerInfo(OwnerInfoQuery queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            // NickName is the only profile field that must be non-empty. The other OwnerInfoQuery
            // values go to ModifyOwnerInfo without being checked here.
            if (string.IsNullOrEmpty(queryEntity.NickName))
            {
                throw new Exception("昵称不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // No table is read back; the reply is 0000 with RecordCount 0 unless the DAO
                // throws.
                dao.ModifyOwnerInfo(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O获取业主未读通文数量
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetOwnerNoticeCount(HouseQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Both precinct and owner IDs must be non-zero. The precinct is checked first, so a
            // request with both at 0 reports only the precinct message.
            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("小区编号不能为0");
            }
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                DataTable dt = dao.GetOwnerNoticeCount(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    CountResult item = new CountResult();
                    // The count is taken from the first column of the first row by position,
                    // whatever that column is named.
                    item.Count = PublicFuction.CNullToInt(dt.Rows[0][0]);
                    data.Record.Add(item);
                }
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O获取业主未读通文列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetOwnerNoticeList(NoticeQuery queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            if (queryEntity.PrecinctID == 0)
            {
                throw new Exception("小区编号不能为0");
            }
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // recordCount starts at 0 and becomes whatever the DAO writes back through ref. It
                // is copied to RecordCount even when no rows are returned, so it can differ from
                // the number of items in Record.
                int recordCount = 0;
                DataTable dt = dao.GetOwnerNoticeList(queryEntity, ref recordCount);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each row becomes one NoticeInfoResult in table order. If mapping fails
                    // partway, the catch switches the code to 4000 but the items already added
                    // stay in Record.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        NoticeInfoResult item = new NoticeInfoResult();
                        item.NoticeID = PublicFuction.CNullToInt(dt.Rows[i]["ID"]);
                        item.Category = PublicFuction.CNullToByte(dt.Rows[i]["Category"]);
                        item.CategoryName = PublicFuction.CNullToStr(dt.Rows[i]["CategoryName"]);
                        item.Title = PublicFuction.CNullToStr(dt.Rows[i]["Title"]);
                        item.CreateTime = PublicFuction.CNullToDate(dt.Rows[i]["CreateTime"], "yyyy-MM-dd");
                        // PicID is converted to Int64 and passed to GetImageUrl, as the owner head
                        // pictures are elsewhere in this class.
                        item.PicUrl = GetImageUrl(PublicFuction.CNullToInt64(dt.Rows[i]["PicID"]));
                        item.DetailID = PublicFuction.CNullToInt(dt.Rows[i]["DetailID"]);
                        // These three columns call ToString directly instead of a PublicFuction
                        // helper. A DBNull value gives an empty string; a missing column throws
                        // and is reported as 4000.
                        item.DetailText = dt.Rows[i]["DetailText"].ToString();
                        item.RuleCategory = dt.Rows[i]["RuleCategory"].ToString();
                        item.RuleValue = dt.Rows[i]["RuleValue"].ToString();
                        data.Record.Add(item);
                    }
                }
                // Assigned after the loop on both the empty and the non-empty path, unlike the
                // owner address list.
                data.RecordCount = recordCount;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O切换是否接收推送
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OSwitchIsReceivePush(QueryCode8067 queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // No field of the query is checked; whatever QueryCode8067 carries goes straight to
            // the DAO.
            try
            {
                OwnerDao dao = new OwnerDao();
                DataTable dt = dao.SwitchIsReceivePush(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    ReceivePushResult item = new ReceivePushResult();
                    // The reply carries the flag the DAO returned, read from the first column by
                    // position, not a value worked out in this method.
                    item.IsReceivePush = PublicFuction.CNullToByte(dt.Rows[0][0]);
                    data.Record.Add(item);
                }
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O获取业主所有住址列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetOwnerAddressList(O2OQueryEntity queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Only OwnerID is required before the DAO call.
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                int recordCount = 0;
                // The DAO fills recordCount through ref alongside the table it returns.
                DataTable dt = dao.GetOwnerAddressList(queryEntity, ref recordCount);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row maps to one OwnerAddressResult with the address ID, status,
                        // precinct and house fields. PrecinctShortName and OwnerName are included
                        // as well.
                        OwnerAddressResult item = new OwnerAddressResult();
                        item.AddressID = PublicFuction.CNullToInt(dt.Rows[i]["ID"]);
                        item.Address = PublicFuction.CNullToStr(dt.Rows[i]["Address"]);
                        item.Status = PublicFuction.CNullToByte(dt.Rows[i]["Status"]);
                        item.StatusName = PublicFuction.CNullToStr(dt.Rows[i]["StatusName"]);
                        item.PrecinctID = PublicFuction.CNullToInt(dt.Rows[i]["PrecinctID"]);
                        item.PrecinctName = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctName"]);
                        item.HouseID = PublicFuction.CNullToInt(dt.Rows[i]["HouseID"]);
                        item.HouseName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                        item.PrecinctShortName = PublicFuction.CNullToStr(dt.Rows[i]["PrecinctShortName"]);
                        // OwnerName uses ToString instead of a helper, so a DBNull value becomes
                        // an empty string.
                        item.OwnerName = dt.Rows[i]["OwnerName"].ToString();
                        data.Record.Add(item);
                    }
                    // RecordCount is assigned only inside the non-empty branch. With a null or
                    // empty table this method never sets it, and it keeps whatever value a new
                    // ResponseData starts with.
                    data.RecordCount = recordCount;
                }
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O新增业主住址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OAddOwnerAddress(QueryCode8009 queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Owner ID, house ID and owner name are checked in that order. The first failure
            // throws before the service is created.
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            if (queryEntity.HouseID == 0)
            {
                throw new Exception("房产编号不能为0");
            }
            if (string.IsNullOrEmpty(queryEntity.OwnerName))
            {
                throw new Exception("业主姓名不能为空");
            }
            try
            {
                // This is the only method in the class that goes through OwnerService instead of
                // OwnerDao. The service receives the QueryCode8009 object, and the AddressID
                // column of its returned table is read.
                OwnerService service = new OwnerService();
                DataTable dt = service.AddOwnerAddress(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    OwnerAddressBaseResult item = new OwnerAddressBaseResult();
                    item.AddressID = PublicFuction.CNullToInt(dt.Rows[0]["AddressID"]);
                    data.Record.Add(item);
                }
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O获取业主住址详情
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetOwnerAddressDetail(AddressQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Only AddressID is required. OwnerID is not checked here, so a query whose OwnerID is
            // 0 still reaches the DAO.
            if (queryEntity.AddressID == 0)
            {
                throw new Exception("住址编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                DataTable dt = dao.GetOwnerAddressDetail(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Reuses OwnerAddressResult but fills only the house, status and owner-name
                    // fields. AddressID, Address and the precinct fields keep their defaults.
                    OwnerAddressResult item = new OwnerAddressResult();
                    item.HouseID = PublicFuction.CNullToInt(dt.Rows[0]["HouseID"]);
                    item.HouseName = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                    item.Status = PublicFuction.CNullToByte(dt.Rows[0]["Status"]);
                    item.StatusName = PublicFuction.CNullToStr(dt.Rows[0]["StatusName"]);
                    item.OwnerName = dt.Rows[0]["OwnerName"].ToString();
                    data.Record.Add(item);
                }
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O修改业主住址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OModifyOwnerAddress(AddressQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Owner, address and house IDs must all be non-zero and are checked in that order.
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            if (queryEntity.AddressID == 0)
            {
                throw new Exception("住址编号不能为0");
            }
            if (queryEntity.HouseID == 0)
            {
                throw new Exception("房产编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // The reply's AddressID is taken from the AddressID column of the DAO's table, not
                // copied from the request.
                DataTable dt = dao.ModifyOwnerAddress(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    OwnerAddressBaseResult item = new OwnerAddressBaseResult();
                    item.AddressID = PublicFuction.CNullToInt(dt.Rows[0]["AddressID"]);
                    data.Record.Add(item);
                }
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O删除业主住址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2ODeleteOwnerAddress(AddressQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // No checks precede the call, so an AddressID of 0 reaches the DAO unchanged.
            // RecordCount 0 matches the empty Record.
            try
            {
                OwnerDao dao = new OwnerDao();
                dao.DeleteOwnerAddress(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O新增业主收货地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OAddOwnerDeliveryAddress(OwnerDeliveryAddressQuery queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Seven checks run in order: owner, contact name, contact phone, province, city, area,
            // then detail address. The first that fails throws, and fields not listed here are not
            // checked.
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            if (string.IsNullOrEmpty(queryEntity.ContactName))
            {
                throw new Exception("联系人不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.ContactPhone))
            {
                throw new Exception("联系电话不能为空");
            }
            if (queryEntity.ProvinceID == 0)
            {
                throw new Exception("省份编号不能为0");
            }
            if (queryEntity.CityID == 0)
            {
                throw new Exception("城市编号不能为0");
            }
            if (queryEntity.AreaID == 0)
            {
                throw new Exception("区域编号不能为0");
            }
            if (string.IsNullOrEmpty(queryEntity.Address))
            {
                throw new Exception("详细地址不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                DataTable dt = dao.AddOwnerDeliveryAddress(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DeliveryAddressBaseResult item = new DeliveryAddressBaseResult();
                    // The new delivery address's identifier is read from the ID column and
                    // returned as DeliveryAddressID.
                    item.DeliveryAddressID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                    data.Record.Add(item);
                }
                data.RecordCount = 1;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O修改业主收货地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OModifyOwnerDeliveryAddress(OwnerDeliveryAddressQuery queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            // The same checks as adding, plus a non-zero DeliveryAddressID placed second, right
            // after the owner ID.
            if (queryEntity.DeliveryAddressID == 0)
            {
                throw new Exception("收货地址编号不能为0");
            }
            if (string.IsNullOrEmpty(queryEntity.ContactName))
            {
                throw new Exception("联系人不能为空");
            }
            if (string.IsNullOrEmpty(queryEntity.ContactPhone))
            {
                throw new Exception("联系电话不能为空");
            }
            if (queryEntity.ProvinceID == 0)
            {
                throw new Exception("省份编号不能为0");
            }
            if (queryEntity.CityID == 0)
            {
                throw new Exception("城市编号不能为0");
            }
            if (queryEntity.AreaID == 0)
            {
                throw new Exception("区域编号不能为0");
            }
            if (string.IsNullOrEmpty(queryEntity.Address))
            {
                throw new Exception("详细地址不能为空");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // Nothing is read back, so success is reported only by the absence of an
                // exception.
                dao.ModifyOwnerDeliveryAddress(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O删除业主收货地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2ODeleteOwnerDeliveryAddress(OwnerDeliveryAddressQuery queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Only DeliveryAddressID is checked. OwnerID is not required here, unlike in the add
            // and modify methods.
            if (queryEntity.DeliveryAddressID == 0)
            {
                throw new Exception("收货地址编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                dao.DeleteOwnerDeliveryAddress(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }

        /// <summary>
        /// O2O获取业主收货地址列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData O2OGetOwnerDeliveryAddressList(HouseQueryBase queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            if (queryEntity.OwnerID == 0)
            {
                throw new Exception("业主编号不能为0");
            }
            try
            {
                OwnerDao dao = new OwnerDao();
                // Unlike the notice and address lists, this DAO call takes no ref count. The
                // reply's RecordCount is therefore the number of rows actually returned.
                DataTable dt = dao.GetOwnerDeliveryAddressList(queryEntity);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row maps to one OwnerDeliveryAddressResult in table order, carrying
                        // both the region IDs and their names.
                        OwnerDeliveryAddressResult item = new OwnerDeliveryAddressResult();
                        item.DeliveryAddressID = PublicFuction.CNullToInt(dt.Rows[i]["ID"]);
                        item.ContactName = PublicFuction.CNullToStr(dt.Rows[i]["ContactName"]);
                        item.ContactPhone = PublicFuction.CNullToStr(dt.Rows[i]["ContactPhone"]);
                        item.ProvinceID = PublicFuction.CNullToInt(dt.Rows[i]["ProvinceID"]);
                        item.ProvinceName = PublicFuction.CNullToStr(dt.Rows[i]["ProvinceName"]);
                        item.CityID = PublicFuction.CNullToInt(dt.Rows[i]["CityID"]);
                        item.CityName = PublicFuction.CNullToStr(dt.Rows[i]["CityName"]);
                        item.AreaID = PublicFuction.CNullToInt(dt.Rows[i]["AreaID"]);
                        item.AreaName = PublicFuction.CNullToStr(dt.Rows[i]["AreaName"]);
                        item.StreetID = PublicFuction.CNullToInt(dt.Rows[i]["StreetID"]);
                        item.Address = PublicFuction.CNullToStr(dt.Rows[i]["Address"]);
                        // IsDefault is read as a byte flag, in the same way as IsReceivePush and
                        // Status elsewhere in this class.
                        item.IsDefault = PublicFuction.CNullToByte(dt.Rows[i]["IsDefault"]);
                        item.ZipCode = PublicFuction.CNullToStr(dt.Rows[i]["ZipCode"]);
                        item.Email = PublicFuction.CNullToStr(dt.Rows[i]["Email"]);
                        data.Record.Add(item);
                    }
                    // Set only when rows exist. With a null or empty table this method does not
                    // assign it.
                    data.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }
        /// <summary>
        /// 验证账户唯一性
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData Bll8038(QueryCode8038 queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // No checks run before the DAO call, and nothing is read back. The outcome shows only
            // through NWRespCode and NWErrMsg, so the data layer's decision must arrive as an
            // exception to appear as 4000.
            try
            {
                OwnerDao dao = new OwnerDao();
                dao.Dao8038(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }
        /// <summary>
        /// 验证账户唯一性
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData Bll8039(QueryCode8039 queryEntity)
        {
            ResponseData data = new ResponseData();
            data.Record = new List<object>();
            data.NWRespCode = "0000";
            data.NWErrMsg = "处理成功！";
            // Built exactly like Bll8038, differing only in the query type and the DAO method it
            // calls.
            try
            {
                OwnerDao dao = new OwnerDao();
                dao.Dao8039(queryEntity);
                data.RecordCount = 0;
            }
            catch (Exception err)
            {
                data.NWRespCode = "4000";
                data.NWErrMsg = "处理失败：" + err.Message;
            }
            return data;
        }
    }
}
