/*
 * A labeled text input built on BaseControl. The constructor adds an ASPxTextBox for single-line
 * entry and an ASPxMemo for multi-line entry as children. Settings live in ViewState. Render
 * appends "_Span" to this control's ID and applies mask or password settings by TextBoxType.
 * RenderContents then writes a two-cell table: the caption label, then the memo, the text box, or,
 * when read-only, an encoded span.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors;

namespace Obtelix.Web.Control
{
    /// <summary>
    /// 文本框
    /// </summary>
	[ToolboxData("<{0}:ObtelixTextBox runat=server></{0}:ObtelixTextBox>"),
	DefaultProperty("Text")]
	public class ObtelixTextBox : BaseControl,IObtelixWebControl
	{
		#region Constractor

        public ObtelixTextBox()
		{
            // CreateComponent must run first, because SetComponentProperty uses the label and the
            // text box it creates.
            CreateComponent();
            SetComponentProperty();
		}
      
		#endregion

		#region Create All Controls

        protected void CreateComponent()
        {
            label = new Label();
            // Stored through the base InputControl property, which the _inputControl wrapper reads
            // back.
            _inputControl = new ASPxTextBox();
            this.Controls.Add(_inputControl);
            // A multi line box is edited in this memo, which is in the tree from the start so the
            // text posted back from it is loaded.
            _memoControl = new ASPxMemo();
            this.Controls.Add(_memoControl);
        }

        /// <summary>
        /// Casts InputControl back to ASPxTextBox, so InputControl must hold an ASPxTextBox when
        /// this is read.
        /// </summary>
        private ASPxTextBox _inputControl { get { return (ASPxTextBox)InputControl; } set { InputControl = value; } }

        private ASPxMemo _memoControl;

        #endregion

        #region Set Component Property

        public override void SetComponentProperty()
        {
            Caption = "标签";
            base.Width = Width;
            // Exposes the editor's client-side object to page script.
            _inputControl.EnableClientSideAPI = true;
            SetChildControlWidth();
        }
       
        #endregion

        #region Custom Property

        [Category("常规")]
        [DisplayName("输入框类型")]
        [Description("文本框中的显示内容的类型。")]
        public BaseControl.EnumTextBoxType TextBoxType
        {
            get
            {
                // Defaults to SingleLine. The type decides which editor Value reads, what
                // RenderContents draws, and which mask SetControlType applies.
                Object obj = this.ViewState["TextBoxType"];
                if (obj != null)
                {
                    return (BaseControl.EnumTextBoxType)obj;
                }
                return BaseControl.EnumTextBoxType.SingleLine;
            }
            set
            {
                this.ViewState["TextBoxType"] = value;
            }
        }

		[Category("外观")]
		[DefaultValue("标题")]
		[DisplayName("标题")]
		public string Caption
		{
			get
			{
				Object obj = this.ViewState["Caption"]; 
				if(obj != null)
				{
					return obj.ToString();
				}
				return label.Text;
			}
			set
			{
                label.Text = value;
				this.ViewState["Caption"] = value;
			}
		}

        [Category("常规")]
        [DisplayName("最长字符串长度")]
        [Description("文本框中内容字符串最长显示长度。")]
        public int MaxLength
        {
            get
            {
                // Returns 0 when unset. The setter also forwards the length to the text box.
                // PassWord type later sets the text box to 100 at render.
                Object obj = this.ViewState["MaxLength"];
                if (obj != null)
                {
                    return int.Parse(obj.ToString());
                }
                return 0;
            }
            set
            {
                this.ViewState["MaxLength"] = value;
                _inputControl.MaxLength = value;
            }
        }

		[Category("外观")]
		[Description("标题的长度。")]
        [DisplayName("标题长度")]
        [DefaultValue(84f)]
		public Unit CaptionWidth
		{
			get
			{
				Object   obj   =   this.ViewState["CaptionWidth"];  
				if(obj!=null)  
				{  
					return Unit.Parse(obj.ToString());
				}  
                return Unit.Parse("84");
			}
			set
			{
                // Values below 84 are raised to 84 px, comparing only the number. For example, 50
                // becomes 84.
                if (Unit.Parse(value.Value.ToString()).Value < 84)
				{
					value = (Unit)84;
				}
				this.ViewState["CaptionWidth"] = value;
                SetChildControlWidth();
			}
		}

        [Category("外观")]
        [DefaultValue(170f)]
        [DisplayName("输入框长度")]
        [Description("输入框的长度。")]
        public Unit TextBoxWidth
        {
            get
            {
                Object obj = this.ViewState["TextBoxWidth"];
                if (obj != null)
                {
                    return Unit.Parse(obj.ToString());
                }
                // Returns 200 px when nothing has been stored.
                return Unit.Parse("200");
            }
            set
            {
                 this.ViewState["TextBoxWidth"] = value;
                 SetChildControlWidth();
            }
        }

        [DisplayName("Native")]
        public bool Native
        {
            get
            {
                return _inputControl.Native;
            }
            set
            {
                _inputControl.Native = value;
            }
        }

        [Category("常规")]
        [DisplayName("内容")]
        [Description("文本框中的显示内容。")]
        public string Value
        {
            get
            {
                // Reads the memo for MultiLine and the text box otherwise, falling back to
                // ViewState when that editor's value is null.
                Object obj = (TextBoxType == BaseControl.EnumTextBoxType.MultiLine ? _memoControl.Value : _inputControl.Value) ?? this.ViewState["Value"];
                if (obj != null)
                {
                    return obj.ToString();
                }
                // Returns an empty string when neither the input nor ViewState holds a value.
                return Convert.ToString(_inputControl.Value);
            }
            set
            {
                // Writing both editors and ViewState keeps the value when TextBoxType changes
                // between single and multi line.
                _inputControl.Value =  value;
                _memoControl.Value = value;
                this.ViewState["Value"] = value;
            }
        }

        [Category("客户端事件")]
        [DisplayName("ValueChanged")]
        [Description("文本框中的显示内容改变后触发的事件。")]
        public string ValueChanged
        {
            get
            {
                // Holds the JavaScript run by the text box's client-side ValueChanged event.
                return _inputControl.ClientSideEvents.ValueChanged;
            }
            set
            {
                _inputControl.ClientSideEvents.ValueChanged = value;
            }
        }

        #endregion

        #region Render

       protected override void RenderContents(HtmlTextWriter output)
        {
            string readonlystr = !this.ReadOnly? "ObtelixTextBox_Value":"ObtelixTextBox_Value_ReadOnly";
            // Render has already appended "_Span" to this control's ID. Removing every "_Span"
            // from the client ID names the inner text box after the control.
            this._inputControl.ID = this.ClientID.Replace("_Span","");

            output.Write("\r\n");
            // The caption cell takes CaptionWidth and the value cell the rest. For example, Width
            // 400 and CaptionWidth 84 give 316.
            output.Write("<table cellspacing=0 cellpadding=0 style=\"Width:100%;\" ><tr><td class=\"ObtelixTextBox_Caption\" width=\"{0}\">", CaptionWidth.Value.ToString());

            label.Text = Caption;
            label.RenderControl(output);
            output.Write("</td>");

            output.Write("\r\n<td class=\"" + readonlystr + "\" width=\"{0}\">", (Width.Value - CaptionWidth.Value).ToString());

            // A multi line box renders its memo, which holds the value, with the box's size and
            // enabled state. It does not apply the read only span.
            if (TextBoxType == BaseControl.EnumTextBoxType.MultiLine)
            {
                ASPxMemo tbMemo = _memoControl;
                tbMemo.Width = TextBoxWidth;
                tbMemo.Height = Height;
                tbMemo.Enabled = Enabled;
                tbMemo.RenderControl(output);
            }
            else
            {
                // A read-only single-line box shows its Value HTML-encoded in a span instead of
                // the editor.
                if (!this.ReadOnly)
                {
                    _inputControl.RenderControl(output);
                }
                else
                {
                    output.Write("<span>" + HttpUtility.HtmlEncode(Value) + "</span>");
                }
            }

            // The required-field star follows the editor only when editable.
            if(!this.ReadOnly)
                lblarrow.RenderControl(output);
            output.Write("</td></tr></table>\r\n");
        }

       protected override void Render(HtmlTextWriter output)
       {

           // The outer element's ID gets the "_Span" suffix, freeing the plain name for the inner
           // text box.
           this.ID = this.ClientID + "_Span";
           Attributes.Add("class", "ObtelixTextBox");

            // Masks and password mode are applied before base rendering, so the text box renders
            // with them.
            SetControlType();
            base.Render(output);
       }

       #endregion

        #region Other Function

        public override void SetChildControlWidth()
        {
            label.Width = CaptionWidth;
            // Only the label and text box are sized here. The memo is sized during RenderContents.
            _inputControl.Width = TextBoxWidth;
        }

        private void SetControlType()
        {
            // Masks and password mode are applied only to enabled boxes. Other types, and disabled
            // boxes, keep the default settings.
            if (Enabled)
            {
                _inputControl.ValidationSettings.ErrorDisplayMode = ErrorDisplayMode.ImageWithTooltip;
                switch (TextBoxType)
                {
                    case EnumTextBoxType.PassWord:
                        _inputControl.Password = true;
                        _inputControl.MaxLength = 100;
                        break;
                    case EnumTextBoxType.Currency:

                        // A numeric range mask with group separators and a two-digit fraction.
                        // Only the decimal symbol is kept in the value.
                        _inputControl.MaskSettings.Mask = "<0..9999999999999g>.<00..99>";
                        _inputControl.MaskSettings.IncludeLiterals = MaskIncludeLiteralsMode.DecimalSymbol;
                        _inputControl.HorizontalAlign = HorizontalAlign.Right;
                        break;
                    case EnumTextBoxType.Mobile:
                        // Three, four and four digits separated by dashes. The dashes are left out
                        // of the stored value.
                        _inputControl.MaskSettings.Mask = "000-0000-0000";
                        _inputControl.MaskSettings.IncludeLiterals = MaskIncludeLiteralsMode.None;
                        _inputControl.MaskSettings.ErrorText = "请输入正确的手机号码！";
                        break;
                    case EnumTextBoxType.PostCode:
                        // Exactly six digits.
                        _inputControl.MaskSettings.Mask = "000000";
                        _inputControl.MaskSettings.IncludeLiterals = MaskIncludeLiteralsMode.None;
                        _inputControl.MaskSettings.ErrorText = "请输入正确的邮政编码！";
                        break;
                    case EnumTextBoxType.Number:
                        // A whole-number range, right-aligned like currency.
                        _inputControl.MaskSettings.Mask = "<0..999999999999>";
                        _inputControl.MaskSettings.IncludeLiterals = MaskIncludeLiteralsMode.None;
                        _inputControl.MaskSettings.ErrorText = "请输入正确的数字！";
                        _inputControl.HorizontalAlign = HorizontalAlign.Right;
                        break;
                    default: break;

                }
            }
        }

        #endregion
    }
}
