/*
 * Renders the Obtelix web controls to HTML outside a running site and checks their markup, their
 * items and the values they read back. Each test instance points the connection string at a closed
 * local port, so any database lookup fails quickly. Parameter-value lists are supplied through
 * HttpRuntime.Cache under "system_paramvalue", and the bind methods keep only the rows whose
 * ParamTypeID matches. A second class writes a throwaway .aspx into the site's Controls folder,
 * requests it through SiteFixture and then deletes it.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using DevExpress.Web.ASPxGridView;
using Obtelix.Web.Control;
using Xunit;

namespace Enterprise.Tests
{
    public class ObtelixWebControlTests
    {
        static ObtelixWebControlTests()
        {
            // A static constructor runs once, before the first instance of this class is built.
            MonoTestConfig.KeepAssemblyConfig();
        }

        public ObtelixWebControlTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        private static string Render(Control control)
        {
            StringWriter sw = new StringWriter();
            // RenderControl writes the control and its children without a Page, and the whole
            // output comes back as one string.
            control.RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }

        private static DataTable People()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Rows.Add(1, "张三");
            dt.Rows.Add(2, "李四");
            return dt;
        }

        [Fact]
        public void DropDownList_BindsTheParamValuesOfItsTypeThenThePrompt()
        {
            // The parameter values the program caches from system_paramvalue.
            DataTable values = new DataTable();
            values.Columns.Add("ParamValueID");
            values.Columns.Add("ParamValueName");
            values.Columns.Add("ParamFlag");
            values.Columns.Add("ParamTypeID");
            values.Rows.Add("1", "住宅", "", "1001");
            values.Rows.Add("2", "商铺", "", "1001");
            values.Rows.Add("3", "车位", "", "1002");
            // Insert replaces any earlier entry, and both parameter tests store the same table, so
            // the order they run in does not matter.
            HttpRuntime.Cache.Insert("system_paramvalue", values);
            ObtelixDropDownList list = new ObtelixDropDownList();
            list.ID = "Kind";
            list.Caption = "类别";

            // "1001" picks the parameter type and "2" the value to preselect. Only the two 1001
            // rows bind and the prompt is added last, giving three items with the prompt at index
            // 2.
            list.BindDataToControl("1001", "2");
            string html = Render(list);

            Assert.Equal(3, list.Items.Count);
            Assert.Equal("---请选择---", list.Items[2].Text);
            Assert.Contains("类别", html);
            Assert.Contains("<option selected=\"selected\" value=\"2\">商铺</option>", html);
            Assert.DoesNotContain("车位", html);
        }

        [Fact]
        public void CheckComboBox_FindsItsListBoxInTheDropDownAndRendersIt()
        {
            ObtelixCheckComboBox combo = new ObtelixCheckComboBox();
            combo.ID = "Rooms";
            combo.Caption = "房间";

            // The query runs against the unreachable database, and the render below must still
            // succeed.
            combo.BindDataToControl("SELECT ID, Name FROM Room", "ID", "Name", "");
            string html = Render(combo);

            Assert.Contains("房间", html);
            Assert.Contains("id=\"Rooms\"", html);
            // The inner list box's ID is the combo's ID plus "_ListBox"; the next test finds it
            // through FindControl by that name.
            Assert.Contains("Rooms_ListBox", html);
        }

        [Fact]
        public void CheckComboBox_BindsTheParamValuesOfItsTypeShownByName()
        {
            DataTable values = new DataTable();
            values.Columns.Add("ParamValueID");
            values.Columns.Add("ParamValueName");
            values.Columns.Add("ParamFlag");
            values.Columns.Add("ParamTypeID");
            values.Rows.Add("1", "住宅", "", "1001");
            values.Rows.Add("2", "商铺", "", "1001");
            values.Rows.Add("3", "车位", "", "1002");
            HttpRuntime.Cache.Insert("system_paramvalue", values);
            ObtelixCheckComboBox combo = new ObtelixCheckComboBox();
            combo.ID = "Kinds";

            combo.BindDataToControl("1001", "2");
            DevExpress.Web.ASPxEditors.ASPxListBox list = (DevExpress.Web.ASPxEditors.ASPxListBox)combo.FindControl("Kinds_ListBox");

            // Three items with the first 1001 row at index 1 means one entry comes before the
            // bound rows.
            Assert.Equal(3, list.Items.Count);
            Assert.Equal("住宅", list.Items[1].Text);
            Assert.Equal("1", list.Items[1].Value);
            Assert.Equal("商铺", list.Items.FindByValue("2").Text);
            Assert.True(list.Items.FindByValue("2").Selected);
        }

        [Fact]
        public void TextBox_RendersCaptionAndMaskedInput_AndPlainTextWhenReadOnly()
        {
            ObtelixTextBox box = new ObtelixTextBox();
            box.ID = "Cost";
            box.Caption = "金额";
            box.Value = "12.50";
            box.TextBoxType = BaseControl.EnumTextBoxType.Currency;

            string html = Render(box);
            Assert.Contains("金额", html);
            Assert.Contains("value=\"12.50\"", html);
            // In the mask attribute, '<' is encoded as &lt; while '>' is left as it is.
            Assert.Contains("data-mask=\"&lt;0..9999999999999g>.&lt;00..99>\"", html);
            Assert.Contains("id=\"Cost\"", html);

            box.ReadOnly = true;
            string readOnlyHtml = Render(box);
            // ReadOnly switches the output to a span holding the value, with no input element.
            Assert.Contains("<span>12.50</span>", readOnlyHtml);
            Assert.DoesNotContain("<input", readOnlyHtml);
        }

        [Fact]
        public void TextBox_Value_IsEmptyUntilSetAndThenFollowsTheEditedInput()
        {
            ObtelixTextBox box = new ObtelixTextBox();
            Assert.Equal("", box.Value);

            box.Value = "12.50";
            // What the user types back lands in the input of the box.
            ((DevExpress.Web.ASPxEditors.ASPxTextBox)box.Controls[0]).Value = "30.00";

            Assert.Equal("30.00", box.Value);
        }

        [Fact]
        public void TextBox_MultiLine_ValueFollowsTheTextEditedInItsMemo()
        {
            ObtelixTextBox box = new ObtelixTextBox();
            box.ID = "Note";
            box.TextBoxType = BaseControl.EnumTextBoxType.MultiLine;
            box.Value = "旧备注";
            Assert.Contains(">旧备注</textarea>", Render(box));

            // What the user types back lands in the memo the box showed.
            DevExpress.Web.ASPxEditors.ASPxMemo memo = (DevExpress.Web.ASPxEditors.ASPxMemo)box.Controls[1];
            memo.Value = "新备注";

            Assert.Equal("新备注", box.Value);
            Assert.Contains(">新备注</textarea>", Render(box));
        }

        [Fact]
        public void DropDownAndRadioLists_Value_FollowsTheUsersPick()
        {
            ObtelixDropDownList list = new ObtelixDropDownList();
            list.Items.Add(new ListItem("住宅", "1"));
            list.Items.Add(new ListItem("商铺", "2"));
            list.Value = "1";
            // Value answers the currently selected item, so setting SelectedIndex after Value
            // wins: index 1 gives "2".
            list.SelectedIndex = 1;
            ObtelixRadioButtonList radios = new ObtelixRadioButtonList();
            radios.Items.Add(new ListItem("男", "1"));
            radios.Items.Add(new ListItem("女", "2"));
            radios.Value = "1";
            radios.SelectedIndex = 1;

            Assert.Equal("2", list.Value);
            Assert.Equal("2", radios.Value);
        }

        [Fact]
        public void ToolBar_RendersAddedButtonsWithTheirClientClick()
        {
            ObtelixToolBar bar = new ObtelixToolBar();
            // The second argument becomes the button's value, and the function name is wrapped as
            // "(DoSave)(this, {});" in onclick.
            bar.AddButtonTool("Save", "保存", "DoSave");

            string html = Render(bar);

            Assert.Contains("class=\"ToolBar\"", html);
            Assert.Contains("type=\"button\"", html);
            Assert.Contains("value=\"保存\"", html);
            Assert.Contains("onclick=\"(DoSave)(this, {});\"", html);
        }

        [Fact]
        public void Menu_TurnsStoredPropertiesIntoItemAttributes()
        {
            DataTable rows = new DataTable();
            rows.Columns.Add("PropertyName");
            rows.Columns.Add("PropertyValue");
            rows.Rows.Add("Text", "新增");
            rows.Rows.Add("Click", "Add()");
            rows.Rows.Add("Width", "80");
            ObtelixMenu menu = new ObtelixMenu();
            string text = "";

            // A "Text" row gives no attribute and sets the ref text instead. "Click" becomes
            // onclick, and any other property name is used as the attribute name. Each attribute
            // ends with a space.
            Assert.Equal("", menu.GetAttribute(rows.Rows[0], ref text).ToString());
            Assert.Equal("新增", text);
            Assert.Equal("onclick=\"Add()\" ", menu.GetAttribute(rows.Rows[1], ref text).ToString());
            Assert.Equal("Width=\"80\" ", menu.GetAttribute(rows.Rows[2], ref text).ToString());
            Assert.Contains("class=\"MenuBar\"", Render(menu));
        }

        [Fact]
        public void LayOut_InstantiatesItsItemTemplate()
        {
            ObtelixLayOut layout = new ObtelixLayOut();
            layout.ItemTemplate = new ItemTemplate();
            // A page makes the child controls before rendering; finding a child does the same.
            layout.FindControl("Item");

            string html = Render(layout);

            Assert.Contains("<div>outItem", html);
        }

        private class ItemTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
                // Each time the template is instantiated, one ObtelixLayOutItem is added to the
                // container.
                container.Controls.Add(new ObtelixLayOutItem());
            }
        }

        [Fact]
        public void DataGrid_RendersNumberedRowsAndItsPagerBar()
        {
            ObtelixGrid grid = new ObtelixGrid();
            grid.ID = "Grid1";
            GridViewDataTextColumn name = new GridViewDataTextColumn();
            name.FieldName = "Name";
            name.Caption = "姓名";
            // VisibleIndex 2 leaves the lower indexes to the grid's own columns; the ">2</td>"
            // check looks for the second row's number.
            name.VisibleIndex = 2;
            grid.Columns.Add(name);
            grid.DataSource = People();

            string html = Render(grid);

            Assert.Contains("<th", html);
            Assert.Contains("姓名", html);
            Assert.Contains("张三", html);
            Assert.Contains("李四", html);
            Assert.Contains(">2</td>", html);
            Assert.Contains("共1页", html);
            // Both rows fit on one page, so the pager reports one page and the first-page button
            // is disabled.
            Assert.Contains("value=\"首页\" disabled=\"disabled\"", html);
            Assert.Contains("value=\"导出\"", html);
        }

        [Fact]
        public void DataGrid_SelectAllCallback_TogglesTheSelection()
        {
            ObtelixGrid grid = new ObtelixGrid();
            grid.DataSource = People();
            ICallbackEventHandler callback = grid;

            // "SelectAll" toggles: the first call selects both rows and the second clears the
            // selection.
            callback.RaiseCallbackEvent("SelectAll");
            Assert.Equal(2, grid.Selection.Count);
            callback.RaiseCallbackEvent("SelectAll");
            Assert.Equal(0, grid.Selection.Count);
        }

        [Fact]
        public void DataGrid_LinkColumn_PutsRowValuesIntoTheScriptCall()
        {
            ObtelixGrid grid = new ObtelixGrid();
            GridViewDataTextColumn name = new GridViewDataTextColumn();
            name.FieldName = "Name";
            name.VisibleIndex = 2;
            // The template fills {ID} from each row's ID field, so row 1 gets the script call
            // Open('1').
            name.DataItemTemplate = new LinkTemplate("Name", "Open('{ID}')");
            grid.Columns.Add(name);
            grid.DataSource = People();

            string html = Render(grid);

            // The quotes may come out either raw or encoded, so raw ones are turned into &#39;
            // before the check.
            Assert.Contains("href=\"javascript:Open(&#39;1&#39;)\"", html.Replace("'", "&#39;"));
            Assert.Contains(">张三</a>", html);
        }

        [Fact]
        public void ComboBox_BindsTheTableWithSelectAllFirstAndMarksTheSelectedValue()
        {
            // The combo box renders its check list only within a request, from whose path it takes
            // the site's script and images.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/Default.aspx", ""), new HttpResponse(new StringWriter()));
            ObtelixComboBox combo = new ObtelixComboBox();
            combo.ID = "People";

            combo.BindDataToControl(People(), "ID", "Name", "2");
            string html = Render(combo);
            // The fake context is cleared straight after rendering, so later tests do not see it.
            HttpContext.Current = null;

            Assert.Equal(3, combo.Items.Count);
            // The "All" item comes first, so the two bound rows sit at indexes 1 and 2, and only
            // row 2 is selected.
            Assert.Equal("All", combo.Items[0].Value);
            Assert.True(combo.Items.FindByValue("2").Selected);
            Assert.Contains("李四", html);
            Assert.Contains("checked=\"checked\"", html);
        }

        [Fact]
        public void RadioButtonList_RendersItsItemsInTheCaptionTable()
        {
            ObtelixRadioButtonList list = new ObtelixRadioButtonList();
            list.ID = "Sex";
            list.Caption = "性别";
            list.Items.Add(new ListItem("男", "1"));
            list.Items.Add(new ListItem("女", "2"));

            string html = Render(list);

            Assert.Contains("class=\"ObtelixTextBox_Caption\"", html);
            Assert.Contains("性别", html);
            Assert.Contains("type=\"radio\"", html);
            Assert.Contains("女", html);
        }

        [Fact]
        public void Button_WritesItsTextInsideItsTag()
        {
            ObtelixButton button = new ObtelixButton();
            button.Text = "<b>提交</b>";

            // Text is written unencoded inside a span.
            Assert.Equal("<span><b>提交</b></span>", Render(button));
        }
    }
}

namespace Enterprise.Tests
{
    /// <summary>021's date-time user control, registered by a page of the running site from the markup the site ships.</summary>
    [Collection("site")]
    public class ObtelixCrtlDateTimeTests
    {
        [Fact]
        public void APageLoadsTheControlWithItsCaptionBoxAndRequiredMark()
        {
            // The GUID in the file name keeps each page unique, and the finally block below
            // deletes the file.
            string page = Path.Combine(SiteFixture.RepositoryRoot(), "004_ServerDemo", "src", "Controls", "DateTimeTest" + Guid.NewGuid().ToString("n") + ".aspx");
            File.WriteAllText(page, "<%@ Page Language=\"C#\" %>\n<%@ Register Src=\"~/Controls/ObtelixCrtlDateTime.ascx\" TagPrefix=\"obx\" TagName=\"DateTime\" %>\n"
                + "<obx:DateTime ID=\"BeginDate\" runat=\"server\" Caption=\"开始日期\" CaptionWidth=\"90\" TxtWidth=\"150\" Required=\"true\" />\n");
            try
            {
                string html = SiteFixture.Request("Controls/" + Path.GetFileName(page), null);
                Assert.Contains("<td class=\"ObtelixTextBox_Caption\" width=\"90\">开始日期</td>", html);
                // TxtWidth becomes a pixel width in the style, and Required adds the star right
                // after the input.
                Assert.Contains("<input type=\"text\" id=\"BeginDate\" name=\"BeginDate\" style=\"width:150px;\" /><font class=\"Star\" >*</font>", html);
            }
            finally
            {
                File.Delete(page);
            }
        }
    }
}
