/*
 * Renders a CheckBoxList as a captioned drop-down. A two-cell table holds a caption label and a
 * display box, and when an HTTP context exists the list's own markup follows, captured into a div,
 * then an iframe and a required marker. OnPreRender registers a shared client script include and a
 * per-instance initializer that passes ClientID and the display settings to
 * DDCL_DropDownCheckList. ModifyRenderedCheckboxes writes each item's value onto its checkbox
 * input. The BindDataToControl overloads append items from a parameter lookup, an SQL query or a
 * DataTable and select one, and the Selected*ToString helpers join the checked items.
 * CssStyleUtility builds the inline style strings.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text.RegularExpressions;

namespace Obtelix.Web.Control
{
	/// <summary>
	/// Caption, CaptionWidth, TextBoxWidth, Width, MustInput and IsMulti are kept in ViewState and
	/// survive postbacks. The display settings below are plain fields, so each request holds only
	/// what markup or code sets on it.
	/// </summary>
	[DefaultProperty("TextWhenNoneChecked"),
	ToolboxData("<{0}:ObtelixComboBox runat=server></{0}:ObtelixComboBox>")]
	public class ObtelixComboBox: System.Web.UI.WebControls.CheckBoxList
	{
        #region ctor
        private string _checkListCssClass = "";
        private string _checkListCssStyle = "overflow: auto; border: 1px solid black; padding: 4px; background-color: #EFEFEF;";
        private string _clientCodeLocation = iPath + "/script/ObtelixCommonControl.js";
        private string _displayBoxCssClass = "";
        private string _displayBoxCssStyle = "border: 1px solid #A3C0E8; cursor: pointer; float:left;";
        private string _displayTextCssClass = "";
        private string _displayTextCssStyle = "";
        private DisplayTextListEnum _displayTextList = DisplayTextListEnum.Labels;
        /// <summary>
        /// A padding of 0 or more is written into the text cell style as that many px. Any value of
        /// -1 or less leaves that padding out.
        /// </summary>
        private int _displayTextPaddingBottom = 0;
        private int _displayTextPaddingLeft = 4;
        private int _displayTextPaddingRight = 4;
        private int _displayTextPaddingTop = 0;
        /// <summary>
        /// Only its sign is read. Above 0 passes false as the sixth client initializer argument,
        /// and 0 or less passes true.
        /// </summary>
        private int _displayTextWidth = 150;
       
        private DropDownModeEnum _dropDownMode = DropDownModeEnum.OnTopWithShim;
        /// <summary>
        /// In Render, Left or Both puts the image cell before the text cell, and Right or Both puts
        /// it after. Both writes it twice. An empty _dropImageSrc suppresses the image in every
        /// position.
        /// </summary>
        private DropImagePositionEnum _dropImagePosition = DropImagePositionEnum.Right;
        private string _dropImageSrc = iPath + "/images/icon/down.PNG";
        /// <summary>
        /// Used by the parameterless Selected*ToString overloads and passed to the client
        /// initializer.
        /// </summary>
        private string _separator = ", ";
        private string _textWhenNoneChecked = "";
        private string _truncateString = "...";
        /// <summary>
        /// This is static, so it is set when the type is first used, before the instance fields
        /// above that read it. With no HttpContext.Current at that moment it is "". ApplicationPath "/"
        /// becomes "", and "/app" stays, which gives "/app/script/ObtelixCommonControl.js".
        /// </summary>
        private static string iPath = System.Web.HttpContext.Current == null || System.Web.HttpContext.Current.Request.ApplicationPath == "/" ? "" : System.Web.HttpContext.Current.Request.ApplicationPath;
        /// <summary>
        /// Renders the caption in the first cell. Its Width follows CaptionWidth through
        /// SetChildControlWidth, and its Text is reloaded from Caption on each Render.
        /// </summary>
        private System.Web.UI.WebControls.Label label = new Label();
        /// <summary>
        /// Written after the shim iframe. It holds the star markup once MustInput is set true on an
        /// enabled control, and setting MustInput false does not change it.
        /// </summary>
        protected Label lblarrow = new Label();

        public ObtelixComboBox()
        {
            // Setting Caption here also writes ViewState and copies CaptionWidth (84 unless set)
            // into the label.
            SetComponentProperty();
        }

        private void SetComponentProperty()
        {
            this.Caption = "标签";
            SetChildControlWidth();
        }

        /// <summary>
        /// Called by the CaptionWidth, TextBoxWidth and Width setters, but only CaptionWidth is
        /// copied, so the label width tracks the caption column alone.
        /// </summary>
        public void SetChildControlWidth()
        {
            this.label.Width = this.CaptionWidth;
        }

        [
        System.ComponentModel.Category("外观"),
        DisplayName("标题"), DefaultValue("标题")
        ]
        public string Caption
        {
            get
            {
                // A stored value wins. Before anything is stored, the label's current text is
                // returned.
                object o = ViewState["Caption"];
                if (o != null)
                    return o.ToString();
                return label.Text;
            }
            set
            {
                label.Text = value;
                ViewState["Caption"] = value;
            }
        }

        [DisplayName("标题长度"), Description("标题的长度。")]
        [
        DefaultValue(84f),
        Category("外观")
        ]
        public Unit CaptionWidth
        {
            get
            {
                object o = ViewState["CaptionWidth"];
                if (o != null)
                {
                    return Unit.Parse(o.ToString());
                }
                // The stored Unit is round-tripped through its string form. With nothing stored
                // the default string 84 parses as 84 pixels.
                return Unit.Parse("84");
            }
            set
            {
                if (Unit.Parse(value.Value.ToString()).Value < 84)
                {
                }
                // Storing first and then calling SetChildControlWidth keeps label.Width equal to
                // the new caption width.
                ViewState["CaptionWidth"] = value;
                SetChildControlWidth();
            }
        }

        [
        DefaultValue(170f),
        DisplayName("输入框长度"),
        Description("输入框的长度。"),
        Category("外观")
        ]
        public Unit TextBoxWidth
        {
            get
            {
                object o = ViewState["TextBoxWidth"];
                if (o != null)
                {
                    return Unit.Parse(o.ToString());
                }
                // The unset default is 200 pixels. Render makes the display text cell this minus
                // 24 (200 gives 176), while the checkbox div uses the full 200.
                return Unit.Parse("200");
            }
            set
            {
                ViewState["TextBoxWidth"] = value;
                SetChildControlWidth();
            }
        }

        /// <summary>
        /// Keeps its own ViewState entry; when unset it is 370 pixels. Render uses it for the outer
        /// table width and gives the value cell what remains after CaptionWidth: 370 - 84 = 286
        /// with defaults.
        /// </summary>
        public override Unit Width
        {
            get
            {
                object o = ViewState["Width"];
                if (o == null)
                {
                    return  Unit.Pixel(370);
                    
                }
                return Unit.Parse(o.ToString());
            }
            set
            {
                ViewState["Width"] = value;
                SetChildControlWidth();
            }
        }


        [
        Description("文本框中的内容是否必填。"),
        System.ComponentModel.Category("常规"),
        System.ComponentModel.DisplayName("必填项")
        ]
        public virtual bool MustInput
        {
            get
            {
                object o = ViewState["MustInput"];
                if (o != null)
                {
                    return Boolean.Parse(o.ToString());
                }
                return false;
            }
            set
            {
                ViewState["MustInput"] = value;
                // Only true on a control that is enabled at the moment of setting writes the star
                // markup.
                if (Boolean.Parse(value.ToString()) && this.Enabled)
                {
                    this.lblarrow.Text = "<font class=\"Star\" >*</font>";
                }
            }
        }

        [Category("常规"),
        DisplayName("是否可以多选"),
        Description("下拉选择框是否可以多选。")
        ]
        public virtual bool IsMulti
        {
            get
            {
                object o = ViewState["IsMulti"];
                if (o != null)
                {
                    return bool.Parse(o.ToString().ToLower());
                }
                // Defaults to true when unset. BindDataToControl then prepends the select-all
                // item, and the client initializer receives true as its last argument.
                return true;
            }
            set
            {
                ViewState["IsMulti"] = value;
            }
        }

        /// <summary>
        /// Builds one statement that creates a client variable named after ClientID and wraps it in
        /// the tag from GetScriptTemplate. For example, ClientID cb1 with default settings gives
        /// var cb1 = new DDCL_DropDownCheckList('cb1', '', ', ', '...', n, false, m,true); where n
        /// and m are the integer values of DropDownMode and DisplayTextList.
        /// </summary>
        protected String ClientInitializeScript()
        {
            string controlID = this.ClientID;
            String t  = "var {0} = new DDCL_DropDownCheckList('{0}', '{1}', '{2}', '{3}', {4}, {5}, {6},{7});";
                
            String u    = String.Format(
                t,
                controlID,
                TextWhenNoneChecked,
                Separator,
                TruncateString,
                Convert.ToInt32(DropDownMode),
                (DisplayTextWidth > 0)?"false":"true",
                Convert.ToInt32(DisplayTextList),
                IsMulti.ToString().ToLower()
            );

            return String.Format(GetScriptTemplate(), u);
        }

        /// <summary>
        /// Builds the script tag that loads ClientCodeLocation. OnPreRender registers it under one
        /// shared key.
        /// </summary>
        protected String ClientJavascriptCodeScript()
        {
            String p    = ClientCodeLocation;
            String q    = "<script language='JavaScript1.2' src='{0}' ></script>\n";
            return String.Format(q, p);
        }

        protected String GetScriptTemplate()
        {
            return "<script language='JavaScript1.2'>{0}</script>\n";
        }

        /// <summary>
        /// 根据参数类型绑定下拉框数据源，并且选中匹配的值。
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="SelectedValue"></param>
        public void BindDataToControl(string ParamTypeID,string SelectedValue)
        {
            DataTable dt = new DataTable();
            // GetParamValue rows must have ParamValueName (text) and ParamValueID (value) columns.
            // New items are appended after any already in Items.
            dt = new ObtelixUIData().GetParamValue(ParamTypeID);
            // A null or empty table adds no items, but the selection step below still runs.
            if (dt != null && dt.Rows.Count>0)
            {
                //是否可以多选 
                if (IsMulti)
                {

                    ListItem li = new ListItem("(全选)", "-1");

                    // The select-all item is created with value -1 and then given All. All is
                    // therefore what FindByValue, SelectedValuesToString and the rendered checkbox
                    // see.
                    li.Value = "All";

                    li.Attributes.Add("aaaa", "bb");
                    this.Items.Add(li);

                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    this.Items.Add(new ListItem(dt.Rows[i]["ParamValueName"].ToString(), dt.Rows[i]["ParamValueID"].ToString()));
                }
            }
            // Every check is cleared first. An empty SelectedValue selects the last item: with
            // select-all and 3 rows, Count is 4, so index 3, the last row, is picked. With no
            // items the index is -1, leaving nothing selected. Otherwise the first item whose
            // value matches is checked, and an unknown value leaves none checked.
            this.ClearSelection();
            if (SelectedValue == "")
                this.SelectedIndex = this.Items.Count-1;
            else
            {
                ListItem li = this.Items.FindByValue(SelectedValue);
                if (li != null)
                {
                    li.Selected = true;
                }
            }
        }

        /// <summary>
        /// 根据查询Sql绑定下拉框数据源，并且选中匹配的值。
        /// </summary>
        /// <param name="selectSql"></param>
        /// <param name="ItemValue"></param>
        /// <param name="ItemName"></param>
        /// <param name="SelectedValue"></param>
        public void BindDataToControl(string selectSql, string ItemValue, string ItemName, string SelectedValue)
        {
            DataTable dt = new DataTable();
            // Fills a new table from selectSql through COSystemLib.DataSource.Query, so items,
            // select-all and selection follow the DataTable overload.
            COSystemLib.DataSource.Query(selectSql, null, dt);
            BindDataToControl(dt, ItemValue, ItemName, SelectedValue);
        }

        /// <summary>
        /// 根据DataTable绑定下拉框数据源，并且选中匹配的值。
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="ItemValue"></param>
        /// <param name="ItemName"></param>
        /// <param name="SelectedValue"></param>
        public void BindDataToControl(DataTable dt, string ItemValue, string ItemName, string SelectedValue)
        {
            // Same steps as the parameter-type overload, but the text and value columns are named
            // by ItemName and ItemValue. A name absent from the table makes the row indexer throw.
            if (dt != null && dt.Rows.Count > 0)
            {
                //是否可以多选 
                if (IsMulti)
                {
                    ListItem li = new ListItem("(全选)", "-1");
                    li.Value = "All";
                    this.Items.Add(li);
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    this.Items.Add(new ListItem(dt.Rows[i][ItemName].ToString(), dt.Rows[i][ItemValue].ToString()));
                }
            }
            this.ClearSelection();
            if (SelectedValue == "")
                this.SelectedIndex = this.Items.Count - 1;
            else
            {
                ListItem li = this.Items.FindByValue(SelectedValue);
                if (li != null)
                {
                    li.Selected = true;
                }
            }
        }

        ///<Summary>
        /// Perform modification on the rendered HTML of each checkbox
        /// element in the control to enable the communication between
        /// server-side and client-side code.
        ///</Summary>
        protected string ModifyRenderedCheckboxes(string sHtml)
        {

            // Matches the start of each checkbox input the base list renders and captures the item
            // index from an id of the form ClientID_n, such as input id="cb1_2" type="checkbox".
            // Case is ignored.
            Regex re = new Regex(String.Format("input id=\"{0}_(?<index>\\d+)\"\\s+type=\"checkbox\"\\s+", this.ClientID), RegexOptions.IgnoreCase);
            int iIndex;
            foreach (Match m in re.Matches(sHtml))
            {


                // A failure, such as an index outside Items, is swallowed and leaves that input
                // unchanged.
                try
                {
                    // The item's value is HTML-attribute-encoded and appended after the matched
                    // text, the matched text itself serving as the pattern. Item 2 with value A&B
                    // yields input id="cb1_2" type="checkbox" value="A&amp;B". Dollar signs are
                    // doubled because Regex.Replace reads $ in a replacement as a group reference.
                    iIndex = Convert.ToInt32(m.Groups["index"].Value);
                    sHtml = Regex.Replace(sHtml, m.Value, m.Value +
                         " value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(this.Items[iIndex].Value).Replace("$", "$$") + "\" ");

                }
                catch { }

            }
            return sHtml;
        }


        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The include key DDCL_MAINCODE is the same for every instance, so a page with several
            // of these controls includes the script once. The startup key is per ClientID, so each
            // instance gets its own initializer. Client script blocks are written near the start
            // of the form and startup scripts at its end, so the include precedes every
            // initializer.
            Page.RegisterClientScriptBlock("DDCL_MAINCODE", this.ClientJavascriptCodeScript());
            Page.RegisterStartupScript(this.ClientID + "_Initialize", this.ClientInitializeScript());
        }


        protected override void Render(HtmlTextWriter output)
        {
            string cssClass="ObtelixTextBox_Value";
            // With defaults this writes width:370px on the outer table and 84 on the caption cell.
            output.Write(@"<table cellspacing=0 cellpadding=0 class=""ObtelixTextBox"" style=""width:" + Width.Value + "px;\" ><tr><td class=\"ObtelixTextBox_Caption\" width=\"{0}\">" , this.CaptionWidth.Value.ToString());
            // Reloading from Caption keeps the label text in step with ViewState after a postback.
            this.label.Text = this.Caption;
            this.label.RenderControl(output);
            output.Write("</td>");
            // The value cell gets the remainder: 370 - 84 = 286 with defaults.
            output.Write("\r\n<td class=\""+cssClass+"\" width=\"{0}\">", (Width.Value - CaptionWidth.Value).ToString());

            // Both the class and the narrowed width (TextBoxWidth - 24, so 176 by default) are set
            // before base.Render further down renders the list.
            this.Attributes.Add("class", "ObtelixComboBox");
            base.Width = Unit.Parse((TextBoxWidth.Value - 24).ToString());
            output.Write("<table");
            // Each element id is ClientID plus a fixed suffix (_displaybox, _boundingbox, _text,
            // _img, _checkboxes, _shim), which keeps several instances on one page apart.
            output.WriteAttribute("id", this.ClientID + "_displaybox");
            output.WriteAttribute("cellpadding", "0");
            output.WriteAttribute("cellspacing", "0");
            output.WriteAttribute("border", "0");

            // Class and style attributes here and on the text span are written only when their
            // fields are non-empty.
            if (_displayBoxCssClass != "")
            {
                output.WriteAttribute("class", _displayBoxCssClass);
            }

            if (_displayBoxCssStyle != "")
            {
                output.WriteAttribute("style", _displayBoxCssStyle);
            }

            output.Write(">");
            output.Write("<tr>");

            if ((_dropImagePosition == DropImagePositionEnum.Left || _dropImagePosition == DropImagePositionEnum.Both) && _dropImageSrc != "")
            {
                RenderDropImage(output);
            }

            output.Write("<td"); 

            output.WriteAttribute("width",((TextBoxWidth.Value - 24).ToString()));
            // Built from an empty string, so the table starts empty and holds only the paddings
            // and background added below.
            CssStyleUtility cssUtility = new CssStyleUtility("");

            // Defaults give padding-left 4px, padding-top 0px, padding-right 4px and
            // padding-bottom 0px.
            if (_displayTextPaddingLeft > -1)
            {
                cssUtility.StyleTable["padding-left"] = _displayTextPaddingLeft + "px";
            }

            if (_displayTextPaddingTop > -1)
            {
                cssUtility.StyleTable["padding-top"] = _displayTextPaddingTop + "px";
            }

            if (_displayTextPaddingRight > -1)
            {
                cssUtility.StyleTable["padding-right"] = _displayTextPaddingRight + "px";
            }

            if (_displayTextPaddingBottom > -1)
            {
                cssUtility.StyleTable["padding-bottom"] = _displayTextPaddingBottom + "px";
            }
            cssUtility.StyleTable["background-color"] = "#FFFFFF";

            if (cssUtility.StyleTable.Count > 0)
            {
                output.WriteAttribute("style", cssUtility.ToString());
            }
            output.Write(">");

            output.Write("<div");
            output.WriteAttribute("id", this.ClientID + "_boundingbox");
            // The div clips its content to the cell width, so long display text does not widen the
            // box.
            output.WriteAttribute("style", "overflow: hidden;width:" + (TextBoxWidth.Value - 24).ToString()+"px;");
            output.Write(">");

            output.Write("<span");
            output.WriteAttribute("id", this.ClientID + "_text");
            if (_displayTextCssClass != "")
            {
                output.WriteAttribute("class", _displayTextCssClass);
            }

            if (_displayTextCssStyle != "")
            {
                output.WriteAttribute("style", _displayTextCssStyle);
            }
            output.Write(">");
 
            // Without an HTTP context, only TextWhenNoneChecked (or "[ID]" when that is empty)
            // goes into the span. The checkbox div, shim and required marker are written only when
            // a context exists. With a context, the span starts as &nbsp;.
            if (this.Context == null)
            {
                if (TextWhenNoneChecked != String.Empty)
                {
                    output.Write(TextWhenNoneChecked);
                }
                else
                {
                    output.Write("[" + this.ID + "]");
                }
            }
            else
            {
                output.Write("&nbsp;");
            }

            output.Write("</span>");

            output.Write("</div>");

            output.Write("</td>");

            if ((_dropImagePosition == DropImagePositionEnum.Right || _dropImagePosition == DropImagePositionEnum.Both) && _dropImageSrc != "")
            {
                RenderDropImage(output);
            }

            output.Write("</tr>");
            output.Write("</table>");

            if (this.Context != null)
            {
                output.Write("<div");
                output.WriteAttribute("id", this.ClientID + "_checkboxes");
                output.WriteAttribute("class", "ObtelixComboBox_CheckBoxes");
                // The checkbox div uses the full TextBoxWidth, 24 more than the display text cell.
                output.WriteAttribute("style", "width:" + TextBoxWidth.Value.ToString() + "px;");
                 
                output.Write(">");
                // The base CheckBoxList renders into a string first, so its HTML can pass through
                // ModifyRenderedCheckboxes before reaching output.
                StringWriter sw = new StringWriter();
                HtmlTextWriter writer = new HtmlTextWriter(sw);
                base.Render(writer);
                string html = sw.ToString();
                writer.Close();
                sw.Close();
                html = this.ModifyRenderedCheckboxes(html);
                output.Write(html);
                output.Write("</div>");
                // The iframe is written hidden and absolutely positioned at 0,0, and its src
                // javascript: false; loads no page.
                output.Write("<iframe");
                output.WriteAttribute("id", this.ClientID + "_shim");
                output.WriteAttribute("src", "javascript: false;");
                output.WriteAttribute("scrolling", "no");
                output.WriteAttribute("frameborder", "1");
                output.WriteAttribute("style", "position:absolute; top:0px; left:0px; display:none;");
                output.Write(">");
                output.Write("</iframe>");
                //用来写入红色*号
                this.lblarrow.RenderControl(output);

                // Closes the value cell, row and outer table opened at the start of Render.
                output.Write("</td></tr></table>\r\n");

               
            }
        }

        protected void RenderDropImage(HtmlTextWriter output)
        {
            output.Write("<td>");
            output.Write("<img");
            output.WriteAttribute("id", this.ClientID + "_img");
            output.WriteAttribute("align", "absmiddle");
            output.WriteAttribute("src", _dropImageSrc);
            output.WriteAttribute("border", "0");
            output.Write("/>");
            output.Write("</td>");
        }

        //只渲染选择项的文本或值。
        protected string RenderSelectedItemsToString(bool bRenderLabel, string sep, string delim)
        {
            // Walks Items in order and joins each selected item's Text (bRenderLabel true) or
            // Value, wrapping each in delim and putting sep only between items. Selected A and B
            // with sep ", " and delim "'" give 'A', 'B'. Nothing selected gives an empty string,
            // and a checked select-all item is included like any other.
            string result = String.Empty;
            foreach (ListItem li in this.Items)
            {
                if (li.Selected)
                {
                    if (result.Length > 0)
                    {
                        result += sep;
                    }
                    if (bRenderLabel)
                    {
                        result += delim + li.Text + delim;
                    }
                    else
                    {
                        result += delim + li.Value + delim;
                    }
                }
            }

            return result;
        }

        public string SelectedLabelsToString()
        {
            // Joins labels with Separator and no delimiter, so A and B give A, B.
            return this.RenderSelectedItemsToString(true, this.Separator, "");
        }

        public string SelectedLabelsToString(string separator)
        {
            return this.RenderSelectedItemsToString(true, separator, "");
        }

        public string SelectedLabelsToString(string separator, string delimiter)
        {
            return this.RenderSelectedItemsToString(true, separator, delimiter);
        }

        public string SelectedValuesToString()
        {
            // Joins values the same way; a checked select-all item contributes All.
            return this.RenderSelectedItemsToString(false, this.Separator, "");
        }

        public string SelectedValuesToString(string separator)
        {
            return this.RenderSelectedItemsToString(false, separator, "");
        }

        public string SelectedValuesToString(string separator, string delimiter)
        {
            return this.RenderSelectedItemsToString(false, separator, delimiter);
        }
        #endregion

        #region 隐藏的基类属性 public member
        /// <summary>
        /// Each override in this region only forwards to the base member. The attributes make it
        /// browsable under a designer category, and Font has no setter here.
        /// </summary>
        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]
        public override String AccessKey
        {
            get
            {
                return base.AccessKey;
            }
            set
            {
                base.AccessKey = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]
        public override bool AutoPostBack
        {
            get
            {
                return base.AutoPostBack;
            }
            set
            {
                base.AutoPostBack = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override Color BorderColor
        {
            get
            {
                return base.BorderColor;
            }
            set
            {
                base.BorderColor = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override Unit BorderWidth
        {
            get
            {
                return base.BorderWidth;
            }
            set
            {
                base.BorderWidth = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override int CellPadding
        {
            get
            {
                return base.CellPadding;
            }
            set
            {
                base.CellPadding = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override int CellSpacing
        {
            get
            {
                return base.CellSpacing;
            }
            set
            {
                base.CellSpacing = value;
            }
        }

        [DefaultValue(""), System.ComponentModel.Category("CheckList"), System.ComponentModel.Browsable(true)]
        public String CheckListCssClass
        {
            get
            {
                return _checkListCssClass;
            }
            set
            {
                _checkListCssClass = value;
            }
        }

        [DefaultValue("overflow: auto; border: 1px solid black; padding: 4px; background-color: #EFEFEF;"), System.ComponentModel.Category("CheckList"), System.ComponentModel.Browsable(true)]
        public String CheckListCssStyle
        {
            get
            {
                return _checkListCssStyle;
            }
            set
            {
                _checkListCssStyle = value;
            }
        }

        [DefaultValue("script/ObtelixCommonControl.js"), System.ComponentModel.Category("Configuration"), System.ComponentModel.Browsable(true)]
        public String ClientCodeLocation
        {
            get
            {
                return _clientCodeLocation;
            }
            set
            {
                _clientCodeLocation = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override String CssClass
        {
            get
            {
                return base.CssClass;
            }
            set
            {
                base.CssClass = value;
            }
        }

        [DefaultValue(""), System.ComponentModel.Category("DisplayBox"), System.ComponentModel.Browsable(true)]
        public String DisplayBoxCssClass
        {
            get
            {
                return _displayBoxCssClass;
            }
            set
            {
                _displayBoxCssClass = value;
            }
        }

        [DefaultValue("border: 1px solid #9999CC; cursor: pointer;"), System.ComponentModel.Category("DisplayBox"), System.ComponentModel.Browsable(true)]
        public String DisplayBoxCssStyle
        {
            get
            {
                return _displayBoxCssStyle;
            }
            set
            {
                _displayBoxCssStyle = value;
            }
        }

        [DefaultValue(""), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public String DisplayTextCssClass
        {
            get
            {
                return _displayTextCssClass;
            }
            set
            {
                _displayTextCssClass = value;
            }
        }

        [DefaultValue(""), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public String DisplayTextCssStyle
        {
            get
            {
                return _displayTextCssStyle;
            }
            set
            {
                _displayTextCssStyle = value;
            }
        }

        [DefaultValue(DisplayTextListEnum.Labels), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public DisplayTextListEnum DisplayTextList
        {
            get
            {
                return _displayTextList;
            }
            set
            {
                _displayTextList = value;
            }
        }

        [DefaultValue(0), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public int DisplayTextPaddingBottom
        {
            get
            {
                return _displayTextPaddingBottom;
            }
            set
            {
                _displayTextPaddingBottom = value;
            }
        }

        [DefaultValue(4), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public int DisplayTextPaddingLeft
        {
            get
            {
                return _displayTextPaddingLeft;
            }
            set
            {
                _displayTextPaddingLeft = value;
            }
        }

        [DefaultValue(4), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public int DisplayTextPaddingRight
        {
            get
            {
                return _displayTextPaddingRight;
            }
            set
            {
                _displayTextPaddingRight = value;
            }
        }

        [DefaultValue(0), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public int DisplayTextPaddingTop
        {
            get
            {
                return _displayTextPaddingTop;
            }
            set
            {
                _displayTextPaddingTop = value;
            }
        }

        [DefaultValue(150), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public int DisplayTextWidth
        {
            get
            {
                return _displayTextWidth;
            }
            set
            {
                _displayTextWidth = value;
            }
        }

        [DefaultValue(DropDownModeEnum.OnTopWithShim), System.ComponentModel.Category("DisplayBox"), System.ComponentModel.Browsable(true)]
        public DropDownModeEnum DropDownMode
        {
            get
            {
                return _dropDownMode;
            }
            set
            {
                _dropDownMode = value;
            }
        }

        [DefaultValue(DropImagePositionEnum.Right), System.ComponentModel.Category("DisplayBox"), System.ComponentModel.Browsable(true)]
        public DropImagePositionEnum DropImagePosition
        {
            get
            {
                return _dropImagePosition;
            }
            set
            {
                _dropImagePosition = value;
            }
        }

        [DefaultValue(""), System.ComponentModel.Category("DisplayBox"), System.ComponentModel.Browsable(true)]
        public String DropImageSrc
        {
            get
            {
                return _dropImageSrc;
            }
            set
            {
                _dropImageSrc = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override FontInfo Font
        {
            get
            {
                return base.Font;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override Unit Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        [System.ComponentModel.Category("CheckList"), System.ComponentModel.Browsable(true)]
        public override int RepeatColumns
        {
            get
            {
                return base.RepeatColumns;
            }
            set
            {
                base.RepeatColumns = value;
            }
        }

        [System.ComponentModel.Category("CheckList"), System.ComponentModel.Browsable(true)]

        public override RepeatDirection RepeatDirection
        {
            get
            {
                return base.RepeatDirection;
            }
            set
            {
                base.RepeatDirection = value;
            }
        }

        [System.ComponentModel.Category("CheckList"), System.ComponentModel.Browsable(true)]

        public override RepeatLayout RepeatLayout
        {
            get
            {
                return base.RepeatLayout;
            }
            set
            {
                base.RepeatLayout = value;
            }
        }

        [DefaultValue(", "), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public string Separator
        {
            get
            {
                return _separator;
            }
            set
            {
                _separator = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override Int16 TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override TextAlign TextAlign
        {
            get
            {
                return base.TextAlign;
            }
            set
            {
                base.TextAlign = value;
            }
        }

        [DefaultValue(""), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public String TextWhenNoneChecked
        {
            get
            {
                return _textWhenNoneChecked;
            }
            set
            {
                _textWhenNoneChecked = value;
            }
        }

        [System.ComponentModel.Category("Other Inherited CheckBoxList Properties"), System.ComponentModel.Browsable(true)]

        public override string ToolTip
        {
            get
            {
                return base.ToolTip;
            }
            set
            {
                base.ToolTip = value;
            }
        }

        [DefaultValue("..."), System.ComponentModel.Category("DisplayText"), System.ComponentModel.Browsable(true)]
        public string TruncateString
        {
            get
            {
                return _truncateString;
            }
            set
            {
                _truncateString = value;
            }
        }
        #endregion
	}

	/// <summary>
	/// Holds CSS declarations as name/value entries. The constructor parses a style string, callers
	/// set entries through StyleTable, and ToString writes them back out.
	/// </summary>
	public class CssStyleUtility
	{
		private StringDictionary _table = new StringDictionary();

		public CssStyleUtility(string cssStyleString)
		{
			// Declarations are split on ; and each is kept only with exactly one colon. "color:
			// red; a:b:c" keeps color=red and drops a:b:c, and the empty piece after a trailing ;
			// is skipped. Names are trimmed and lower-cased, and a repeated name makes
			// StringDictionary.Add throw.
			string[] a = cssStyleString.Split(';');
			foreach (string b in a)
			{
				string[] c = b.Split(':');
				if (c.Length == 2)
				{
					_table.Add(c[0].Trim().ToLower(), c[1].Trim());
				}
			}
		}

		public StringDictionary StyleTable
		{
			get
			{
				return _table;
			}
		}

		public override string ToString()
		{
			// Joins entries as name: value with "; " between them and none at the end, such as
			// padding-left: 4px; background-color: #FFFFFF. StringDictionary is hash-based, so the
			// order need not follow insertion.
			string result = "";
			foreach (string item in _table.Keys)
			{
				if (result.Length > 0)
				{
					result += "; ";
				}
				result += String.Format("{0}: {1}", item, _table[item]);
			}
			return result;
		}

	}

}
