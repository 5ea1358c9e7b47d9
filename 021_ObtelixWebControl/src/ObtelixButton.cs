/*
 * A minimal web control that keeps its Text in ViewState and writes that text, with no further
 * markup, inside the control's outer element. Unset text renders as an empty string.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;

namespace Obtelix.Web.Control
{
    [ToolboxData("<{0}:ObtelixButton runat=server></{0}:ObtelixButton>")]
    [DefaultProperty("Text")]
    public class ObtelixButton : WebControl
    {

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get
            {
                String s = (String)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["Text"] = value;
            }
        }
       
        protected override void RenderContents(HtmlTextWriter output)
        {
            output.Write(Text);
        }
     
    }
}
