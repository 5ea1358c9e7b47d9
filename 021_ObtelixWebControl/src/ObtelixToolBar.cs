/*
 * A Panel that builds a tool bar either as ASPxButtons or as an HTML list. AddButtonTool adds
 * buttons one at a time, and BindToolBar builds them from data. BindHtmlToolBar builds list markup
 * from the same ObtelixUIData.GetToolBar rows, which are grouped by ControlID. Render adds all
 * collected buttons, then all HTML items, as children before drawing the panel, so adding or
 * binding must come first.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace Obtelix.Web.Control
{
	[ToolboxData("<{0}:ObtelixToolBar runat=server></{0}:ObtelixToolBar>")]
    public class ObtelixToolBar : Panel
    {
        #region Private Field

        /// <summary>
        /// 按钮控件
        /// </summary>
        [Localizable(true), DefaultValue(""), Bindable(true), Category("Appearance")]
        private ArrayList Item = new ArrayList();
        /// <summary>
        /// Holds the LiteralControl markup produced by BindHtmlToolBar.
        /// </summary>
        private ArrayList HtmlItem = new ArrayList();
        #endregion
        #region RequestTool Functions

        protected override void Render(HtmlTextWriter output)
        {
            this.Attributes.Add("class", "ToolBar");

            // Buttons join the child collection here, ahead of the HTML items, in the order they
            // were added.
            foreach (DevExpress.Web.ASPxEditors.ASPxButton d in Item)
            {
                this.Controls.Add(d);
            }

            foreach (LiteralControl c in HtmlItem)
            {
                this.Controls.Add(c);
            }
            base.Render(output);
        } 

        #region AddButtonTool
        /// <summary>
        /// 添加按钮工具栏
        /// </summary>

        public void AddButtonTool(string Name, string Text, string Click)
        {
            // With AutoPostBack false, a click runs only the given client script. Name becomes the
            // button's ID within the panel.
            DevExpress.Web.ASPxEditors.ASPxButton imgItem = new DevExpress.Web.ASPxEditors.ASPxButton();
            imgItem.AutoPostBack = false;
            imgItem.ID = Name;
            imgItem.Text = Text;
            imgItem.ClientSideEvents.Click = Click;
            Item.Add(imgItem);
		}
		#endregion

        #region BindHtmlToolBar
        /// <summary>
        /// 绑定Html工具栏
        /// </summary>
        public void BindHtmlToolBar()
        {
            string PageUrl = "";
            // A root application ("/", length 1) keeps the raw local path. Otherwise the path is
            // lowercased and every occurrence of the application path removed. For example, app
            // "/Site" and path "/Site/Tools/Edit.aspx" give "/tools/edit.aspx".
            if (HttpContext.Current.Request.ApplicationPath.Length == 1)
                PageUrl = HttpContext.Current.Request.Url.LocalPath.ToString();
            else
                PageUrl = HttpContext.Current.Request.Url.LocalPath.ToString().ToLower().Replace(HttpContext.Current.Request.ApplicationPath.ToLower(), "");
            DataTable dt = new DataTable();
            dt = new ObtelixUIData().GetToolBar(PageUrl, this.ClientID);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Seeding with the first row's ControlID keeps the first row from closing an
                // unopened item.
                string ControlID = dt.Rows[0]["ControlID"].ToString();
                StringBuilder sb = new StringBuilder("<li ");
                sb.Append("controlid=\"" + ControlID + "\" ");
                string Text = string.Empty;
                foreach (DataRow row in dt.Rows)
                {
                    // A new ControlID closes the current li, with its text placed directly inside
                    // and no nested list. Each ControlID's rows must be contiguous, or the same id
                    // yields several items.
                    if (ControlID != row["ControlID"].ToString())
                    {
                        sb.Append(">" + Text + "</li>");
                        sb.Append("<li ");
                        ControlID = row["ControlID"].ToString();
                        sb.Append("controlid=\"" + ControlID + "\" ");
                        Text = string.Empty;
                    }

                    // Names are matched case-insensitively. "text" is held for the closing tag,
                    // "click" becomes onclick, and any other name is written as name="value".
                    switch (row["PropertyName"].ToString().ToLower())
                    {
                        case "name":
                            sb.Append("name=\"" + row["PropertyValue"].ToString() + "\" ");
                            break;
                        case "url":
                            sb.Append("url=\"" + row["PropertyValue"].ToString() + "\" ");
                            break;
                        case "text":
                            Text = row["PropertyValue"].ToString();
                            break;
                        case "tabindex":
                            sb.Append("tabindex=\"" + row["PropertyValue"].ToString() + "\" ");
                            break;
                        case "click":
                            sb.Append("onclick=\"" + row["PropertyValue"].ToString() + "\" ");
                            break;
                        default:
                            sb.Append(row["PropertyName"].ToString() + "=\"" + row["PropertyValue"].ToString() + "\" ");
                            break;
                    }

                }
                // Closes the last item. For example, rows (A,text,Save), (A,click,s()) give
                // <ul><li controlid="A" onclick="s()" >Save</li></ul>.
                sb.Append(">" + Text + "</li>");
                HtmlItem.Add(new LiteralControl("<ul>" + sb.ToString() + "</ul>"));
            }
        }
        #endregion

        #region BindToolBar
        /// <summary>
        /// 绑定工具栏
        /// </summary>
        public void BindToolBar(){
			string PageUrl="";
			// Same path normalization, read through Page.Request.
			if(this.Page.Request.ApplicationPath.Length==1)
                PageUrl=this.Page.Request.Url.LocalPath.ToString();
			else
                PageUrl = this.Page.Request.Url.LocalPath.ToString().ToLower().Replace(this.Page.Request.ApplicationPath.ToLower(),"");

			DataTable dt=new DataTable();
            dt = new ObtelixUIData().GetToolBar(PageUrl, this.ClientID);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The first button is created and listed before the loop. Each later change of
                // ControlID starts another, so later rows configure the newest button.
                string ControlID=dt.Rows[0]["ControlID"].ToString();
				DevExpress.Web.ASPxEditors.ASPxButton imgItem=new DevExpress.Web.ASPxEditors.ASPxButton();
				imgItem.AutoPostBack = false;
				Item.Add(imgItem);
				foreach(DataRow row in dt.Rows)
				{
                    if (ControlID != row["ControlID"].ToString())
					{
						imgItem = new DevExpress.Web.ASPxEditors.ASPxButton();
						imgItem.AutoPostBack = false;
						Item.Add(imgItem);
						ControlID = row["ControlID"].ToString();
					}
					// Matching is case-sensitive, and rows with any other PropertyName are
					// ignored.
					switch(row["PropertyName"].ToString())
					{
                        case "Name":
						imgItem.ID = row["PropertyValue"].ToString();
						break;
                        case "Text":
						imgItem.Text = row["PropertyValue"].ToString();
						break;
                        case "TabIndex":
						// short.Parse throws for a non-numeric value or one outside -32768..32767.
						imgItem.TabIndex= short.Parse(row["PropertyValue"].ToString());
						break;
                        case "Click":
						imgItem.ClientSideEvents.Click = row["PropertyValue"].ToString();
						break;
					}
				}
			}
		 } 
        #endregion
		#endregion
    }
}
