/*
 * Turns requests from the home-owner app into database calls or binary lock-device messages, and
 * wraps every outcome in a ResponseData envelope. NWRespCode is "0000" on success, or "4000" with
 * the exception text when a failure happens inside the try block. Most methods check required
 * fields by throwing before their try block, so those exceptions reach the caller instead of
 * becoming 4000 replies. They then create a fresh LockAPI, make one call, and copy DataTable
 * columns through the PublicFuction null-safe converters into entity objects. The live status
 * branch, battery query, open/close and local-user update share one device path: take a request
 * number from ReqNumDao, build a MessageEntity, turn it into hex and bytes through Home, look up
 * the controller URL by TFCardID, send with DealRequest, and log through RequestLogDao. They then
 * parse the reply at fixed hex offsets and map result codes above 1 through GetErrInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;
using COCommon;
using SydeBex.Entity.Lock;
using Base = COSystemLib.Base;

using ObteLix.Home.Lock.Dao;

namespace SydeBex.BLL.Lock
{
    /// <summary>
    /// Has no fields, so calls share no state between them and can run in any order. Every method
    /// builds its own DAO and Home objects, and each public entry point returns a new ResponseData.
    /// </summary>
    public class LockBll
    {
        #region 业主端登陆
        /// <summary>
        /// Sends the phone number and the encrypted password to HomeAppLogin and returns at most
        /// one AppUserEntity built from the first row. Any further rows are ignored.
        /// </summary>
        public ResponseData Login(HomeQueryEntity queryEntity)
        {
            // The envelope starts as a success with an empty Record list. Only the catch block
            // below turns it into a "4000" failure, so a call that returns no rows still reports
            // "0000".
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            // Both checks throw outside the try block, so a missing phone or password reaches the
            // caller as an exception and not as a "4000" envelope.
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (String.IsNullOrEmpty(queryEntity.PassWord))
            {
                throw new Exception("登陆密码不能为空");
            }
            try
            {
                // A new LockAPI is created per call; nothing is cached or reused across requests.
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // The password is run through PublicFuction.Encrypt before it reaches the DAO, so
                // the plain text is never passed down. Register, ModifyPassword and
                // HomeResetPassword encrypt the same way.
                DataTable dt = dao.HomeAppLogin(queryEntity.MobilePhone, PublicFuction.Encrypt(queryEntity.PassWord));
                // A null table or zero rows leaves Record empty without raising an error. The
                // caller has to look at Record to tell a failed match from a success.
                if (dt != null && dt.Rows.Count > 0)
                {
                    AppUserEntity user = new AppUserEntity();
                    // Each column goes through a CNullTo* converter that matches the entity
                    // property type (Int64, string, byte). The IDType property is filled from the
                    // IDTypeName column, Address from HomeAddress and RegisterDate from
                    // RegisterDateF.
                    user.MemberID = PublicFuction.CNullToInt64(dt.Rows[0]["MemberID"]);
                    user.MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                    user.MemberName = PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    user.IDType = PublicFuction.CNullToStr(dt.Rows[0]["IDTypeName"]);
                    user.IDNumber = PublicFuction.CNullToStr(dt.Rows[0]["IDNumber"]);
                    user.Gender = PublicFuction.CNullToByte(dt.Rows[0]["Gender"]);
                    user.Address = PublicFuction.CNullToStr(dt.Rows[0]["HomeAddress"]);
                    user.MemberType = PublicFuction.CNullToByte(dt.Rows[0]["MemberType"]);
                    user.AppPublicKey = PublicFuction.CNullToStr(dt.Rows[0]["AppPublicKey"]);
                    user.RegisterDate = PublicFuction.CNullToStr(dt.Rows[0]["RegisterDateF"]);
                    user.Relation = PublicFuction.CNullToStr(dt.Rows[0]["Relation"]);
                    user.IsCanOpenDoorLock = PublicFuction.CNullToByte(dt.Rows[0]["IsCanOpenDoorLock"]);
                    rd.Record.Add(user);
                }
                // RecordCount is set to 1 whether or not a row was added above, so it does not
                // reflect how many entries Record holds.
                rd.RecordCount = 1;
            }
            catch (Exception ex)
            {
                // Any exception from the DAO or the converters ends up here. Its message is
                // appended to the failure text and returned to the client.
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion
        #region 业主端注册
        /// <summary>
        /// Same shape as Login, but calls HomeAppRegister and maps the returned row into an
        /// AppUserEntity with the same columns and converters.
        /// </summary>
        public ResponseData Register(HomeQueryEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (String.IsNullOrEmpty(queryEntity.PassWord))
            {
                throw new Exception("登陆密码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // As in Login, only the encrypted password is handed to the DAO.
                DataTable dt = dao.HomeAppRegister(queryEntity.MobilePhone, PublicFuction.Encrypt(queryEntity.PassWord));
                if (dt != null && dt.Rows.Count > 0)
                {
                    AppUserEntity user = new AppUserEntity();
                    user.MemberID = PublicFuction.CNullToInt64(dt.Rows[0]["MemberID"]);
                    user.MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                    user.MemberName = PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    user.IDType = PublicFuction.CNullToStr(dt.Rows[0]["IDTypeName"]);
                    user.IDNumber = PublicFuction.CNullToStr(dt.Rows[0]["IDNumber"]);
                    user.Gender = PublicFuction.CNullToByte(dt.Rows[0]["Gender"]);
                    user.Address = PublicFuction.CNullToStr(dt.Rows[0]["HomeAddress"]);
                    user.MemberType = PublicFuction.CNullToByte(dt.Rows[0]["MemberType"]);
                    user.AppPublicKey = PublicFuction.CNullToStr(dt.Rows[0]["AppPublicKey"]);
                    user.RegisterDate = PublicFuction.CNullToStr(dt.Rows[0]["RegisterDateF"]);
                    user.Relation = PublicFuction.CNullToStr(dt.Rows[0]["Relation"]);
                    user.IsCanOpenDoorLock = PublicFuction.CNullToByte(dt.Rows[0]["IsCanOpenDoorLock"]);
                    rd.Record.Add(user);
                }
                // As in Login, RecordCount is 1 even when no row was returned.
                rd.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion
        #region 业主端修改登陆密码
        /// <summary>
        /// Needs phone, old password and new password. Both passwords are encrypted before the DAO
        /// call, and the DAO returns nothing that is read here.
        /// </summary>
        public ResponseData ModifyPassword(HomeQueryEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (String.IsNullOrEmpty(queryEntity.PassWord))
            {
                throw new Exception("旧密码不能为空");
            }
            if (String.IsNullOrEmpty(queryEntity.NewPassWord))
            {
                throw new Exception("新密码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // Any rejection, such as a wrong old password, can only surface as an exception
                // from the DAO. That exception becomes a "4000" reply in the catch block.
                dao.HomeAppModifyPassword(queryEntity.MobilePhone, PublicFuction.Encrypt(queryEntity.PassWord), PublicFuction.Encrypt(queryEntity.NewPassWord));
                rd.RecordCount = 0;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion
        #region 业主端添加家庭成员
        /// <summary>
        /// Performs no validation of its own. Every field of addEntity, including OperationType,
        /// goes straight to the DAO, so empty or zero values are handled only there.
        /// </summary>
        public ResponseData HomeAddFamily(HomeAddEntity addEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // The argument order must match the DAO signature: the head-of-household phone
                // first, then the member's own phone and details.
                dao.HomeAddFamily(addEntity.MainMemberMobilePhone, addEntity.MobilePhone, addEntity.MemberName, addEntity.IDType, addEntity.IDNumber, addEntity.Gender, addEntity.Relation, addEntity.IsCanOpenDoorLock, addEntity.OperationType);
                rd.RecordCount = 0;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion
        #region 业主端查询家庭成员信息
        /// <summary>
        /// Lists the members of a household identified by the head's phone. TFCardID and
        /// IsBindMember are passed through as extra query filters.
        /// </summary>
        public ResponseData HomeQueryFamily(HomeQueryEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MainMemberMobilePhone))
            {
                throw new Exception("家庭户主手机号码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // The DAO decides how a TFCardID of zero or an IsBindMember value narrows the
                // result; this method applies no filtering of its own.
                DataTable dt = dao.HomeQueryFamily(queryEntity.MainMemberMobilePhone, queryEntity.TFCardID, queryEntity.IsBindMember);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<HomeFamilyMemberEntity> m_List = new List<HomeFamilyMemberEntity>();
                    // One HomeFamilyMemberEntity is added per row, in the order the DAO returned
                    // them. Unlike AppUserEntity, it carries IsOpenApp and no key or registration
                    // date.
                    for (int n = 0; n < dt.Rows.Count; n++)
                    {
                        HomeFamilyMemberEntity member = new HomeFamilyMemberEntity();
                        member.MemberID = PublicFuction.CNullToInt64(dt.Rows[n]["MemberID"]);
                        member.MobilePhone = PublicFuction.CNullToStr(dt.Rows[n]["MobilePhone"]);
                        member.MemberName = PublicFuction.CNullToStr(dt.Rows[n]["MemberName"]);
                        member.IDType = PublicFuction.CNullToStr(dt.Rows[n]["IDTypeName"]);
                        member.IDNumber = PublicFuction.CNullToStr(dt.Rows[n]["IDNumber"]);
                        member.Gender = PublicFuction.CNullToByte(dt.Rows[n]["Gender"]);
                        member.Address = PublicFuction.CNullToStr(dt.Rows[n]["HomeAddress"]);
                        member.MemberType = PublicFuction.CNullToByte(dt.Rows[n]["MemberType"]);
                        member.IsOpenApp = PublicFuction.CNullToByte(dt.Rows[n]["IsOpenApp"]);
                        member.Relation = PublicFuction.CNullToStr(dt.Rows[n]["Relation"]);
                        member.IsCanOpenDoorLock = PublicFuction.CNullToByte(dt.Rows[n]["IsCanOpenDoorLock"]);
                        rd.Record.Add(member);
                    }
                    // RecordCount equals the row count only when rows exist. For an empty result
                    // it is never assigned here.
                    rd.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端修改家庭成员信息
        /// <summary>
        /// Updates a member found by MobilePhone and returns the refreshed row in the same
        /// AppUserEntity form as Login. Phone and name are required; IDType, IDNumber, Gender and
        /// Relation pass through unchecked.
        /// </summary>
        public ResponseData HomeModifyUserInfo(HomeModifyEntity modifyEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(modifyEntity.MobilePhone))
            {
                throw new Exception("家庭成员手机号码不能为空");
            }
            if (String.IsNullOrEmpty(modifyEntity.MemberName))
            {
                throw new Exception("家庭成员姓名不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // The DAO is expected to return the updated member row. The mapping below reads
                // the same columns as Login.
                DataTable dt = dao.HomeModifyUserInfo(modifyEntity.MobilePhone, modifyEntity.MemberName, modifyEntity.IDType, modifyEntity.IDNumber, modifyEntity.Gender, modifyEntity.Relation);
                if (dt != null && dt.Rows.Count > 0)
                {
                    AppUserEntity user = new AppUserEntity();
                    user.MemberID = PublicFuction.CNullToInt64(dt.Rows[0]["MemberID"]);
                    user.MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                    user.MemberName = PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    user.IDType = PublicFuction.CNullToStr(dt.Rows[0]["IDTypeName"]);
                    user.IDNumber = PublicFuction.CNullToStr(dt.Rows[0]["IDNumber"]);
                    user.Gender = PublicFuction.CNullToByte(dt.Rows[0]["Gender"]);
                    user.Address = PublicFuction.CNullToStr(dt.Rows[0]["HomeAddress"]);
                    user.MemberType = PublicFuction.CNullToByte(dt.Rows[0]["MemberType"]);
                    user.AppPublicKey = PublicFuction.CNullToStr(dt.Rows[0]["AppPublicKey"]);
                    user.RegisterDate = PublicFuction.CNullToStr(dt.Rows[0]["RegisterDateF"]);
                    user.Relation = PublicFuction.CNullToStr(dt.Rows[0]["Relation"]);
                    user.IsCanOpenDoorLock = PublicFuction.CNullToByte(dt.Rows[0]["IsCanOpenDoorLock"]);
                    rd.Record.Add(user);
                }
                rd.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端根据手机号码查询家庭成员信息
        /// <summary>
        /// Looks up one member by phone number. This is the only user mapping in this class that
        /// also copies AppCertificate.
        /// </summary>
        public ResponseData HomeQueryUserInfo(HomeQueryEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("家庭成员手机号码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                DataTable dt = dao.HomeQueryUserInfo(queryEntity.MobilePhone);
                if (dt != null && dt.Rows.Count > 0)
                {
                    AppUserEntity user = new AppUserEntity();
                    user.MemberID = PublicFuction.CNullToInt64(dt.Rows[0]["MemberID"]);
                    user.MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                    user.MemberName = PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    user.IDType = PublicFuction.CNullToStr(dt.Rows[0]["IDTypeName"]);
                    user.IDNumber = PublicFuction.CNullToStr(dt.Rows[0]["IDNumber"]);
                    user.Gender = PublicFuction.CNullToByte(dt.Rows[0]["Gender"]);
                    user.Address = PublicFuction.CNullToStr(dt.Rows[0]["HomeAddress"]);
                    user.MemberType = PublicFuction.CNullToByte(dt.Rows[0]["MemberType"]);
                    user.AppPublicKey = PublicFuction.CNullToStr(dt.Rows[0]["AppPublicKey"]);
                    user.RegisterDate = PublicFuction.CNullToStr(dt.Rows[0]["RegisterDateF"]);
                    // AppCertificate is read here and only here. HomeAddCertInfo below is where it
                    // gets stored.
                    user.AppCertificate = PublicFuction.CNullToStr(dt.Rows[0]["AppCertificate"]);
                    user.Relation = PublicFuction.CNullToStr(dt.Rows[0]["Relation"]);
                    user.IsCanOpenDoorLock = PublicFuction.CNullToByte(dt.Rows[0]["IsCanOpenDoorLock"]);

                    rd.Record.Add(user);
                }
                rd.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端保存数字证书信息
        /// <summary>
        /// Stores the certificate and public key sent by the app against the member's phone. Only
        /// the phone is checked; empty certificate or key values go to the DAO as they are.
        /// </summary>
        public ResponseData HomeAddCertInfo(HomeQueryEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("家庭成员手机号码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // Once stored, these values appear in HomeQueryUserInfo (AppCertificate) and in
                // the Login and Register results (AppPublicKey, read from the AppPublicKey
                // column).
                dao.HomeAddCertInfo(queryEntity.MobilePhone, queryEntity.AppCertificate, queryEntity.AppPublicKey);
                rd.RecordCount = 0;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion
        #region 业主端查询锁设备信息
        /// <summary>
        /// Lists the locks linked to a phone number. Each row becomes a HomeLock with its TFCardID
        /// and Zigbee network and node numbers.
        /// </summary>
        public ResponseData HomeQueryLockInfo(HomeQueryEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                DataTable dt = dao.HomeQueryLockInfo(queryEntity.MobilePhone);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<HomeLock> m_List = new List<HomeLock>();
                    // TFCardID is read as Int64 and both Zigbee fields as int. A non-numeric value
                    // in those columns would throw inside the converter and produce a "4000"
                    // reply.
                    for (int n = 0; n < dt.Rows.Count; n++)
                    {
                        HomeLock card = new HomeLock();
                        card.LockName = PublicFuction.CNullToStr(dt.Rows[n]["LockName"]);
                        card.TFCardID = PublicFuction.CNullToInt64(dt.Rows[n]["TFCardID"]);
                        card.LockNumber = PublicFuction.CNullToStr(dt.Rows[n]["LockNumber"]);
                        card.ZigbeeNetID = PublicFuction.CNullToInt(dt.Rows[n]["ZigbeeNetID"]);
                        card.ZigbeeID = PublicFuction.CNullToInt(dt.Rows[n]["ZigbeeID"]);
                        rd.Record.Add(card);
                    }
                    rd.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端查询锁设备运行状态
        /// <summary>
        /// Returns one page of stored status records for a single lock. Phone and a non-zero
        /// TFCardID are required; StatusType and the paging values pass through unchecked.
        /// </summary>
        public ResponseData HomeQueryLockStatusInfo(HomeLockQuery queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            // A TFCardID of zero is refused before the DAO is reached. The same check appears in
            // every lock-specific query in this class.
            if (queryEntity.TFCardID == 0)
            {
                throw new Exception("锁设备ID不能为0");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // PageIndex and PageSize are passed as given. The DAO decides whether the index
                // starts at 0 or 1 and how a size of zero is handled.
                DataTable dt = dao.HomeQueryLockStatusInfo(queryEntity.MobilePhone,queryEntity.TFCardID,queryEntity.StatusType,queryEntity.PageIndex,queryEntity.PageSize);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<HomeLockStatusInfo> m_List = new List<HomeLockStatusInfo>();
                    for (int n = 0; n < dt.Rows.Count; n++)
                    {
                        HomeLockStatusInfo card = new HomeLockStatusInfo();
                        card.TFCardID = PublicFuction.CNullToInt64(dt.Rows[n]["TFCardID"]);
                        card.LockName = PublicFuction.CNullToStr(dt.Rows[n]["LockName"]);
                        card.LockNumber = PublicFuction.CNullToStr(dt.Rows[n]["LockNumber"]);
                        card.ZigbeeNetID = PublicFuction.CNullToInt(dt.Rows[n]["ZigbeeNetID"]);
                        card.ZigbeeID = PublicFuction.CNullToInt(dt.Rows[n]["ZigbeeID"]);
                        card.DoorLockStatus = PublicFuction.CNullToStr(dt.Rows[n]["DoorLockStatus"]);
                        card.DoorLockValidStatus = PublicFuction.CNullToStr(dt.Rows[n]["DoorLockValidStatus"]);
                        card.StatusDate = PublicFuction.CNullToStr(dt.Rows[n]["StatusDate"]);
                        card.StatusType = PublicFuction.CNullToByte(dt.Rows[n]["StatusType"]);
                        rd.Record.Add(card);
                    }
                    rd.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端查询锁设备报警历史信息
        /// <summary>
        /// Returns a page of stored alarm records for one lock. Each row keeps both the numeric
        /// codes (InfoType, InfoLevel, InfoStatus) and their display names.
        /// </summary>
        public ResponseData HomeQueryLockAlarmHistory(HomeLockQuery queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (queryEntity.TFCardID == 0)
            {
                throw new Exception("锁设备ID不能为0");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // Paging is passed through the same way as HomeQueryLockStatusInfo. Unlike that
                // method, no StatusType filter exists here.
                DataTable dt = dao.HomeQueryLockAlarmHistory(queryEntity.MobilePhone, queryEntity.TFCardID, queryEntity.PageIndex, queryEntity.PageSize);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<HomeLockAlarmInfo> m_List = new List<HomeLockAlarmInfo>();
                    for (int n = 0; n < dt.Rows.Count; n++)
                    {
                        HomeLockAlarmInfo card = new HomeLockAlarmInfo();
                        card.TFCardID = PublicFuction.CNullToInt64(dt.Rows[n]["TFCardID"]);
                        card.LockName = PublicFuction.CNullToStr(dt.Rows[n]["LockName"]);
                        card.LockNumber = PublicFuction.CNullToStr(dt.Rows[n]["LockNumber"]);
                        card.InfoType = PublicFuction.CNullToInt(dt.Rows[n]["InfoType"]);
                        card.InfoTypeName = PublicFuction.CNullToStr(dt.Rows[n]["InfoTypeName"]);
                        card.InfoLevel = PublicFuction.CNullToInt(dt.Rows[n]["InfoLevel"]);
                        card.InfoStatus = PublicFuction.CNullToInt(dt.Rows[n]["InfoStatus"]);
                        card.InfoStatusName = PublicFuction.CNullToStr(dt.Rows[n]["InfoStatusName"]);
                        card.GPRSFlag = PublicFuction.CNullToStr(dt.Rows[n]["GPRSFlag"]);
                        card.AlarmDate = PublicFuction.CNullToStr(dt.Rows[n]["AlarmDate"]);
                        rd.Record.Add(card);
                    }
                    rd.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端远程查询锁设备的当前状态
        /// <summary>
        /// Returns the current status of one lock, either from the stored row or by asking the
        /// device itself. When the live path is taken, the device reply is parsed and saved first,
        /// and the stored row is read back afterwards. Either way the client receives the same
        /// HomeLockStatusInfo shape.
        /// </summary>
        public ResponseData HomeQueryLockCurStatus(HomeLockQuery queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (queryEntity.TFCardID == 0)
            {
                throw new Exception("锁设备TFCardID不能为0");
            }
            // Created outside the try block; it is used only for message encoding, sending and the
            // bit-text conversions of the device path.
            SydeBex.Home home = new SydeBex.Home();
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI lockApi = new ObteLix.Home.Lock.Dao.LockAPI();
                //表示从库中查

                if (lockApi.JudgeQueryIsInTime(queryEntity.TFCardID, 1))
                {
                    // Reached when JudgeQueryIsInTime(TFCardID, 1) returns true. The stored row is
                    // used as is and no message is sent to the device.
                    DataTable dt = lockApi.HomeQueryLockCurStatus(queryEntity.MobilePhone, queryEntity.TFCardID);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // This mapping is repeated after the device update further down. Both must
                        // stay in step so cached and live answers look alike to the app.
                        HomeLockStatusInfo card = new HomeLockStatusInfo();

                        card.TFCardID = PublicFuction.CNullToInt64(dt.Rows[0]["TFCardID"]);
                        card.LockNumber = PublicFuction.CNullToStr(dt.Rows[0]["LockNumber"]);
                        card.ZigbeeNetID = PublicFuction.CNullToInt(dt.Rows[0]["ZigbeeNetID"]);
                        card.ZigbeeID = PublicFuction.CNullToInt(dt.Rows[0]["ZigbeeID"]);
                        card.DoorLockStatus = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockStatus"]);
                        card.DoorLockValidStatus = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockValidStatus"]);
                        card.DoorLockStatus1 = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockStatus1"]);
                        card.DoorLockValidStatus1 = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockValidStatus1"]);
                        card.DoorLockStatus2 = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockStatus2"]);
                        card.DoorLockValidStatus2 = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockValidStatus2"]);
                        card.AnalogValid1 = PublicFuction.CNullToByte(dt.Rows[0]["AnalogValid1"]);
                        card.AnalogValue1 = PublicFuction.CNullToDec(dt.Rows[0]["AnalogValue1"]);
                        card.AnalogValid2 = PublicFuction.CNullToByte(dt.Rows[0]["AnalogValid2"]);
                        card.AnalogValue2 = PublicFuction.CNullToDec(dt.Rows[0]["AnalogValue2"]);
                        card.AnalogValid3 = PublicFuction.CNullToByte(dt.Rows[0]["AnalogValid3"]);
                        card.AnalogValue3 = PublicFuction.CNullToDec(dt.Rows[0]["AnalogValue3"]);
                        card.AnalogValid4 = PublicFuction.CNullToByte(dt.Rows[0]["AnalogValid4"]);
                        card.AnalogValue4 = PublicFuction.CNullToDec(dt.Rows[0]["AnalogValue4"]);
                        card.IsHasAlarm = PublicFuction.CNullToByte(dt.Rows[0]["IsHasAlarm"]);
                        card.StatusDate = PublicFuction.CNullToStr(dt.Rows[0]["StatusDate"]);
                        card.LockName = PublicFuction.CNullToStr(dt.Rows[0]["LockName"]);
                        card.AlarmContent = PublicFuction.CNullToStr(dt.Rows[0]["AlarmContent"]);
                        rd.Record.Add(card);
                        // Set only when a row exists. An empty result leaves Record empty and
                        // RecordCount unassigned.
                        rd.RecordCount = 1;
                    }
                }
                else
                {
                    //表示从锁中查
                    if (lockApi.JudgeCommandIsInTime(queryEntity.TFCardID, 1))
                    {
                        // When JudgeCommandIsInTime reports true, the device is not contacted and
                        // the caller gets a "4000" reply asking them to retry later.
                        throw new Exception("请稍后再执行");
                    }
                    ObteLix.Home.Lock.Dao.ReqNumDao reqNumDao = new ObteLix.Home.Lock.Dao.ReqNumDao();
                    // A fresh request number is drawn for every device message and placed in
                    // ReqNum. The reply echoes a ReqNum field that is parsed below but not
                    // compared with this value.
                    int reqNum = reqNumDao.GetNextReqNum(0);

                    MessageEntity me = new MessageEntity();
                    me.SendDeviceID = 0;
                    me.IsEncrypt = 0;
                    // LengthValue minus 23 is the number of parameter bytes, which is how the
                    // reply parser further down reads it. Here 27 − 23 = 4, matching the four
                    // two-hex-digit values appended to ParametersList below.
                    me.LengthValue = 27;
                    me.StartDeviceID = 0;
                    // TFCardID is a long in the query but TargetDeviceID is an int. The cast keeps
                    // only the low 32 bits, so IDs above int.MaxValue would not survive it.
                    me.TargetDeviceID = (int)queryEntity.TFCardID;
                    me.ReqVersion = 1;
                    me.ReqType = 1;
                    me.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                    me.TerminalType = 96;
                    me.ReqNum = reqNum;
                    me.CommandType = 3;
                    // Each append adds one byte as two hex digits. The total must stay at four
                    // bytes, or LengthValue above has to change with it.
                    me.ParametersList = "06";//锁当前状态请求标示
                    me.ParametersList += "07";//模拟量通道的有效位
                    me.ParametersList += "0f";//报警信息类型
                    me.ParametersList += "00";//报警位置信息
                    // The message is turned into a hex string first and then into bytes. The hex
                    // form is kept because it is also written to the request log below.
                    string messsageStr = home.MessageEntityToHexStr(me);
                    byte[] messsageByte = home.HexStrToByte(messsageStr);

                    //添加请求日志
                    LockDao ld = new LockDao();
                    // Each lock maps to a controller URL through its TFCardID. With no URL the
                    // request is refused before anything is sent.
                    string strURL = ld.GetURLbyLockTFCardID(queryEntity.TFCardID);
                    if (String.IsNullOrEmpty(strURL))
                    {
                        throw new Exception("此TFCardID对应的控制器的IP地址为空");
                    }

                    // DealRequest performs the send. Its Code value decides success below, and
                    // Summary carries the raw reply text.
                    ReturnCode retorCode = home.DealRequest(messsageByte, strURL);
                    string responseStr = retorCode.Summary;
                    // Removing dashes leaves a plain hex string with two characters per byte.
                    // Every Substring offset in the parser below depends on that layout.
                    responseStr = responseStr.Replace("-", "");

                    // The log entry records who asked and which lock. RequestType 2 and
                    // CreateUserID 1 are fixed values in every device call in this class.
                    ObteLix.Home.Lock.Entity.RequestLogEntity log = new ObteLix.Home.Lock.Entity.RequestLogEntity();
                    log.Title = "手机用户[" + queryEntity.MobilePhone.ToString() + "]远程查询门锁状态，锁TFCardID[" +
                        queryEntity.TFCardID.ToString() + "]";
                    log.RequestType = 2;
                    log.RequestContent = messsageStr;
                    // On failure the controller URL is appended to the logged response, so the log
                    // shows where the message was sent.
                    log.ResponseContent = responseStr + (retorCode.Code == 100 ? "" : strURL);
                    log.CreateUserID = 1;

                    ObteLix.Home.Lock.Dao.RequestLogDao rld = new ObteLix.Home.Lock.Dao.RequestLogDao();
                    // The log is written before the success check, so failed sends are recorded
                    // too.
                    rld.Add(log);

                    // Any Code other than 100 counts as a failed send and ends in the catch block
                    // with the URL in the message.
                    if (retorCode.Code != 100)
                    {

                        throw new Exception("向锁设备发送请求失败，请求URL：" + strURL);
                    }
                    //解析响应消息
                    MessageEntity responseMe = new MessageEntity();
                    // The reply header is read at fixed hex positions. Positions 0–8 hold
                    // SendDeviceID, 8–10 IsEncrypt, 10–18 LengthValue, 18–34 the two device IDs,
                    // 34–38 version and type, 38–52 ReqDate kept as text, 52–54 TerminalType,
                    // 54–58 ReqNum and 58–60 CommandType. The header therefore takes 60 hex
                    // characters, or 30 bytes.
                    responseMe.SendDeviceID = Convert.ToInt32(responseStr.Substring(0, 8), 16);
                    responseMe.IsEncrypt = Convert.ToInt32(responseStr.Substring(8, 2), 16);
                    responseMe.LengthValue = Convert.ToInt32(responseStr.Substring(10, 8), 16);
                    responseMe.StartDeviceID = Convert.ToInt32(responseStr.Substring(18, 8), 16);
                    responseMe.TargetDeviceID = Convert.ToInt32(responseStr.Substring(26, 8), 16);
                    responseMe.ReqVersion = Convert.ToInt32(responseStr.Substring(34, 2), 16);
                    responseMe.ReqType = Convert.ToInt32(responseStr.Substring(36, 2), 16);
                    responseMe.ReqDate = responseStr.Substring(38, 14);
                    responseMe.TerminalType = Convert.ToInt32(responseStr.Substring(52, 2), 16);
                    responseMe.ReqNum = Convert.ToInt32(responseStr.Substring(54, 4), 16);
                    responseMe.CommandType = Convert.ToInt32(responseStr.Substring(58, 2), 16);
                    // Parameters start at hex 60 and take (LengthValue − 23) × 2 characters. For
                    // example, a LengthValue of 29 gives 12 hex characters, or 6 bytes. A reply
                    // shorter than that makes Substring throw, which ends in a "4000" reply.
                    responseMe.ParametersList = responseStr.Substring(60, (responseMe.LengthValue - 23) * 2);//从60开始到最后
                    // The first parameter byte is the result code. Values 0 and 1 are treated as
                    // success, and anything above 1 is turned into text by GetErrInfo.
                    int resultCode = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                    if (resultCode > 1)
                    {
                        rd.NWRespCode = "4000";
                        rd.NWErrMsg = "处理失败：" + GetErrInfo(resultCode);
                    }
                    else
                    {
                        // The second parameter byte is expanded to eight characters of bit text.
                        // The flag checks below read this text by character index from 7 down to
                        // 0.
                        string validStatus = home.HexStrToByteStr(responseMe.ParametersList.Substring(2, 2), 8);
                        // Every status defaults to all zeros and every analog channel to "not
                        // valid" with value 0. Any part the device does not report is stored with
                        // these defaults.
                        string doorLockStatus = "00000000";
                        string doorLockValidStatus = "00000000";
                        string doorLockStatus1 = "00000000";
                        string doorLockValidStatus1 = "00000000";
                        string doorLockStatus2 = "00000000";
                        string doorLockValidStatus2 = "00000000";
                        byte analogValid1 = 0;
                        double analogValue1 = 0d;
                        byte analogValid2 = 0;
                        double analogValue2 = 0d;
                        byte analogValid3 = 0;
                        double analogValue3 = 0d;
                        byte analogValid4 = 0;
                        double analogValue4 = 0d;
                        //锁报警日志类型
                        string resultStr = "";
                        //锁报警日志类型长度
                        int lenFlag = 0;
                        //从报警信息长度结束的位置开始，要加的内容
                        int startIndex = 0;
                        //从数据内容的内容里面最大的日志类型的值
                        int curInfoType = 0;
                        //从数据内容的内容里面最大的日志类型日志内容
                        double curInfoValue = 0;
                        //从模拟量的第二个8bit位开始取值
                        int nextByteStartIndex = 0;
                        //从模拟量的第三个8bit为开始取值
                        int newNextByteStartIndex = 0;
                        //模拟量通道过压有效性标示
                        if (validStatus.Substring(7, 1) == "1")
                        {
                            // When character 7 is set, the status-valid and status bytes sit at
                            // hex 4 and 6, which are parameter bytes 2 and 3. All three offset
                            // counters then move forward by two bytes.
                            nextByteStartIndex += 2;
                            newNextByteStartIndex += 2;
                            startIndex += 2;

                            doorLockValidStatus = home.HexStrToByteStr(responseMe.ParametersList.Substring(4, 2), 8);
                            doorLockStatus = home.HexStrToByteStr(responseMe.ParametersList.Substring(6, 2), 8);
                        }
                        //模拟量通道欠压有效性标示
                        if (validStatus.Substring(6, 1) == "1")
                        {
                            nextByteStartIndex += 2;
                            startIndex += 2;
                            // newNextByteStartIndex is 2 only when character 7 was set. The second
                            // pair is then read at hex 4 + 2×2 = 8 (byte 4); otherwise it is read
                            // at hex 4.
                            doorLockValidStatus1 = home.HexStrToByteStr(responseMe.ParametersList.Substring(4 + newNextByteStartIndex * 2, 2), 8);
                            doorLockStatus1 = home.HexStrToByteStr(responseMe.ParametersList.Substring(6 + newNextByteStartIndex * 2, 2), 8);
                        }
                        //模拟量通道欠压有效性标示
                        if (validStatus.Substring(5, 1) == "1")
                        {
                            nextByteStartIndex += 2;
                            // startIndex counts how many of the two earlier pairs were present (0,
                            // 2 or 4 bytes). With both present, the third pair starts at hex 4 +
                            // 4×2 = 12.
                            doorLockValidStatus2 = home.HexStrToByteStr(responseMe.ParametersList.Substring(4 + startIndex * 2, 2), 8);
                            doorLockStatus2 = home.HexStrToByteStr(responseMe.ParametersList.Substring(6 + startIndex * 2, 2), 8);
                        }
                        //模拟量通道4有效性标示
                        if (validStatus.Substring(4, 1) == "1")
                        {
                            // Characters 4 down to 0 do not read anything here. Each set flag only
                            // moves the start of the tagged section below forward by two bytes.
                            nextByteStartIndex += 2;


                        }
                        //模拟量通道3有效性标示
                        if (validStatus.Substring(3, 1) == "1")
                        {
                            nextByteStartIndex += 2;


                        }
                        //模拟量通道2有效性标示
                        if (validStatus.Substring(2, 1) == "1")
                        {

                            nextByteStartIndex += 2;
                        }
                        //模拟量通道1有效性标示
                        if (validStatus.Substring(1, 1) == "1")
                        {


                            nextByteStartIndex += 2;
                        }
                        //锁报警标示
                        if (validStatus.Substring(0, 1) == "1")
                        {
                            nextByteStartIndex += 2;
                        }
                        //获取到的分别为：锁报警、模拟量1，2，3，4标示
                        while (responseMe.ParametersList.Length > 4 + nextByteStartIndex * 2)
                        {
                            // Walks the rest of the parameters one tag byte at a time until the
                            // parameter string is used up. nextByteStartIndex is counted in bytes,
                            // so each step reads at hex 4 + index × 2.
                            resultStr = home.HexStrToByteStr(responseMe.ParametersList.Substring(4 + nextByteStartIndex * 2, 2), 8);
                            nextByteStartIndex = nextByteStartIndex + 1;
                            // A tag whose top two bits are 00 carries no value. The loop simply
                            // moves one byte further.
                            if (resultStr.Substring(0, 2) != "00")
                            {
                                // In the tag's bit text, the top two bits give the value length in
                                // bytes (1–3) and the lower six bits give the information type.
                                // For example, 01000001 means a one-byte value of type 1.
                                lenFlag = Convert.ToInt32(resultStr.Substring(0, 2), 2);
                                curInfoType = Convert.ToInt32(resultStr.Substring(2, 6), 2);
                                // The value bytes right after the tag are read as one hex number.
                                // A one-byte value of 0x64 gives 100. Values are whole numbers,
                                // even though they are stored as double.
                                curInfoValue = Convert.ToInt32(responseMe.ParametersList.Substring(4 + nextByteStartIndex * 2, 2 * lenFlag), 16);
                                // Only types 1–4 are kept, each filling its own analog channel.
                                // Other types are skipped over by length, and a later tag of the
                                // same type overwrites the earlier one.
                                if (curInfoType == 1)
                                {
                                    analogValid1 = 1;
                                    analogValue1 = curInfoValue;
                                }
                                if (curInfoType == 2)
                                {
                                    analogValid2 = 1;
                                    analogValue2 = curInfoValue;
                                }
                                if (curInfoType == 3)
                                {
                                    analogValid3 = 1;
                                    analogValue3 = curInfoValue;
                                }
                                if (curInfoType == 4)
                                {
                                    analogValid4 = 1;
                                    analogValue4 = curInfoValue;
                                }
                                // Skips the value bytes so that the next pass of the loop lands on
                                // the following tag.
                                nextByteStartIndex += lenFlag;
                            }
                        }
                        // The parsed status is saved first, so the read that follows returns data
                        // just received from the device together with columns only the database
                        // holds, such as LockName and AlarmContent.
                        lockApi.UpdateLockStatus(queryEntity.TFCardID, doorLockStatus, doorLockValidStatus, doorLockStatus1, doorLockValidStatus1, doorLockStatus2, doorLockValidStatus2, analogValid1, analogValue1, analogValid2, analogValue2, analogValid3, analogValue3, analogValid4, analogValue4, 1);
                        // If the database returns no row after the update, Record stays empty even
                        // though the device answered successfully.
                        DataTable dt = lockApi.HomeQueryLockCurStatus(queryEntity.MobilePhone, queryEntity.TFCardID);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            HomeLockStatusInfo card = new HomeLockStatusInfo();

                            card.TFCardID = PublicFuction.CNullToInt64(dt.Rows[0]["TFCardID"]);
                            card.LockNumber = PublicFuction.CNullToStr(dt.Rows[0]["LockNumber"]);
                            card.ZigbeeNetID = PublicFuction.CNullToInt(dt.Rows[0]["ZigbeeNetID"]);
                            card.ZigbeeID = PublicFuction.CNullToInt(dt.Rows[0]["ZigbeeID"]);
                            card.DoorLockStatus = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockStatus"]);
                            card.DoorLockValidStatus = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockValidStatus"]);
                            card.DoorLockStatus1 = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockStatus1"]);
                            card.DoorLockValidStatus1 = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockValidStatus1"]);
                            card.DoorLockStatus2 = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockStatus2"]);
                            card.DoorLockValidStatus2 = PublicFuction.CNullToStr(dt.Rows[0]["DoorLockValidStatus2"]);
                            card.AnalogValid1 = PublicFuction.CNullToByte(dt.Rows[0]["AnalogValid1"]);
                            card.AnalogValue1 = PublicFuction.CNullToDec(dt.Rows[0]["AnalogValue1"]);
                            card.AnalogValid2 = PublicFuction.CNullToByte(dt.Rows[0]["AnalogValid2"]);
                            card.AnalogValue2 = PublicFuction.CNullToDec(dt.Rows[0]["AnalogValue2"]);
                            card.AnalogValid3 = PublicFuction.CNullToByte(dt.Rows[0]["AnalogValid3"]);
                            card.AnalogValue3 = PublicFuction.CNullToDec(dt.Rows[0]["AnalogValue3"]);
                            card.AnalogValid4 = PublicFuction.CNullToByte(dt.Rows[0]["AnalogValid4"]);
                            card.AnalogValue4 = PublicFuction.CNullToDec(dt.Rows[0]["AnalogValue4"]);
                            card.IsHasAlarm = PublicFuction.CNullToByte(dt.Rows[0]["IsHasAlarm"]);
                            card.StatusDate = PublicFuction.CNullToStr(dt.Rows[0]["StatusDate"]);
                            card.LockName = PublicFuction.CNullToStr(dt.Rows[0]["LockName"]);
                            card.AlarmContent = PublicFuction.CNullToStr(dt.Rows[0]["AlarmContent"]);
                            rd.Record.Add(card);
                            rd.RecordCount = 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端远程查询锁设备的电池电压情况
        /// <summary>
        /// Asks the device directly for one battery or voltage indicator; this method never reads a
        /// stored value. InfoType must be 6, 7 or 8, and the device's status byte for it comes back
        /// in a BatteryVoltageEntity.
        /// </summary>
        public ResponseData HomeQueryLockBatteryAndVoltageStatus(HomeLockQuery queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (queryEntity.TFCardID == 0)
            {
                throw new Exception("TFCardID不能为0");
            }
            // Only 6, 7 and 8 are accepted because each one maps directly to the second parameter
            // byte appended below.
            if (queryEntity.InfoType != 6 && queryEntity.InfoType != 7 && queryEntity.InfoType != 8)
            {
                throw new Exception("信息类型不对");
            }
            SydeBex.Home home = new SydeBex.Home();
            try
            {
                ObteLix.Home.Lock.Dao.ReqNumDao reqNumDao = new ObteLix.Home.Lock.Dao.ReqNumDao();
                // As with the other device calls, a new request number is taken for each message.
                int reqNum = reqNumDao.GetNextReqNum(0);

                MessageEntity me = new MessageEntity();
                me.SendDeviceID = 0;
                me.IsEncrypt = 0;
                // 25 − 23 = 2 parameter bytes: the leading "07" plus the one chosen type byte.
                me.LengthValue = 25;
                me.StartDeviceID = 0;
                me.TargetDeviceID = (int)queryEntity.TFCardID;
                me.ReqVersion = 1;
                me.ReqType = 1;
                me.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                me.TerminalType = 96;
                me.ReqNum = reqNum;
                me.CommandType = 3;
                // The three branches below cover every InfoType the check above allows, so exactly
                // one byte is always appended.
                me.ParametersList = "07";//7表示门锁电池电压状态
                if (queryEntity.InfoType == 6)
                {
                    me.ParametersList += "06";//06门锁电池电压量偏低报警提示
                }
                else if (queryEntity.InfoType == 7)
                {
                    me.ParametersList += "07";//07门锁电池电压量电压低报警提示
                }
                else if (queryEntity.InfoType == 8)
                {
                    me.ParametersList += "08";//08门锁电池电压量电量耗尽报警提示
                }

                string messsageStr = home.MessageEntityToHexStr(me);
                byte[] messsageByte = home.HexStrToByte(messsageStr);

                //添加请求日志
                LockDao ld = new LockDao();
                string strURL = ld.GetURLbyLockTFCardID(queryEntity.TFCardID);
                if (String.IsNullOrEmpty(strURL))
                {
                    throw new Exception("此TFCardID对应的控制器的IP地址为空");
                }

                ReturnCode retorCode = home.DealRequest(messsageByte, strURL);
                string responseStr = retorCode.Summary;
                responseStr = responseStr.Replace("-", "");

                ObteLix.Home.Lock.Entity.RequestLogEntity log = new ObteLix.Home.Lock.Entity.RequestLogEntity();
                log.Title = "手机用户[" + queryEntity.MobilePhone.ToString() + "]远程查询锁的电池电压情况，锁TFCardID[" +
                    queryEntity.TFCardID.ToString() + "]";
                log.RequestType = 2;
                log.RequestContent = messsageStr;
                log.ResponseContent = responseStr + (retorCode.Code == 100 ? "" : strURL);
                log.CreateUserID = 1;

                ObteLix.Home.Lock.Dao.RequestLogDao rld = new ObteLix.Home.Lock.Dao.RequestLogDao();
                rld.Add(log);

                if (retorCode.Code != 100)
                {
                    throw new Exception("向锁设备发送请求失败，请求URL：" + strURL);
                }
                // The raw reply hex is written to the general log before parsing. If parsing
                // fails, the exact bytes can be examined later.
                new Common().AddLog(0, "[responseHexStr]=" + responseStr, "", "", 1);
                //解析响应消息
                MessageEntity responseMe = new MessageEntity();
                responseMe.SendDeviceID = Convert.ToInt32(responseStr.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseStr.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseStr.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseStr.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseStr.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseStr.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseStr.Substring(36, 2), 16);
                responseMe.ReqDate = responseStr.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseStr.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseStr.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseStr.Substring(58, 2), 16);
                // The header layout and the parameter-length rule are the same as in
                // HomeQueryLockCurStatus.
                responseMe.ParametersList = responseStr.Substring(60, (responseMe.LengthValue - 23) * 2);//从60开始到最后
                int resultCode = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                if (resultCode > 1)
                {
                    rd.NWRespCode = "4000";
                    rd.NWErrMsg = "处理失败：" + GetErrInfo(resultCode);
                }
                else
                {
                    BatteryVoltageEntity box = new BatteryVoltageEntity();
                    box.TFCardID = queryEntity.TFCardID;
                    box.InfoType = queryEntity.InfoType;
                    // The status is the fourth parameter byte (hex 6–8), after the result code and
                    // two more bytes. A reply with fewer than four parameter bytes throws here.
                    box.InfoStatus = (byte)Convert.ToInt32(responseMe.ParametersList.Substring(6, 2), 16);
                    rd.Record.Add(box);
                    rd.RecordCount = 1;
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;

                // Unlike the other methods, this catch also logs the stack trace and the exception
                // object in addition to filling the failure envelope.
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
            }
            return rd;
        }
        #endregion

        #region 业主端远程开门/关门功能
        /// <summary>
        /// Sends a remote open or close command with the member's password and, on success, records
        /// the time of the last open in the database. TFCardID is already an int here, so it needs
        /// a cast only where long IDs are expected.
        /// </summary>
        public ResponseData AppOpenOrCloseDoor(AppUserOpEntity aue)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            // Only TFCardID is checked before the try block. A missing phone or password fails
            // inside the try and comes back as a "4000" reply.
            if (aue.TFCardID == 0)
            {
                throw new Exception("TFCardID不能为空");
            }
            SydeBex.Home home = new SydeBex.Home();
            try
            {

                //添加集中器管理操作--》指定开门
                ObteLix.Home.Lock.Dao.ReqNumDao reqNumDao = new ObteLix.Home.Lock.Dao.ReqNumDao();
                int reqNum = reqNumDao.GetNextReqNum(0);

                MessageEntity me = new MessageEntity();
                me.SendDeviceID = 0;
                me.IsEncrypt = 0;
                // Counting LengthValue − 23 as parameter bytes, 29 leaves six fixed bytes. One
                // more byte is added for each password character.
                me.LengthValue = 29 + aue.PassWord.Length;
                me.StartDeviceID = 0;
                me.TargetDeviceID = aue.TFCardID;
                me.ReqVersion = 1;
                me.ReqType = 1;
                me.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                me.TerminalType = 96;
                me.ReqNum = reqNum;
                me.CommandType = 2;
                me.ParametersList = "01";//远程开门、远程关门
                // An OperateType of 1 opens the door. Any other value, not only 2, sends the close
                // command.
                if (aue.OperateType == 1)//1表示开门，2表示关门
                {
                    me.ParametersList += "02";//指定开门
                }
                else
                {
                    me.ParametersList += "03";//指定关门
                }
                me.ParametersList += "00";//操作类型标志，00密码
                ObteLix.Home.Lock.Dao.FamilyMemberDao familyMemberDao = new ObteLix.Home.Lock.Dao.FamilyMemberDao();
                // The member ID is looked up from the phone. An ID of zero means no such member,
                // and the command is not sent.
                long memberID = familyMemberDao.GetMemberID(aue.MobilePhone);
                if (memberID == 0)
                {
                    throw new Exception("此手机号码对应的家庭成员不存在");
                }
                // The member ID is cast to int and the password length is written as hex into the
                // parameters before the password itself.
                me.ParametersList += home.TenToHexStr((int)memberID, 4);
                me.ParametersList += home.TenToHexStr(aue.PassWord.Length, 2);
                // The hex form of the password is kept so that it can be masked in the log entry
                // below.
                string passWordHex = home.StrToHexStr(aue.PassWord);
                me.ParametersList += passWordHex;

                string messsageStr = home.MessageEntityToHexStr(me);
                byte[] messsageByte = home.HexStrToByte(messsageStr);

                //添加请求日志
                LockDao ld = new LockDao();
                string strURL = ld.GetURLbyLockTFCardID((long)aue.TFCardID);
                if (String.IsNullOrEmpty(strURL))
                {
                    throw new Exception("此TFCardID对应的控制器的IP地址为空");
                }

                ReturnCode retorCode = home.DealRequest(messsageByte, strURL);
                string responseStr = retorCode.Summary;
                responseStr = responseStr.Replace("-", "");

                ObteLix.Home.Lock.Entity.RequestLogEntity log = new ObteLix.Home.Lock.Entity.RequestLogEntity();
                log.Title = "手机用户[" + aue.MobilePhone.ToString() + "]远程开门/关门操作，锁TFCardID[" +
                     aue.TFCardID.ToString() + "]";
                log.RequestType = 2;
                // Every occurrence of the password hex in the logged message is replaced with
                // asterisks of the same length, so the log does not contain it. An empty password
                // leaves the message unchanged.
                log.RequestContent = String.IsNullOrEmpty(passWordHex) ? messsageStr : messsageStr.Replace(passWordHex, new string('*', passWordHex.Length));
                log.ResponseContent = responseStr + (retorCode.Code == 100 ? "" : strURL);
                log.CreateUserID = 1;

                ObteLix.Home.Lock.Dao.RequestLogDao rld = new ObteLix.Home.Lock.Dao.RequestLogDao();
                rld.Add(log);

                if (retorCode.Code != 100)
                {
                    throw new Exception("向锁设备发送请求失败，请求URL：" + strURL);
                }
                //解析响应消息
                MessageEntity responseMe = new MessageEntity();
                responseMe.SendDeviceID = Convert.ToInt32(responseStr.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseStr.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseStr.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseStr.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseStr.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseStr.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseStr.Substring(36, 2), 16);
                responseMe.ReqDate = responseStr.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseStr.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseStr.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseStr.Substring(58, 2), 16);
                responseMe.ParametersList = responseStr.Substring(60, (responseMe.LengthValue - 23) * 2);//从60开始到最后
                int resultCode = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                if (resultCode > 1)
                {
                    rd.NWRespCode = "4000";
                    rd.NWErrMsg = "处理失败：" + GetErrInfo(resultCode);
                }
                else
                {
                    // The last open time is updated only when the device returns result code 0 or
                    // 1. Failed or rejected commands leave it untouched, even when the command was
                    // a close.
                    ObteLix.Home.Lock.Dao.LockAPI lockApi = new ObteLix.Home.Lock.Dao.LockAPI();
                    lockApi.UpdateLastOpenTime((long)aue.TFCardID);
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端修改门锁名称
        /// <summary>
        /// Renames one lock for the given phone. Phone, non-zero TFCardID and a non-empty name are
        /// all required before the DAO is called.
        /// </summary>
        public ResponseData HomeModifyLockInfo(HomeLock modifyEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(modifyEntity.MobilePhone))
            {
                throw new Exception("家庭成员手机号码不能为空");
            }
            if (modifyEntity.TFCardID == 0)
            {
                throw new Exception("锁设备ID不能为0");
            }
            if (String.IsNullOrEmpty(modifyEntity.LockName))
            {
                throw new Exception("锁设备名称不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                dao.HomeModifyLockInfo(modifyEntity.MobilePhone, modifyEntity.TFCardID, modifyEntity.LockName);
                // RecordCount is 1 here even though Record stays empty; no updated lock is
                // returned.
                rd.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion
        #region 业主端删除家庭成员
        /// <summary>
        /// Removes a member from the head's household. Both phones must be present; whether the
        /// member really belongs to that household is left to the DAO.
        /// </summary>
        public ResponseData HomeDeleteFamily(HomeDeleteEntity deleteEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(deleteEntity.MainMemberMobilePhone))
            {
                throw new Exception("家庭户主手机号码不能为空");
            }
            if (String.IsNullOrEmpty(deleteEntity.MobilePhone))
            {
                throw new Exception("家庭成员手机号码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                dao.HomeDeleteFamily(deleteEntity.MainMemberMobilePhone, deleteEntity.MobilePhone);
                rd.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端查看锁本地用户
        /// <summary>
        /// Builds a nested result: one HomeLockEntity per lock, each holding the local users found
        /// for it. RecordCount is never set; only Record is filled.
        /// </summary>
        public ResponseData HomeQueryLockLocalUser(HomeQueryLockLocalUserEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MainMemberMobilePhone))
            {
                throw new Exception("家庭户主手机号码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                DataSet ds = dao.HomeQueryLockLocalUser(queryEntity.MainMemberMobilePhone, queryEntity.TFCardID, queryEntity.IsBindMember);
                // Only a DataSet with exactly two tables is read: locks first, users second. Any
                // other shape returns an empty success.
                if (ds != null && ds.Tables.Count == 2)
                {
                    DataTable masterTable = ds.Tables[0];
                    DataTable detailTable = ds.Tables[1];
                    for (int i = 0; i < masterTable.Rows.Count; i++)
                    {
                        HomeLockEntity lockCardEntity = new HomeLockEntity();
                        lockCardEntity.TFCardID = PublicFuction.CNullToInt64(masterTable.Rows[i]["TFCardID"]);
                        lockCardEntity.LockName = PublicFuction.CNullToStr(masterTable.Rows[i]["LockName"]);

                        // Filters the detail rows with a DataTable expression such as "TFCardID =
                        // 123". The ID's text is inserted unquoted, which works for numeric IDs.
                        DataRow[] detailRows = detailTable.Select("TFCardID = " + masterTable.Rows[i]["TFCardID"].ToString());
                        List<HomeLockLocalUserEntity> unionList = new List<HomeLockLocalUserEntity>();
                        if (detailRows.Length > 0)
                        {
                            for (int j = 0; j < detailRows.Length; j++)
                            {
                                HomeLockLocalUserEntity detailBillView = new HomeLockLocalUserEntity();
                                detailBillView.LockLocalUserID = PublicFuction.CNullToInt64(detailRows[j]["LockLocalUserID"]);
                                detailBillView.LockOpenTypeName = PublicFuction.CNullToStr(detailRows[j]["LockOpenTypeName"]);
                                detailBillView.LocalUserStatus = PublicFuction.CNullToInt(detailRows[j]["LocalUserStatus"]);
                                detailBillView.LocalUserRight = PublicFuction.CNullToInt(detailRows[j]["LocalUserRight"]);
                                detailBillView.ValidityDate = PublicFuction.CNullToStr(detailRows[j]["ValidityDate"]);
                                detailBillView.CardNo = PublicFuction.CNullToStr(detailRows[j]["CardNo"]);
                                detailBillView.MemberID = PublicFuction.CNullToInt64(detailRows[j]["MemberID"]);
                                detailBillView.MobilePhone = PublicFuction.CNullToStr(detailRows[j]["MobilePhone"]);
                                detailBillView.MemberName = PublicFuction.CNullToStr(detailRows[j]["MemberName"]);
                                unionList.Add(detailBillView);
                            }
                        }
                        // A lock with no matching users still appears in the result, with an empty
                        // list rather than a null one.
                        lockCardEntity.LockLocalUserList = unionList;
                        rd.Record.Add(lockCardEntity);
                    }
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主添加、删除、更新、查看锁本地用户
        /// <summary>
        /// Adds, removes or updates the link between a household member and a lock-local user,
        /// depending on OperationType. Every identifier must be non-empty or non-zero before the
        /// DAO is called.
        /// </summary>
        public ResponseData HomeBindLockLocalUser(HomeBindLockLocalUserEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MainMemberMobilePhone))
            {
                throw new Exception("家庭户主手机号码不能为空");
            }
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("家庭成员手机号码不能为空");
            }
            if (queryEntity.TFCardID == 0)
            {
                throw new Exception("锁设备ID不能为0");
            }
            if (queryEntity.LockLocalUserID == 0)
            {
                throw new Exception("锁本地用户ID不能为0");
            }

            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // The trailing 1 is a fixed argument the DAO receives on every call from this
                // method.
                dao.HomeBindLockLocalUser(queryEntity.MainMemberMobilePhone, queryEntity.MobilePhone, queryEntity.TFCardID,
                    queryEntity.LockLocalUserID, queryEntity.OperationType, 1);
                rd.RecordCount = 0;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }

        /// <summary>
        /// Sends a fixed update command to one lock. The message body does not depend on any field
        /// other than TFCardID, and no database row is written here.
        /// </summary>
        public ResponseData HomeUpdateLockLocalUser(HomeBindLockLocalUserEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MainMemberMobilePhone))
            {
                throw new Exception("家庭户主手机号码不能为空");
            }
            if (queryEntity.TFCardID == 0)
            {
                throw new Exception("锁设备ID不能为0");
            }
            SydeBex.Home home = new SydeBex.Home();
            try
            {
                ObteLix.Home.Lock.Dao.ReqNumDao reqNumDao = new ObteLix.Home.Lock.Dao.ReqNumDao();
                int reqNum = reqNumDao.GetNextReqNum(0);

                MessageEntity me = new MessageEntity();
                me.SendDeviceID = 0;
                me.IsEncrypt = 0;
                // 36 − 23 = 13 parameter bytes: six single-byte values plus the 14-digit date
                // string, which is seven bytes.
                me.LengthValue = 36;
                me.StartDeviceID = 0;
                me.TargetDeviceID = (int)queryEntity.TFCardID;
                me.ReqVersion = 1;
                me.ReqType = 1;
                me.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                me.TerminalType = 96;
                me.ReqNum = reqNum;
                me.CommandType = 5;
                // Every request from this method carries the same parameter bytes, so repeated
                // calls differ only in ReqNum and ReqDate.
                me.ParametersList = "04";
                me.ParametersList += "01";
                me.ParametersList += "ff";
                me.ParametersList += "ff";
                me.ParametersList += "ff";
                me.ParametersList += "ff";
                // This date value takes 14 hex digits, so it counts as seven bytes toward
                // LengthValue.
                me.ParametersList += "20000101000000";//远程更新用户有效期起始日期(为0时不起作用)

                string messsageStr = home.MessageEntityToHexStr(me);
                byte[] messsageByte = home.HexStrToByte(messsageStr);

                //添加请求日志
                LockDao ld = new LockDao();
                string strURL = ld.GetURLbyLockTFCardID(queryEntity.TFCardID);
                if (String.IsNullOrEmpty(strURL))
                {
                    throw new Exception("此TFCardID对应的控制器的IP地址为空");
                }

                ReturnCode retorCode = home.DealRequest(messsageByte, strURL);
                string responseStr = retorCode.Summary;
                responseStr = responseStr.Replace("-", "");

                ObteLix.Home.Lock.Entity.RequestLogEntity log = new ObteLix.Home.Lock.Entity.RequestLogEntity();
                log.Title = "手机用户[" + queryEntity.MainMemberMobilePhone.ToString() + "]更新锁本地用户操作，锁TFCardID[" +
                    queryEntity.TFCardID.ToString() + "]";
                log.RequestType = 2;
                log.RequestContent = messsageStr;
                log.ResponseContent = responseStr + (retorCode.Code == 100 ? "" : strURL);
                log.CreateUserID = 1;

                ObteLix.Home.Lock.Dao.RequestLogDao rld = new ObteLix.Home.Lock.Dao.RequestLogDao();
                rld.Add(log);

                if (retorCode.Code != 100)
                {
                    throw new Exception("向锁设备发送请求失败，请求URL：" + strURL);
                }
                //解析响应消息
                MessageEntity responseMe = new MessageEntity();
                responseMe.SendDeviceID = Convert.ToInt32(responseStr.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseStr.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseStr.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseStr.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseStr.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseStr.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseStr.Substring(36, 2), 16);
                responseMe.ReqDate = responseStr.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseStr.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseStr.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseStr.Substring(58, 2), 16);
                responseMe.ParametersList = responseStr.Substring(60, (responseMe.LengthValue - 23) * 2);//从60开始到最后
                int resultCode = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                // Only a result code above 1 changes the reply. Otherwise the default success
                // envelope is returned with an empty Record.
                if (resultCode > 1)
                {
                    rd.NWRespCode = "4000";
                    rd.NWErrMsg = "处理失败：" + GetErrInfo(resultCode);
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }

        #endregion
        #region 业主查询、设置应用类推送消息
        /// <summary>
        /// Groups push settings by PushType. Each HomePushTypeEntity holds the per-lock
        /// HomePushInfoEntity rows of its type, in the same master/detail way as
        /// HomeQueryLockLocalUser.
        /// </summary>
        public ResponseData HomeQueryIsPushList(HomeQueryIsPushEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("家庭成员手机号码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                DataSet ds = dao.HomeQueryIsPushList(queryEntity.MobilePhone, queryEntity.TFCardID, queryEntity.PushType);
                if (ds != null && ds.Tables.Count == 2)
                {
                    DataTable masterTable = ds.Tables[0];
                    DataTable detailTable = ds.Tables[1];
                    for (int i = 0; i < masterTable.Rows.Count; i++)
                    {
                        HomePushTypeEntity masterBillView = new HomePushTypeEntity();
                        masterBillView.PushType = PublicFuction.CNullToByte(masterTable.Rows[i]["PushType"]);
                        masterBillView.PushTypeName = PublicFuction.CNullToStr(masterTable.Rows[i]["PushTypeName"]);

                        // Works like the lock-user filter above, with an expression such as
                        // "PushType = 2". Types with no detail rows get an empty list.
                        DataRow[] detailRows = detailTable.Select("PushType = " + masterTable.Rows[i]["PushType"].ToString());
                        List<HomePushInfoEntity> unionList = new List<HomePushInfoEntity>();
                        if (detailRows.Length > 0)
                        {
                            for (int j = 0; j < detailRows.Length; j++)
                            {
                                HomePushInfoEntity detailBillView = new HomePushInfoEntity();
                                detailBillView.TFCardID = PublicFuction.CNullToInt64(detailRows[j]["TFCardID"]);
                                detailBillView.LockName = PublicFuction.CNullToStr(detailRows[j]["LockName"]);
                                detailBillView.PushInfoNo = PublicFuction.CNullToInt(detailRows[j]["PushInfoNo"]);
                                detailBillView.PushInfoName = PublicFuction.CNullToStr(detailRows[j]["PushInfoName"]);
                                detailBillView.IsPush = PublicFuction.CNullToByte(detailRows[j]["IsPush"]);
                                unionList.Add(detailBillView);
                            }
                        }
                        masterBillView.PushInfoList = unionList;
                        rd.Record.Add(masterBillView);
                    }
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }

        /// <summary>
        /// Turns one push item on or off. The phone is required, and PushType and PushInfoNo must
        /// be non-zero; TFCardID may be zero.
        /// </summary>
        public ResponseData HomeSetIsPush(HomeSetIsPushEntity queryEntity) {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("家庭成员手机号码不能为空");
            }
            if (queryEntity.PushType == 0)
            {
                throw new Exception("推送信息类型不能为0");
            }
            if (queryEntity.PushInfoNo == 0)
            {
                throw new Exception("推送信息编号不能为0");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // IsPush is passed as given, so this method does not limit its range. The trailing
                // 1 is a fixed DAO argument.
                dao.HomeSetIsPush(queryEntity.MobilePhone, queryEntity.TFCardID,queryEntity.PushType,queryEntity.PushInfoNo,queryEntity.IsPush,1);
                rd.RecordCount = 0;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端查询开门历史记录
        /// <summary>
        /// Returns a page of open events for one lock. The packed action text of each event is
        /// split into a list of entries and an HTML string.
        /// </summary>
        public ResponseData HomeQueryLockOpenHistory(HomeLockQuery queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (queryEntity.TFCardID == 0)
            {
                throw new Exception("锁设备ID不能为0");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                DataTable dt = dao.HomeQueryLockOpenHistory(queryEntity.MobilePhone, queryEntity.TFCardID, queryEntity.PageIndex, queryEntity.PageSize);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<HomeLockOpenHistoryEntity> m_List = new List<HomeLockOpenHistoryEntity>();
                    for (int n = 0; n < dt.Rows.Count; n++)
                    {
                        HomeLockOpenHistoryEntity card = new HomeLockOpenHistoryEntity();
                        card.TFCardID = PublicFuction.CNullToInt64(dt.Rows[n]["TFCardID"]);
                        card.LockName = PublicFuction.CNullToStr(dt.Rows[n]["LockName"]);
                        card.MemberID = PublicFuction.CNullToInt64(dt.Rows[n]["MemberID"]);
                        card.MemberName = PublicFuction.CNullToStr(dt.Rows[n]["MemberName"]);
                        card.LockLocalUserID = PublicFuction.CNullToInt(dt.Rows[n]["LockLocalUserID"]);
                        card.LockOpenType = PublicFuction.CNullToStr(dt.Rows[n]["LockOpenType"]);
                        card.LockOpenTypeName = PublicFuction.CNullToStr(dt.Rows[n]["LockOpenTypeName"]);
                        card.OpenTime = PublicFuction.CNullToStr(dt.Rows[n]["OpenTime"]);
                        card.DoorLockValidStatus = PublicFuction.CNullToStr(dt.Rows[n]["DoorLockValidStatus"]);
                        card.DoorLockStatusBefore = PublicFuction.CNullToStr(dt.Rows[n]["DoorLockStatusBefore"]);
                        card.DoorLockStatusChange = PublicFuction.CNullToStr(dt.Rows[n]["DoorLockStatusChange"]);
                        card.DoorLockStatusAfter = PublicFuction.CNullToStr(dt.Rows[n]["DoorLockStatusAfter"]);
                        card.GPRSFlag = PublicFuction.CNullToStr(dt.Rows[n]["GPRSFlag"]);
                        // This column packs several actions into one string. Actions are separated
                        // by '∮', and within each action the text and its color flag are separated
                        // by '∝'.
                        string doorLockActionContentAndColor = PublicFuction.CNullToStr(dt.Rows[n]["DoorLockActionContentAndColor"]);
                        List<HomeDoorLockActionEntity> actionList = new List<HomeDoorLockActionEntity>();
                        // A null column becomes whatever CNullToStr returns, and splitting a
                        // string with no '∮' gives a single element. An event without actions
                        // therefore yields at most one entry.
                        string[] actionStrArr = doorLockActionContentAndColor.Split(
                            new char[] { '∮' });
                        string fullContent = "";//记录完成的操作内容加起来的添加格式的字符 <font color='#ff0000'>建立通讯</font>
                        for (int i = 0; i < actionStrArr.Length; i++)
                        {
                            HomeDoorLockActionEntity entity = new HomeDoorLockActionEntity();
                            string[] oneContentAndColor = actionStrArr[i].Split(
                            new char[] { '∝' });
                            // Pieces that do not split into exactly text and flag are skipped.
                            // Malformed segments disappear from both the list and the HTML string.
                            if (oneContentAndColor.Length == 2)
                            {
                                entity.DoorLockActionContent = oneContentAndColor[0];
                                entity.DoorLockActionContentColor = PublicFuction.CNullToInt(oneContentAndColor[1]);
                                // A flag of 1 produces red text and any other value produces
                                // black. For example, "A∝1∮B∝0" builds "<font
                                // color='#ff0000'>A</font> <font color='#000000'>B</font> ", with
                                // a trailing space.
                                if (PublicFuction.CNullToInt(oneContentAndColor[1]) == 1)
                                {
                                    fullContent += "<font color='#ff0000'>" + oneContentAndColor[0] + "</font> ";
                                }
                                else
                                {
                                    fullContent += "<font color='#000000'>" + oneContentAndColor[0] + "</font> ";
                                }
                                actionList.Add(entity);
                            }
                        }
                        card.DoorLockActionList = actionList;
                        // Both forms are returned: the list for clients that draw their own
                        // display, and the ready-made HTML.
                        card.DoorLockAction = fullContent;
                        rd.Record.Add(card);
                    }
                    rd.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        #region 业主端获取验证码
        /// <summary>
        /// Asks the DAO to issue a verification code for the phone. Nothing comes back to the
        /// caller except the envelope.
        /// </summary>
        public ResponseData HomeGetVerifyCode(HomeQueryBase queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                dao.GetVerifyCode(queryEntity.MobilePhone);
                rd.RecordCount = 0;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion
        #region 业主端重置密码
        /// <summary>
        /// Resets the password when the DAO accepts the verification code. A wrong code can only
        /// show up as an exception from the DAO.
        /// </summary>
        public ResponseData HomeResetPassword(HomeResetPasswordEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (String.IsNullOrEmpty(queryEntity.VerificationCode))
            {
                throw new Exception("验证码不能为空");
            }
            if (String.IsNullOrEmpty(queryEntity.PassWord))
            {
                throw new Exception("密码不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                // As in Login and Register, the new password is encrypted before the DAO sees it.
                // The verification code is passed as plain text.
                dao.HomeResetPassword(queryEntity.MobilePhone, queryEntity.VerificationCode,PublicFuction.Encrypt( queryEntity.PassWord));
                rd.RecordCount = 0;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion
        #region 业主端故障申报
        /// <summary>
        /// Records a fault report from a phone user. Both the phone and the report text are
        /// required, and the report text is passed through unchanged.
        /// </summary>
        public ResponseData HomeAddLockErrorReport(HomeAddLockErrorReportEntity queryEntity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            if (String.IsNullOrEmpty(queryEntity.MobilePhone))
            {
                throw new Exception("手机号码不能为空");
            }
            if (String.IsNullOrEmpty(queryEntity.LockErrorContent))
            {
                throw new Exception("申报内容不能为空");
            }
            try
            {
                ObteLix.Home.Lock.Dao.LockAPI dao = new ObteLix.Home.Lock.Dao.LockAPI();
                dao.HomeAddLockErrorReport(queryEntity.MobilePhone, queryEntity.LockErrorContent);
                rd.RecordCount = 0;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rd;
        }
        #endregion

        /// <summary>
        /// Converts a device result code into Chinese text for the failure message. Callers use it
        /// only for codes above 1.
        /// </summary>
        public string GetErrInfo(int resultCode)
        {
            string strResult = "";
            if (resultCode == 2)
            {
                strResult = "命令执行失败";
            }
            else if (resultCode == 3)
            {
                strResult = "不支持此命令";
            }
            else if (resultCode == 4)
            {
                strResult = "不支持的参数";
            }
            else if (resultCode == 5)
            {
                strResult = "没有新记录";
            }
            else if (resultCode == 6)
            {
                strResult = "终端不存在";
            }
            else if (resultCode == 7)
            {
                strResult = "终端类型不存在";
            }
            else if (resultCode == 8)
            {
                strResult = "没有新增绑定";
            }
            else if (resultCode == 9)
            {
                strResult = "报文已过期";
            }
            else if (resultCode == 10)
            {
                strResult = "系统忙，稍候再试";
            }
            else if (resultCode == 11)
            {
                strResult = "门锁已开启";
            }
            // Codes other than 2–11 give an empty string, so the client then sees only the "处理失败："
            // prefix with nothing after it.
            return strResult;
        }
    }
}
