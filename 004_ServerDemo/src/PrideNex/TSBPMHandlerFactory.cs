using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WyglClass.StoreHouseNew.Entity;

namespace PrideNex
{
    /// <summary>
    /// Takes a process action that another system reports (its own BPM, the Lanling OA, or the JSON
    /// calls of BPMService.asmx) and hands it to the CustomBPMHandler subclass of that process: the
    /// handler whose processName (else whose class name) is the process name given, with the task set to the incident. The
    /// action names the handler method; an action of no such name goes to DoCustomBusiness with the
    /// action as its Method and the data as its XmlDocument. The answer is the handler's message
    /// (empty when it went through) or the reason no handler took it.
    /// </summary>
    public class TSBPMHandlerFactory
    {
        /// <summary>A call of BPMService.asmx: the JSON names the process (ProcessName) and the task (Incident or TaskID).</summary>
        public string DoActive(string action, string json)
        {
            JObject data;
            try
            {
                data = JObject.Parse(json);
            }
            catch (Exception ex)
            {
                return "请求报文格式不正确：" + ex.Message;
            }
            string processName = PublicFuction.CNullToStr(data["ProcessName"]);
            string incident = PublicFuction.CNullToStr(data["Incident"] ?? data["TaskID"]);
            XmlDocument doc = JsonConvert.DeserializeXmlNode(json, "root");
            return Dispatch(incident, processName, action, doc);
        }

        /// <summary>A status change of a process run by another BPM: the form's data comes as XML.</summary>
        public string DoActive(string Incident, string ProcessName, string Action, string XmlData, string formID)
        {
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(XmlData))
            {
                try
                {
                    doc.LoadXml(XmlData);
                }
                catch (XmlException ex)
                {
                    return "表单数据格式不正确：" + ex.Message;
                }
            }
            return Dispatch(Incident, ProcessName, Action, doc);
        }

        /// <summary>A status change of a Lanling OA process: the bill lines' asset numbers and prices go to the handler as XML.</summary>
        public string DoLanLingActive(string ModelId, string ProcessName, string OperationType, string ProjectId, List<RKNCAndPriceE> rKNCAndPriceEs)
        {
            XmlDocument doc = new XmlDocument();
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(List<RKNCAndPriceE>)).Serialize(writer, rKNCAndPriceEs ?? new List<RKNCAndPriceE>());
                doc.LoadXml(writer.ToString());
            }
            return Dispatch(ModelId, ProcessName, OperationType, doc);
        }

        /// <summary>
        /// The handler of the process named, its task set to the incident: the one with that process name, or a handler that
        /// sets none (StampLend, StampSeal) by its class name; null when there is no such handler.
        /// </summary>
        public CustomBPMHandler CreateHandler(string processName, string incident)
        {
            CustomBPMHandler handler = COSystemLib.BPMWorkFlow.CustomBPMHandlerFactory.Find(processName);
            if (handler != null)
            {
                handler.TaskID = PublicFuction.CNullToInt(incident);
            }
            return handler;
        }

        private string Dispatch(string incident, string processName, string action, XmlDocument doc)
        {
            CustomBPMHandler handler = CreateHandler(processName, incident);
            if (handler == null)
            {
                return "未找到流程“" + processName + "”的处理类";
            }
            switch (action)
            {
                case "Approved":
                case "ApproveClose":
                    return handler.Approved();
                case "Reject":
                case "Rework":
                    return handler.BeforeReject(true) ? handler.Reject(true) : "流程不允许退回";
                case "Abort":
                    return handler.BeforeAbort(true) ? handler.Abort(true) : "流程不允许撤销";
                case "Delete":
                case "TaskDelete":
                    return handler.BeforeDelete(true) ? handler.TaskDelete(true) : "流程不允许删除";
                case "Continue":
                    return handler.BeforeContinue(true) ? handler.Continue(true) : "流程不允许继续";
                case "RecedeRestart":
                    return handler.BeforeRecedeRestart(true) ? handler.RecedeRestart(true) : "流程不允许退回重填";
                case "PickBackRestart":
                    return handler.BeforePickBackRestart(true) ? handler.PickBackRestart(true) : "流程不允许取回重填";
                default:
                    return handler.DoCustomBusiness(incident, string.Empty, action, "0", doc, "1");
            }
        }
    }
}
