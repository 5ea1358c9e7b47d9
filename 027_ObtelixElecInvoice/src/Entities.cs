/*
 * Plain data holders for an electronic invoice request: a generic envelope with an endpoint URL,
 * two key strings and routing codes, a bill wrapper that pairs a transaction code with content, a
 * per-bill record of template, instance, serial and payer identifiers, and two flat sets of
 * numbered string form fields. None of the types has behaviour. Every property is an auto-property
 * that stays null until assigned, so whatever code fills or serializes these objects decides which
 * fields are required. The three generic types take their payload through an unconstrained type
 * parameter, so they can be nested, for example
 * WQYPostEntity<WQYBillEntity<WQYContent<billWQYContent>>>.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Envelope for one call, with the endpoint and both key strings beside the payload and routing
    /// codes. The key properties are plain strings, and nothing in this class uses them to sign or
    /// encrypt. contentType is a string too, so the listed kinds travel as the text "1", "2" or
    /// "3".
    /// </summary>
    public class WQYPostEntity<T>
    {
        /// <summary>
        /// 接口URL
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 企业私钥
        /// </summary>
        public string companyPriKey { get; set; }

        /// <summary>
        /// 公司开放平台公钥
        /// </summary>
        public string platFormPubKey { get; set; }

        /// <summary>
        /// 具体内容
        /// </summary>
        public T content { get; set; }

        /// <summary>
        /// 接入类型
        /// </summary>
        public string accessType { get; set; }

        /// <summary>
        /// 企业编号
        /// </summary>
        public string enterpriseCode { get; set; }

        /// <summary>
        /// 平台编号
        /// </summary>
        public string thirdPlatformCode { get; set; }

        /// <summary>
        /// 请求流水号
        /// </summary>
        public string reqMsgId { get; set; }

        /// <summary>
        /// 交易码
        /// </summary>
        public string businessCode { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        public string productCode { get; set; }

        /// <summary>
        /// 内容类型  1.json  2.xml 3.其他
        /// </summary>
        public string contentType { get; set; }
    }

    /// <summary>
    /// Minimal wrapper that pairs a transaction code with a payload. Unlike WQYPostEntity it
    /// carries no URL, keys or routing codes, so on its own it names no endpoint.
    /// </summary>
    public class WQYBillEntity<T>
    {
        /// <summary>
        /// 交易码
        /// </summary>
        public string businessCode { get; set; }

        /// <summary>
        /// Payload of any type, with no summary and no default, so it stays null until set.
        /// </summary>
        public T content { get; set; }
    }

    /// <summary>
    /// One bill instance: template number, instance serial number, calling system's serial number
    /// and payer, with the template's field values in billContent. All identifiers are strings, so
    /// numeric-looking values such as "007" keep their leading zeros as given.
    /// </summary>
    public class WQYContent<T>
    {
        /// <summary>
        /// 发票模板编号
        /// </summary>
        public string billTemplateNo { get; set; }

        /// <summary>
        /// 发票模板实例流水号 
        /// </summary>
        public string billNum { get; set; }

        /// <summary>
        /// 业务系统流水号
        /// </summary>
        public string busiSerialNum { get; set; }

        /// <summary>
        /// 缴费人编号
        /// </summary>
        public string payer { get; set; }

        /// <summary>
        /// Holds the numbered form fields, such as billWQYContent or biilContentGARVOLOR.
        /// </summary>
        public T billContent { get; set; }
    }
    /// <summary>
    /// Flat set of numbered form fields, each a nullable string. It declares input_0 through
    /// input_9 and input_14 through input_48, which is 45 properties in all. It has no input_10 to
    /// input_13, so values for those numbers have no property here.
    /// </summary>
    public class billWQYContent
    {
        /// <summary>
        /// Declaration order is not numeric: input_4 comes first and input_0 comes tenth. Look a
        /// field up by its number, not by its position.
        /// </summary>
        public string input_4 { get; set; }
        public string input_9 { get; set; }
        public string input_5 { get; set; }
        public string input_6 { get; set; }
        public string input_7 { get; set; }
        public string input_8 { get; set; }
        public string input_1 { get; set; }
        public string input_2 { get; set; }
        public string input_3 { get; set; }
        public string input_0 { get; set; }
        public string input_14 { get; set; }
        public string input_15 { get; set; }
        public string input_16 { get; set; }
        public string input_17 { get; set; }
        public string input_18 { get; set; }
        public string input_19 { get; set; }
        public string input_20 { get; set; }
        public string input_21 { get; set; }
        public string input_22 { get; set; }
        public string input_23 { get; set; }
        public string input_24 { get; set; }
        public string input_25 { get; set; }
        public string input_26 { get; set; }
        public string input_27 { get; set; }
        public string input_28 { get; set; }
        public string input_29 { get; set; }
        public string input_30 { get; set; }
        public string input_31 { get; set; }
        public string input_32 { get; set; }
        public string input_33 { get; set; }
        public string input_34 { get; set; }
        public string input_35 { get; set; }
        public string input_36 { get; set; }
        public string input_37 { get; set; }
        public string input_38 { get; set; }
        public string input_39 { get; set; }
        public string input_40 { get; set; }
        public string input_41 { get; set; }
        public string input_42 { get; set; }
        public string input_43 { get; set; }
        public string input_44 { get; set; }
        public string input_45 { get; set; }
        public string input_46 { get; set; }
        public string input_47 { get; set; }
        public string input_48 { get; set; }
    }
    /// <summary>
    /// Second numbered field set, with no gaps: input_0 through input_52, 53 string properties.
    /// They are declared out of numeric order, since input_5, input_22 and input_19 sit away from
    /// their neighbours.
    /// </summary>
    public class biilContentGARVOLOR
    {
        /// <summary>
        /// Like billWQYContent, every field here is a string with no default, so a field that is
        /// left unset stays null.
        /// </summary>
        public string input_0 { get; set; }
        public string input_1 { get; set; }
        public string input_2 { get; set; }
        public string input_3 { get; set; }
        public string input_4 { get; set; }
        public string input_6 { get; set; }
        public string input_7 { get; set; }
        public string input_8 { get; set; }
        public string input_9 { get; set; }
        public string input_5 { get; set; }
        public string input_10 { get; set; }
        public string input_11 { get; set; }
        public string input_12 { get; set; }
        public string input_13 { get; set; }
        public string input_22 { get; set; }
        public string input_14 { get; set; }
        public string input_15 { get; set; }
        public string input_19 { get; set; }
        public string input_16 { get; set; }
        public string input_17 { get; set; }
        public string input_18 { get; set; }
        public string input_20 { get; set; }
        public string input_21 { get; set; }
        public string input_23 { get; set; }
        public string input_24 { get; set; }
        public string input_25 { get; set; }
        public string input_26 { get; set; }
        public string input_27 { get; set; }
        public string input_28 { get; set; }
        public string input_29 { get; set; }
        public string input_30 { get; set; }
        public string input_31 { get; set; }
        public string input_32 { get; set; }
        public string input_33 { get; set; }
        public string input_34 { get; set; }
        public string input_35 { get; set; }
        public string input_36 { get; set; }
        public string input_37 { get; set; }
        public string input_38 { get; set; }
        public string input_39 { get; set; }
        public string input_40 { get; set; }
        public string input_41 { get; set; }
        public string input_42 { get; set; }
        public string input_43 { get; set; }
        public string input_44 { get; set; }
        public string input_45 { get; set; }
        public string input_46 { get; set; }
        public string input_47 { get; set; }
        public string input_48 { get; set; }
        public string input_49 { get; set; }
        public string input_50 { get; set; }
        public string input_51 { get; set; }
        /// <summary>
        /// input_52 is the highest number in either class, four past billWQYContent's last field,
        /// input_48.
        /// </summary>
        public string input_52 { get; set; }

    }

}
