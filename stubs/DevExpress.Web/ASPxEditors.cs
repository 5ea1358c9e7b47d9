// Stands in for DevExpress.Web.ASPxEditors of the DevExpress ASP.NET suite: text box, memo, button,
// list box and drop-down edit, rendered as plain HTML inputs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors
{
    public enum ErrorDisplayMode
    {
        ImageWithText,
        ImageWithTooltip,
        Text,
        None
    }

    public enum MaskIncludeLiteralsMode
    {
        All,
        None,
        DecimalSymbol
    }

    public enum ListEditSelectionMode
    {
        Single,
        Multiple,
        CheckColumn
    }

    public class EditClientSideEvents : ClientSideEvents
    {
        public string ValueChanged
        {
            get { return GetHandler("ValueChanged"); }
            set { SetHandler("ValueChanged", value); }
        }
    }

    public class TextEditClientSideEvents : EditClientSideEvents
    {
        public string TextChanged
        {
            get { return GetHandler("TextChanged"); }
            set { SetHandler("TextChanged", value); }
        }
    }

    public class TextBoxClientSideEvents : TextEditClientSideEvents
    {
    }

    public class DropDownClientSideEvents : TextEditClientSideEvents
    {
        public string DropDown
        {
            get { return GetHandler("DropDown"); }
            set { SetHandler("DropDown", value); }
        }
    }

    public class ButtonClientSideEvents : ClientSideEvents
    {
        public string Click
        {
            get { return GetHandler("Click"); }
            set { SetHandler("Click", value); }
        }
    }

    public class ListBoxClientSideEvents : EditClientSideEvents
    {
        public string SelectedIndexChanged
        {
            get { return GetHandler("SelectedIndexChanged"); }
            set { SetHandler("SelectedIndexChanged", value); }
        }
    }

    public class MaskSettings
    {
        public MaskSettings()
        {
            Mask = "";
            ErrorText = "";
            IncludeLiterals = MaskIncludeLiteralsMode.All;
        }

        public string Mask { get; set; }

        /// <summary>
        /// IncludeLiterals is kept but never read, so it has no effect on Value or on the rendered
        /// input. In DevExpress it decides which mask literals the editor's value includes.
        /// </summary>
        public MaskIncludeLiteralsMode IncludeLiterals { get; set; }

        public string ErrorText { get; set; }
    }

    public class ValidationSettings
    {
        public ValidationSettings()
        {
            ErrorDisplayMode = ErrorDisplayMode.ImageWithText;
        }

        /// <summary>
        /// Only stored; no render here reads it, so no validation error is ever shown. In
        /// DevExpress it sets how an editor's validation error appears.
        /// </summary>
        public ErrorDisplayMode ErrorDisplayMode { get; set; }
    }

    /// <summary>
    /// An editor: a value and its client-side events.
    /// </summary>
    public abstract class ASPxEditBase : ASPxWebControl
    {
        private ClientSideEvents clientSideEvents;

        protected ASPxEditBase(HtmlTextWriterTag tag) : base(tag)
        {
        }

        protected abstract ClientSideEvents CreateClientSideEvents();

        protected ClientSideEvents EditorClientSideEvents
        {
            get
            {
                if (clientSideEvents == null)
                {
                    clientSideEvents = CreateClientSideEvents();
                }
                return clientSideEvents;
            }
        }

        /// <summary>
        /// Value lives only in ViewState, and no posted form data is read back into it. Text typed
        /// or items picked in the browser therefore do not reach Value, Text or Selected after a
        /// postback, unlike DevExpress editors, which load the posted value.
        /// </summary>
        public object Value
        {
            get { return ViewState["Value"]; }
            set { ViewState["Value"] = value; }
        }

        public bool ReadOnly
        {
            get { return ViewState["ReadOnly"] != null && (bool)ViewState["ReadOnly"]; }
            set { ViewState["ReadOnly"] = value; }
        }

        /// <summary>
        /// A client handler as an onclick/onchange attribute: a function or function name is called
        /// with (this, {}), anything else is written as it is.
        /// </summary>
        protected static string HandlerCall(string handler)
        {
            // The handler gets the DOM element as its first argument and an empty object as its
            // second. DevExpress passes the client-side control object and its event arguments, so
            // a handler that calls methods on its sender finds none here.
            string h = handler.Trim();
            if (h.StartsWith("function") || Regex.IsMatch(h, @"^[A-Za-z_$][\w$.]*$"))
            {
                return "(" + h + ")(this, {});";
            }
            return h;
        }

        protected void AddCommonAttributes(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (!Width.IsEmpty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
            }
            if (!Height.IsEmpty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Height.ToString());
            }
            if (!Enabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }
            if (ReadOnly)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
            }
            if (!string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            }
            if (TabIndex != 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Tabindex, TabIndex.ToString());
            }
            foreach (string key in Attributes.Keys)
            {
                writer.AddAttribute(key, Attributes[key]);
            }
        }
    }

    public abstract class ASPxTextEdit : ASPxEditBase
    {
        protected ASPxTextEdit(HtmlTextWriterTag tag) : base(tag)
        {
        }

        protected override ClientSideEvents CreateClientSideEvents()
        {
            return new TextEditClientSideEvents();
        }

        public TextEditClientSideEvents ClientSideEvents
        {
            get { return (TextEditClientSideEvents)EditorClientSideEvents; }
        }

        public string Text
        {
            get { return Value == null ? "" : Value.ToString(); }
            set { Value = value; }
        }

        public string NullText
        {
            get { return (string)ViewState["NullText"] ?? ""; }
            set { ViewState["NullText"] = value; }
        }

        public HorizontalAlign HorizontalAlign
        {
            get { return ViewState["HorizontalAlign"] == null ? HorizontalAlign.NotSet : (HorizontalAlign)ViewState["HorizontalAlign"]; }
            set { ViewState["HorizontalAlign"] = value; }
        }

        protected void AddTextAttributes(HtmlTextWriter writer)
        {
            AddCommonAttributes(writer);
            if (HorizontalAlign != HorizontalAlign.NotSet)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, HorizontalAlign.ToString().ToLower());
            }
            if (NullText != "")
            {
                writer.AddAttribute("placeholder", NullText);
            }
            TextEditClientSideEvents events = (TextEditClientSideEvents)EditorClientSideEvents;
            if (!string.IsNullOrEmpty(events.ValueChanged))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, HandlerCall(events.ValueChanged));
            }
            if (!string.IsNullOrEmpty(events.TextChanged))
            {
                writer.AddAttribute("oninput", HandlerCall(events.TextChanged));
            }
        }
    }

    public class ASPxTextBox : ASPxTextEdit
    {
        private MaskSettings maskSettings = new MaskSettings();
        private ValidationSettings validationSettings = new ValidationSettings();

        public ASPxTextBox() : base(HtmlTextWriterTag.Input)
        {
        }

        protected override ClientSideEvents CreateClientSideEvents()
        {
            return new TextBoxClientSideEvents();
        }

        public new TextBoxClientSideEvents ClientSideEvents
        {
            get { return (TextBoxClientSideEvents)EditorClientSideEvents; }
        }

        public int MaxLength
        {
            get { return ViewState["MaxLength"] == null ? 0 : (int)ViewState["MaxLength"]; }
            set { ViewState["MaxLength"] = value; }
        }

        public bool Password
        {
            get { return ViewState["Password"] != null && (bool)ViewState["Password"]; }
            set { ViewState["Password"] = value; }
        }

        /// <summary>
        /// Native renders the browser's own input without the suite's styling; here every box is one.
        /// </summary>
        public bool Native
        {
            get { return ViewState["Native"] != null && (bool)ViewState["Native"]; }
            set { ViewState["Native"] = value; }
        }

        public MaskSettings MaskSettings
        {
            get { return maskSettings; }
        }

        public ValidationSettings ValidationSettings
        {
            get { return validationSettings; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, Password ? "password" : "text");
            AddTextAttributes(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            if (MaxLength > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Maxlength, MaxLength.ToString());
            }
            // The mask is written only as a data-mask attribute, with its error text as a tooltip.
            // Nothing here checks or enforces it on input, unlike DevExpress, whose editor applies
            // the mask as the user types.
            if (MaskSettings.Mask != "")
            {
                writer.AddAttribute("data-mask", MaskSettings.Mask);
                if (MaskSettings.ErrorText != "")
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, MaskSettings.ErrorText);
                }
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            // The client object written here holds only the element and the handler strings. It
            // lacks the methods of a DevExpress client control, such as GetText or SetValue.
            RenderClientObject(writer, EditorClientSideEvents);
        }
    }

    public class ASPxMemo : ASPxTextEdit
    {
        public ASPxMemo() : base(HtmlTextWriterTag.Textarea)
        {
        }

        protected override void Render(HtmlTextWriter writer)
        {
            AddTextAttributes(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Textarea);
            writer.WriteEncodedText(Text);
            // The memo writes no client object, so a ClientInstanceName set on it gives page
            // scripts nothing to reach, unlike DevExpress.
            writer.RenderEndTag();
        }
    }

    public class ASPxButton : ASPxWebControl
    {
        private ButtonClientSideEvents clientSideEvents = new ButtonClientSideEvents();

        public ASPxButton() : base(HtmlTextWriterTag.Input)
        {
            AutoPostBack = true;
        }

        public bool AutoPostBack
        {
            get { return (bool)ViewState["AutoPostBack"]; }
            set { ViewState["AutoPostBack"] = value; }
        }

        public string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }

        public ButtonClientSideEvents ClientSideEvents
        {
            get { return clientSideEvents; }
        }

        /// <summary>
        /// An input button; AutoPostBack makes it a submit button.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, AutoPostBack ? "submit" : "button");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            if (!Enabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }
            if (TabIndex != 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Tabindex, TabIndex.ToString());
            }
            if (!Width.IsEmpty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
            }
            if (!string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            }
            if (!string.IsNullOrEmpty(clientSideEvents.Click))
            {
                string h = clientSideEvents.Click.Trim();
                bool callable = h.StartsWith("function") || Regex.IsMatch(h, @"^[A-Za-z_$][\w$.]*$");
                // The handler's second argument is a new empty object, and AutoPostBack makes the
                // input a plain submit. Setting e.processOnServer to false therefore does not stop
                // the postback, as it does in DevExpress.
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, callable ? "(" + h + ")(this, {});" : h);
            }
            // The button writes no client object, so a ClientInstanceName set on it gives page
            // scripts nothing to reach, while DevExpress creates one.
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }

    public class ListEditItem
    {
        public ListEditItem()
        {
            Text = "";
        }

        public ListEditItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }

        public object Value { get; set; }

        public bool Selected { get; set; }
    }

    public class ListEditItemCollection : IEnumerable
    {
        private List<ListEditItem> items = new List<ListEditItem>();

        public int Count
        {
            get { return items.Count; }
        }

        public ListEditItem this[int index]
        {
            get { return items[index]; }
        }

        public void Add(ListEditItem item)
        {
            items.Add(item);
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// The first item whose value prints the same as value, or null.
        /// </summary>
        public ListEditItem FindByValue(object value)
        {
            string text = value == null ? null : value.ToString();
            foreach (ListEditItem item in items)
            {
                string itemValue = item.Value == null ? null : item.Value.ToString();
                if (itemValue == text)
                {
                    return item;
                }
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ASPxListBox : ASPxEditBase
    {
        private ListEditItemCollection items = new ListEditItemCollection();

        public ASPxListBox() : base(HtmlTextWriterTag.Select)
        {
            SelectionMode = ListEditSelectionMode.Single;
        }

        protected override ClientSideEvents CreateClientSideEvents()
        {
            return new ListBoxClientSideEvents();
        }

        public ListBoxClientSideEvents ClientSideEvents
        {
            get { return (ListBoxClientSideEvents)EditorClientSideEvents; }
        }

        public ListEditSelectionMode SelectionMode
        {
            get { return (ListEditSelectionMode)ViewState["SelectionMode"]; }
            set { ViewState["SelectionMode"] = value; }
        }

        public ListEditItemCollection Items
        {
            get { return items; }
        }

        /// <summary>
        /// A check column renders one checkbox a line; other modes a select box.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            string onchange = string.IsNullOrEmpty(ClientSideEvents.SelectedIndexChanged) ? null : HandlerCall(ClientSideEvents.SelectedIndexChanged);
            if (SelectionMode == ListEditSelectionMode.CheckColumn)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
                if (!Width.IsEmpty)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                foreach (ListEditItem item in items)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Label);
                    writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
                    writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Value == null ? "" : item.Value.ToString());
                    if (item.Selected)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
                    }
                    if (onchange != null)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Onclick, onchange);
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Input);
                    writer.RenderEndTag();
                    writer.WriteEncodedText(item.Text);
                    writer.RenderEndTag();
                    writer.WriteBreak();
                }
                writer.RenderEndTag();
            }
            else
            {
                AddCommonAttributes(writer);
                writer.AddAttribute(HtmlTextWriterAttribute.Size, Math.Max(2, items.Count).ToString());
                if (SelectionMode == ListEditSelectionMode.Multiple)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Multiple, "multiple");
                }
                if (onchange != null)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Onchange, onchange);
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Select);
                foreach (ListEditItem item in items)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Value == null ? "" : item.Value.ToString());
                    if (item.Selected)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Option);
                    writer.WriteEncodedText(item.Text);
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
            RenderClientObject(writer, EditorClientSideEvents);
        }
    }

    /// <summary>
    /// A text box with a drop-down window whose content comes from DropDownWindowTemplate.
    /// </summary>
    public class ASPxDropDownEdit : ASPxTextEdit, INamingContainer
    {
        private ITemplate dropDownWindowTemplate;
        private WebControl dropDownWindow;

        public ASPxDropDownEdit() : base(HtmlTextWriterTag.Input)
        {
        }

        protected override ClientSideEvents CreateClientSideEvents()
        {
            return new DropDownClientSideEvents();
        }

        public new DropDownClientSideEvents ClientSideEvents
        {
            get { return (DropDownClientSideEvents)EditorClientSideEvents; }
        }

        public ITemplate DropDownWindowTemplate
        {
            get { return dropDownWindowTemplate; }
            set
            {
                dropDownWindowTemplate = value;
                ChildControlsCreated = false;
            }
        }

        /// <summary>
        /// The window (a naming container) holds the template container, another naming container.
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Clear();
            dropDownWindow = null;
            if (dropDownWindowTemplate != null)
            {
                dropDownWindow = new DropDownWindowControl();
                dropDownWindow.ID = "DDD";
                Controls.Add(dropDownWindow);
                TemplateContainer container = new TemplateContainer();
                container.ID = "DDTC";
                dropDownWindow.Controls.Add(container);
                dropDownWindowTemplate.InstantiateIn(container);
            }
        }

        /// <summary>
        /// Finds a control by ID anywhere inside the drop-down window as well.
        /// </summary>
        public override Control FindControl(string id)
        {
            EnsureChildControls();
            Control found = base.FindControl(id);
            return found ?? FindDeep(this, id);
        }

        private static Control FindDeep(Control parent, string id)
        {
            foreach (Control child in parent.Controls)
            {
                if (child.ID == id)
                {
                    return child;
                }
                Control found = FindDeep(child, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            EnsureChildControls();
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            AddTextAttributes(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            if (!string.IsNullOrEmpty(ClientSideEvents.DropDown))
            {
                // With a DropDown handler set, each click only shows the window, and nothing here
                // hides it again; without a handler, a click toggles it. DevExpress also closes
                // the drop-down when the user clicks elsewhere.
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "var w=document.getElementById('" + ClientID + "_DDD');w.style.display='block';" + HandlerCall(ClientSideEvents.DropDown));
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "var w=document.getElementById('" + ClientID + "_DDD');w.style.display=w.style.display=='none'?'block':'none';");
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            if (dropDownWindow != null)
            {
                dropDownWindow.RenderControl(writer);
            }
            RenderClientObject(writer, EditorClientSideEvents);
        }

        private class DropDownWindowControl : WebControl, INamingContainer
        {
            public DropDownWindowControl() : base(HtmlTextWriterTag.Div)
            {
                Style.Add(HtmlTextWriterStyle.Display, "none");
            }
        }

        private class TemplateContainer : Control, INamingContainer
        {
        }
    }
}
