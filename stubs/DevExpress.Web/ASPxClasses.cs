// Stands in for DevExpress.Web.ASPxClasses of the DevExpress ASP.NET suite: the control base, the
// client-side event holders and the callback event arguments.
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxClasses
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }

    /// <summary>
    /// Client-side handlers by event name; each is written into the page as a script assignment.
    /// </summary>
    public class ClientSideEvents
    {
        private Dictionary<string, string> handlers = new Dictionary<string, string>();

        protected string GetHandler(string name)
        {
            string handler;
            return handlers.TryGetValue(name, out handler) ? handler : "";
        }

        protected void SetHandler(string name, string handler)
        {
            handlers[name] = handler;
        }

        public bool IsEmpty
        {
            get
            {
                foreach (string handler in handlers.Values)
                {
                    if (!string.IsNullOrEmpty(handler))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// "{ Click: function..., ValueChanged: ... }" for the client object.
        /// </summary>
        public string ToScript()
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<string, string> kv in handlers)
            {
                if (string.IsNullOrEmpty(kv.Value))
                {
                    continue;
                }
                if (sb.Length > 1)
                {
                    sb.Append(",");
                }
                sb.Append(kv.Key).Append(":").Append(kv.Value);
            }
            sb.Append("}");
            return sb.ToString();
        }
    }

    /// <summary>
    /// The base of the suite's controls: a WebControl with a client-side name.
    /// </summary>
    public abstract class ASPxWebControl : WebControl
    {
        protected ASPxWebControl(HtmlTextWriterTag tag) : base(tag)
        {
        }

        public string ClientInstanceName
        {
            get { return (string)ViewState["ClientInstanceName"] ?? ""; }
            set { ViewState["ClientInstanceName"] = value; }
        }

        public bool EnableClientSideAPI
        {
            get { return ViewState["EnableClientSideAPI"] != null && (bool)ViewState["EnableClientSideAPI"]; }
            set { ViewState["EnableClientSideAPI"] = value; }
        }

        /// <summary>
        /// The client-side name: ClientInstanceName when set, else ClientID.
        /// </summary>
        protected string ClientName
        {
            get { return ClientInstanceName != "" ? ClientInstanceName : ClientID; }
        }

        /// <summary>
        /// Writes "var name = { element, events };" so page scripts can reach the control.
        /// </summary>
        protected void RenderClientObject(HtmlTextWriter writer, ClientSideEvents events)
        {
            if (!EnableClientSideAPI && ClientInstanceName == "" && (events == null || events.IsEmpty))
            {
                return;
            }
            writer.Write("<script type=\"text/javascript\">var " + ClientName + " = { element: document.getElementById('" + ClientID + "'), events: " + (events == null ? "{}" : events.ToScript()) + " };</script>");
        }
    }

    public class CallbackEventArgsBase : EventArgs
    {
        public CallbackEventArgsBase(string parameter)
        {
            Parameter = parameter;
        }

        public string Parameter { get; private set; }
    }
}
