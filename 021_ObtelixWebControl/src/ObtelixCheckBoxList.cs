/*
 * Renders a check box list inside a two-cell table, with a caption label in the left cell and the
 * list plus an optional required star in the right. Sizes come from three widths: Width for the
 * whole table, CaptionWidth for the label cell, and TextBoxWidth, which Render assigns to the list
 * itself just before drawing it. BindDataToControl fills the items from a parameter table and
 * selects one value. Most settings are kept in ViewState.
 */
using System.Web.UI.WebControls;
using System.Web.UI;
using System.ComponentModel;
using System.Data;

namespace Obtelix.Web.Control
{
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:ObtelixCheckBoxList runat=server></{0}:ObtelixCheckBoxList>")]
    public class ObtelixCheckBoxList : CheckBoxList
    {
        #region 属性
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        private Label label=new Label();
        /// <summary>
        /// Holds the required star set by MustInput. Render writes it after the list unless
        /// ReadOnly is set.
        /// </summary>
        protected Label lblarrow=new Label();


        [DisplayName("标题")]
        [DefaultValue("标题")]
        [Category("外观")]
        public string Caption
        {
            get
            {
                // The ViewState copy takes precedence; the label's own text is only the fallback.
                object caption = ViewState["Caption"];

                if (caption != null)
                {
                    return caption.ToString();
                }
                return label.Text;
            }
            set
            {
                label.Text = value;

                ViewState["Caption"] = value;
            }
        }

        [DisplayName("标题长度")]
        [Description("标题的长度。")]
        [DefaultValue(84f)]
        [Category("外观")]
        public Unit CaptionWidth
        {
            get
            {
                object captionW = ViewState["CaptionWidth"];

                if (captionW != null)
                {
                    return Unit.Parse(captionW.ToString());
                }
                return Unit.Parse("84");
            }
            set
            {
                // Widths under 84 are raised to 84 px whatever their unit, so 60 px and 50% both
                // become 84 px, while 120 px is kept.
                if (Unit.Parse(value.Value.ToString()).Value < 84)
                {
                    value = 84;
                }
                ViewState["CaptionWidth"] = value;

                SetChildControlWidth();
            }
        }

        [DisplayName("输入框长度")]
       [Description("输入框的长度。")]
       [DefaultValue(170f)]
       [Category("外观")]
       public Unit TextBoxWidth
       {
           get
           {
               object textboxW = ViewState["TextBoxWidth"];

               if (textboxW != null)
               {
                   return Unit.Parse(textboxW.ToString());
               }
               // When unset, the list itself is 200 px wide.
               return Unit.Parse("200");
           }
           set
           {
               ViewState["TextBoxWidth"] = value;

               SetChildControlWidth();
           }
       }
        [DisplayName("内容")]
        [Description("下拉框中的显示内容。")]
        [Category("常规")]
        public string Value
        {
            get
            {
                object textValue = ViewState["Value"];

                if (textValue != null)
                {
                    return textValue.ToString();
                }
                // When unset, it falls back to Text, which for a list control is the selected
                // item's value. The setter assigns Text, which selects the item with that value.
                return Text.ToString();
            }
            set
            {
                Text = value;
                ViewState["Value"] = value;
            }
        }

        [Category("外观")]
        [DefaultValue("只读")]
        [DisplayName("只读")]
        public bool ReadOnly
        {
            get
            {
                object objReadOnly = ViewState["ReadOnly"];
                if (objReadOnly != null)
                {
                    return (bool)objReadOnly;
                }
                return false;
            }
            set
            {
                ViewState["ReadOnly"] = value;
            }
        }


        public override Unit Width
        {
            get
            {
                // Kept under its own ViewState key rather than in base.Width, which Render later
                // sets to TextBoxWidth. Defaults to 370 px.
                object objWidth = ViewState["Width"];
                if (objWidth == null)
                {
                    return Unit.Pixel(370);
                }
                return Unit.Parse(objWidth.ToString());
            }
            set
            {
                ViewState["Width"] = value;

                SetChildControlWidth();
            }
        }

        [DisplayName("必填项")]
        [Category("常规")]
        [Description("文本框中的内容是否必填。")]
        public virtual bool MustInput
        {
            get
            {
                object mustInput = ViewState["MustInput"];
                if (mustInput != null)
                {
                    return bool.Parse(mustInput.ToString());
                }
                return false;
            }
            set
            {
                ViewState["MustInput"] = value;

                // A false value leaves lblarrow's star as it was.
                if (bool.Parse(value.ToString()) && this.Enabled == true)
                {
                    lblarrow.Text = "<font class=\"Star\" >*</font>";
                }
            }
        }

        #endregion
        [Category("客户端事件")]
        [Description("下拉框中的显示内容改变后触发的事件。")]
        [DisplayName("onchange")]
        public string onchange
        {
            get
            {
                object objonclick = ViewState["onchange"];

                if (objonclick != null)
                {
                    return objonclick.ToString();
                }
                return "";
            }
            set
            {                
                // The handler is added to the rendered attributes at once, and a ViewState copy
                // serves the getter.
                Attributes.Add("onchange", value);
                ViewState["onchange"] = value;              
            }
        }



        #region 构造方法
        public ObtelixCheckBoxList()
        {
            // Runs during construction, so the default caption, label width and horizontal layout
            // are in place before markup or code applies its own values.
            SetComponentProperty();
        }
        #endregion

        #region 控件实现的方法
        private void SetComponentProperty()
        {
            //设置子Webcontrol类型属性
            Caption = "标签";
            // Label width follows CaptionWidth, which is 84 px by default.
            SetChildControlWidth();
            this.RepeatDirection = RepeatDirection.Horizontal;
        }


        /// <summary>
        /// 按参数类型编号加载参数值列表，并选中指定值
        /// </summary>
        /// <param name="ParamTypeID">参数类型编号</param>
        /// <param name="SelectedValue">选中值</param>
        public void BindDataToControl(string  ParamTypeID, string SelectedValue)
        {
            DataTable dt=new DataTable();
            // Rows supply ParamValueName as item text and ParamValueID as item value. Items are
            // appended to any that are already present.
            dt = new ObtelixUIData().GetParamValue(ParamTypeID);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    this.Items.Add(new ListItem(dr["ParamValueName"].ToString(), dr["ParamValueID"].ToString()));

                }
            }
            // Any earlier selection is cleared first, so at most one item ends up selected. An
            // empty or unmatched SelectedValue leaves none selected.
            this.ClearSelection();


            if (SelectedValue != "")
            {
                ListItem item = this.Items.FindByValue(SelectedValue);

                if (item != null)
                {
                    item.Selected = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// 渲染控件
        /// </summary>
        /// <param name="output"></param>
        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            //建立的标记代码
            string valueClass = ReadOnly == false ? "ObtelixTextBox_Value" : "ObtelixTextBox_Value_ReadOnly";
            output.Write("\r\n");
            // The table width is Width.Value written as px whatever its unit. With the defaults
            // the table is 370 px, the caption cell 84 and the value cell 370 - 84 = 286.
            output.Write("<table cellspacing=0 cellpadding=0 class=\"ObtelixTextBox\" style=\"width:" + Width.Value + "px;\" ><tr><td class=\"ObtelixTextBox_Caption\" width=\"{0}\">", CaptionWidth.Value.ToString());
            // The label is refreshed from Caption so that a caption restored from ViewState is
            // drawn.
            label.Text = Caption;
            label.RenderControl(output);
            output.Write("</td>");
            output.Write("\r\n<td class=\"" + valueClass + "\" width=\"{0}\">", (Width.Value - CaptionWidth.Value).ToString());
            this.Attributes.Add("class", "ObtelixCheckBoxList");
            //控件
            base.Width = Unit.Parse(TextBoxWidth.Value.ToString());
            // The inner list is drawn at TextBoxWidth, set on base.Width just above, while the
            // overridden Width property keeps its own value.
            base.Render(output);
            
            // The star is omitted for read-only lists; ReadOnly also picks the CSS class of the
            // value cell.
            if (ReadOnly == false)
           lblarrow.RenderControl(output);

            output.Write("</td></tr></table>\r\n");
        }

        public void SetChildControlWidth()
        {
            // Called by each width setter and by the constructor; only the caption label is
            // resized here.
            label.Width = CaptionWidth;
        }
    }
}
