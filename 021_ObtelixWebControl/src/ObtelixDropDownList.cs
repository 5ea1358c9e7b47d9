/*
 * Drop-down list that renders itself inside a one-row table: a caption cell drawn from an inner
 * Label, and a value cell holding the select plus an optional required-marker label. Caption,
 * widths, value, the read-only and required flags and the onchange script are kept in ViewState,
 * with fixed defaults when unset. BindDataToControl fills the items from
 * ObtelixUIData.GetParamValue rows and adds a trailing placeholder with value 0. Render computes
 * the cell widths from Width and CaptionWidth and sizes the select from TextBoxWidth.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Obtelix.Web.Control
{
    [DefaultProperty("Text"), ToolboxData("<{0}:ObtelixDropDownList runat=server></{0}:ObtelixDropDownList>")]
    public class ObtelixDropDownList : System.Web.UI.WebControls.DropDownList
    {

        /// <summary>
        /// Draws the caption in the left cell; Caption writes to it, and Render refreshes its text
        /// before drawing.
        /// </summary>
        [Localizable(true)]
        [Bindable(true), Category("Appearance"), DefaultValue("")]
        private Label label = new Label();
        /// <summary>
        /// Holds the required-star markup set by MustInput; it is rendered after the select only
        /// when the control is not read-only.
        /// </summary>
        protected Label lblarrow = new Label();

        public ObtelixDropDownList()
        {
            SetComponentProperty();
        }

        private void SetComponentProperty()
        {
            // Default caption text, set through the Caption property.
            this.Caption = "标签";
            SetChildControlWidth();
        }

        /// <summary>
        /// Appends one item per row (ParamValueName as text, ParamValueID as value) after any
        /// existing items, then adds a placeholder with value 0 as the last item.
        /// </summary>
        public void BindDataToControl(string ParamTypeID, string SelectedValue)
        {
            DataTable dt = new DataTable();
            dt = new ObtelixUIData().GetParamValue(ParamTypeID);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    this.Items.Add(new ListItem(dr["ParamValueName"].ToString(), dr["ParamValueID"].ToString()));
                }
            }
            this.Items.Add(new ListItem("---请选择---", "0"));
            this.ClearSelection();
            // An empty SelectedValue selects the placeholder; a value that is not found leaves no
            // item marked selected.
            if (SelectedValue == "")
            {
                this.SelectedIndex = this.Items.Count - 1;
            }
            else
            {
                ListItem item = this.Items.FindByValue(SelectedValue);
                if (item != null)
                {
                    item.Selected = true;
                }
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            // Read-only mode changes the value cell's CSS class and hides the star label.
            string SpanClass = !this.ReadOnly ? "ObtelixTextBox_Value" : "ObtelixTextBox_Value_ReadOnly";
            output.Write("\r\n");
            // Cell widths use only the numeric Value, treated as pixels: the default Width of 370
            // and CaptionWidth of 84 give a 286-pixel value cell.
            output.Write("<table cellspacing=0 cellpadding=0 class=\"ObtelixTextBox\" style=\"width:" + this.Width.Value + "px;\" ><tr><td class=\"ObtelixTextBox_Caption\" width=\"{0}\">", this.CaptionWidth.Value.ToString());
            this.label.Text = this.Caption;
            this.label.RenderControl(output);
            output.Write("</td>");
            output.Write("\r\n<td class=\"" + SpanClass + "\" width=\"{0}\">", (this.Width.Value - this.CaptionWidth.Value).ToString());
            this.Attributes.Add("class", "ObtelixDropDownList");

            // base.Width sizes the select itself from TextBoxWidth (default 200), separately from
            // the overridden Width used for the table.
            base.Width = Unit.Parse(this.TextBoxWidth.Value.ToString());
            base.Render(output);
            if (!this.ReadOnly) lblarrow.RenderControl(output);

            output.Write("</td></tr></table>\r\n");
        }

        public void SetChildControlWidth()
        {
            // Keeps the caption label as wide as CaptionWidth; called whenever a width changes.
            this.label.Width = this.CaptionWidth;
        }

        [Category("外观"), DisplayName("标题"), DefaultValue("标题")]
        public string Caption
        {
            get
            {
                object Caption = this.ViewState["Caption"];
                if (Caption != null)
                {
                    return (Caption.ToString());
                }
                // With no stored caption, falls back to the label's own text.
                return this.label.Text;
            }
            set
            {
                label.Text = value;
                this.ViewState["Caption"] = value;
            }
        }


        [Category("外观"), DisplayName("标题长度"), DefaultValue(84f), Description("标题的长度。")]
        public Unit CaptionWidth
        {
            get
            {
                object CaptionWidth = this.ViewState["CaptionWidth"];
                if (CaptionWidth != null)
                {
                    return Unit.Parse(CaptionWidth.ToString());
                }
                return Unit.Parse("84");
            }
            set
            {
                // Widths below 84 are raised to 84 pixels, so 60 is stored as 84.
                if (Unit.Parse(value.Value.ToString()).Value < 84)
                {
                    value = 84;
                }
                this.ViewState["CaptionWidth"] = value;
                this.SetChildControlWidth();
            }
        }
        [Category("外观"), DisplayName("输入框长度"), DefaultValue(170f), Description("输入框的长度。")]
        public Unit TextBoxWidth
        {
            get
            {
                object TextBoxWidth = this.ViewState["TextBoxWidth"];
                if (TextBoxWidth != null)
                {
                    return Unit.Parse(TextBoxWidth.ToString());
                }
                return Unit.Parse("200");
            }
            set
            {
                this.ViewState["TextBoxWidth"] = value;
                this.SetChildControlWidth();
            }
        }
        [Category("常规"), DisplayName("内容"), Description("下拉框中的显示内容。")]
        public string Value
        {
            get
            {
                object Value = this.ViewState["Value"];
                if (Value != null && this.Items.Count == 0)
                {
                    return (Value.ToString());
                }
                // Once the list has items, or until Value is assigned, this reads the list's current Text instead.
                return this.Text.ToString();
            }
            set
            {
                // On a list control, setting Text selects the item by its value.
                this.Text = value;
                this.ViewState["Value"] = value;
            }
        }

        [Category("外观"), DisplayName("只读"), DefaultValue("只读")]
        public bool ReadOnly
        {
            get
            {
                object ReadOnly = this.ViewState["ReadOnly"];
                if (ReadOnly != null)
                {
                    // Stored as a boxed bool, so it is unboxed directly.
                    return (bool)ReadOnly;
                }
                return false;
            }
            set
            {
                this.ViewState["ReadOnly"] = value;
            }
        }



        public override Unit Width
        {
            get
            {
                object Width = this.ViewState["Width"];
                if (Width == null)
                {
                    // Default outer table width when none is stored.
                    return Unit.Pixel(370);
                }
                return Unit.Parse(Width.ToString());
            }
            set
            {
                this.ViewState["Width"] = value;
                this.SetChildControlWidth();
            }
        }
        [Category("常规"), DisplayName("必填项"), Description("文本框中的内容是否必填。")]
        public virtual bool MustInput
        {
            get
            {
                object MustInput = this.ViewState["MustInput"];
                if (MustInput != null)
                {
                    return bool.Parse(MustInput.ToString());
                }
                return false;
            }
            set
            {
                this.ViewState["MustInput"] = value;
                // The star is set only when the value is true and the control is Enabled at the
                // time of setting.
                if (bool.Parse(value.ToString()) && this.Enabled)
                {
                    this.lblarrow.Text = "<font class=\"Star\" >*</font>";
                }
            }
        }

        #region  客户端事件
        [Category("客户端事件"), DisplayName("onchange"), Description("下拉框中的显示内容改变后触发的事件。")]
        public string onchange
        {
            get
            {
                object onchange = this.ViewState["onchange"];
                if (onchange != null)
                {
                    return onchange.ToString();
                }
                return "";
            }
            set
            {
                // The attribute puts the script into the rendered onchange; the getter returns the
                // ViewState copy.
                this.Attributes.Add("onchange", value);
                this.ViewState["onchange"] = value;
            }
        }

        #endregion
    }
}
