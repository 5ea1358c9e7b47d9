// Stands in for DevExpress.Web.ASPxGridView of the DevExpress ASP.NET suite: a data grid with columns,
// templates, selection, paging and custom callbacks, rendered as a plain HTML table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxGridView
{
    public enum GridViewTableCommandCellType
    {
        Data,
        Filter
    }

    public class GridViewClientSideEvents : ClientSideEvents
    {
        public string CustomButtonClick
        {
            get { return GetHandler("CustomButtonClick"); }
            set { SetHandler("CustomButtonClick", value); }
        }
    }

    public class ASPxGridViewBehaviorSettings
    {
        /// <summary>
        /// Neither this flag nor AllowDragDrop changes the rendered table in this stub. In
        /// DevExpress, AllowFocusedRow lets a row be focused and highlighted.
        /// </summary>
        public bool AllowFocusedRow { get; set; }

        public bool AllowDragDrop { get; set; }
    }

    public class ASPxGridViewPagerSettings
    {
        public ASPxGridViewPagerSettings()
        {
            PageSize = 10;
            Position = PagerPosition.Bottom;
        }

        public bool AlwaysShowPager { get; set; }

        public PagerPosition Position { get; set; }

        public int PageSize { get; set; }
    }

    public class ASPxGridViewCustomizationWindowSettings
    {
        /// <summary>
        /// Stored only, since no customization window is ever rendered here. In DevExpress,
        /// enabling it shows a window where columns can be hidden and shown.
        /// </summary>
        public bool Enabled { get; set; }
    }

    public class ASPxGridViewTemplates
    {
        public ITemplate PagerBar { get; set; }
    }

    public class GridViewCellStyle
    {
        public string CssClass { get; set; }

        public Color BackColor { get; set; }

        public HorizontalAlign HorizontalAlign { get; set; }

        internal void AddAttributes(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            }
            if (!BackColor.IsEmpty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, ColorTranslator.ToHtml(BackColor));
            }
            if (HorizontalAlign != HorizontalAlign.NotSet)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, HorizontalAlign.ToString().ToLower());
            }
        }
    }

    public class GridViewDataColumnSettings
    {
        public GridViewDataColumnSettings()
        {
            AllowSort = DefaultBoolean.Default;
        }

        /// <summary>
        /// Stored but never read in this stub: headers render as plain text and rows keep the data
        /// source's order. In DevExpress, clicking the header of a column that allows sorting sorts
        /// the grid.
        /// </summary>
        public DefaultBoolean AllowSort { get; set; }
    }

    public class EditPropertiesBase
    {
        public EditPropertiesBase()
        {
            DisplayFormatString = "";
        }

        public string DisplayFormatString { get; set; }
    }

    public abstract class GridViewColumn
    {
        private GridViewCellStyle cellStyle = new GridViewCellStyle();
        private GridViewCellStyle headerStyle = new GridViewCellStyle();

        protected GridViewColumn()
        {
            Name = "";
            Caption = "";
            Visible = true;
        }

        public string Name { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Here it only orders the visible columns, and Visible alone decides whether a column
        /// shows. In DevExpress, a VisibleIndex of -1 hides the column.
        /// </summary>
        public int VisibleIndex { get; set; }

        public bool Visible { get; set; }

        public Unit Width { get; set; }

        public ITemplate HeaderCaptionTemplate { get; set; }

        public GridViewCellStyle CellStyle
        {
            get { return cellStyle; }
        }

        public GridViewCellStyle HeaderStyle
        {
            get { return headerStyle; }
        }

        public ASPxGridView Grid { get; internal set; }

        internal virtual string HeaderText
        {
            get { return Caption; }
        }

        internal abstract void RenderCell(HtmlTextWriter writer, ASPxGridView grid, object dataItem, int visibleIndex);
    }

    public class GridViewDataColumn : GridViewColumn
    {
        private GridViewDataColumnSettings settings = new GridViewDataColumnSettings();
        private EditPropertiesBase propertiesEdit;

        public GridViewDataColumn()
        {
            FieldName = "";
        }

        public string FieldName { get; set; }

        public ITemplate DataItemTemplate { get; set; }

        public GridViewDataColumnSettings Settings
        {
            get { return settings; }
        }

        public EditPropertiesBase PropertiesEdit
        {
            get
            {
                if (propertiesEdit == null)
                {
                    propertiesEdit = CreateEditProperties();
                }
                return propertiesEdit;
            }
        }

        protected virtual EditPropertiesBase CreateEditProperties()
        {
            return new EditPropertiesBase();
        }

        internal override string HeaderText
        {
            get { return Caption != "" ? Caption : FieldName; }
        }

        /// <summary>
        /// The template's controls when a DataItemTemplate is set, else the field value in the display format.
        /// </summary>
        internal override void RenderCell(HtmlTextWriter writer, ASPxGridView grid, object dataItem, int visibleIndex)
        {
            if (DataItemTemplate != null)
            {
                GridViewDataItemTemplateContainer container = new GridViewDataItemTemplateContainer(grid, this, dataItem, visibleIndex);
                DataItemTemplate.InstantiateIn(container);
                grid.AddTemplateContainer(container);
                container.RenderControl(writer);
                return;
            }
            if (FieldName == "" || dataItem == null)
            {
                return;
            }
            object value = DataBinder.Eval(dataItem, FieldName);
            // The format string is always wrapped as {0:...}. DevExpress also accepts a full
            // pattern such as {0:c}, but here that pattern ends up nested and string.Format throws
            // a FormatException.
            string text = PropertiesEdit.DisplayFormatString == "" ? Convert.ToString(value) : string.Format("{0:" + PropertiesEdit.DisplayFormatString + "}", value);
            writer.WriteEncodedText(text);
        }
    }

    public class TextBoxProperties : EditPropertiesBase
    {
    }

    public class GridViewDataTextColumn : GridViewDataColumn
    {
        protected override EditPropertiesBase CreateEditProperties()
        {
            return new TextBoxProperties();
        }

        public TextBoxProperties PropertiesTextEdit
        {
            get { return (TextBoxProperties)PropertiesEdit; }
        }
    }

    public class GridViewCommandColumnCustomButton
    {
        public GridViewCommandColumnCustomButton()
        {
            ID = "";
            Text = "";
        }

        public string ID { get; set; }

        public string Text { get; set; }
    }

    public class GridViewCommandColumnCustomButtonCollection : IEnumerable
    {
        private List<GridViewCommandColumnCustomButton> buttons = new List<GridViewCommandColumnCustomButton>();

        public int Count
        {
            get { return buttons.Count; }
        }

        public GridViewCommandColumnCustomButton this[int index]
        {
            get { return buttons[index]; }
        }

        public void Add(GridViewCommandColumnCustomButton button)
        {
            buttons.Add(button);
        }

        public void Clear()
        {
            buttons.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return buttons.GetEnumerator();
        }
    }

    public class GridViewCommandColumn : GridViewColumn
    {
        private GridViewCommandColumnCustomButtonCollection customButtons = new GridViewCommandColumnCustomButtonCollection();

        public bool ShowSelectCheckbox { get; set; }

        public GridViewCommandColumnCustomButtonCollection CustomButtons
        {
            get { return customButtons; }
        }

        /// <summary>
        /// The select checkbox and the custom buttons; a button click calls the grid's CustomButtonClick
        /// client handler with the button's ID.
        /// </summary>
        internal override void RenderCell(HtmlTextWriter writer, ASPxGridView grid, object dataItem, int visibleIndex)
        {
            // Raised only with the Data cell type, once per rendered row, and the arguments carry
            // no table cell to change. DevExpress also raises it for command cells in the filter
            // row and passes the cell.
            grid.OnHtmlCommandCellPrepared(new ASPxGridViewTableCommandCellEventArgs(GridViewTableCommandCellType.Data, this, visibleIndex));
            if (ShowSelectCheckbox)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
                writer.AddAttribute(HtmlTextWriterAttribute.Name, grid.UniqueID + "$Select");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, visibleIndex.ToString());
                if (grid.Selection.IsRowSelected(visibleIndex))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
            }
            foreach (GridViewCommandColumnCustomButton button in customButtons)
            {
                string handler = grid.ClientSideEvents.CustomButtonClick;
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:void(0)");
                if (!string.IsNullOrEmpty(handler))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "(" + handler + ")(" + grid.ClientID + ", { buttonID: '" + HttpUtility.JavaScriptStringEncode(button.ID) + "', visibleIndex: " + visibleIndex + " });");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText(button.Text);
                writer.RenderEndTag();
                writer.Write("&nbsp;");
            }
        }
    }

    public class GridViewColumnCollection : IEnumerable
    {
        private ASPxGridView grid;
        private List<GridViewColumn> columns = new List<GridViewColumn>();

        internal GridViewColumnCollection(ASPxGridView grid)
        {
            this.grid = grid;
        }

        public int Count
        {
            get { return columns.Count; }
        }

        public GridViewColumn this[int index]
        {
            get { return columns[index]; }
        }

        /// <summary>
        /// The column with this Name, else with this FieldName, else with this Caption; null when none.
        /// </summary>
        public GridViewColumn this[string name]
        {
            get
            {
                foreach (GridViewColumn c in columns)
                {
                    if (c.Name == name)
                    {
                        return c;
                    }
                }
                foreach (GridViewColumn c in columns)
                {
                    GridViewDataColumn d = c as GridViewDataColumn;
                    if (d != null && d.FieldName == name)
                    {
                        return c;
                    }
                }
                foreach (GridViewColumn c in columns)
                {
                    if (c.Caption == name)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public void Add(GridViewColumn column)
        {
            column.Grid = grid;
            columns.Add(column);
        }

        public IEnumerator GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        internal List<GridViewColumn> VisibleColumns
        {
            get
            {
                List<GridViewColumn> visible = columns.FindAll(delegate(GridViewColumn c) { return c.Visible; });
                visible.Sort(delegate(GridViewColumn a, GridViewColumn b) { return a.VisibleIndex.CompareTo(b.VisibleIndex); });
                return visible;
            }
        }
    }

    public class GridViewSelection
    {
        private ASPxGridView grid;
        /// <summary>
        /// Holds visible indexes, so a selection follows row positions. DevExpress can keep
        /// selection by row key values, so there it survives a change in row order.
        /// </summary>
        private List<int> selected = new List<int>();

        internal GridViewSelection(ASPxGridView grid)
        {
            this.grid = grid;
        }

        public int Count
        {
            get { return selected.Count; }
        }

        public void SelectAll()
        {
            selected.Clear();
            for (int i = 0; i < grid.VisibleRowCount; i++)
            {
                selected.Add(i);
            }
        }

        public void UnselectAll()
        {
            selected.Clear();
        }

        public void SelectRow(int visibleIndex)
        {
            if (!selected.Contains(visibleIndex))
            {
                selected.Add(visibleIndex);
            }
        }

        public bool IsRowSelected(int visibleIndex)
        {
            return selected.Contains(visibleIndex);
        }
    }

    public class GridViewDataItemTemplateContainer : Control, INamingContainer, IDataItemContainer
    {
        internal GridViewDataItemTemplateContainer(ASPxGridView grid, GridViewDataColumn column, object dataItem, int visibleIndex)
        {
            Grid = grid;
            Column = column;
            DataItem = dataItem;
            VisibleIndex = visibleIndex;
        }

        public ASPxGridView Grid { get; private set; }

        public GridViewDataColumn Column { get; private set; }

        public object DataItem { get; private set; }

        public int VisibleIndex { get; private set; }

        public int ItemIndex
        {
            get { return VisibleIndex; }
        }

        public int DataItemIndex
        {
            get { return VisibleIndex; }
        }

        public int DisplayIndex
        {
            get { return VisibleIndex; }
        }
    }

    public class GridViewPagerBarTemplateContainer : Control, INamingContainer
    {
        internal GridViewPagerBarTemplateContainer(ASPxGridView grid)
        {
            Grid = grid;
        }

        public ASPxGridView Grid { get; private set; }
    }

    public class GridViewHeaderTemplateContainer : Control, INamingContainer
    {
        internal GridViewHeaderTemplateContainer(GridViewColumn column)
        {
            Column = column;
        }

        public GridViewColumn Column { get; private set; }
    }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters)
        {
            Parameters = parameters;
        }

        public string Parameters { get; private set; }
    }

    public class ASPxGridViewTableCommandCellEventArgs : EventArgs
    {
        public ASPxGridViewTableCommandCellEventArgs(GridViewTableCommandCellType commandCellType, GridViewCommandColumn commandColumn, int visibleIndex)
        {
            CommandCellType = commandCellType;
            CommandColumn = commandColumn;
            VisibleIndex = visibleIndex;
        }

        public GridViewTableCommandCellType CommandCellType { get; private set; }

        public GridViewCommandColumn CommandColumn { get; private set; }

        public int VisibleIndex { get; private set; }
    }

    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);

    public delegate void ASPxGridViewTableCommandCellEventHandler(object sender, ASPxGridViewTableCommandCellEventArgs e);

    /// <summary>
    /// The grid: rows come from DataSource (a DataTable, DataView, DataSet or any list), a page of
    /// SettingsPager.PageSize rows is rendered as an HTML table; a client callback raises CustomCallback.
    /// </summary>
    public class ASPxGridView : ASPxWebControl, INamingContainer, ICallbackEventHandler
    {
        private ASPxGridViewBehaviorSettings settingsBehavior = new ASPxGridViewBehaviorSettings();
        private ASPxGridViewPagerSettings settingsPager = new ASPxGridViewPagerSettings();
        private ASPxGridViewCustomizationWindowSettings settingsCustomizationWindow = new ASPxGridViewCustomizationWindowSettings();
        private ASPxGridViewTemplates templates = new ASPxGridViewTemplates();
        private GridViewClientSideEvents clientSideEvents = new GridViewClientSideEvents();
        private GridViewColumnCollection columns;
        private GridViewSelection selection;
        private object dataSource;

        public ASPxGridView() : base(HtmlTextWriterTag.Div)
        {
            columns = new GridViewColumnCollection(this);
            selection = new GridViewSelection(this);
        }

        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;

        public event ASPxGridViewTableCommandCellEventHandler HtmlCommandCellPrepared;

        public ASPxGridViewBehaviorSettings SettingsBehavior
        {
            get { return settingsBehavior; }
        }

        public ASPxGridViewPagerSettings SettingsPager
        {
            get { return settingsPager; }
        }

        public ASPxGridViewCustomizationWindowSettings SettingsCustomizationWindow
        {
            get { return settingsCustomizationWindow; }
        }

        public ASPxGridViewTemplates Templates
        {
            get { return templates; }
        }

        public GridViewClientSideEvents ClientSideEvents
        {
            get { return clientSideEvents; }
        }

        public GridViewColumnCollection Columns
        {
            get { return columns; }
        }

        public GridViewSelection Selection
        {
            get { return selection; }
        }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// Unlike DevExpress, -1 does not mean all rows on one page. Here it makes the row loop in
        /// Render start at a negative index.
        /// </summary>
        public int PageIndex
        {
            get { return ViewState["PageIndex"] == null ? 0 : (int)ViewState["PageIndex"]; }
            set { ViewState["PageIndex"] = value; }
        }

        public int VisibleRowCount
        {
            // Counts every row of the data source. DevExpress counts the rows left after filtering
            // and includes group rows.
            get { return GetRows().Count; }
        }

        public int PageCount
        {
            get
            {
                int size = Math.Max(1, settingsPager.PageSize);
                return (VisibleRowCount + size - 1) / size;
            }
        }

        /// <summary>
        /// The values of the fields of the row at visibleIndex: the value itself for one field, an array for
        /// several, null when there is no such row.
        /// </summary>
        public object GetRowValues(int visibleIndex, params string[] fieldNames)
        {
            IList<object> rows = GetRows();
            if (visibleIndex < 0 || visibleIndex >= rows.Count)
            {
                return null;
            }
            object[] values = new object[fieldNames.Length];
            for (int i = 0; i < fieldNames.Length; i++)
            {
                values[i] = DataBinder.Eval(rows[visibleIndex], fieldNames[i]);
            }
            return values.Length == 1 ? values[0] : values;
        }

        internal void OnHtmlCommandCellPrepared(ASPxGridViewTableCommandCellEventArgs e)
        {
            if (HtmlCommandCellPrepared != null)
            {
                HtmlCommandCellPrepared(this, e);
            }
        }

        internal void AddTemplateContainer(Control container)
        {
            Controls.Add(container);
        }

        private IList<object> GetRows()
        {
            List<object> rows = new List<object>();
            object source = dataSource;
            if (source is DataSet)
            {
                source = ((DataSet)source).Tables.Count > 0 ? ((DataSet)source).Tables[0] : null;
            }
            if (source is DataTable)
            {
                source = ((DataTable)source).DefaultView;
            }
            IEnumerable list = source as IEnumerable;
            if (list != null)
            {
                foreach (object item in list)
                {
                    rows.Add(item);
                }
            }
            return rows;
        }

        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
        {
            if (CustomCallback != null)
            {
                CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(eventArgument));
            }
        }

        string ICallbackEventHandler.GetCallbackResult()
        {
            StringWriter sw = new StringWriter();
            RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Controls.Clear();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            if (!Width.IsEmpty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            bool showPager = settingsPager.AlwaysShowPager || PageCount > 1;
            if (showPager && settingsPager.Position != PagerPosition.Bottom)
            {
                RenderPager(writer);
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            List<GridViewColumn> visible = columns.VisibleColumns;
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (GridViewColumn column in visible)
            {
                column.HeaderStyle.AddAttributes(writer);
                if (!column.Width.IsEmpty)
                {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, column.Width.ToString());
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
                if (column.HeaderCaptionTemplate != null)
                {
                    GridViewHeaderTemplateContainer container = new GridViewHeaderTemplateContainer(column);
                    column.HeaderCaptionTemplate.InstantiateIn(container);
                    Controls.Add(container);
                    container.RenderControl(writer);
                }
                else
                {
                    writer.WriteEncodedText(column.HeaderText);
                }
                writer.RenderEndTag();
            }
            writer.RenderEndTag();

            IList<object> rows = GetRows();
            int size = Math.Max(1, settingsPager.PageSize);
            int first = PageIndex * size;
            for (int i = first; i < rows.Count && i < first + size; i++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (GridViewColumn column in visible)
                {
                    column.CellStyle.AddAttributes(writer);
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    column.RenderCell(writer, this, rows[i], i);
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
            writer.RenderEndTag();

            if (showPager && settingsPager.Position != PagerPosition.Top)
            {
                RenderPager(writer);
            }
            writer.RenderEndTag();
            RenderClientObject(writer, clientSideEvents);
        }

        private void RenderPager(HtmlTextWriter writer)
        {
            if (templates.PagerBar == null)
            {
                return;
            }
            GridViewPagerBarTemplateContainer container = new GridViewPagerBarTemplateContainer(this);
            templates.PagerBar.InstantiateIn(container);
            Controls.Add(container);
            container.RenderControl(writer);
        }
    }
}

namespace DevExpress.Web.ASPxGridView.Export
{
    /// <summary>
    /// Exports the grid named by GridViewID (looked up in the exporter's naming container or page) to the
    /// response as an Excel-readable HTML table.
    /// </summary>
    public class ASPxGridViewExporter : WebControl
    {
        public string GridViewID { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Writes the grid's HTML markup under an .xls name with an Excel content type. DevExpress
        /// writes an actual Excel file built from the grid's data.
        /// </summary>
        public void WriteXlsToResponse()
        {
            ASPxGridView grid = null;
            if (!string.IsNullOrEmpty(GridViewID))
            {
                Control scope = NamingContainer ?? (Control)Page;
                grid = (scope == null ? null : scope.FindControl(GridViewID)) as ASPxGridView;
                if (grid == null && Page != null)
                {
                    grid = Page.FindControl(GridViewID) as ASPxGridView;
                }
            }
            if (grid == null)
            {
                throw new InvalidOperationException("The ASPxGridViewExporter's GridViewID does not name a grid.");
            }
            StringWriter sw = new StringWriter();
            grid.RenderControl(new HtmlTextWriter(sw));
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.AddHeader("Content-Disposition", "attachment; filename=" + (string.IsNullOrEmpty(FileName) ? grid.ID : FileName) + ".xls");
            response.Write(sw.ToString());
            response.End();
        }
    }
}
