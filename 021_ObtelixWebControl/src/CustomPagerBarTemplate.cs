/*
 * Part of a pager bar for an ObtelixGrid. It builds the client-side event attributes for the
 * page-number text box, decides which navigation buttons are enabled from the grid's current page,
 * and writes the grid export as an XLS file to the response when the export button is clicked.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView.Export;

namespace Obtelix.Web.Control
{
    public partial class CustomPagerBarTemplate : WebControl, ITemplate
    {
        private enum PageBarButtonType { First, Prev, Next, Last };

        private ASPxGridViewExporter gridExport = new ASPxGridViewExporter();
        private ObtelixGrid grid;

        protected ObtelixGrid Grid
        {
            get
            {
                return grid;
            }
        }

        void Grid_Export_ServerClick(object sender, EventArgs e)
        {
            gridExport.WriteXlsToResponse();
        }

        private String GetPageBarText()
        {
            // {0} is replaced by the grid's client ID and {1} by its page count. For example, a
            // grid with 5 pages gets onmousewheel="pageBarTextBox_MouseWheel(5);".
            return String.Format(" onfocus=\"this.select()\"  onblur=\"pageBarTextBox_ValueChanged({0})\"  onkeypress=\"pageBarTextBox_KeyPress({0})\"  onmousewheel=\"pageBarTextBox_MouseWheel({1});\"  onkeydown=\"pageBarTextBox_KeyDown()\" ",
             Grid.ClientID.ToString(), Grid.PageCount);
        }

        private bool IsButtonEnabled(PageBarButtonType type)
        {

            // On the first page, First and Prev are disabled. On a one-page grid (PageIndex 0,
            // PageCount 1), both checks hold, so all four buttons are disabled.
            if (Grid.PageIndex == 0)
            {
                if (type == PageBarButtonType.First || type == PageBarButtonType.Prev)
                    return false;
            }
            // With PageCount 0, PageCount - 1 is -1 and never equals PageIndex, so only the first
            // check can disable buttons.
            if (Grid.PageIndex == Grid.PageCount - 1)
            {
                if (type == PageBarButtonType.Next || type == PageBarButtonType.Last)
                    return false;
            }
            return true;
        }
    }
}
