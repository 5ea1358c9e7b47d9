/*
 * Renders a grid's pager bar as literal HTML plus two controls: the export control, tied to the
 * grid by ID, and a submit button whose server click starts the export. The paging buttons call
 * methods of the grid's client object in the browser.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxGridView;

namespace Obtelix.Web.Control
{
    public partial class CustomPagerBarTemplate
    {
        /// <summary>
        /// Builds the pager bar in the grid's pager container: first and previous buttons, the page number
        /// box, next and last buttons, the page count and the export button. Buttons that cannot move are
        /// disabled.
        /// </summary>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            // The grid must be taken from the container first, since every line below reads its
            // ID, page index or page count.
            grid = (ObtelixGrid)((GridViewPagerBarTemplateContainer)container).Grid;
            gridExport.ID = Grid.ID + "_Export";
            gridExport.GridViewID = Grid.ID;
            container.Controls.Add(gridExport);

            container.Controls.Add(new LiteralControl("<table cellspacing=0 cellpadding=0 class=\"GridPagerBar\"><tr>"));
            AddPageButton(container, PageBarButtonType.First, "首页", "GotoPage(0)");
            AddPageButton(container, PageBarButtonType.Prev, "上一页", "PrevPage()");
            // The box shows a 1-based number, while GotoPage takes a 0-based index, so with 5
            // pages the last button calls GotoPage(4).
            container.Controls.Add(new LiteralControl("<td><input type=\"text\" class=\"GridPagerText\" size=\"3\" value=\"" + (Grid.PageIndex + 1) + "\"" + GetPageBarText() + "/></td>"));
            AddPageButton(container, PageBarButtonType.Next, "下一页", "NextPage()");
            AddPageButton(container, PageBarButtonType.Last, "末页", "GotoPage(" + (Grid.PageCount - 1) + ")");
            container.Controls.Add(new LiteralControl("<td class=\"GridPagerCount\">共" + Grid.PageCount + "页</td><td>"));

            HtmlInputButton export = new HtmlInputButton("submit");
            export.ID = "GridExport";
            export.Value = "导出";
            // Only this button posts back. The page buttons have type button and act in the
            // browser.
            export.ServerClick += new EventHandler(Grid_Export_ServerClick);
            container.Controls.Add(export);
            container.Controls.Add(new LiteralControl("</td></tr></table>"));
        }

        private void AddPageButton(System.Web.UI.Control container, PageBarButtonType type, string text, string clientMethod)
        {
            // For a grid whose client id is grid1, the next button renders onclick
            // "grid1.NextPage();".
            string disabled = IsButtonEnabled(type) ? "" : " disabled=\"disabled\"";
            container.Controls.Add(new LiteralControl("<td><input type=\"button\" class=\"GridPagerButton\" value=\"" + text + "\"" + disabled
                + " onclick=\"" + Grid.ClientID + "." + clientMethod + ";\"/></td>"));
        }
    }
}
