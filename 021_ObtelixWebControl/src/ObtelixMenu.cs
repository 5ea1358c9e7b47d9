/*
 * A Panel that builds a page menu from rows fetched through ObtelixUIData for the current page
 * path. BindMenu turns the rows into ASPxButtons held in Item. BindHtmlMenu turns them into one
 * HTML ul string, with a nested second-level list per item from GetLayer2Menu, held in HtmlItem.
 * In each row set, consecutive rows sharing a ControlID describe one item, with one
 * PropertyName/PropertyValue pair per row. Render only adds what binding has already collected, so
 * binding must happen before rendering.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace Obtelix.Web.Control
{
	[ToolboxData("<{0}:ObtelixMenu runat=server></{0}:ObtelixMenu>")]
    public class ObtelixMenu : Panel
    {

		#region Private Field

		/// <summary>
		/// 按钮控件
		/// </summary>
        [Localizable(true),DefaultValue(""),Bindable(true),Category("Appearance")]
		private ArrayList Item=new ArrayList();
        /// <summary>
        /// Holds the LiteralControl markup produced by BindHtmlMenu.
        /// </summary>
        private ArrayList HtmlItem = new ArrayList();

		#endregion

        protected override void Render(HtmlTextWriter output)
		{
            this.Attributes.Add("class", "MenuBar");
			
			// Collected controls join the child collection only here, just before base rendering.
			// Buttons therefore render before HTML items, each list in binding order.
			foreach(DevExpress.Web.ASPxEditors.ASPxButton d in Item)
			{
                this.Controls.Add(d);
			}

            foreach (LiteralControl d in HtmlItem)
            {
                this.Controls.Add(d);
            }
			base.Render(output);
		}

        /// <summary>
        /// 绑定菜单
        /// </summary>
        public void BindHtmlMenu()
        {
            string PageUrl = "";
            // An ApplicationPath of "/" (length 1) means a root application, so the local path is
            // used as is. Otherwise the path is lowercased and the application path removed. For
            // example, app "/Site" and path "/Site/Orders/List.aspx" give "/orders/list.aspx".
            // Replace removes every occurrence, not just the leading one.
            if (HttpContext.Current.Request.ApplicationPath.Length == 1)
                PageUrl = HttpContext.Current.Request.Url.LocalPath.ToString();
            else
                PageUrl = HttpContext.Current.Request.Url.LocalPath.ToString().ToLower().Replace(HttpContext.Current.Request.ApplicationPath.ToLower(), "");
            DataTable dt = new DataTable();
            // Menu rows are looked up by the normalized page path and this control's ClientID.
            dt = new ObtelixUIData().GetMenu(PageUrl, this.ClientID);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Seeding with the first row's ControlID keeps the first iteration from closing an
                // item that was never opened.
                string ControlID = dt.Rows[0]["ControlID"].ToString();
                StringBuilder sb = new StringBuilder("<li ");
                sb.Append("controlid=\"" + ControlID + "\" ");
                string Text = string.Empty;
                foreach (DataRow row in dt.Rows)
                {
                    // A new ControlID closes the current li: its collected Text goes in a span,
                    // followed by the second-level list looked up with that Text as the control
                    // name. Each ControlID's rows must be contiguous, or the same id yields
                    // several li elements.
                    if (ControlID != row["ControlID"].ToString())
                    {
                        sb.Append("><span>" + Text + "</span>");
                        sb.Append(GetLayer2Menu(PageUrl, Text));
                        sb.Append("</li><li ");
                        ControlID = row["ControlID"].ToString();
                        sb.Append("controlid=\"" + ControlID + "\" ");
                        Text = string.Empty;
                    }

                   // A "text" row only updates Text through the ref parameter. Every other row
                   // adds an attribute to the open li tag.
                   sb.Append(GetAttribute(row, ref Text));  
                }
                // Closes the last item. For example, rows (A,text,File), (A,click,f()),
                // (B,text,Edit) give <li controlid="A" onclick="f()"
                // ><span>File</span><ul>…</ul></li><li controlid="B"
                // ><span>Edit</span><ul>…</ul></li>.
                sb.Append("><span>" + Text + "</span>");
                sb.Append(GetLayer2Menu(PageUrl, Text));
                sb.Append("</li>");
                HtmlItem.Add(new LiteralControl("<ul>" + sb.ToString() + "</ul>"));
            }
        }

        /// <summary>
        /// Maps one PropertyName/PropertyValue row to attribute text, matching names
        /// case-insensitively. "text" stores the value in Text and returns an empty builder.
        /// "click" becomes onclick. Any other name is written as name="value" with its original
        /// casing, and each attribute ends with a space.
        /// </summary>
        public StringBuilder GetAttribute(DataRow row,ref string Text)
        {
            StringBuilder sb=new StringBuilder();
            switch (row["PropertyName"].ToString().ToLower())
            {
                case "text":
                    Text = row["PropertyValue"].ToString();
                    break;
                case "url":
                    sb.Append("url=\"" + row["PropertyValue"].ToString() + "\" ");
                    break;
                case "name":
                    sb.Append("name=\"" + row["PropertyValue"].ToString() + "\" ");
                    break;
                case "tabindex":
                    sb.Append("tabindex=\"" + row["PropertyValue"].ToString() + "\" ");
                    break;
                case "click":
                    sb.Append("onclick=\"" + row["PropertyValue"].ToString() + "\" ");
                    break;
                default :
                    sb.Append(row["PropertyName"].ToString() + "=\"" + row["PropertyValue"].ToString() + "\" ");
                    break;
            
            }
            return sb;
        }

        /// <summary>
        /// Builds the nested list for one top-level item, querying by page path and the parent's
        /// Text. Item text sits directly in each li, without a span. With no rows it returns
        /// "&lt;ul&gt; &lt;/ul&gt;", so every top-level item gets a nested list even when it is
        /// empty.
        /// </summary>
        public StringBuilder GetLayer2Menu(string PageUrl, string ControlName)
        {
            StringBuilder sb = new StringBuilder("<ul> ");
            DataTable dt = new DataTable();
            dt = new ObtelixUIData().GetMenu(PageUrl, ControlName);
            if (dt != null && dt.Rows.Count > 0)
            {
                string ControlID = dt.Rows[0]["ControlID"].ToString();
                sb.Append("<li ");
                sb.Append("controlid=\"" + ControlID + "\" ");
                string Text = string.Empty;
                foreach (DataRow row in dt.Rows)
                {
                    if (ControlID != row["ControlID"].ToString())
                    {
                        sb.Append(">" + Text + "</li><li ");
                        ControlID = row["ControlID"].ToString();
                        sb.Append("controlid=\"" + ControlID + "\" ");
                        Text = string.Empty;
                    }                
                    sb.Append(GetAttribute(row,ref Text));
                } 
                // Closes the last second-level item before the outer list is ended.
                sb.Append(">" + Text + "</li>");
            }
            sb.Append("</ul>");
            return sb;
        }
		#region RequestTool Functions

		/// <summary>
		/// 绑定按钮
		/// </summary>
		public void BindMenu()
		{
            // Same path normalization as BindHtmlMenu, read through Page.Request instead of
            // HttpContext.Current.
            string PageUrl = "";
            if (this.Page.Request.ApplicationPath.Length == 1)
                PageUrl = this.Page.Request.Url.LocalPath.ToString();
            else
                PageUrl = this.Page.Request.Url.LocalPath.ToString().ToLower().Replace(this.Page.Request.ApplicationPath.ToLower(), "");

			DataTable dt=new DataTable();
            // Button rows come from GetToolBar, not GetMenu, still keyed by this control's
            // ClientID.
            dt = new ObtelixUIData().GetToolBar(PageUrl, this.ClientID);
			if(dt!=null && dt.Rows.Count>0)
			{
				// The first button is created and listed before the loop. Each later change of
				// ControlID starts and lists another one, so later rows configure the newest
				// button.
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
					// Matching here is case-sensitive, unlike the HTML menu. Rows with any other
					// PropertyName are ignored.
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
    }
}
