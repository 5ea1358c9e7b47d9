/*
 * Provides the shared base for composite form controls that wrap one inner input control, the
 * InputControl, which a derived class supplies. A property Hashtable is applied in two steps:
 * first the static SetControlCommonPropHashtable sets font, colours, size, position and docking,
 * then SetControlPropHashtable sets entity bindings, names and client event handlers. Compound
 * values in that table are split on vertical-tab characters. Most state lives in ViewState.
 * Several setters (Width, Height, TabIndex, Enabled, Visible) pass their value on to InputControl,
 * so that control must exist before any of them is assigned. Static helpers also parse access keys
 * from captions, check permission strings and mark captions as required.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obtelix.Web.Control
{
    public abstract class BaseControl : WebControl, IObtelixWebControl
    {
        /// <summary>
        /// Backs MapEntityColID. As a plain field it is not kept in ViewState, so its value lasts
        /// only for the current request.
        /// </summary>
        private int _MapEntityColID;

        /// <summary>
        /// Carries the required-field star that the MustInput setter writes. RenderContents in this
        /// class draws only InputControl, not this label.
        /// </summary>
        protected Label lblarrow = new Label();

        /// <summary>
        /// The wrapped input that rendering, width, height, tab order, naming and reflection-based
        /// value setting all act on. It is not created in this class, so a derived class must
        /// assign it before any of those run.
        /// </summary>
        protected WebControl InputControl;
        protected Label label;


        /// <summary>
        /// 可用类型渲染（使用父类型的渲染能力）
        /// </summary>
        public enum EnumTextBoxType
        {
            /// <summary>
            /// Members carry explicit, non-consecutive values, and a stored number maps back to its
            /// member by cast only through these exact values. Keep them unchanged when adding
            /// members.
            /// </summary>
            SingleLine = 1,
            Number = 2,
            Currency = 3,
            Mobile = 5,
            PostCode = 8,
            PassWord = 9,
            MultiLine = 10
        }

        /// <summary>
        /// 字段名
        /// </summary>
        /// <param name="text"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        internal static int AbstractIntFromString(string text, string prop)
        {
            // Finds "prop:NNpx" in CSS text, ignoring case, and returns NN. With text
            // "left:120px;top:30px;" and prop "Top" the result is 30. Empty or null text, or no
            // match, falls back to 10.
            if (!String.IsNullOrEmpty(text))
            {
                Match m2 = Regex.Match(text, prop + ":(?<n1>\\d*)px", RegexOptions.IgnoreCase);

                // The only group in the pattern is the named n1, which .NET numbers as group 1, so
                // $1 yields its digits.
                if (m2.Success)
                    return Convert.ToInt32(m2.Result("$1"));
            }
            return 10;
        }

        #region IObtelixWebControl 成员
        /// <summary>
        /// 按钮权限控制
        /// </summary>
        /// <param name="access">ACCESS</param>
        /// <param name="number">使用的权限数值</param>
        /// <param name="noRightTip">无权限时放回的提示信息</param>
        /// <returns>是否有权限：T有权限、F无权限</returns>
        public static bool HasRight(string access, string number, out string noRightTip)
        {
            // A null, empty or "0" access string means no restriction: the call succeeds with an
            // empty tip.
            if (String.IsNullOrEmpty(access) || access == "0")
            {
                noRightTip = "";
                return true;
            }
            // RightMessages as written returns null, so every other access string takes the else
            // branch and yields false with the fixed not-found tip.
            Hashtable ht = RightMessages;

            if (ht != null)
            {
                // Access is a semicolon-delimited list with a delimiter on both sides of each
                // number. ";3;5;" grants "3", but "3;5" grants nothing because ";3;" is not found
                // in it.
                bool isOK = access.IndexOf(";" + number + ";") > -1;

                noRightTip = ht[number].ToString();

                return isOK;
            }
            else
            {
                noRightTip = "权限代码未找到";
                return false;
            }
        }

        /// <summary>
        /// 解析指定标题caption中第一个&符号后的字符，作为控件的快捷键。
        /// </summary>
        /// <param name="caption"></param>
        /// <returns>快捷键字母</returns>
        public static string ParseAccessKey(ref string caption)
        {
            // Matches the first "(&X)" group, where X is any single character. For "Save(&S)" the
            // key is "S" and the caption becomes "Save(S)".
            Match mac = Regex.Match(caption, @"\(&(?<n1>.)\)");

            if (mac != null && mac.Success)
            {
                // Every ampersand is removed, not only the one in the matched group, so "A&B(&S)"
                // becomes "AB(S)".
                caption = caption.Replace("&", "");
                return mac.Result("$1");
            }
            // Without a match the caption is left untouched and an empty key is returned.
            return "";
        }

        /// <summary>
        /// 渲染子控件
        /// </summary>
        /// <param name="output"></param>
        protected override void RenderContents(HtmlTextWriter output)
        {
            // Only the inner control is written inside the outer tag; neither label field is
            // rendered by this method.
            InputControl.RenderControl(output);
        }

        /// <summary>
        /// 设置子控件长度为与父控件相等
        /// </summary>
        public virtual void SetChildControlWidth()
        {
            // Reads through the Width getter, so an unset width gives the inner control 370 px.
            // The Width setter calls this method, which makes InputControl required whenever Width
            // is assigned.
            InputControl.Width = Width;
        }

        /// <summary>
        /// 设置子控件属性
        /// </summary>
        public virtual void SetComponentProperty()
        {
        }


        /// <summary>
        /// 设置控件公共属性
        /// </summary>
        /// <param name="control">control</param>
        /// <param name="propHashTable">属性哈希表</param>
        public static void SetControlCommonPropHashtable(WebControl control, Hashtable propHashTable)
        {
            //字体
            if (propHashTable.ContainsKey("Font"))
            {
                // The Font value is a vertical-tab separated record, parsed by StringConvertFont
                // into the control's existing FontInfo.
                StringConvertFont((string)propHashTable["Font"], control.Font);
            }

            //背景色
            if (propHashTable.ContainsKey("BackColor"))
            {
                // Colours are stored as one signed 32-bit ARGB integer. "-1" (0xFFFFFFFF) gives
                // opaque white, and "-16777216" gives opaque black.
                control.BackColor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(propHashTable["BackColor"]));
            }

            //字体颜色
            if (propHashTable.ContainsKey("ForeColor"))
            {
                control.ForeColor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(propHashTable["ForeColor"]));
            }

            //TAB键顺序
            if (propHashTable.ContainsKey("TabIndex"))
            {
                // Convert.ToInt16 throws for values outside the short range.
                control.TabIndex = System.Convert.ToInt16(propHashTable["TabIndex"]);
            }

            //激活的
            if (propHashTable.ContainsKey("Enabled"))
            {
                // Enabled and Visible are flags where only "1" means true. Any other string,
                // including "true", turns the property off.
                string v1 = (string)propHashTable["Enabled"];

                if (v1 == "1")
                {
                    control.Enabled = true;
                }
                else
                {
                    control.Enabled = false;
                }
            }

            //可见性
            if (propHashTable.ContainsKey("Visible"))
            {
                string v2 = (string)propHashTable["Visible"];

                if (v2 == "1")
                {
                    control.Visible = true;
                }
                else
                {
                    control.Visible = false;
                }
            }

            //控件尺寸
            if (propHashTable.ContainsKey("Size"))
            {
                // Size is "width\vheight" in pixels. Width is always applied. Height is skipped
                // for a DropDownList; otherwise a height above 20 loses 20 ("200\v42" gives 22
                // px), exactly 18 becomes 22, and any other height is kept.
                string s = (string)propHashTable["Size"];

                string[] sizeArr = s.Split('\v');

                control.Width = Unit.Pixel(Convert.ToInt32(sizeArr[0]));

                if (!(control is DropDownList))
                {
                    int Height = Convert.ToInt32(sizeArr[1]);
                    if (control != null && Height > 20)
                    {
                        Height -= 20;
                    }
                    else
                        if (Height == 18) Height = 22;
                    control.Height = Unit.Pixel(Height);
                }

            }
            else
            {
                // With no Size entry the height defaults to 22 px. For a BaseControl this also
                // sets InputControl's height through the Height override.
                control.Height = Unit.Pixel(22);
            }

            // Controls that implement IObtelixWebControl are positioned through its Left and Top;
            // other controls get raw CSS left and top entries.
            IObtelixWebControl obtelixCtrl = control as IObtelixWebControl;

            //坐标值
            if (propHashTable.ContainsKey("Location"))
            {
                string s = (string)propHashTable["Location"];
                string[] locationArr = s.Split('\v');
                // Inside a WebControl parent the top coordinate is raised by 9 px, so "100\v50"
                // gives left 100 and top 41.
                int OffsetY = 0;
                System.Web.UI.Control parent = control.Parent;
                if (parent != null)
                {
                    if (parent is WebControl)
                    {
                        OffsetY = -9;
                    }
                }

                if (obtelixCtrl != null)
                {
                    obtelixCtrl.Left = Convert.ToInt32(locationArr[0]);
                    obtelixCtrl.Top = Convert.ToInt32(locationArr[1]) + OffsetY;
                }
                else
                {
                    control.Style.Add(HtmlTextWriterStyle.Left, locationArr[0] + "px");
                    control.Style.Add(HtmlTextWriterStyle.Top, (Convert.ToInt32(locationArr[1]) + OffsetY) + "px");
                }
            }

            //停靠方式
            if (propHashTable.ContainsKey("Dock"))
            {
                string DockNum = (string)propHashTable["Dock"];

                // Docking runs after Size and Location, so a dock mode overrides the width, height
                // or position set above. Codes not listed are ignored.
                switch (DockNum)
                {
                    case "0":
                    case "4":
                        //0控件处于容器内的浮动位置(默认值)
                        //4 铺满，处于容器内的浮动位置
                        break;
                    case "1":
                        //1铺满宽度，处于容器下方
                        control.Style.Add(HtmlTextWriterStyle.VerticalAlign, "bottom");
                        control.Width = Unit.Percentage(100);
                        break;
                    case "2":
                        //2 全部铺满整个客户区
                        if (obtelixCtrl == null)
                        {
                            // Plain controls are pinned to 0,0 by replacing their CSS left and
                            // top.
                            control.Style.Remove(HtmlTextWriterStyle.Left);
                            control.Style.Add(HtmlTextWriterStyle.Left, "0px");
                            control.Style.Remove(HtmlTextWriterStyle.Top);
                            control.Style.Add(HtmlTextWriterStyle.Top, "0px");
                        }
                        else
                        {
                            obtelixCtrl.Left = 0;
                            // Obtelix controls go to the left edge. Their top is 0, unless the
                            // parent is a WebControl, in which case it is 21.
                            if (!(control.Parent is WebControl))
                            {
                                obtelixCtrl.Top = 0;
                            }
                            else
                                obtelixCtrl.Top = 21;
                        }
                        System.Web.UI.Control parent = control.Parent;

                        if (parent is WebControl)
                        {
                            WebControl webControl = parent as WebControl;

                            // A pixel-sized WebControl parent yields 99% of its width and 97% of
                            // its height, truncated, so a 400 x 300 px parent gives 396 x 291 px.
                            // Other unit types, or a parent that is not a WebControl, give 100%.
                            if (webControl.Width.Type == UnitType.Pixel)
                            {
                                control.Width = Unit.Pixel((int)(webControl.Width.Value * 0.99));
                            }
                            else
                            {
                                control.Width = Unit.Percentage(100);
                            }

                            if (webControl.Height.Type == UnitType.Pixel)
                            {
                                control.Height = Unit.Pixel((int)(webControl.Height.Value * 0.97));
                            }
                            else
                            {
                                control.Height = Unit.Percentage(100);
                            }
                        }
                        else
                        {
                            control.Width = Unit.Percentage(100);
                            control.Height = Unit.Percentage(100);
                        }
                        break;
                    case "3":
                        //3铺满高度，处于容器左方
                        control.Style.Add("Align", "left");
                        control.Height = Unit.Percentage(100);
                        break;
                    case "5":
                        //5铺满高度，处于容器右方
                        control.Style.Add("Align", "right");
                        control.Height = Unit.Percentage(100);
                        break;
                    case "6":
                        //6铺满宽度，处于容器顶部
                        control.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
                        control.Width = Unit.Percentage(100);
                        break;
                }
            }
        }

        /// <summary>
        /// 设置控件属性值
        /// </summary>
        /// <param name="propHashTable">属性哈希表</param>
        public virtual void SetControlPropHashtable(Hashtable propHashTable)
        {
            // Common properties are applied first. When Size was absent there, the height is
            // already 22 px and the width default below applies.
            SetControlCommonPropHashtable(this, propHashTable);

            if (!propHashTable.ContainsKey("Size"))
            {//设置默认值为214
                // This 214 px default replaces the 370 px that the Width getter would otherwise
                // report.
                this.Width = Unit.Pixel(214);
            }

            //实体
            if (propHashTable.ContainsKey("Entity"))
            {
                EntityID = System.Convert.ToInt32(propHashTable["Entity"]);
            }

            //关联字段
            if (propHashTable.ContainsKey("RefEntityCol"))
            {
                RefEntityColID = System.Convert.ToInt32(propHashTable["RefEntityCol"]);
            }

            //绑定实体
            if (propHashTable.ContainsKey("EntityCol"))
            {
                EntityColID = System.Convert.ToInt32(propHashTable["EntityCol"]);
            }

            //映射实体
            //MapEntityColID 双击或输入后立刻查询结果，自动填入的实体列
            if (propHashTable.ContainsKey("MapEntityCol") && RefEntityColID > 0)
            {
                // MapEntityCol is taken only when a positive RefEntityColID is already set, either
                // from this same table (read just above) or from earlier ViewState.
                MapEntityColID = System.Convert.ToInt32(propHashTable["MapEntityCol"]);
            }

            //保留对象集
            if (propHashTable.ContainsKey("Tag"))
            {
                this.Tag = (string)propHashTable["Tag"];
            }

            //名称
            if (propHashTable.ContainsKey("Name"))
            {
                // The inner control takes the plain name and the wrapper takes a prefixed ID. Name
                // "txtCode" gives InputControl "txtCode" and this control "ControlBase_txtCode".
                InputControl.ID = (string)propHashTable["Name"];
                this.ID = "ControlBase_" + InputControl.ID;
            }
            //事件列表
            if (propHashTable.ContainsKey("EventsNameList"))
            {
                Hashtable eventList = new Hashtable();

                string strEventList = (string)propHashTable["EventsNameList"];
                string[] eventValues = null;
                // EventsNameList holds vertical-tab separated entries, each "event\fhandler", so
                // "onclick\fsave()\vonblur\fcheck()" yields two pairs. Hashtable.Add throws on a
                // repeated event name, and the new table replaces any previous EventList.
                string[] eventsArr = strEventList.Split('\v');
                foreach (string eventText in eventsArr)
                {
                    eventValues = eventText.Split('\f');
                    eventList.Add(eventValues[0].ToString(), eventValues[1].ToString());
                }
                EventList = eventList;
            }
        }
        public virtual void SetControlValue(string propName, object value)
        {
            // Forwards to the reflection setter with InputControl as the target, so the property
            // name must exist on the inner control's runtime type.
            SetControlValue(InputControl, propName, value);
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="control"></param>
        /// <param name="propName"></param>
        /// <param name="value"></param>
        protected void SetControlValue(object control, string propName, object value)
        {
            // Sets a public property by name on the object's runtime type. InvokeMember throws
            // when no matching settable property accepts the value.
            control.GetType().InvokeMember(propName, System.Reflection.BindingFlags.SetProperty, null, control,
                                           new object[] { value });
        }

        /// <summary>
        /// 将控件的属性Mutinput加上*提示符
        /// </summary>
        /// <param name="control">控件名称</param>
        public static void SetMustInputFlatToCaption(WebControl control)
        {
            // Works on any WebControl through reflection. It needs a readable and writable string
            // Caption, plus an EntityColID property whose presence is checked but not its value.
            Type ctrlType = control.GetType();
            System.Reflection.PropertyInfo caption = ctrlType.GetProperty("Caption");

            if (caption != null)
            {
                string captionText = (string)caption.GetValue(control, null);

                // Blank captions are left unmarked. Each call on a non-blank caption appends
                // another red star.
                if (captionText.Trim().Length > 0)
                {
                    System.Reflection.PropertyInfo colidPropInfo = ctrlType.GetProperty("EntityColID");

                    if (colidPropInfo != null)
                    {
                        caption.SetValue(control, String.Format("{0}<font color=red >*</font>", captionText), null);
                    }
                }
            }
        }

        /// <summary>
        /// 字体转换
        /// </summary>
        /// <param name="s">字体字符串</param>
        /// <param name="font">字体</param>
        public static void StringConvertFont(string s, FontInfo font)
        {
            // Expects at least five vertical-tab separated fields: name, size in points, then
            // bold, italic and underline flags where "1" means on. "Arial\v9\v1\v0\v0" gives 9 pt
            // bold Arial.
            string[] fontArr = s.Split('\v');

            font.Name = fontArr[0];
            font.Size = FontUnit.Point((Convert.ToInt32(fontArr[1])));
            // Flags are only ever switched on, so a style already set on the FontInfo stays set
            // when its field is not "1".
            if (fontArr[2] == "1")
            {
                font.Bold = true;
            }
            if (fontArr[3] == "1")
            {
                font.Italic = true;
            }
            if (fontArr[4] == "1")
            {
                font.Underline = true;
            }
            // Strikeout is read from a sixth field, when one is stored.
            if (fontArr.Length > 5 && fontArr[5] == "1")
            {
                font.Strikeout = true;
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 控件编号
        /// </summary>
        public int ControlID
        {
            get
            {
                // Defaults to 0 until assigned; the value survives postbacks through ViewState.
                object objID = ViewState["ControlID"];
                if (objID != null)
                {
                    return (int)objID;
                }
                else
                    return 0;
            }
            set
            {
                ViewState["ControlID"] = value;
            }
        }

        /// <summary>
        /// 是否必填
        /// </summary>
        [Description("文本框中的内容是否必填。")]
        [Category("常规")]
        [DisplayName("必填项")]
        public virtual bool MustInput
        {
            get
            {
                object mustInput = ViewState["MustInput"];
                if (mustInput != null)
                {
                    return bool.Parse(mustInput.ToString());
                }
                return false;
            }
            set
            {
                ViewState["MustInput"] = value;

                // The star markup goes into lblarrow only when the value is true and the control
                // is enabled. A false value leaves lblarrow's text as it was.
                if (bool.Parse(value.ToString()) && this.Enabled == true)
                {
                    lblarrow.Text = "<font class=\"Star\" >*</font>";
                }
            }
        }


        [DisplayName("激活的")]
        [Category("常规")]
        [Description("Enabled属性，指示该控件是否激活的。")]
        public override bool Enabled
        {
            get
            {
                // Kept under this class's own ViewState key, separate from the base WebControl
                // state, and defaults to true. The setter also copies the value to InputControl by
                // reflection.
                object mustInput = ViewState["Enabled"];
                if (mustInput != null)
                {
                    return (bool)mustInput;
                }
                return true;
            }
            set
            {
                ViewState["Enabled"] = value;

                SetControlValue("Enabled", value);
            }
        }

        [DefaultValue("只读")]
        [Category("外观")]
        [DisplayName("只读")]
        public bool ReadOnly
        {
            get
            {
                object objReadOnly = ViewState["ReadOnly"];
                if (objReadOnly != null)
                {
                    return (bool)objReadOnly;
                }
                return false;
            }
            set
            {
                // Only stored in ViewState here; no method in this class reads it.
                ViewState["ReadOnly"] = value;
            }
        }

        /// <summary>
        /// EntityColId
        /// </summary>
        [Browsable(false)]
        public virtual int EntityColID
        {
            get
            {
                // This property, EntityID and RefEntityColID all read 0 when never set.
                object entityColID = ViewState["EntityColID"];

                if (entityColID != null)
                {
                    return (int)entityColID;
                }
                return 0;
            }

            set
            {
                ViewState["EntityColID"] = value;
            }
        }

        [Browsable(false)]
        public int EntityID
        {
            get
            {
                object entityID = ViewState["EntityID"];

                if (entityID != null)
                {
                    return (int)entityID;
                }
                return 0;
            }

            set
            {
                ViewState["EntityID"] = value;
            }
        }

        [Browsable(false)]
        public Hashtable EventList
        {
            get
            {
                // Holds the event-to-handler table built by SetControlPropHashtable; it is null
                // until one is assigned.
                object eventlist = ViewState["EventList"];

                if (eventlist != null)
                {
                    return (Hashtable)eventlist;
                }
                return null;
            }

            set
            {
                ViewState["EventList"] = value;
            }
        }

        public override Unit Height
        {
            get
            {
                // An unset height reads as 24 px, although SetControlCommonPropHashtable assigns
                // 22 px when no Size is given.
                if (base.Height.IsEmpty)
                {
                    return Unit.Pixel(24);
                }
                return base.Height;
            }
            set
            {
                base.Height = value;
                // Every height assignment is mirrored to InputControl, so InputControl must exist
                // first.
                this.InputControl.Height = value;
            }
        }

        public int Left
        {
            get
            {
                // Read back from the inline style text. The regex ignores case, so the "Left" key
                // written by the setter is found; an absent entry gives 10.
                return AbstractIntFromString(Style.Value, "Left");
            }
            set
            {
                Style.Remove(HtmlTextWriterStyle.Left);
                Style.Add("Left", string.Format("{0}px", value));
            }
        }

        public int MapEntityColID
        {
            get
            {
                return _MapEntityColID;
            }
            set
            {
                _MapEntityColID = value;
            }
        }

        /// <summary>
        /// 关联字段
        /// </summary>
        [Browsable(false)]
        public int RefEntityColID
        {
            get
            {
                object refColID = ViewState["RefEntityColID"];

                if (refColID != null)
                {
                    return (int)refColID;
                }
                return 0;
            }

            set
            {
                ViewState["RefEntityColID"] = value;
            }
        }

        public static Hashtable RightMessages
        {
            get
            {
                return null;
            }
        }

        [Description("按 TAB 键顺序确定该控件占用的索引。")]
        [Category("常规")]
        [DisplayName("TAB键顺序")]
        public override short TabIndex
        {
            get
            {
                // Tab order belongs to the inner control: reads and writes go straight to
                // InputControl, and the wrapper's own tab index is not used.
                return InputControl.TabIndex;
            }
            set
            {
                InputControl.TabIndex = value;
            }
        }

        /// <summary>
        /// Tag属性，显示数据时对象集，可为空。
        /// </summary>
        [Browsable(false)]
        public string Tag
        {
            get
            {
                object objTag = ViewState["Tag"];
                if (objTag != null)
                {
                    return (string)objTag;
                }
                else
                    return "";
            }
            set
            {
                ViewState["Tag"] = value;
            }
        }

        public int Top
        {
            get
            {
                // Parsed the same way as Left. A top of 41 from Location is stored as "41px" and
                // read back as 41.
                return AbstractIntFromString(Style.Value, "Top");
            }
            set
            {
                Style.Remove(HtmlTextWriterStyle.Top);
                Style.Add("Top", string.Format("{0}px", value));
            }
        }

        [DisplayName("可见性")]
        [Category("常规")]
        [Description("Visible属性，确定控件是可见还是隐藏")]
        public override bool Visible
        {
            get
            {
                // Defaults to true from this class's own ViewState entry. The setter also shows or
                // hides InputControl by reflection.
                object visible = ViewState["Visible"];
                if (visible != null)
                {
                    return (bool)visible;
                }
                return true;
            }
            set
            {
                ViewState["Visible"] = value;

                SetControlValue("Visible", value);
            }
        }

        public override Unit Width
        {
            get
            {
                // Reports 370 px when unset. The setter then resizes the inner control through the
                // virtual SetChildControlWidth, which a derived class can override.
                if (base.Width.IsEmpty)
                {
                    return Unit.Pixel(370);
                }
                return base.Width;
            }
            set
            {
                base.Width = value;

                SetChildControlWidth();
            }
        }

        [DisplayName("Blur")]
        [Category("客户端事件")]
        public string Blur
        {
            get
            {
                // Each client-event property from here on stores a script string under its own
                // ViewState key and reads back as empty when unset. No method in this class emits
                // them.
                object objBlur = ViewState["Blur"];

                if (objBlur != null)
                {
                    return (string)objBlur;
                }
                return "";
            }
            set
            {
                ViewState["Blur"] = value;
            }
        }

        [DisplayName("Click")]
        [Category("客户端事件")]
        public string Click
        {
            get
            {
                object objClick = ViewState["Click"];

                if (objClick != null)
                {
                    return (string)objClick;
                }
                return "";
            }
            set
            {
                ViewState["Click"] = value;
            }
        }

        [DisplayName("Focus")]
        [Category("客户端事件")]
        public string Focus
        {
            get
            {
                object objFocus = ViewState["Focus"];

                if (objFocus != null)
                {
                    return (string)objFocus;
                }
                return "";
            }
            set
            {
                ViewState["Focus"] = value;
            }
        }

        [DisplayName("KeyDown")]
        [Category("客户端事件")]
        public string KeyDown
        {
            get
            {
                object objKeyDown = ViewState["KeyDown"];

                if (objKeyDown != null)
                {
                    return (string)objKeyDown;
                }
                return "";
            }
            set
            {
                ViewState["KeyDown"] = value;
            }
        }

        [DisplayName("KeyPress")]
        [Category("客户端事件")]
        public string KeyPress
        {
            get
            {
                object objKeyPress = ViewState["KeyPress"];

                if (objKeyPress != null)
                {
                    return (string)objKeyPress;
                }
                return "";
            }
            set
            {
                ViewState["KeyPress"] = value;
            }
        }

        [DisplayName("KeyUp")]
        [Category("客户端事件")]
        public string KeyUp
        {
            get
            {
                object objKeyUp = ViewState["KeyUp"];

                if (objKeyUp != null)
                {
                    return (string)objKeyUp;
                }
                return "";
            }
            set
            {
                ViewState["KeyUp"] = value;
            }
        }

        #endregion

    }
}
