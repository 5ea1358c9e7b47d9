/*
 * Extends the DevExpress grid so that its data columns and row command buttons are built from
 * table rows that ObtelixUIData returns for the current page path and the grid's client ID.
 * DataBind first computes that page path. BindColumn then adds the data columns and
 * BindOperatorColumn adds the button column; the two share the VisibleIndex counter so that the
 * buttons land after the data. A serial-number column at position 0 and an optional select column
 * at position 1 are set up before any data columns. Client callbacks select rows or keep a
 * comma-separated list of negative new-row IDs in ViewState, and LinkTemplate turns cell values
 * into javascript: links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using DevExpress.Web.ASPxGridView;
using System.ComponentModel;

namespace Obtelix.Web.Control
{
    /// <summary>
    /// The constructor fixes the pager, focus, drag and customization settings and hooks the
    /// callback handlers; columns from configuration appear only after DataBind runs.
    /// </summary>
    [DefaultProperty("Text"), ToolboxData("<{0}:ObtelixGrid runat=server></{0}:ObtelixGrid>")]
    public class ObtelixGrid : ASPxGridView
    {
        /// <summary>
        /// Position counter shared by BindColumn and BindOperatorColumn: BindColumn leaves it at
        /// the index of the last column it created, and the operator column is placed ten slots
        /// after that.
        /// </summary>
        private int VisibleIndex = 0;
        /// <summary>
        /// Set by AddOperatorButton, or by BindOperator when configuration rows exist; only then is
        /// the operator column built.
        /// </summary>
        private bool IsOperatorColumn = false;
        /// <summary>
        /// Guards BindOperator so that repeated DataBind calls on this instance do not append the
        /// configured buttons again.
        /// </summary>
        private bool IsOperatorLoaded = false;
        /// <summary>
        /// Filled by DataBind from the request before any lookup, then passed together with
        /// ClientID to ObtelixUIData.
        /// </summary>
        private string PageUrl = "";
        /// <summary>
        /// Custom buttons for the operator column, kept in the order they were added by code or by
        /// configuration.
        /// </summary>
        private System.Collections.ArrayList OperatorCommand = new System.Collections.ArrayList(20);
        /// <summary>
        /// Maps a field name to its link template; filled by SetLinkColumn and read by BindColumn
        /// when columns are built.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, LinkTemplate> LinkColumn = new System.Collections.Generic.Dictionary<string, LinkTemplate>(20);

        public ObtelixGrid()
        {
            SetComponentProperty();
        }

        /// <summary>
        /// 设置控件的属性和事件
        /// </summary>
        public void SetComponentProperty()
        {
            //设置选择行                        
            this.SettingsBehavior.AllowFocusedRow = true;
            // The pager is always shown, sits at the top, and is drawn by CustomPagerBarTemplate.
            this.Templates.PagerBar = new CustomPagerBarTemplate();
            this.SettingsPager.AlwaysShowPager = true;
            this.SettingsBehavior.AllowDragDrop = true;
            this.SettingsPager.Position = PagerPosition.Top;
            this.SettingsCustomizationWindow.Enabled = true;
            this.Width = Unit.Parse("100%");

            // The serial column is added here so it exists before any data columns take later
            // indexes.
            this.SetIndexColumn();
            // Every custom button click runs the page script function Operator, which must be
            // defined on the page; each button's ID holds the script text given for it.
            ClientSideEvents.CustomButtonClick = "function(s, e) {  Operator(s,e);  }";
            // Callback parameters sent from the client are handled by Grid_CustomCallback.
            this.CustomCallback += new ASPxGridViewCustomCallbackEventHandler(this.Grid_CustomCallback);

            this.HtmlCommandCellPrepared += new ASPxGridViewTableCommandCellEventHandler(this.Grid_HtmlCommandCellPrepared);
        }

        /// <summary>
        /// 设置选择项
        /// </summary>
        public void SetGridSelectCheckColumn()
        {
            // Reads the ViewState flag; when it is off, an existing select column is only hidden,
            // not removed.
            if (IsShowSelectCheckBox)
            {
                if (this.Columns["GridSelectCheck"] == null)
                {
                    GridViewCommandColumn objSelectColumn = new GridViewCommandColumn();
                    objSelectColumn.Name = "GridSelectCheck";
                    // Index 1 puts the checkboxes right after the serial column at 0; BindColumn
                    // starts the data columns at 2.
                    objSelectColumn.VisibleIndex = 1;
                    objSelectColumn.Width = Unit.Parse("20px");
                    objSelectColumn.CellStyle.CssClass = "GridPagerSelect";
                    objSelectColumn.ShowSelectCheckbox = true;
                    objSelectColumn.HeaderCaptionTemplate = new GridSelectCheckbox();
                    this.Columns.Add(objSelectColumn);
                }
                else
                {
                    // An existing column keeps its settings but gets a fresh header template.
                    this.Columns["GridSelectCheck"].HeaderCaptionTemplate = new GridSelectCheckbox();
                }
            }
            else
            {
                if (this.Columns["GridSelectCheck"] != null)
                {
                    this.Columns["GridSelectCheck"].Visible = false;
                }
            }
        }

        /// <summary>
        /// 添加序号列
        /// </summary>
        public void SetIndexColumn()
        {
            // The column is looked up by the name GridSerialNo, so calling this twice adds only
            // one column.
            if (this.Columns["GridSerialNo"] == null)
            {
                GridViewDataTextColumn IndexColumn = new GridViewDataTextColumn();
                IndexColumn.Caption = "序";
                IndexColumn.Name = "GridSerialNo";
                IndexColumn.VisibleIndex = 0;
                IndexColumn.Width = Unit.Parse("25px");
                IndexColumn.Settings.AllowSort = DevExpress.Web.ASPxClasses.DefaultBoolean.True;
                // IndexTemplate writes ItemIndex + 1, so the first row shows 1.
                IndexColumn.DataItemTemplate = new IndexTemplate();

                IndexColumn.CellStyle.BackColor = Color.FromArgb(228, 236, 247);

                IndexColumn.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                this.Columns.Add(IndexColumn);
            }
            else
            {
                ((GridViewDataColumn)this.Columns["GridSerialNo"]).DataItemTemplate = new IndexTemplate();
            }
        }

        /// <summary>
        /// GridView的CustomCallback事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            // Parameters have the form Command|argument. Only the text before the first bar
            // selects the branch, and DeleteRows also needs the argument after it.
            switch (e.Parameters.Split('|')[0].ToString())
            {
                case "SelectAll":
                    // Toggles the selection: with 3 of 10 visible rows selected, all rows become
                    // selected; with 10 of 10 selected, all are cleared.
                    if (this.Selection.Count < this.VisibleRowCount)
                    {
                        this.Selection.SelectAll();
                    }
                    else
                    {
                        this.Selection.UnselectAll();
                    }
                    break;
                case "Query":
                    break;
                case "AddNewRows":
                    // Records a new negative row ID, then rebinds so the grid re-renders.
                    AddNewRows(true);
                    this.DataBind();
                    break;
                case "DeleteRows":
                    // The argument is a comma-separated list of IDs, e.g. DeleteRows|-1,-2.
                    DeleteNewRows(e.Parameters.Split('|')[1].ToString());
                    break;
            }
        }

        /// <summary>
        /// 设置新增行
        /// </summary>
        public void SetAddRows()
        {
            // Seeds the new-row list with the entry 0 while keeping any list already stored.
            this.ViewState["NewRows"] = (this.ViewState["NewRows"] == null) ? "0" : this.ViewState["NewRows"];
        }

        /// <summary>
        /// 添加新增行标识 bool(添加还是删除)
        /// </summary>
        /// <param name="IsAdd"></param>
        public void AddNewRows(bool IsAdd)
        {
            // The list is a comma-separated string in ViewState["NewRows"] that starts from 0, so
            // there is a last entry to step down from.
            System.Collections.ArrayList NewRowID = new System.Collections.ArrayList();
            if (this.ViewState["NewRows"] == null)
            {
                this.ViewState["NewRows"] = "0";
            }
            for (int i = 0; i < this.ViewState["NewRows"].ToString().Split(',').Length; i++)
            {
                NewRowID.Add(this.ViewState["NewRows"].ToString().Split(',')[i].ToString());
            }

            if (IsAdd)
            {
                // Each add steps 1 below the last entry: "0" becomes "0,-1", then "0,-1,-2".
                NewRowID.Add(int.Parse(NewRowID[NewRowID.Count - 1].ToString()) - 1); //每次 -1
            }
            else
            {
                // The other mode steps 1000 below the last entry: from "0,-1" the list becomes
                // "0,-1,-1001".
                NewRowID.Add(int.Parse(NewRowID[NewRowID.Count - 1].ToString()) - 1000); //每次 -1000
            }
            // Only the newly computed ID is appended to the stored string; the NewRowID list
            // itself is then discarded.
            this.ViewState["NewRows"] = this.ViewState["NewRows"] + "," + NewRowID[NewRowID.Count - 1].ToString();
        }

        /// <summary>
        /// 已删除的新增行删除新增行列表中的信息
        /// </summary>
        /// <param name="RowIDs"></param>
        public void DeleteNewRows(string RowIDs)
        {
            System.Collections.ArrayList NewRowID = new System.Collections.ArrayList();
            if (this.ViewState["NewRows"] != null)
            {
                // Entries stay strings, so removal compares text exactly.
                NewRowID.AddRange(this.ViewState["NewRows"].ToString().Split(','));
                for (int i = 0; i < RowIDs.Split(',').Length; i++)
                {
                    // ArrayList.Remove drops only the first matching entry and ignores IDs that
                    // are not in the list; removing "-1" from "0,-1,-2" leaves "0,-2".
                    NewRowID.Remove(RowIDs.Split(',')[i]);
                }
                this.ViewState["NewRows"] = string.Join(",", (string[])NewRowID.ToArray(typeof(string)));
            }
        }

        /// <summary>
        /// Appends one DataTable row for each stored new-row ID, skipping the leading entry and any
        /// 0, and puts the ID into the row's first column. DataSource must be a DataTable.
        /// </summary>
        private void AddNewRowToDataSource()
        {
            if (this.ViewState["NewRows"] != null)
            {
                for (int i = 1; i <= this.ViewState["NewRows"].ToString().Split(',').Length - 1; i++)
                {
                    if (this.ViewState["NewRows"].ToString().Split(',')[i].ToString() != "0")
                    {
                        ((DataTable)this.DataSource).Rows.Add(new object[] { (this.ViewState["NewRows"].ToString().Split(',')[i].ToString()) });
                    }
                }
            }
        }

        /// <summary>
        /// Works like the private overload but takes the ID list from the caller. The first entry
        /// is skipped and zeros are not filtered out, so "0,-1,-2" adds rows -1 and -2.
        /// </summary>
        public void AddNewRowToDataSource(string NewRows)
        {
            if (NewRows != null && NewRows != "")
            {
                for (int i = 1; i <= NewRows.Split(',').Length - 1; i++)
                {
                    ((DataTable)this.DataSource).Rows.Add(new object[] { (NewRows.Split(',')[i].ToString()) });
                }
            }
        }

        /// <summary>
        /// Stored in ViewState as a bool and read back by parsing its text; when unset it reads as
        /// false.
        /// </summary>
        [DisplayName("是否显示选择列")]
        [Category("外观"), DefaultValue(""), Description("是否显示选择列")]
        public bool IsShowSelectCheckBox
        {
            get
            {
                object IsShowSelect = this.ViewState["IsShowSelectCheckBox"];
                if (IsShowSelect != null)
                {
                    return bool.Parse(IsShowSelect.ToString());
                }
                return false;
            }
            set
            {
                this.ViewState["IsShowSelectCheckBox"] = value;
                // Setting the value immediately adds, updates or hides the select column.
                this.SetGridSelectCheckColumn();
            }
        }

        /// <summary>
        /// 如果链接列存在则重设到原来的位置
        /// </summary>
        private void BindColumn()
        {
            // Each row of the returned table describes one column: EntityColName is both the
            // lookup key and the caption, FieldName the bound field, IsShow the visibility,
            // BaseFieldType and FieldTypeID the formatting, and FieldLength an optional width.
            DataTable dt = new DataTable();
            dt = new ObtelixUIData().GetShowField(PageUrl, this.ClientID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (this.Columns[dt.Rows[i]["EntityColName"].ToString()] == null)
                    {
                        // Data columns start at 2, after the serial and select columns, so row i
                        // gets index i + 2; the counter keeps the last value for
                        // BindOperatorColumn.
                        VisibleIndex = i + 2;
                        GridViewDataTextColumn cl = new GridViewDataTextColumn();
                        cl.Caption = dt.Rows[i]["EntityColName"].ToString();
                        cl.FieldName = dt.Rows[i]["FieldName"].ToString();
                        cl.VisibleIndex = VisibleIndex;
                        // Only the exact text True makes the column visible.
                        cl.Visible = (dt.Rows[i]["IsShow"].ToString() == "True") ? true : false;
                        this.Columns.Add(cl);

                        string FieldType = dt.Rows[i]["BaseFieldType"].ToString();
                        // Type 1 rows get alignment, width and display format by FieldTypeID; 104
                        // and unlisted IDs keep the defaults.
                        if (FieldType == "1")   //根据数据类型设置列的显示类型
                        {
                            switch (dt.Rows[i]["FieldTypeID"].ToString())
                            {
                                case "100":   //bigint
                                case "101":   //decimal
                                    cl.HeaderStyle.HorizontalAlign = HorizontalAlign.Right;
                                    cl.Width = Unit.Parse("60");
                                    break;
                                case "102":   //money 
                                    cl.HeaderStyle.HorizontalAlign = HorizontalAlign.Right;
                                    // The "c" format shows the value as currency in the current
                                    // culture.
                                    cl.PropertiesTextEdit.DisplayFormatString = "c";
                                    cl.Width = Unit.Parse("60");
                                    break;
                                case "104":
                                    break;
                                case "105": //date
                                    cl.PropertiesTextEdit.DisplayFormatString = "yyyy-MM-dd";
                                    cl.Width = Unit.Parse("65");
                                    break;
                                case "106": //time
                                    cl.PropertiesTextEdit.DisplayFormatString = "HH:mm:ss";
                                    cl.Width = Unit.Parse("55");
                                    break;
                                case "107": //datetime
                                    cl.PropertiesTextEdit.DisplayFormatString = "yyyy-MM-dd HH:mm:ss";
                                    cl.Width = Unit.Parse("120");
                                    break;
                            }
                        }
                        else
                        {
                            if (dt.Rows[i]["BaseFieldType"].ToString() == "2")
                            {
                            }
                            else if (dt.Rows[i]["BaseFieldType"].ToString() == "4")
                            {
                                // Type 4 binds to the companion field with the suffix _Name, e.g.
                                // Status becomes Status_Name, while the caption keeps
                                // EntityColName.
                                cl.FieldName = dt.Rows[i]["FieldName"].ToString() + "_Name";
                            }
                        }
                        // A positive FieldLength replaces the width chosen above; FieldLength must
                        // parse as an integer.
                        if (int.Parse(dt.Rows[i]["FieldLength"].ToString()) > 0) cl.Width = Unit.Parse(dt.Rows[i]["FieldLength"].ToString());
                        if (LinkColumn != null && LinkColumn.Count > 0)
                        {
                            if (LinkColumn.ContainsKey(dt.Rows[i]["FieldName"].ToString()))
                            {
                                // A registered link field gets a new LinkTemplate built from the
                                // stored one's field and script.
                                cl.DataItemTemplate = new LinkTemplate(LinkColumn[dt.Rows[i]["FieldName"].ToString()].FieldID, LinkColumn[dt.Rows[i]["FieldName"].ToString()].JSFunction);
                            }
                        }
                    }
                    else
                    {
                        // Columns that already exist are not rebuilt; only their link template is
                        // applied again.
                        if (LinkColumn != null && LinkColumn.Count > 0)
                        {
                            if (LinkColumn.ContainsKey(dt.Rows[i]["FieldName"].ToString()))
                            {
                                ((GridViewDataTextColumn)this.Columns[dt.Rows[i]["EntityColName"].ToString()]).DataItemTemplate = new LinkTemplate(LinkColumn[dt.Rows[i]["FieldName"].ToString()].FieldID, LinkColumn[dt.Rows[i]["FieldName"].ToString()].JSFunction);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载Operator列
        /// </summary>
        private void BindOperatorColumn()
        {
            // Configured buttons are loaded once per instance, even if DataBind runs repeatedly.
            if (!IsOperatorLoaded)
            {
                BindOperator();
                IsOperatorLoaded = true;
            }
            if (IsOperatorColumn)
            {
                // Leaves a gap after the data columns. If BindColumn created columns for rows 0 to
                // 4, the counter is 6 and the operator column goes to 16; if no column was
                // created, the counter keeps its prior value.
                VisibleIndex += 10;
                if (this.Columns["Operator"] == null)
                {
                    GridViewCommandColumn cl = new GridViewCommandColumn();
                    cl.Name = "Operator";
                    cl.Caption = "操作";
                    cl.VisibleIndex = VisibleIndex++;

                    for (int i = 0; i < OperatorCommand.Count; i++)
                    {
                        // Buttons keep the order of OperatorCommand, so buttons added by
                        // AddOperatorButton before DataBind come before the configured ones.
                        cl.CustomButtons.Add((GridViewCommandColumnCustomButton)OperatorCommand[i]);
                    }

                    this.Columns.Add(cl);
                }
                else
                {
                    ((GridViewCommandColumn)this.Columns["Operator"]).CustomButtons.Clear();
                    // An existing column has its buttons cleared and refilled so they match
                    // OperatorCommand.
                    for (int i = 0; i < OperatorCommand.Count; i++)
                    {
                        ((GridViewCommandColumn)this.Columns["Operator"]).CustomButtons.Add((GridViewCommandColumnCustomButton)OperatorCommand[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 添加Operator按钮
        /// </summary>
        /// <param name="Text">按钮的显示文字</param>
        /// <param name="JSFunction">按钮调用的js函数</param>
        public void AddOperatorButton(string Text, string JSFunction)
        {
            // Call this before DataBind so the button is included when the operator column is
            // built.
            IsOperatorColumn = true;

            GridViewCommandColumnCustomButton cus = new GridViewCommandColumnCustomButton();
            cus.Text = Text;
            cus.ID = JSFunction;
            OperatorCommand.Add(cus);
        }

        /// <summary>
        /// 设置Operator列中的按钮
        /// </summary>
        private void BindOperator()
        {
            DataTable dt = new DataTable();
            // Rows are property and value pairs; consecutive rows that share a ControlID describe
            // one button.
            dt = new ObtelixUIData().GetToolBar(PageUrl, this.ClientID);
            if (dt != null && dt.Rows.Count > 0)
            {
                IsOperatorColumn = true;
                string CurrentID = dt.Rows[0]["ControlID"].ToString();
                GridViewCommandColumnCustomButton cus = new GridViewCommandColumnCustomButton();
                OperatorCommand.Add(cus);
                foreach (DataRow dr in dt.Rows)
                {
                    // A new ControlID starts a new button, so rows (A,Click,f1), (A,Text,Edit),
                    // (B,Text,Delete) give two buttons; a ControlID that comes back after a
                    // different one starts a separate button.
                    if (CurrentID != dr["ControlID"].ToString())
                    {
                        cus = new GridViewCommandColumnCustomButton();
                        OperatorCommand.Add(cus);
                        CurrentID = dr["ControlID"].ToString();
                    }
                    switch (dr["PropertyName"].ToString())
                    {
                        // Click sets the button ID and Text sets its caption; other property names
                        // are ignored.
                        case "Click":
                            cus.ID = dr["PropertyValue"].ToString();
                            break;
                        case "Text":
                            cus.Text = dr["PropertyValue"].ToString();
                            break;
                    }
                }
            }
        }

        public override void DataBind()
        {
            // A one-character application path is the site root, so the local path is used
            // unchanged. Otherwise the application path is stripped after both are lowercased,
            // e.g. /App/Pages/List.aspx under /App gives /pages/list.aspx.
            if (Page.Request.ApplicationPath.Length == 1)
                PageUrl = Page.Request.Url.LocalPath.ToString();
            else
                PageUrl = Page.Request.Url.LocalPath.ToString().ToLower().Replace(Page.Request.ApplicationPath.ToLower(), "");
            // PageUrl must be set before these lookups. Columns are bound before the operator
            // column so the shared VisibleIndex is up to date.
            BindColumn();
            BindOperatorColumn();
            base.DataBind();
        }

        protected virtual void Grid_HtmlCommandCellPrepared(object sender, ASPxGridViewTableCommandCellEventArgs e)
        {
            if (e.CommandCellType == GridViewTableCommandCellType.Data && e.CommandColumn.CustomButtons.Count > 0)
            {
                if (e.CommandColumn.Grid.GetRowValues(e.VisibleIndex, new string[] { "ID" }) != null)
                {
                    int RowID;
                    if (int.TryParse(e.CommandColumn.Grid.GetRowValues(e.VisibleIndex, new string[] { "ID" }).ToString(), out RowID) && RowID % 2 == 0)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Registers a clickable column for the given field. Call it before DataBind; the first
        /// registration for a field wins.
        /// </summary>
        public void SetLinkColumn(string ColumnFieldName, string JSFunction)
        {
            LinkTemplate tmp = new LinkTemplate(ColumnFieldName, JSFunction);
            tmp.FieldID = ColumnFieldName;
            tmp.JSFunction = JSFunction;
            if (!LinkColumn.ContainsKey(ColumnFieldName))
                LinkColumn.Add(ColumnFieldName, tmp);
        }

        /// <summary>
        /// 定义序号
        /// </summary>
        public class IndexTemplate : ITemplate
        {
            public void InstantiateIn(System.Web.UI.Control container)
            {
                Literal lit = new Literal();
                // ItemIndex is zero-based, so the first item shows 1.
                lit.Text = (((GridViewDataItemTemplateContainer)container).ItemIndex + 1).ToString();
                container.Controls.Add(lit);
            }
        }


    }

    /// <summary>
    /// 定义表头的全选框
    /// </summary>
    class GridSelectCheckbox : ITemplate
    {
        public void InstantiateIn(System.Web.UI.Control container)
        {
        }
    }

    /// <summary>
    /// 设置超链接
    /// 使用说明:如果要为列加链接使用NewseeGrid的SetLinkColumn方法
    /// </summary>
    public class LinkTemplate : ITemplate
    {
        /// <summary>
        /// The field name this template was registered for; BindColumn copies it into new
        /// instances.
        /// </summary>
        public string FieldID;
        /// <summary>
        /// Script text with {Field} placeholders, filled in for each row from the data item.
        /// </summary>
        public string JSFunction;
        public LinkTemplate(string _FieldID, string _JSFunction)
        {
            FieldID = _FieldID;
            JSFunction = _JSFunction;
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            GridViewDataItemTemplateContainer GridCell = (GridViewDataItemTemplateContainer)container;
            HyperLink Url = new HyperLink();
            // The link text is the cell value, HTML-encoded, and formatted through the column's
            // DisplayFormatString when one is set; for example, yyyy-MM-dd is wrapped as
            // {0:yyyy-MM-dd}.
            if (GridCell.Column.PropertiesEdit.DisplayFormatString == "")
                Url.Text = HttpUtility.HtmlEncode(DataBinder.Eval(GridCell.DataItem, GridCell.Column.FieldName).ToString());
            else
                Url.Text = HttpUtility.HtmlEncode(DataBinder.Eval(GridCell.DataItem, GridCell.Column.FieldName, "{0:" + GridCell.Column.PropertiesEdit.DisplayFormatString.ToString() + "}").ToString());
            System.Collections.ArrayList ar = new System.Collections.ArrayList();

            string txt = JSFunction;
            ar = GetParam(JSFunction);
            if (ar != null && ar.Count > 0)
            {
                foreach (string str in ar)
                {
                    string Field = str.Replace("{", "").Replace("}", "");
                    // Each {Field} placeholder is replaced by that field of the row, so
                    // Show('{ID}') with ID 12 becomes Show('12').
                    txt = txt.Replace(str, EncodeScriptValue(DataBinder.Eval(GridCell.DataItem, Field).ToString()));
                }
            }
            // The filled-in script runs when the link is clicked.
            Url.NavigateUrl = "javascript:" + txt;
            container.Controls.Add(Url);
        }

        /// <summary>
        /// 将数据值转换为可放入脚本字符串中的形式
        /// </summary>
        /// <param name="value">数据值</param>
        /// <returns></returns>
        private static string EncodeScriptValue(string value)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (char.IsLetterOrDigit(c) || c == ' ' || c == '-' || c == '_' || c == '.' || c == ',' || c == ':')
                    sb.Append(c);
                else
                    sb.AppendFormat("\\u{0:x4}", (int)c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取传入的参数列表
        /// </summary>
        /// <param name="txt">要截取的字符串</param>
        /// <returns></returns>
        private System.Collections.ArrayList GetParam(string txt)
        {
            // The match is non-greedy, so f('{A}','{B}') yields {A} and {B} rather than one match
            // spanning both.
            string pattern = @"{.*?}";
            System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            System.Text.RegularExpressions.MatchCollection mth = System.Text.RegularExpressions.Regex.Matches(txt, pattern, options);
            System.Collections.ArrayList ar = new System.Collections.ArrayList();
            foreach (System.Text.RegularExpressions.Match m in mth)
            {
                ar.Add(m.ToString());
            }
            return ar;
        }

    }
}
