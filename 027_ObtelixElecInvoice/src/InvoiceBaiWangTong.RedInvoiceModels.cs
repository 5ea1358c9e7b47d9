/*
 * Declares five data-holder classes nested in the partial InvoiceBaiWangTong class. Each is built
 * only from private backing fields and public get/set properties with nothing in between. A caller
 * fills an instance by assigning properties and reads the same values back; nothing here
 * validates, converts, trims or links one property to another. Every value is kept as a string
 * except hzxxbxlInfo.fyxm, which is typed as object. No constructors are declared, so a new
 * instance starts with every property null, and properties can be assigned in any order.
 */
using Newtonsoft.Json;
using System.Web;

namespace Obtelix.ElecInvoice
{
    public partial class InvoiceBaiWangTong
    {
        /// <summary>
        /// Holds sixteen values: fifteen strings plus the object-typed fyxm. Each property only
        /// stores and returns its backing field, so an unset property reads as null. No property is
        /// checked against any other.
        /// </summary>
        public class hzxxbxlInfo
        {

            /// <summary>
            /// Each backing field is private and is reached only through the property of the same
            /// stem below; renaming a property without its field still compiles, but leaves the
            /// pair harder to match.
            /// </summary>
            private string xhField;

            private string fpdmField;

            private string fphmField;

            private string sqlxField;

            private string szlbField;

            private string dslbzField;

            private string gfmcField;

            private string gfshField;

            private string xfmcField;

            private string xfshField;

            private string hjjeField;

            private string zhslField;

            private string hjseField;

            private string sqlyField;

            private string zsfsField;

            /// <summary>
            /// Typed as object rather than string, so any value, including a collection or another
            /// class instance, can be assigned without a cast; code that reads it back must check
            /// the runtime type itself.
            /// </summary>
            private object fyxmField;

            /// <summary>
            /// Property names are lower-case and carry no JsonProperty attribute, so if Json.NET
            /// serializes this class with default settings, each name is used exactly as written as
            /// a key; renaming or recasing one changes that key.
            /// </summary>
            public string xh
            {
                get
                {
                    return this.xhField;
                }
                // The setter stores the value as given, so null, empty and whitespace strings are
                // all kept rather than rejected, here and in every other setter in this file.
                set
                {
                    this.xhField = value;
                }
            }

            /// <summary>
            /// fpdm and fphm also appear in invoicePush, but the two classes share no base type or
            /// conversion, so values must be copied across property by property.
            /// </summary>
            public string fpdm
            {
                get
                {
                    return this.fpdmField;
                }
                set
                {
                    this.fpdmField = value;
                }
            }

            public string fphm
            {
                get
                {
                    return this.fphmField;
                }
                set
                {
                    this.fphmField = value;
                }
            }

            public string sqlx
            {
                get
                {
                    return this.sqlxField;
                }
                set
                {
                    this.sqlxField = value;
                }
            }

            public string szlb
            {
                get
                {
                    return this.szlbField;
                }
                set
                {
                    this.szlbField = value;
                }
            }

            public string dslbz
            {
                get
                {
                    return this.dslbzField;
                }
                set
                {
                    this.dslbzField = value;
                }
            }

            public string gfmc
            {
                get
                {
                    return this.gfmcField;
                }
                set
                {
                    this.gfmcField = value;
                }
            }

            /// <summary>
            /// gfsh and xfsh recur in DownLoadContent as separate properties; nothing in this file
            /// copies values between the two classes.
            /// </summary>
            public string gfsh
            {
                get
                {
                    return this.gfshField;
                }
                set
                {
                    this.gfshField = value;
                }
            }

            public string xfmc
            {
                get
                {
                    return this.xfmcField;
                }
                set
                {
                    this.xfmcField = value;
                }
            }

            public string xfsh
            {
                get
                {
                    return this.xfshField;
                }
                set
                {
                    this.xfshField = value;
                }
            }

            /// <summary>
            /// Kept as text like the other values here, so whatever digits, decimal places or sign
            /// the caller writes are stored unchanged; no rounding or parsing happens in this
            /// class.
            /// </summary>
            public string hjje
            {
                get
                {
                    return this.hjjeField;
                }
                set
                {
                    this.hjjeField = value;
                }
            }

            public string zhsl
            {
                get
                {
                    return this.zhslField;
                }
                set
                {
                    this.zhslField = value;
                }
            }

            public string hjse
            {
                get
                {
                    return this.hjseField;
                }
                set
                {
                    this.hjseField = value;
                }
            }

            public string sqly
            {
                get
                {
                    return this.sqlyField;
                }
                set
                {
                    this.sqlyField = value;
                }
            }

            public string zsfs
            {
                get
                {
                    return this.zsfsField;
                }
                set
                {
                    this.zsfsField = value;
                }
            }

            /// <summary>
            /// The getter hands back the same reference that was assigned, so later changes made to
            /// that object are visible through this property without setting it again.
            /// </summary>
            public object fyxm
            {
                get
                {
                    return this.fyxmField;
                }
                set
                {
                    this.fyxmField = value;
                }
            }
        }


        /// <summary>
        /// Holds fifteen string properties, count through zzstsgl, using the same plain
        /// field-and-property pattern; each starts as null and keeps whatever text is assigned.
        /// </summary>
        public class fyxmRed
        {

            /// <summary>
            /// Stored as a string, not an integer, so a caller must turn a number into text before
            /// assigning it and parse it back after reading.
            /// </summary>
            private string countField;

            private string spmcField;

            private string ggxhField;

            private string dwField;

            /// <summary>
            /// The class has no computed members, so spsl, dj, je, sl and se are each set
            /// independently and nothing recalculates one when another changes.
            /// </summary>
            private string spslField;

            private string djField;

            private string jeField;

            private string slField;

            private string seField;

            private string hsbzField;

            private string spbmField;

            private string zxbmField;

            private string yhzcbsField;

            private string lslbsField;

            private string zzstsglField;


            public string count
            {
                get
                {
                    return this.countField;
                }
                set
                {
                    this.countField = value;
                }
            }

            public string spmc
            {
                get
                {
                    return this.spmcField;
                }
                set
                {
                    this.spmcField = value;
                }
            }

            public string ggxh
            {
                get
                {
                    return this.ggxhField;
                }
                set
                {
                    this.ggxhField = value;
                }
            }

            public string dw
            {
                get
                {
                    return this.dwField;
                }
                set
                {
                    this.dwField = value;
                }
            }

            public string spsl
            {
                get
                {
                    return this.spslField;
                }
                set
                {
                    this.spslField = value;
                }
            }

            public string dj
            {
                get
                {
                    return this.djField;
                }
                set
                {
                    this.djField = value;
                }
            }

            public string je
            {
                get
                {
                    return this.jeField;
                }
                set
                {
                    this.jeField = value;
                }
            }

            public string sl
            {
                get
                {
                    return this.slField;
                }
                set
                {
                    this.slField = value;
                }
            }

            public string se
            {
                get
                {
                    return this.seField;
                }
                set
                {
                    this.seField = value;
                }
            }

            public string hsbz
            {
                get
                {
                    return this.hsbzField;
                }
                set
                {
                    this.hsbzField = value;
                }
            }

            /// <summary>
            /// Stored verbatim as text, so leading zeros or any letters in the assigned value are
            /// preserved exactly.
            /// </summary>
            public string spbm
            {
                get
                {
                    return this.spbmField;
                }
                set
                {
                    this.spbmField = value;
                }
            }

            public string zxbm
            {
                get
                {
                    return this.zxbmField;
                }
                set
                {
                    this.zxbmField = value;
                }
            }

            public string yhzcbs
            {
                get
                {
                    return this.yhzcbsField;
                }
                set
                {
                    this.yhzcbsField = value;
                }
            }

            public string lslbs
            {
                get
                {
                    return this.lslbsField;
                }
                set
                {
                    this.lslbsField = value;
                }
            }

            public string zzstsgl
            {
                get
                {
                    return this.zzstsglField;
                }
                set
                {
                    this.zzstsglField = value;
                }
            }
        }




        /// <summary>
        /// Holds eleven string values, kpzdbs through ys, with no logic. Like the other classes it
        /// has no constructor, so each property stays null until it is assigned.
        /// </summary>
        public class DownLoadContent
        {

            private string kpzdbsField;

            private string fplxdmField;

            private string yqztField;

            /// <summary>
            /// tkrq_q and tkrq_z are plain strings; this class neither parses nor compares them, so
            /// their format and any rule relating the two are left to the caller.
            /// </summary>
            private string tkrq_qField;

            private string tkrq_zField;

            private string gfshField;

            private string xfshField;

            private string xxbbhField;

            private string xxbfwField;

            private string yhField;

            private string ysField;

            public string kpzdbs
            {
                get
                {
                    return this.kpzdbsField;
                }
                set
                {
                    this.kpzdbsField = value;
                }
            }

            public string fplxdm
            {
                get
                {
                    return this.fplxdmField;
                }
                set
                {
                    this.fplxdmField = value;
                }
            }

            public string yqzt
            {
                get
                {
                    return this.yqztField;
                }
                set
                {
                    this.yqztField = value;
                }
            }

            /// <summary>
            /// The underscore is part of the property name as written, so under Json.NET default
            /// naming the serialized key keeps it too.
            /// </summary>
            public string tkrq_q
            {
                get
                {
                    return this.tkrq_qField;
                }
                set
                {
                    this.tkrq_qField = value;
                }
            }

            public string tkrq_z
            {
                get
                {
                    return this.tkrq_zField;
                }
                set
                {
                    this.tkrq_zField = value;
                }
            }

            public string gfsh
            {
                get
                {
                    return this.gfshField;
                }
                set
                {
                    this.gfshField = value;
                }
            }

            public string xfsh
            {
                get
                {
                    return this.xfshField;
                }
                set
                {
                    this.xfshField = value;
                }
            }

            public string xxbbh
            {
                get
                {
                    return this.xxbbhField;
                }
                set
                {
                    this.xxbbhField = value;
                }
            }

            public string xxbfw
            {
                get
                {
                    return this.xxbfwField;
                }
                set
                {
                    this.xxbfwField = value;
                }
            }

            public string yh
            {
                get
                {
                    return this.yhField;
                }
                set
                {
                    this.yhField = value;
                }
            }

            public string ys
            {
                get
                {
                    return this.ysField;
                }
                set
                {
                    this.ysField = value;
                }
            }
        }


        /// <summary>
        /// Holds five strings: fpdm, fphm, type, phone and email. Nothing checks that phone or
        /// email is well formed or that either is present, so an instance with both null is
        /// accepted here.
        /// </summary>
        public class invoicePush
        {

            private string fpdmField;

            private string fphmField;

            /// <summary>
            /// type is a plain string, so any text can be assigned; no set of allowed values is
            /// enforced in this class.
            /// </summary>
            private string typeField;

            private string phoneField;

            private string emailField;

            public string fpdm
            {
                get
                {
                    return this.fpdmField;
                }
                set
                {
                    this.fpdmField = value;
                }
            }

            public string fphm
            {
                get
                {
                    return this.fphmField;
                }
                set
                {
                    this.fphmField = value;
                }
            }

            public string type
            {
                get
                {
                    return this.typeField;
                }
                set
                {
                    this.typeField = value;
                }
            }

            public string phone
            {
                get
                {
                    return this.phoneField;
                }
                set
                {
                    this.phoneField = value;
                }
            }

            public string email
            {
                get
                {
                    return this.emailField;
                }
                set
                {
                    this.emailField = value;
                }
            }
        }

        /// <summary>
        /// Holds four strings: nsrsbh, hzfpxxqrdid, loginName and xsfnsrsbh. The mixed casing of
        /// loginName is kept as written and would appear that way under Json.NET default naming,
        /// unlike the all-lower-case names elsewhere in this file.
        /// </summary>
        public class QueryRedInvoice
        {

            /// <summary>
            /// nsrsbh and xsfnsrsbh are separate fields with no link between them; setting one
            /// leaves the other unchanged, and it stays null if never set.
            /// </summary>
            private string nsrsbhField;

            private string hzfpxxqrdidField;

            private string loginNameField;

            private string xsfnsrsbhField;

            public string nsrsbh
            {
                get
                {
                    return this.nsrsbhField;
                }
                set
                {
                    this.nsrsbhField = value;
                }
            }

            /// <summary>
            /// Stored as a string, so an identifier with leading zeros or letters keeps its exact
            /// text instead of being converted to a number.
            /// </summary>
            public string hzfpxxqrdid
            {
                get
                {
                    return this.hzfpxxqrdidField;
                }
                set
                {
                    this.hzfpxxqrdidField = value;
                }
            }

            public string loginName
            {
                get
                {
                    return this.loginNameField;
                }
                set
                {
                    this.loginNameField = value;
                }
            }

            public string xsfnsrsbh
            {
                get
                {
                    return this.xsfnsrsbhField;
                }
                set
                {
                    this.xsfnsrsbhField = value;
                }
            }
        }
    }
}
