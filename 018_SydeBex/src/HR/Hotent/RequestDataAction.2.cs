/*
 * Turns workflow task callbacks into HR business models. Each public method lowercases the task's
 * event type and action name and maps four combinations to an action code (1, 2, 3 or 5). Any
 * other combination returns code "-1000" with a message and leaves the ref model as the caller
 * passed it. On a match, the method fills the ref model from one named record in the incoming
 * business data, stamps the instance id, the action code and a fixed workflow-type value, and
 * returns code "1000". The join, regularisation and transfer handlers also split a comma-separated
 * salary string into a placeholder list and a lookup table. The methods share no state, so they
 * can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using TransactionDefiner.Lib;
using TransactionFramework.TAF.BusinessRequestLib;
using TransactionFramework.TAF.BusObjects;
using TransactionFramework.TAF.Common.Enums;
using TransactionFramework.TAF.Database.Enums;
using TransactionFramework.TAF.XmlMetaDataLib;
using WorkflowMessageDefiner.AccessOrgFromExternal;
using HumanResourceLib.HumanInfo.BPM.Entity.HR.HumanInfo;
using HumanResourceLib.HumanInfo.BPM.Entity;
using MobileServer.Entity.HR.CommonEntity;

namespace SydeBex.HR.Hotent
{
    /// <summary>
    /// 数据业务处理动作RequestDataAction（目前仅限于HR）
    /// </summary>
    public class RequestDataAction
    {
        /// <summary>
        /// 入职
        /// </summary>
        /// <param name="JoinE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMUserJoinAction(SydeBex.Entity.HR.Hotent.HotentEntity.UserJoinE JoinE, ref BPMUserJoinE model)
        {
            // Every exit path returns this object. Record is set to an empty list and this method
            // never adds to it, so callers get only the code and, on the no-op path, the message.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = JoinE.Task.eventType.ToLower();
            // Both strings are lowercased before comparing, so "taskComplete" and "TaskComplete"
            // match alike. A null eventType or actionName throws NullReferenceException here
            // instead of producing a "-1000" reply.
            string actionName = JoinE.Task.actionName.ToLower();

            // Zero means no recognised combination. The four checks below test disjoint pairs, so
            // at most one of them sets a code even though they are not chained with else.
            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                // Code 1 is an intermediate task completed with agreement. For example, eventType
                // "TaskComplete" with actionName "Agree" lowercases to a match here.
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                // Code 2 is agreement at the end event, the only pair that reaches both "endevent"
                // and "agree".
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                // Code 3 covers both "oppose" and "reject" at the end event, so the model carries
                // one rejection code for either wording.
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                // Code 5 needs an "endprocess" event with "normal" or "back". This method never
                // produces code 4, and a "startprocess" event ends up with code 0.
                actionCode = 5;
            }

            // Returning here keeps model exactly as the caller passed it, so a "-1000" reply means
            // the ref argument carries nothing new.
            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                // The message echoes the lowercased values, not the raw input. For example, an end
                // event with action "Save" gives "eventType=endevent;actionName=save:" followed by
                // the fixed text.
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return responData;
            }

            // The caller's variable is replaced by the ygrz record from the incoming business
            // data. That record must be non-null, because its SalaryBaseStr is read on the next
            // step.
            model = JoinE.BoData.ygrz;

            //设置新员工薪资数据UserHashtable
            if (!string.IsNullOrEmpty(model.SalaryBaseStr))
            {
                Hashtable ht = new Hashtable();
                string fields = string.Empty;
                string baseSalary = model.SalaryBaseStr;
                // SalaryBaseStr is read as comma-separated key=value items. For example,
                // "base=5000,bonus=,post=800" splits into three items.
                string[] baseSalaryArray = baseSalary.Split(',');
                for (int i = 0; i < baseSalaryArray.Length; i++)
                {
                    string[] baseSalaryStrArray = baseSalaryArray[i].Split('=');
                    // Items with no '=' or with an empty value are skipped, so "bonus=" in the
                    // example is dropped. Only the text between the first and second '=' is kept,
                    // so "a=1=2" yields "1".
                    if (baseSalaryStrArray.Length > 1 && baseSalaryStrArray[1].Length > 0)
                    {
                        // The placeholder number is the item's position in the original list, not
                        // a count of kept items, so the example builds
                        // "base=NewSalary0,post=NewSalary2,". Positions are unique, so ht.Add
                        // never meets a duplicate key.
                        fields = fields + baseSalaryStrArray[0] + "=NewSalary" + i + ",";
                        ht.Add("NewSalary" + i, baseSalaryStrArray[1]);
                    }
                }
                // Strips the one trailing comma, leaving "base=NewSalary0,post=NewSalary2". When
                // every item is skipped, fields stays empty, yet the empty table is still assigned
                // below.
                fields = string.IsNullOrEmpty(fields) ? string.Empty : fields.Substring(0, fields.Length - 1);

                // Each NewSalaryN name in this list is a key in the table that holds that item's
                // value. In the example, NewSalary0 maps to "5000" and NewSalary2 maps to "800".
                model.SalaryBaseList = fields;
                model.UserHashtable = ht;
            }

            // Set after the salary step, so the workflow-type value is stamped whether or not a
            // salary string was present.
            model.BPMType = "Hotent";
            // instId ties the model to the workflow instance that raised this callback.
            model.InstanceID = JoinE.Task.instId;
            model.ActionCode = actionCode;
            model.IsVerify = JoinE.BoData.ygrz.IsVerify;
            // "1000" is set only once the model is fully filled, so a success code always comes
            // with a populated model.
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 转正
        /// </summary>
        /// <param name="ZhuanZhengE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMUserZhuanZhengAction(SydeBex.Entity.HR.Hotent.HotentEntity.UserZhuanZhengE ZhuanZhengE, ref BPMUserZhuanZhengE model)
        {
            // Uses the same event mapping and salary parsing as the join handler but reads the
            // ygzz record.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = ZhuanZhengE.Task.eventType.ToLower();
            string actionName = ZhuanZhengE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                // The same pairs map to the same codes as in every handler in this class, so one
                // eventType/actionName pair means the same code across all business types.
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                // Same no-op reply: the ref model is untouched and only the code and message are
                // set.
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return responData;
            }

            // The caller's variable now refers to the ygzz record, which must be non-null because
            // SalaryBaseStr is read right after.
            model = ZhuanZhengE.BoData.ygzz;

            //设置新薪资数据UserHashtable
            if (!string.IsNullOrEmpty(model.SalaryBaseStr))
            {
                Hashtable ht = new Hashtable();
                string fields = string.Empty;
                string baseSalary = model.SalaryBaseStr;
                string[] baseSalaryArray = baseSalary.Split(',');
                for (int i = 0; i < baseSalaryArray.Length; i++)
                {
                    // A value such as "grade=3" splits into ["grade", "3"] and is kept, while
                    // "base=" splits into ["base", ""] and fails the length check.
                    string[] baseSalaryStrArray = baseSalaryArray[i].Split('=');
                    if (baseSalaryStrArray.Length > 1 && baseSalaryStrArray[1].Length > 0)
                    {
                        fields = fields + baseSalaryStrArray[0] + "=NewSalary" + i + ",";
                        ht.Add("NewSalary" + i, baseSalaryStrArray[1]);
                    }
                }
                // Tracing "grade=3,base=": item 0 is kept and item 1 is skipped, so fields becomes
                // "grade=NewSalary0" and the table holds one entry, NewSalary0 mapped to "3".
                fields = string.IsNullOrEmpty(fields) ? string.Empty : fields.Substring(0, fields.Length - 1);

                model.SalaryBaseList = fields;
                model.UserHashtable = ht;
            }

            model.BPMType = "Hotent";
            model.InstanceID = ZhuanZhengE.Task.instId;
            // The model records which of the four outcomes triggered it: intermediate approval
            // (1), final approval (2), rejection (3) or code 5.
            model.ActionCode = actionCode;
            model.IsVerify = ZhuanZhengE.BoData.ygzz.IsVerify;
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 调动
        /// </summary>
        /// <param name="TransferE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMUserTransferAction(SydeBex.Entity.HR.Hotent.HotentEntity.UserTransferE TransferE, ref BPMUserTransferE model)
        {
            // Follows the same mapping and salary parsing as the join handler, reading the ygbd
            // record instead.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = TransferE.Task.eventType.ToLower();
            string actionName = TransferE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                // For example, eventType "endEvent" with actionName "Reject" lowercases to this
                // pair and yields code 3.
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return responData;
            }

            // ygbd must be non-null, because the salary check below dereferences it through model.
            model = TransferE.BoData.ygbd;

            //设置新薪资数据UserHashtable
            if (!string.IsNullOrEmpty(model.SalaryBaseStr))
            {
                // This block runs only for a non-empty SalaryBaseStr. Otherwise SalaryBaseList and
                // UserHashtable keep whatever values the ygbd record already held.
                Hashtable ht = new Hashtable();
                string fields = string.Empty;
                string baseSalary = model.SalaryBaseStr;
                string[] baseSalaryArray = baseSalary.Split(',');
                for (int i = 0; i < baseSalaryArray.Length; i++)
                {
                    string[] baseSalaryStrArray = baseSalaryArray[i].Split('=');
                    if (baseSalaryStrArray.Length > 1 && baseSalaryStrArray[1].Length > 0)
                    {
                        fields = fields + baseSalaryStrArray[0] + "=NewSalary" + i + ",";
                        ht.Add("NewSalary" + i, baseSalaryStrArray[1]);
                    }
                }
                // Substring drops exactly one character, the comma appended after the last kept
                // item. It is guarded so that an empty fields is never cut.
                fields = string.IsNullOrEmpty(fields) ? string.Empty : fields.Substring(0, fields.Length - 1);

                model.SalaryBaseList = fields;
                model.UserHashtable = ht;
            }

            model.BPMType = "Hotent";
            model.InstanceID = TransferE.Task.instId;
            model.ActionCode = actionCode;
            model.IsVerify = TransferE.BoData.ygbd.IsVerify;
            // Reached only after the model has been reassigned and stamped, so the caller can read
            // it whenever the code is "1000".
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 离职
        /// </summary>
        /// <param name="ResignE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMUserResignAction(SydeBex.Entity.HR.Hotent.HotentEntity.UserResignE ResignE, ref  BPMUserResignE model)
        {
            // Same event mapping as the other handlers, but with no salary parsing. The yglz
            // record is handed back with only workflow metadata stamped on it.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = ResignE.Task.eventType.ToLower();
            string actionName = ResignE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                // As in the other handlers, "oppose" and "reject" both give 3.
                actionCode = 3;
            }
            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                // An unrecognised pair leaves the caller's model untouched here as well.
                return responData;
            }

            // The yglz record replaces the caller's model and must be non-null, because the next
            // lines write to it.
            model = ResignE.BoData.yglz;

            model.BPMType = "Hotent";
            //model.TaskCode 后台生成
            model.InstanceID = ResignE.Task.instId;
            // The action code is the only outcome marker the model carries. The raw eventType and
            // actionName are not stored.
            model.ActionCode = actionCode;
            model.IsVerify = ResignE.BoData.yglz.IsVerify;
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 合同管理
        /// </summary>
        /// <param name="LaborContractE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMUserLaborContractAction(SydeBex.Entity.HR.Hotent.HotentEntity.UserLaborContractE LaborContractE, ref  HumanResourceLib.HumanInfo.BPM.Entity.LaborContractE model)
        {
            // Same mapping. The contract handler sets only the workflow-type value, instance id
            // and action code on the Ldht record.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = LaborContractE.Task.eventType.ToLower();
            string actionName = LaborContractE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                // Code 5 here has the same meaning as in the other handlers: "endprocess" with
                // "normal" or "back".
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return responData;
            }

            // The Ldht record replaces the caller's model. Unlike the personnel handlers, no
            // IsVerify value is copied.
            model = LaborContractE.BoData.Ldht;

            model.BPMType = "Hotent";
            model.InstanceID = LaborContractE.Task.instId;
            model.ActionCode = actionCode;
            // Success is reported once the three metadata fields are set. No other field of the
            // contract record is read or checked here.
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 特殊考勤
        /// </summary>
        /// <param name="WorkCheckE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMUserWorkCheckAction(SydeBex.Entity.HR.Hotent.HotentEntity.WorkCheckE WorkCheckE, ref HumanResourceLib.HumanInfo.BPM.Entity.WorkCheckE model)
        {
            // Same mapping. Unlike the handlers above, this one copies fields into the model the
            // caller passed instead of replacing it.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = WorkCheckE.Task.eventType.ToLower();
            string actionName = WorkCheckE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                // Because this handler never reassigns model, returning here leaves the caller's
                // own object with no fields written.
                return responData;
            }

            //model接收到的云表单数据
            model.BPMType = "Hotent";
            // Fields are copied one by one from the bzmxygkq record into the caller's object. Both
            // the passed model and bzmxygkq must be non-null on this path.
            model.TaskCode = WorkCheckE.BoData.bzmxygkq.TaskCode;
            // InType is taken from the form record, so its value depends on what the form sent.
            model.InType = WorkCheckE.BoData.bzmxygkq.InType;
            model.UserID = WorkCheckE.BoData.bzmxygkq.UserID;
            model.UserName = WorkCheckE.BoData.bzmxygkq.UserName;
            model.Remark = WorkCheckE.BoData.bzmxygkq.Remark;
            // Detail takes the sub_kqxq collection as it arrives. Nothing here walks or checks its
            // entries.
            model.Detail = WorkCheckE.BoData.bzmxygkq.sub_kqxq;
            model.InstanceID = WorkCheckE.Task.instId;
            // The action code and instance id come from the task, not from bzmxygkq, so they
            // reflect this callback rather than stored form values.
            model.ActionCode = actionCode;
            model.CreateUserID = WorkCheckE.BoData.bzmxygkq.CreateUserID;
            model.IsVerify = WorkCheckE.BoData.bzmxygkq.IsVerify;
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 考勤补卡
        /// </summary>
        /// <param name="ClockInE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMUserClockInAction(SydeBex.Entity.HR.Hotent.HotentEntity.ClockInE ClockInE, ref HumanResourceLib.HumanInfo.BPM.Entity.ClockInE model)
        {
            // Same mapping and copy-into-caller pattern as the work-check handler, reading the
            // bzmxygbkd record.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = ClockInE.Task.eventType.ToLower();
            string actionName = ClockInE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                actionCode = 3;
            }
            
            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                // On the no-op path no field of the caller's model is written.
                return responData;
            }
         
            //model接收到的云表单数据
            model.BPMType = "Hotent";
            // The caller must pass a non-null model, and bzmxygbkd must be non-null, since each
            // field is read from it directly.
            model.TaskCode = ClockInE.BoData.bzmxygbkd.TaskCode;
            // InType is fixed to "ClockIn" here instead of being copied from the form, unlike the
            // work-check handler, which takes it from bzmxygkq.
            model.InType = "ClockIn";
            model.UserID = ClockInE.BoData.bzmxygbkd.UserID;
            model.UserName = ClockInE.BoData.bzmxygbkd.UserName;
            model.Remark = ClockInE.BoData.bzmxygbkd.Remark;
            // The sub_bkxq collection is passed through unchanged as Detail.
            model.Detail = ClockInE.BoData.bzmxygbkd.sub_bkxq;
            model.InstanceID = ClockInE.Task.instId;
            model.ActionCode = actionCode;
            // CreateUserID is copied from the form record separately from UserID, so the record's
            // creator and the person it concerns can differ.
            model.CreateUserID = ClockInE.BoData.bzmxygbkd.CreateUserID;
            model.IsVerify = ClockInE.BoData.bzmxygbkd.IsVerify;
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 薪资级数设置
        /// </summary>
        /// <param name="SalaryBaseSet"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoSalaryBaseSet(SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseSetE SalaryBaseSet, ref HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseSetE model)
        {
            // Same mapping. The values are copied into the caller's model from one of two form
            // records.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = SalaryBaseSet.Task.eventType.ToLower();
            string actionName = SalaryBaseSet.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                // An unrecognised pair returns before either form record is touched, so both may
                // be null on this path.
                return responData;
            }


            model.BPMType = "Hotent";
            // Exactly one record is read: xcjs when present, otherwise xcjs1, which must then be
            // non-null. Both branches fill the same model fields.
            if (SalaryBaseSet.BoData.xcjs != null)
            {
                model.TaskCode = SalaryBaseSet.BoData.xcjs.TaskCode;
                model.UserID = SalaryBaseSet.BoData.xcjs.UserID;
                model.UserName = SalaryBaseSet.BoData.xcjs.UserName;
                model.StartDate = SalaryBaseSet.BoData.xcjs.StartDate;
                // The detail list is sub_xcjsxq in this branch and sub_xcjsxq1 in the other, so
                // each list is paired with its own record.
                model.Detail = SalaryBaseSet.BoData.xcjs.sub_xcjsxq;
                model.InstanceID = SalaryBaseSet.Task.instId;
                model.ActionCode = actionCode;
                model.CreateUserID = SalaryBaseSet.BoData.xcjs.CreateUserID;
                model.IsVerify = SalaryBaseSet.BoData.xcjs.IsVerify;
            }
            else
            {
                model.TaskCode = SalaryBaseSet.BoData.xcjs1.TaskCode;
                model.UserID = SalaryBaseSet.BoData.xcjs1.UserID;
                model.UserName = SalaryBaseSet.BoData.xcjs1.UserName;
                model.StartDate = SalaryBaseSet.BoData.xcjs1.StartDate;
                // This branch reads xcjs1's own detail list, so xcjs must be null for these values
                // to be used.
                model.Detail = SalaryBaseSet.BoData.xcjs1.sub_xcjsxq1;
                model.InstanceID = SalaryBaseSet.Task.instId;
                model.ActionCode = actionCode;
                model.CreateUserID = SalaryBaseSet.BoData.xcjs1.CreateUserID;
                model.IsVerify = SalaryBaseSet.BoData.xcjs1.IsVerify;
            }
            // Both branches set InstanceID and ActionCode from the task, so these are identical
            // whichever record was read.
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 查询薪资级数
        /// </summary>
        /// <param name="SBGE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoSalaryBaseGet(SydeBex.Entity.HR.Hotent.HotentEntity.SalaryBaseGetE SBGE, ref HumanResourceLib.HumanInfo.BPM.Entity.SalaryBaseGetE model)
        {
            // Same mapping, but only final approval leads to any work, as checked below.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = SBGE.Task.eventType.ToLower();
            string actionName = SBGE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                // Unknown pairs return here. Codes 1, 3 and 5 get the same reply from the next
                // check.
                return responData;
            }


            // Only code 2 ("endevent" with "agree") goes on. Intermediate approval, rejection and
            // code 5 get the same "-1000" reply as an unknown event.
            if (actionCode != 2)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return responData;
            }
            
            // The xcjscx record replaces the caller's model and must be non-null, because the
            // following lines write to it.
            model = SBGE.BoData.xcjscx;
            model.BPMType = "Hotent";
            model.TaskCode = SBGE.BoData.xcjscx.TaskCode;
            model.InstanceID = SBGE.Task.instId;
            // ActionCode here can only be 2, since every other code returned above.
            model.ActionCode = actionCode;
            responData.NWRespCode = "1000";
            return responData;
        }

        /// <summary>
        /// 执行薪资
        /// </summary>
        /// <param name="SCACE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoSalaryAction(SydeBex.Entity.HR.Hotent.HotentEntity.SalaryActionE SCACE, ref HumanResourceLib.HumanInfo.BPM.Entity.SalaryActionE model)
        {
            // Same mapping. Any of the four codes proceeds, unlike the salary-level query handler,
            // which acts only on code 2.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = SCACE.Task.eventType.ToLower();
            string actionName = SCACE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return responData;
            }


            // The xcsplc record replaces the caller's model and must be non-null, since its fields
            // are read on the following lines.
            model = SCACE.BoData.xcsplc;
            model.BPMType = "Hotent";
            model.TaskCode = SCACE.BoData.xcsplc.TaskCode;
            // CheckStatus, Title and Remark are read from xcsplc, the record now held in model, so
            // these lines read and write the same record.
            model.CheckStatus = SCACE.BoData.xcsplc.CheckStatus;
            model.Title = SCACE.BoData.xcsplc.Title;
            model.Remark = SCACE.BoData.xcsplc.Remark;
            model.InstanceID = SCACE.Task.instId;
            // The action code lets the receiver of this model tell an intermediate approval from a
            // final approval or rejection.
            model.ActionCode = actionCode;
            responData.NWRespCode = "1000";

            return responData;
        }

        /// <summary>
        /// 工作交底
        /// </summary>
        /// <param name="SidelineE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMUserSideline(SydeBex.Entity.HR.Hotent.HotentEntity.UserSidelineE SidelineE, ref BPMUserSidelineE model)
        {
            // Same mapping and replace-the-model pattern as the resignation handler, reading the
            // ygjz record.
            ResponseData responData = new ResponseData();
            responData.Record = new List<Object>();

            //action取值:taskComplete,agree;endEvent,agree;endEvent,oppose;startProcess,start
            //上述意思:提交及审批环节,审批通过;结束环节,审批通过;结束环节,审批驳回

            string eventType = SidelineE.Task.eventType.ToLower();
            string actionName = SidelineE.Task.actionName.ToLower();

            int actionCode = 0;//操作代码：-1000-无需业务处理

            //提交及审批环节,审批通过
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree"))
            {
                actionCode = 1;
            }

            //结束环节,审批通过
            if (eventType.Equals("endevent") && actionName.Equals("agree"))
            {
                actionCode = 2;
            }
            //结束环节,审批驳回/不同意
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))
            {
                actionCode = 3;
            }

            //流程发起或回退到起始点
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))
            {
                // "endprocess" with "normal" or "back" yields 5, as in every other handler here.
                actionCode = 5;
            }

            if (actionCode == 0)
            {
                responData.NWRespCode = "-1000";
                responData.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return responData;
            }

            // The ygjz record replaces the caller's model and must be non-null, because the
            // following lines write to it.
            model = SidelineE.BoData.ygjz;

            model.BPMType = "Hotent";
            //model.TaskCode 后台生成
            model.InstanceID = SidelineE.Task.instId;
            // Only the workflow-type value, instance id and action code are set. Every other field
            // keeps the value it arrived with in ygjz.
            model.ActionCode = actionCode;

            // "1000" is returned once those three fields are written. Nothing else in the record
            // is validated.
            responData.NWRespCode = "1000";

            return responData;
        }

    }
}
