using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using System.Web;
using System.Collections;
using COSystemLib.Base;
using System.Web.Configuration;

namespace Obtelix.Web.Control
{
    public enum DisplayTextListEnum
    {
        Labels,
        Values
    }

    public enum DropDownModeEnum
    {
        Inline,
        OnTop,
        OnTopWithShim
    }
    /// <summary>
    /// NoImage is a fourth value beside the three placements, so a switch over positions must
    /// handle it as well.
    /// </summary>
    public enum DropImagePositionEnum
    {
        /// <summary>
        /// Specifies that the image should be displayed on the left side of the container.
        /// </summary>
        Left,
        /// <summary>
        /// Specifies that the image should be displayed on the right side of the container.
        /// </summary>
        Right,
        /// <summary>
        /// Specifies that the image should be displayed on both sides of the container. An ASPxCheckBox and ASPxComboBox will display such images.
        /// </summary>
        Both,
        /// <summary>
        /// Reserved for internal use.
        /// </summary>
        NoImage
    }
    /// <summary>
    /// ControlID is an int here while GetChildControl takes a long, so passing it needs no cast and
    /// loses nothing.
    /// </summary>
    public interface IObtelixWebControl
    {
        void SetControlPropHashtable(Hashtable propHashTable);
        int ControlID { get; set; }
        int EntityColID { get; set; }//数据列ID
        int Left { get; set; }
        int RefEntityColID { get; set; }//关联数据列
        int Top { get; set; }
    }
}
