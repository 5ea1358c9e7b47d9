/*
 * Converts workflow callbacks tagged with BPMType "Hotent" into HR-library request models: each
 * public method turns the task's eventType and actionName into a numeric action code, then fills
 * the caller's ref model from the matching business object in the payload. The methods return a
 * ResponseData whose NWRespCode is "1000" once the model is filled, or "-1000" with a message when
 * no code applies. On the "-1000" path the ref model is left exactly as the caller passed it, so
 * callers should read the model only after checking for "1000". Some methods replace the ref model
 * with the payload's own object, while others write into the instance the caller supplied; only
 * DoBPMUserChangeClassAction uses the reflection helper GetPropertyStringValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Reflection;

namespace SydeBex.HR.Hotent
{
    /// <summary>
    /// Has no fields. Each method works only from its arguments, apart from the user lookup in
    /// DoBPMUserChangeClassAction, so calls do not depend on one another or on their order.
    /// </summary>
    public class RequestDataAction
    {
        /// <summary>
        /// Handles the onboarding callback. It replaces the ref model with BoData.ygrz from the
        /// payload, rewrites its salary string into placeholders plus a value table, and then
        /// stamps the engine type, instance id and action code.
        /// </summary>
        public ResponseData DoBPMUserJoinAction(
            SydeBex.Entity.HR.Hotent.HotentEntity.UserJoinE JoinE, ref HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserJoinE model)
        {
            // Record starts as an empty list so callers can enumerate it without a null check. No
            // method in this class adds to it.
            ResponseData data = new ResponseData() { Record = new List<object>() };
            // Lower-casing both values makes the matching below case-insensitive, so "EndEvent"
            // and "endevent" are treated alike. A null eventType or actionName throws a
            // NullReferenceException here, before any code is chosen.
            string eventType = JoinE.Task.eventType.ToLower(); 
            string actionName = JoinE.Task.actionName.ToLower(); 
            
            // Action codes are 1 for taskcomplete+agree, 2 for endevent+agree, 3 for endevent with
            // oppose or reject, and 5 for endprocess with normal or back. Code 4 is never
            // produced, and 0 means "no match". No two conditions can both hold, so their order
            // does not matter. For example, ("EndEvent", "Reject") lower-cases to ("endevent",
            // "reject") and gives 3.
            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            // Unmatched pairs, such as taskcomplete+oppose, return "-1000" with the lowercased
            // values echoed in NWErrMsg. The model has not been touched at this point.
            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            // From here on, model refers to the payload's own object, so every write below also
            // appears on JoinE.BoData.ygrz.
            model = JoinE.BoData.ygrz;

            // SalaryBaseStr holds comma-separated name=value pairs. Each pair with a non-empty
            // value becomes name=NewSalaryN in SalaryBaseList, where N is the pair's position, and
            // the value is stored in UserHashtable under the key NewSalaryN. For example,
            // "A=100,B=,C=300" gives the list "A=NewSalary0,C=NewSalary2" and the table
            // {NewSalary0:"100", NewSalary2:"300"}. Note the gap at 1, where B's value was empty.
            if (!string.IsNullOrEmpty(model.SalaryBaseStr))
            {
                Hashtable hashtable = new Hashtable();
                string strSalaryBaseList = string.Empty;

                string[] aryTemp = model.SalaryBaseStr.Split(',');
                for (int j = 0; j < aryTemp.Length; j++)
                {
                    string[] aryTemp1 = aryTemp[j].Split('=');
                    // Items with no '=' or with an empty value are skipped. Only the text between
                    // the first and second '=' is taken, so "A=1=2" stores "1".
                    if (aryTemp1.Length > 1 && aryTemp1[1].Length > 0)
                    {
                        strSalaryBaseList += aryTemp1[0] + "=NewSalary" + j + ",";
                        // The key is built from the loop index j, which is unique for each item,
                        // so Hashtable.Add never meets a duplicate key here, even when a name
                        // repeats.
                        hashtable.Add("NewSalary" + j, aryTemp1[1]);
                    }
                }

                // Removes the trailing comma added after each kept pair. If nothing was kept, the
                // list becomes an empty string, yet an empty hashtable is still assigned to the
                // model.
                strSalaryBaseList = string.IsNullOrEmpty(strSalaryBaseList) ? string.Empty : strSalaryBaseList.Substring(0, strSalaryBaseList.Length - 1);
                model.SalaryBaseList = strSalaryBaseList;
                model.UserHashtable = hashtable;
            }

            model.BPMType = "Hotent";
            model.InstanceID = JoinE.Task.instId;
            // ActionCode is always one of 1, 2, 3 or 5 here, because 0 has already returned.
            model.ActionCode = intActionCode;

            model.IsVerify = JoinE.BoData.ygrz.IsVerify;
            // "1000" is set only after all model fields are written, so callers that see it can
            // rely on a filled model.
            data.NWRespCode = "1000";

            return data;
        }

        /// <summary>
        /// Handles the confirmation-to-regular-staff callback in the same way as
        /// DoBPMUserJoinAction, but takes its business object from BoData.ygzz.
        /// </summary>
        public ResponseData DoBPMUserZhuanZhengAction(
            SydeBex.Entity.HR.Hotent.HotentEntity.UserZhuanZhengE ZhuanZhengE, ref HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserZhuanZhengE model)
        {
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = ZhuanZhengE.Task.eventType.ToLower(); 
            string actionName = ZhuanZhengE.Task.actionName.ToLower(); 


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }


            // The ref model now refers to the payload's ygzz object.
            model = ZhuanZhengE.BoData.ygzz;

            // Uses the same placeholder rewrite as the onboarding method: the value at position j
            // goes into the table under "NewSalary" + j, and pairs with an empty value are
            // dropped.
            if (!string.IsNullOrEmpty(model.SalaryBaseStr))
            {
                Hashtable hashtable = new Hashtable();
                string strSalaryBaseList = string.Empty;

                string[] aryTemp = model.SalaryBaseStr.Split(',');
                for (int j = 0; j < aryTemp.Length; j++)
                {
                    string[] aryTemp1 = aryTemp[j].Split('=');
                    if (aryTemp1.Length > 1 && aryTemp1[1].Length > 0)
                    {
                        strSalaryBaseList += aryTemp1[0] + "=NewSalary" + j + ",";
                        hashtable.Add("NewSalary" + j, aryTemp1[1]);
                    }
                }

                strSalaryBaseList = string.IsNullOrEmpty(strSalaryBaseList) ? string.Empty : strSalaryBaseList.Substring(0, strSalaryBaseList.Length - 1);
                model.SalaryBaseList = strSalaryBaseList;
                model.UserHashtable = hashtable;
            }

            model.BPMType = "Hotent";
            model.InstanceID = ZhuanZhengE.Task.instId;
            model.ActionCode = intActionCode;

            model.IsVerify = ZhuanZhengE.BoData.ygzz.IsVerify;
            data.NWRespCode = "1000";

            return data;
        }

        /// <summary>
        /// Handles the transfer callback in the same way as DoBPMUserJoinAction, taking BoData.ygbd
        /// and applying the same salary-string rewrite.
        /// </summary>
        public ResponseData DoBPMUserTransferAction(
            SydeBex.Entity.HR.Hotent.HotentEntity.UserTransferE TransferE, ref HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserTransferE model)
        {
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = TransferE.Task.eventType.ToLower(); 
            string actionName = TransferE.Task.actionName.ToLower(); 


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            // The ref model now refers to the payload's ygbd object.
            model = TransferE.BoData.ygbd;

            if (!string.IsNullOrEmpty(model.SalaryBaseStr))
            {
                Hashtable hashtable = new Hashtable();
                string strSalaryBaseList = string.Empty;

                string[] aryTemp = model.SalaryBaseStr.Split(',');
                for (int j = 0; j < aryTemp.Length; j++)
                {
                    string[] aryTemp1 = aryTemp[j].Split('=');
                    if (aryTemp1.Length > 1 && aryTemp1[1].Length > 0)
                    {
                        strSalaryBaseList += aryTemp1[0] + "=NewSalary" + j + ",";
                        hashtable.Add("NewSalary" + j, aryTemp1[1]);
                    }
                }

                strSalaryBaseList = string.IsNullOrEmpty(strSalaryBaseList) ? string.Empty : strSalaryBaseList.Substring(0, strSalaryBaseList.Length - 1);
                model.SalaryBaseList = strSalaryBaseList;
                model.UserHashtable = hashtable;
            }

            model.BPMType = "Hotent";
            model.InstanceID = TransferE.Task.instId;
            model.ActionCode = intActionCode;

            model.IsVerify = TransferE.BoData.ygbd.IsVerify;
            data.NWRespCode = "1000";

            return data;
        }

        /// <summary>
        /// Handles the resignation callback. It takes BoData.yglz with no salary-string processing,
        /// so SalaryBaseList and UserHashtable are not set here.
        /// </summary>
        public ResponseData DoBPMUserResignAction(
            SydeBex.Entity.HR.Hotent.HotentEntity.UserResignE ResignE, ref HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserResignE model)
        {
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = ResignE.Task.eventType.ToLower(); 
            string actionName = ResignE.Task.actionName.ToLower(); 


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            // The ref model now refers to the payload's yglz object.
            model = ResignE.BoData.yglz;
            model.BPMType = "Hotent";
            model.InstanceID = ResignE.Task.instId;
            model.ActionCode = intActionCode;

            model.IsVerify = ResignE.BoData.yglz.IsVerify;
            data.NWRespCode = "1000";

            return data;

        }



        /// <summary>
        /// Handles the labor-contract callback by taking BoData.Ldht as the model. Unlike the
        /// onboarding, transfer and resignation methods, it does not set IsVerify.
        /// </summary>
        public ResponseData DoBPMUserLaborContractAction(
            SydeBex.Entity.HR.Hotent.HotentEntity.UserLaborContractE LaborContractE, ref HumanResourceLib.HumanInfo.BPM.Entity.LaborContractE model)
        {
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = LaborContractE.Task.eventType.ToLower();
            string actionName = LaborContractE.Task.actionName.ToLower();


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            // The model type here is LaborContractE rather than one of the HumanInfo entities, but
            // the engine type, instance id and action code are stamped the same way.
            model = LaborContractE.BoData.Ldht;
            model.BPMType = "Hotent";
            model.InstanceID = LaborContractE.Task.instId;
            model.ActionCode = intActionCode;

            data.NWRespCode = "1000";

            return data;

        }

        /// <summary>
        /// 处理工作检查
        /// </summary>
        public ResponseData DoBPMUserWorkCheckAction(
            SydeBex.Entity.HR.Hotent.HotentEntity.WorkCheckE WorkCheckE, ref HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckE model)
        {
            // The ref model is not replaced in this method; fields are copied one by one into the
            // caller's instance. The caller must therefore pass a non-null model, or the first
            // assignment after the action-code check throws.
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = WorkCheckE.Task.eventType.ToLower();
            string actionName = WorkCheckE.Task.actionName.ToLower();


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;


            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            // Copies TaskCode, InType, user, remark and the sub_kqxq detail from BoData.bzmxygkq,
            // so InType here comes from the payload.
            model.BPMType = "Hotent";
            model.TaskCode = WorkCheckE.BoData.bzmxygkq.TaskCode;
            model.InType = WorkCheckE.BoData.bzmxygkq.InType;
            model.UserID = WorkCheckE.BoData.bzmxygkq.UserID;
            model.UserName = WorkCheckE.BoData.bzmxygkq.UserName;
            model.Remark = WorkCheckE.BoData.bzmxygkq.Remark;
            model.Detail = WorkCheckE.BoData.bzmxygkq.sub_kqxq;
            model.InstanceID = WorkCheckE.Task.instId;
            model.ActionCode = intActionCode;
            model.CreateUserID = WorkCheckE.BoData.bzmxygkq.CreateUserID;

            model.IsVerify = WorkCheckE.BoData.bzmxygkq.IsVerify;
            data.NWRespCode = "1000";

            return data;
        }

        /// <summary>
        /// 处理外勤补卡
        /// </summary>
        public ResponseData DoBPMUserClockInAction(SydeBex.Entity.HR.Hotent.HotentEntity.ClockInE ClockInE, ref HumanResourceLib.HumanInfo.BPM.Entity.ClockInE model)
        {
            // Like DoBPMUserWorkCheckAction, this writes into the caller's existing model, which
            // must be non-null. Its data comes from BoData.bzmxygkbd and its detail from sub_bkxq.
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = ClockInE.Task.eventType.ToLower();
            string actionName = ClockInE.Task.actionName.ToLower();


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;


            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            model.BPMType = "Hotent";
            model.TaskCode = ClockInE.BoData.bzmxygbkd.TaskCode;
            // InType is fixed to "ClockIn" rather than read from the payload, unlike the
            // work-check method.
            model.InType = "ClockIn";
            model.UserID = ClockInE.BoData.bzmxygbkd.UserID;
            model.UserName = ClockInE.BoData.bzmxygbkd.UserName;
            model.Remark = ClockInE.BoData.bzmxygbkd.Remark;
            model.Detail = ClockInE.BoData.bzmxygbkd.sub_bkxq;
            model.InstanceID = ClockInE.Task.instId;
            model.ActionCode = intActionCode;
            model.CreateUserID = ClockInE.BoData.bzmxygbkd.CreateUserID;

            model.IsVerify = ClockInE.BoData.bzmxygbkd.IsVerify;
            data.NWRespCode = "1000";

            return data;
        }


        /// <summary>
        /// 处理换班
        /// </summary>
        public ResponseData DoBPMUserChangeClassAction(SydeBex.Entity.HR.Hotent.HotentEntity.WorkShiftE WorkShiftE, ref HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftE model)
        {
            // Handles the shift-change callback. It copies the header from BoData.bzmxygkq into
            // the caller's non-null model and converts each entry of sub_kqxqx into a library
            // WorkShiftDetailE by reading properties by name.
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = WorkShiftE.Task.eventType.ToLower();
            string actionName = WorkShiftE.Task.actionName.ToLower();


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;


            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }
             
            model.BPMType = "Hotent";  
            model.TaskCode = WorkShiftE.BoData.bzmxygkq.TaskCode;
            model.Remark = WorkShiftE.BoData.bzmxygkq.Remark; 
            List<HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftDetailE> list = new List<HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftDetailE>();
            // A null sub_kqxqx, or null entries inside it, produce no details. Detail then becomes
            // an empty array rather than null.
            if (WorkShiftE.BoData.bzmxygkq.sub_kqxqx != null)
            {
                foreach (Entity.HR.Hotent.HotentEntity.WorkShiftDetailE item in WorkShiftE.BoData.bzmxygkq.sub_kqxqx)
                {
                    if (item != null)
                    {
                        // Payload properties are read by name through GetPropertyStringValue, so a
                        // missing property or a null value yields a null field instead of an
                        // error. Some names are remapped: V10UserAccount becomes Account, dbkssj
                        // and dbjssj become ChangeBeginDate and ChangeEndDate, dzts becomes
                        // Number, and dzqbcid and dzhbcid become BeforeClassID and LastClassID.
                        HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftDetailE detailEntity = new HumanResourceLib.HumanInfo.BPM.Entity.WorkShiftDetailE()
                        { 
                            UserID = GetPropertyStringValue(item, "UserID"),
                            UserName = GetPropertyStringValue(item, "UserName"),
                            Account = GetPropertyStringValue(item, "V10UserAccount"),
                            ChangeBeginDate = GetPropertyStringValue(item, "dbkssj"),
                            ChangeEndDate = GetPropertyStringValue(item, "dbjssj"),
                            Number = GetPropertyStringValue(item, "dzts"),
                            BeforeClassID = GetPropertyStringValue(item, "dzqbcid"),
                            LastClassID = GetPropertyStringValue(item, "dzhbcid"),        
                            Remark = GetPropertyStringValue(item, "Remark") 
                        };

                        list.Add(detailEntity);
                    } 
                }
            }

            model.Detail = list.ToArray();
            model.InstanceID = WorkShiftE.Task.instId;
            model.ActionCode = intActionCode;
            // CreateUserAccount must be assigned before the next line, because the user id is
            // looked up from model.CreateUserAccount.
            model.CreateUserAccount = WorkShiftE.BoData.bzmxygkq.CreateUserAccount; 
            // CreateUserID is not taken from the payload. It is resolved from the account through
            // SystemUsers.GetUserIDByAccount, and the result is converted to a string.
            model.CreateUserID = new COSystemLib.Ado.SystemUsers().GetUserIDByAccount(model.CreateUserAccount).ToString();
            
            model.IsVerify = WorkShiftE.BoData.bzmxygkq.IsVerify;
            data.NWRespCode = "1000";

            return data;
        }



        /// <summary>  
        /// 获取指定名称对象的属性值  
        /// </summary>  
        private string GetPropertyStringValue(object obj, string propertyName)
        {
            // Returns null in three cases: obj is null, the type has no property with that exact
            // name, or the property's value is null. Otherwise it returns the value's ToString().
            if (obj == null)
                return null;

            Type t = obj.GetType();

            // Type.GetProperty(string) matches the name case-sensitively among public properties
            // only, so "userid" would not find "UserID".
            PropertyInfo info = t.GetProperty(propertyName);

            if (info != null)
            {
                object value = info.GetValue(obj, null);
                if (value != null)
                {
                    return value.ToString();
                }
            }

            return null;

        }

        /// <summary>
        /// 处理新薪标准编辑
        /// </summary>
        public ResponseData DoSalaryBaseSet(SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseSetE SalaryBaseSet, ref HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseSetE model)
        {
            // Handles the salary-standard edit callback. It writes into the caller's non-null
            // model from BoData.xcjs when present, otherwise from BoData.xcjs1. If both are null,
            // the else branch throws a NullReferenceException.
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = SalaryBaseSet.Task.eventType.ToLower();
            string actionName = SalaryBaseSet.Task.actionName.ToLower();


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            model.BPMType = "Hotent";
            // The two branches set the same fields. They differ only in the source object, and in
            // the detail list, which is sub_xcjsxq or sub_xcjsxq1.
            if (SalaryBaseSet.BoData.xcjs != null)
            {
                model.TaskCode = SalaryBaseSet.BoData.xcjs.TaskCode;
                model.UserID = SalaryBaseSet.BoData.xcjs.UserID;
                model.UserName = SalaryBaseSet.BoData.xcjs.UserName;
                model.StartDate = SalaryBaseSet.BoData.xcjs.StartDate;
                model.Detail = SalaryBaseSet.BoData.xcjs.sub_xcjsxq;
                model.InstanceID = SalaryBaseSet.Task.instId;
                model.ActionCode = intActionCode;
                model.CreateUserID = SalaryBaseSet.BoData.xcjs.CreateUserID;

                model.IsVerify = SalaryBaseSet.BoData.xcjs.IsVerify;
            }
            else
            {
                model.TaskCode = SalaryBaseSet.BoData.xcjs1.TaskCode;
                model.UserID = SalaryBaseSet.BoData.xcjs1.UserID;
                model.UserName = SalaryBaseSet.BoData.xcjs1.UserName;
                model.StartDate = SalaryBaseSet.BoData.xcjs1.StartDate;
                model.Detail = SalaryBaseSet.BoData.xcjs1.sub_xcjsxq1;
                model.InstanceID = SalaryBaseSet.Task.instId;
                model.ActionCode = intActionCode;
                model.CreateUserID = SalaryBaseSet.BoData.xcjs1.CreateUserID;

                model.IsVerify = SalaryBaseSet.BoData.xcjs1.IsVerify;
            }
            data.NWRespCode = "1000";

            return data;
        }



        /// <summary>
        /// 处理新薪标准查询
        /// </summary>
        public ResponseData DoSalaryBaseGet(SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseGetE SBGE, ref HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE model)
        {
            // Handles the salary-standard query callback, which proceeds only for endevent+agree
            // (code 2).
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = SBGE.Task.eventType.ToLower();
            string actionName = SBGE.Task.actionName.ToLower();


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }
            else if (intActionCode != 2)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            // The ref model is replaced by the payload's xcjscx object, and ActionCode on it is
            // always 2.
            model = SBGE.BoData.xcjscx;
            model.BPMType = "Hotent";
            model.TaskCode = SBGE.BoData.xcjscx.TaskCode;

            model.InstanceID = SBGE.Task.instId;
            model.ActionCode = intActionCode;

            data.NWRespCode = "1000";

            return data;
        }

        /// <summary>
        /// 处理薪酬审批
        /// </summary>
        public ResponseData DoSalaryAction(SydeBex.Entity.HR.Hotent.HotentEntity.SalaryActionE SCACE, ref HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE model)
        {
            // Handles the salary-approval callback. It replaces the ref model with BoData.xcsplc
            // and accepts all four action codes.
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = SCACE.Task.eventType.ToLower();
            string actionName = SCACE.Task.actionName.ToLower();


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            // CheckStatus, Title and Remark are copied back from the same xcsplc object the model
            // now refers to.
            model = SCACE.BoData.xcsplc;
            model.BPMType = "Hotent";
            model.TaskCode = SCACE.BoData.xcsplc.TaskCode;

            model.CheckStatus = SCACE.BoData.xcsplc.CheckStatus;
            model.Title = SCACE.BoData.xcsplc.Title;
            model.Remark = SCACE.BoData.xcsplc.Remark;

            model.InstanceID = SCACE.Task.instId;
            model.ActionCode = intActionCode;

            data.NWRespCode = "1000";

            return data;
        }

        /// <summary>
        /// Handles the secondary-post callback. It replaces the ref model with BoData.ygjz and does
        /// not set IsVerify.
        /// </summary>
        public ResponseData DoBPMUserSideline( 
            SydeBex.Entity.HR.Hotent.HotentEntity.UserSidelineE SidelineE, ref HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo.BPMUserSidelineE model)
        {
            ResponseData data = new ResponseData() { Record = new List<object>() };
            string eventType = SidelineE.Task.eventType.ToLower();
            string actionName = SidelineE.Task.actionName.ToLower();


            int intActionCode = 0;
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
                intActionCode = 1;

            if (eventType.Equals("endevent") && actionName.Equals("agree"))
                intActionCode = 2;

            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
                intActionCode = 3;

            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
                intActionCode = 5;

            if (intActionCode == 0)
            {
                data.NWRespCode = "-1000";
                data.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return data;
            }

            // The ref model now refers to the payload's ygjz object, so the engine type, instance
            // id and action code are written onto that object.
            model = SidelineE.BoData.ygjz;
            model.BPMType = "Hotent";
            model.InstanceID = SidelineE.Task.instId;
            model.ActionCode = intActionCode;

            data.NWRespCode = "1000";

            return data;

        }
        

    }
}
