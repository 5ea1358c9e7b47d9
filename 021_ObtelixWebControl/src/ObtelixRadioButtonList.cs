/*
 * A RadioButtonList drawn inside a two-cell table, with a caption label on the left and the list
 * plus an optional required-field star on the right. Caption, widths, value and flags are kept in
 * ViewState. Items can be loaded from parameter values fetched through ObtelixUIData.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obtelix.Web.Control
{
	[ToolboxData("<{0}:ObtelixRadioButtonList runat=server></{0}:ObtelixRadioButtonList>"),
	DefaultProperty("Text")]
	public class ObtelixRadioButtonList : RadioButtonList
	{

        [Bindable(true), Localizable(true), Category("Appearance"), DefaultValue("")]
		private Label label=new Label();
        /// <summary>
        /// Receives the star markup when MustInput is set to true, and is rendered only when the
        /// list is not read-only.
        /// </summary>
        protected Label lblarrow = new Label();

		public ObtelixRadioButtonList()
		{
            // Sets the default caption and label width at construction, before any markup-set
            // properties are applied.
            SetComponentProperty();
		}

        private void SetComponentProperty()
        {
            Caption = "标签";
            // Gives the caption label the CaptionWidth, which is 84 px when unset.
            SetChildControlWidth();
        }

        public void BindDataToControl(string ParamTypeID, string SelectedValue)
        {

            DataTable dt = new DataTable();
            // Adds one item per row, with ParamValueName as the text and ParamValueID as the
            // value. Items are appended to any already present, so a second call adds them again.
            dt = new ObtelixUIData().GetParamValue(ParamTypeID);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    base.Items.Add(new ListItem(row["ParamValueName"].ToString(), row["ParamValueID"].ToString()));
                }
            }
            // Clears any earlier selection first. An empty SelectedValue, or one that matches no
            // item, leaves nothing selected.
            this.ClearSelection();
            if (SelectedValue != "")
            {
                ListItem Item = this.Items.FindByValue(SelectedValue);
                if (Item != null)
                {
                    Item.Selected = true;
                }
            }

        }

        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            // The value cell's CSS class tells editable from read-only display.
            string readonlystr = !this.ReadOnly ? "ObtelixTextBox_Value" : "ObtelixTextBox_Value_ReadOnly";
            output.Write("\r\n");
            // The table width comes from the overridden Width (370 px when unset) and the caption
            // cell from CaptionWidth. For example, 370 and 84 leave 286 for the value cell.
            output.Write("<table cellspacing=0 cellpadding=0 class=\"ObtelixTextBox\" style=\"width:" + Width.Value + "px;\" ><tr><td class=\"ObtelixTextBox_Caption\" width=\"{0}\">", CaptionWidth.Value.ToString());
            label.Text = Caption;
            label.RenderControl(output);
            output.Write("</td>");
            output.Write("\r\n<td class=\"" + readonlystr + "\" width=\"{0}\">", (Width.Value - CaptionWidth.Value).ToString());
            this.Attributes.Add("class", "ObtelixRadioButtonList");
            // Sets the list's own style width from TextBoxWidth, separate from the overridden
            // Width that sizes the table. Only the number is kept, so 50% becomes 50 px.
            base.Width = Unit.Parse(TextBoxWidth.Value.ToString());
            base.Render(output);
            // The star appears only for editable lists. ReadOnly affects only CSS and the star,
            // and does not disable the buttons.
            if (!this.ReadOnly)
                lblarrow.RenderControl(output);
            output.Write("</td></tr></table>\r\n");

        }

        public void SetChildControlWidth()
        {
            label.Width = CaptionWidth;
        }

        [Category("外观")]
        [DefaultValue("标题")]
        [DisplayName("标题")]
        public string Caption
        {
            get
            {
                // A caption stored in ViewState wins; otherwise the label's current text is
                // returned.
                Object obj = this.ViewState["Caption"];
                if (obj != null)
                {
                    return obj.ToString();
                }
                else
                    return label.Text;
            }
            set
            {
                label.Text = value;
                this.ViewState["Caption"] = value;
            }
        }

        [Category("外观")]
        [Description("标题的长度。")]
        [DisplayName("标题长度")]
        [DefaultValue(84f)]
        public Unit CaptionWidth
        {
            get
            {
                // Stored as a Unit and re-parsed from its string form on read. Returns 84 px when
                // unset.
                Object obj = this.ViewState["CaptionWidth"];
                if (obj != null)
                {
                    return Unit.Parse(obj.ToString());
                }
                else
                    return Unit.Parse("84");
            }
            set
            {
                // Values below 84 are raised to 84 px, comparing only the number and not the unit
                // type. For example, 60 becomes 84.
                if (Unit.Parse(value.Value.ToString()).Value < 84)
                {
                    value = (Unit)84;
                }
                this.ViewState["CaptionWidth"] = value;
                SetChildControlWidth();
            }
        }

         [Category("外观")]
        [DefaultValue(170f)]
        [DisplayName("输入框长度")]
        [Description("输入框的长度。")]
        public Unit TextBoxWidth
        {
            get
            {
                // Returns 200 px when nothing has been stored.
                Object obj = this.ViewState["TextBoxWidth"];
                if (obj != null)
                {
                    return Unit.Parse(obj.ToString());
                }
                else
                    return Unit.Parse("200");
            }
            set
            {
                this.ViewState["TextBoxWidth"] = value;
                SetChildControlWidth();
            }
        }

         [Category("常规")]
         [DisplayName("内容")]
        [Description("下拉框中的显示内容。")]
         public string Value
         {
             get
             {
                 // A selected item's value takes priority. Otherwise the value last stored through
                 // the setter is returned, then the base text.
                 if (this.SelectedIndex >= 0)
                     return base.Text;
                 Object obj = this.ViewState["Value"];
                 if (obj != null)
                 {
                     return obj.ToString();
                 }
                 else
                     return base.Text.ToString();
             }
             set
             {
                 // Setting base.Text selects the item with that value.
                 base.Text = value;
                 this.ViewState["Value"] = value;
             }
         }

         [Category("外观")]
         [DefaultValue("只读")]
         [DisplayName("只读")]
         public bool ReadOnly
         {
             get
             {
                 Object obj = this.ViewState["ReadOnly"];
                 if (obj != null)
                 {
                     return (bool)(obj);
                 }
                 else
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
                 Object obj = this.ViewState["Width"];
                 if (obj == null)
                 {
                     // The table is 370 px wide when no width has been set.
                     return Unit.Pixel(370);
                 }
                 else
                     return Unit.Parse(obj.ToString());
             }
             set
             {
                 this.ViewState["Width"] = value;
                 SetChildControlWidth();
             }
         }

         [Category("常规")]
         [DisplayName("必填项")]
         [Description("文本框中的内容是否必填。")]
         public virtual bool MustInput
         {
             get
             {
                 Object obj = this.ViewState["MustInput"];
                 if (obj != null)
                 {
                     return bool.Parse(obj.ToString());
                 }
                 else
                     return false;
             }
             set
             {
                 this.ViewState["MustInput"] = value;
                 // The star text is assigned only when the value is true and the control is
                 // enabled at the moment of setting.
                 if (bool.Parse(value.ToString()) && this.Enabled)
                 {
                     lblarrow.Text = "<font class=\"Star\" >*</font>";
                 }
             }
         }

         [Category("客户端事件")]
         [DisplayName("onchange")]
        [Description("下拉框中的显示内容改变后触发的事件。")]
         public string onchange
         {
             get
             {
                 // The getter reads only ViewState. The setter also writes the client onchange
                 // attribute onto the list.
                 Object obj = this.ViewState["onchange"];
                 if (obj != null)
                 {
                     return obj.ToString();
                 }
                 else
                     return "";
             }
             set
             {
                 this.Attributes.Add("onchange", value);
                 this.ViewState["onchange"] = value;
             }
         }

	}
}
