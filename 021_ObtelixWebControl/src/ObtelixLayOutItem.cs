/*
 * A container item that renders its children inside a div, preceded by the literal text "outItem".
 * It serves as its own data item, so it can act as a template container.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Obtelix.Web.Control
{
	[
	ToolboxData("<{0}:ObtelixLayOutItem runat=server></{0}:ObtelixLayOutItem>"),
    Designer(typeof(System.Web.UI.Design.ContainerControlDesigner))
	]
	public class ObtelixLayOutItem : WebControl, IDataItemContainer,INamingContainer
	{
        protected override void RenderContents(HtmlTextWriter writer)
        {

            // The opening div carries the fixed text "outItem" ahead of the child markup.
            writer.Write("<div>outItem");
     
            base.RenderContents(writer);
            writer.Write("</div>");
        }
		private string _name;
		private decimal _price;

		public string Name
		{
			get {
				return "Name";
			}
			set { _name = value; }
		}
        public decimal Price
        {
            get {
                return 0;
            }
            set { _price = value; }
        }

        public object DataItem
        {
            // Returns the item itself, so Container.DataItem in a template binding expression
            // resolves to this control.
            get { return this; }
        }

        /// <summary>
        /// Both indices are fixed at 0 whatever the item's position.
        /// </summary>
        public int DataItemIndex
        {
            get { return 0; }
        }

        public int DisplayIndex
        {
            get { return 0; }
        }
	}
}
