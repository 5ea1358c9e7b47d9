/*
 * Shows a drop-down editor with a caption beside it, and puts a list box with check boxes inside
 * the drop-down. The constructor sets defaults and installs the CheckListBoxs template, which
 * creates the list box with an ID made of the owner's ClientID plus "_ListBox". Both
 * BindDataToControl overloads look up the list box by that same ID, refill it and mark one value
 * as selected. Properties keep their state in ViewState and fall back to fixed defaults. Render
 * reads them to build a two-cell table: the caption goes in the first cell, the editor and any
 * required marker in the second.
 */
using DevExpress.Web.ASPxEditors;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxGridView;
using System.Data;
using COSystemLib;

namespace Obtelix.Web.Control
{
    /// <summary>
    /// ObtelixCheckComboBox
    /// </summary>
    [ToolboxData("<{0}:ObtelixCheckComboBox runat=server></{0}:ObtelixCheckComboBox>")] 
    [DefaultProperty("Text")]
    public class ObtelixCheckComboBox : DevExpress.Web.ASPxEditors.ASPxDropDownEdit
    {
        /// <summary>
        /// Renders the caption text in the first table cell; its width follows CaptionWidth through
        /// SetChildControlWidth.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [DefaultValue("")]
        Label label = new Label();
        /// <summary>
        /// Holds the required-field star set by MustInput; Render outputs it after the editor only
        /// when ReadOnly is false.
        /// </summary>
        protected Label lblarrow = new Label();

        public ObtelixCheckComboBox()
        {
            SetComponentProperty();
        }

        /// <summary>
        /// 设置某些控件的默认属性
        /// </summary>
        private void SetComponentProperty()
        {
            this.Caption = "标签";
            // Gives the caption label its starting width, the default 84 pixels, since no
            // CaptionWidth has been stored yet.
            this.SetChildControlWidth();

            //初始化下拉框的选项里的所有属性;
            this.ClientInstanceName = "checkComboBox";
            ((TextEditClientSideEvents)this.ClientSideEvents).TextChanged = "SynchronizeListBoxValues";
            // The client script must define SynchronizeListBoxValues, because both TextChanged and
            // DropDown call it by name.
            this.ClientSideEvents.DropDown = "SynchronizeListBoxValues";
            this.NullText = "";//这是默认值,下拉框在未加载时的显示的值;
            // Sets both Text and ViewState["Value"] through the Value setter, so the editor starts
            // empty.
            this.Value = "";

            // The template builds the list box that BindDataToControl later finds, so this
            // assignment must happen before any binding.
            this.DropDownWindowTemplate = new CheckListBoxs();
        }

        protected void _list_Callback(object sender, CallbackEventArgsBase e)
        {
        }


        /// <summary>
        /// 需要绑定的数据
        /// </summary>
        /// <param name="ParamTypeID">参数类型ID</param>
        /// <param name="SelectedValue">当前被选择的值</param>
        public void BindDataToControl(string ParamTypeID, string SelectedValue)
        {
            // The lookup ID matches the one the template assigns, so the list box must already
            // exist; if it doesn't, the cast yields null and the next line throws.
            ASPxListBox objlist = (ASPxListBox)this.FindControl(this.ClientID + "_ListBox");
            objlist.Items.Clear();
            DataTable dtresult = new DataTable();
            dtresult = (new ObtelixUIData()).GetParamValue(ParamTypeID);
            // An empty or null result leaves the list with no items at all, not even the leading
            // "-1" entry.
            if (dtresult != null && dtresult.Rows.Count > 0)
            {
                // Adds an entry with value "-1" ahead of the data rows, so the data items start at
                // index 1.
                objlist.Items.Add(new ListEditItem("all", "-1"));
                foreach (DataRow dr in dtresult.Rows)
                {
                    objlist.Items.Add(new ListEditItem(dr["ParamValueName"].ToString(), dr["ParamValueID"].ToString()));
                }
            }
            // Skips selection when SelectedValue is empty; a value that matches no item is ignored
            // as well.
            if (SelectedValue != "")
            {
                ListEditItem objitem = objlist.Items.FindByValue(SelectedValue);
                if (objitem != null)
                {
                    objitem.Selected = true;
                }
            }


        }

        /// <summary>
        /// 需要绑定的数据
        /// </summary>
        /// <param name="selectSql">查询下拉框数据的SQL语句</param>
        /// <param name="ItemValue">值字段名</param>
        /// <param name="ItemName">文本字段名</param>
        /// <param name="SelectedValue">当前被选择的值</param>
        public void BindDataToControl(string selectSql, string ItemValue, string ItemName, string SelectedValue)
        {
            ASPxListBox objlist = (ASPxListBox)this.FindControl(this.ClientID + "_ListBox");
            objlist.Items.Clear();
            DataTable dtresult = new DataTable();
            // Fills the table from whatever columns the SQL returns; ItemValue and ItemName must
            // name columns in that result, or the indexers below throw.
            DataSource.Query(selectSql, null, dtresult);
            if (dtresult != null && dtresult.Rows.Count > 0)
            {
                // Adds the leading entry, value "-1", only when at least one row came back.
                ListEditItem li = new ListEditItem("(全选)", "-1");
                objlist.Items.Add(li);
                foreach (DataRow dr in dtresult.Rows)
                {
                    objlist.Items.Add(new ListEditItem(dr[ItemName].ToString(), dr[ItemValue].ToString()));
                }
            }
            // Unlike the other overload, this one doesn't skip an empty SelectedValue; nothing is
            // selected unless an item has exactly that value.
            ListEditItem objitem = objlist.Items.FindByValue(SelectedValue);
            if (objitem != null)
            {
                objitem.Selected = true;
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            // Chooses the CSS class of the value cell by ReadOnly.
            string cls = ReadOnly == false ? "ObtelixTextBox_Value" : "ObtelixTextBox_Value_ReadOnly";
            output.Write("\r\n");
            // The outer table uses the full Width, 370 pixels by default.
            output.Write("<table cellspacing=0 cellpadding=0 class=\"ObtelixTextBox\" style=\"width:" + this.Width.Value + "px;\" ><tr>");
            output.Write("<td class=\"ObtelixTextBox_Caption\" width=\"{0}\">", this.CaptionWidth.Value.ToString());
            label.Text = this.Caption;
            label.RenderControl(output);
            output.Write("</td>");
            // The value cell gets what is left after the caption, for example 370 - 84 = 286.
            output.Write("\r\n<td class=\"" + cls + "\" width=\"{0}\">", (this.Width.Value - this.CaptionWidth.Value).ToString());
            base.Width = Unit.Parse(TextBoxWidth.Value.ToString());
            // Width is replaced by TextBoxWidth only after the table and cell widths are written,
            // so the editor itself renders at TextBoxWidth (200 by default). From then on Width
            // reads that value.
            this.Width = Unit.Parse(TextBoxWidth.Value.ToString());
            base.Render(output);
            if (ReadOnly == false)
                lblarrow.RenderControl(output);
            output.Write("</td></tr></table>\r\n");
        }


        /// <summary>
        /// 设置子控件的宽度
        /// </summary>
        public void SetChildControlWidth()
        {
            label.Width = this.CaptionWidth;
        }


        [Category("外观"), DisplayName("标题"), DefaultValue("标题")]        
        /// <summary>
        /// 文本内容
        /// </summary>
        public string Caption
        {
            get
            {
                // A value stored in ViewState wins; otherwise the label's current text is
                // returned.
                object oValue = ViewState["Caption"];
                if (oValue != null)
                {
                    return oValue.ToString();
                }
                else
                    return label.Text;
            }
            set
            {
                label.Text = value;
                ViewState["Caption"] = value;
            }
        }

        /// <summary>
        /// 标题的长度。

        /// </summary>  
        [Category("外观"), Description("标题的长度。"), DisplayName("标题长度"), DefaultValue(84f)]
        public Unit CaptionWidth
        {
            get
            {
                object oValue = ViewState["CaptionWidth"];
                if (oValue != null)
                {
                    return Unit.Parse(oValue.ToString());
                }
                else
                    return Unit.Parse("84");
            }
            set
            {
                // Widths below 84 are raised to 84: setting 60 stores 84 pixels, while 120 is
                // kept.
                if (Unit.Parse(value.Value.ToString()).Value < 84.0)
                {
                    value = 84;
                }
                ViewState["CaptionWidth"] = value;
                this.SetChildControlWidth();
            }
        }

        /// <summary>
        /// 下拉框文本框的长度。

        /// </summary>  
        [Category("外观"), Description("输入框的长度。"), DisplayName("输入框长度"), DefaultValue(170f)]
        public Unit TextBoxWidth
        {
            get
            {
                object oValue = ViewState["TextBoxWidth"];
                if (oValue != null)
                {
                    return Unit.Parse(oValue.ToString());
                }
                else
                    return Unit.Parse("200");
            }
            set
            {
                ViewState["TextBoxWidth"] = value;
                this.SetChildControlWidth();
            }
        }


        /// <summary>
        ///  下拉框中的显示内容。

        /// </summary>
        [Description("下拉框中的显示内容。")]
        [Category("常规"), DisplayName("内容")]       
        public string Value
        {
            get
            {
                object oValue = ViewState["Value"];
                if (oValue != null)
                {
                    return oValue.ToString();
                }
                else
                    return this.Text.ToString();
            }
            set
            {
                // Keeps the editor's Text and the stored value in step; the getter falls back to
                // Text when nothing is stored.
                this.Text = value;
                ViewState["Value"] = value;
            }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        [DefaultValue("只读"), DisplayName("只读")]
        [Category("外观")]
        public bool ReadOnly
        {
            get
            {
                object oValue = ViewState["ReadOnly"];
                if (oValue != null)
                {
                    // Reads back the bool stored by the setter; the default is editable (false).
                    return (bool)oValue;
                }
                else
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

                object oValue = ViewState["Width"];
                if (oValue == null)
                {
                    // With no stored width, the whole control is 370 pixels wide.
                    return Unit.Pixel(370);
                }
                else
                    return Unit.Parse(oValue.ToString());
            }
            set
            {
                ViewState["Width"] = value;
                this.SetChildControlWidth();
            }

        }

        [Category("常规"), DisplayName("必填项"), Description("文本框中的内容是否必填。")]
        public virtual bool MustInput
        {
            get
            {
                object oValue = ViewState["MustInput"];
                if (oValue != null)
                {
                    return bool.Parse(oValue.ToString());
                }
                else
                    return false;
            }
            set
            {
                ViewState["MustInput"] = value;
                // The star is set only when the value is true and the control is enabled; a later
                // false leaves the label text as it was.
                if (bool.Parse(value.ToString()) == true && this.Enabled == true)
                {
                    lblarrow.Text = "<font class=\"Star\" >*</font>";
                }
            }
        }

        [Description("下拉框中的显示内容改变后触发的事件。")]
        [Category("客户端事件"), DisplayName("onchange")]
        public String onchange
        {
            get
            {
                object oValue = ViewState["onchange"];
                if (oValue != null)
                {
                    return oValue.ToString();
                }
                else
                    return "";
            }
            set
            {
                // Writes the handler as a plain HTML attribute and keeps a copy in ViewState for
                // the getter.
                this.Attributes.Add("onchange", value);
                ViewState["onchange"] = value;
            }
        }

        public class CheckListBoxs : ITemplate
        {
            public CheckListBoxs() { }


            public void InstantiateIn(System.Web.UI.Control container)
            {
                ASPxListBox listbox = new ASPxListBox();
                // CheckColumn mode lets several items be checked at once.
                listbox.SelectionMode = ListEditSelectionMode.CheckColumn;
                listbox.Width = Unit.Parse("100%");
                listbox.ClientInstanceName = "checkListBox";
                // The client script must define OnListBoxSelectionChanged.
                listbox.ClientSideEvents.SelectedIndexChanged = "OnListBoxSelectionChanged";
                // Walks two binding containers up to reach the owning ObtelixCheckComboBox. The ID
                // built here is the one the BindDataToControl overloads search for, so the two
                // must stay in step.
                listbox.ID = ((ObtelixCheckComboBox)container.BindingContainer.BindingContainer).ClientID + "_ListBox";
                container.Controls.Add(listbox);
            }
        }
    }
}
