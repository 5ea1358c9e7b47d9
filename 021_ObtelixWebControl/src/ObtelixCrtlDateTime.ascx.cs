/*
 * Code-behind for a user control that exposes a caption, caption width, text box width, overall
 * width and required and list flags. Each is a plain field with a default: caption width 84, text
 * box 170, width 730, both flags false. Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Obtelix.Web.Control
{
    public partial class ObtelixCrtlDateTime : System.Web.UI.UserControl
    {
        /// <summary>
        /// These are plain fields, not ViewState, so a value set from code is lost on the next
        /// request unless it is set again.
        /// </summary>
        private string _caption = "标签";
        private int _captionWidth = 84;
        private int _txtWidth = 170;
        private bool _required = false;
        private bool _isList = false;

        private int _width = 730; 
        private COSystemLib.DevExpressControl.DevExpressObtelix devControl=new COSystemLib.DevExpressControl.DevExpressObtelix();


        protected void Page_Load(object sender, EventArgs e)
        {
  
        }

        #region public member
        /// <summary>
        /// 是否显示下拉列表
        /// </summary>
        public bool IsList
        {
            get { return _isList; }
            set { _isList = value; }
        }

        /// <summary>
        /// 是否必填项
        /// </summary>
        public bool Required
        {
            get { return _required; }
            set { _required = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// 标题栏宽度
        /// </summary>
        public int CaptionWidth
        {
            get { return _captionWidth; }
            set { _captionWidth = value; }
        }

        /// <summary>
        /// 文本框宽度
        /// </summary>
        public int TxtWidth
        {
            get { return _txtWidth; }
            set { _txtWidth = value; }
        }

        /// <summary>
        /// 整控件宽度
        /// </summary>
        public int Width
        {
            // Width is declared on this control itself and only stores the number.
            get { return _width; }
            set { _width = value; }
        }
        #endregion
    }
}
