/*
 * A templated data-bound container. Markup inside the ItemTemplate element is parsed with
 * ObtelixLayOutItem as its container type, and building child controls instantiates that template
 * directly into this control.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obtelix.Web.Control
{
	[
	ToolboxData("<{0}:ObtelixLayOut runat=server></{0}:ObtelixLayOut>"),
	DefaultProperty("Text"),
    Designer(typeof(System.Web.UI.Design.ContainerControlDesigner))
	]
	public class ObtelixLayOut : DataBoundControl,INamingContainer
	{
		private ITemplate _itemTemplate;
		private ObtelixLayOutItem _item;

		[
		PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(ObtelixLayOutItem))
		]
		public ITemplate ItemTemplate
		{
			get { return _itemTemplate; }
			set { _itemTemplate = value; }
		}

		public ObtelixLayOutItem ObtelixLayOutItem{
			get{ return _item;}
			set{ _item = value;}
		}

		protected override void CreateChildControls()
		{
			// ItemTemplate must be assigned before child controls are built, because it is used
			// here without a null check.
			_itemTemplate.InstantiateIn(this);
		}
	}
}
