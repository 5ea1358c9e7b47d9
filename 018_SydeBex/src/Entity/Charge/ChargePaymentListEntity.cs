/*
 * Holds one row of a payment-list result: order and bill numbers, payment time, amount, square
 * type, payment method, invoice flag and number. It also carries house, customer and
 * payment-record identifiers. Each property reads or writes its own backing field with no checks,
 * except PaidType, which is an auto-property.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 查询缴费列表出参
    /// </summary>
    public class ChargePaymentListEntity
    {
        /// <summary>
        /// 订单号
        /// </summary>
       string orderNo;
  
        /// <summary>
        /// 账单号
        /// </summary>
       string billNo;
        /// <summary>
        /// 缴费时间
        /// </summary>
       string orderPayTime;
        /// <summary>
        /// 总金额
        /// </summary>
       decimal orderAmount;
    
        /// <summary>
        /// 广场类型ID(1幸福 2分享 3一拖三 30 前期物业)
        /// </summary>
       string squareTypeID;
       /// <summary>
       /// 支付方式
       /// </summary>
       string payTypeName;
       /// <summary>
       /// 是否可开票(1是)
       /// </summary>
       int isCanBill;
       /// <summary>
       /// 发票号
       /// </summary>
       string billNum;
       /// <summary>
       /// 房屋
       /// </summary>
       public string HouseID
       {
           // House is kept as text here, while ChargePaymentDetailItemEntity stores HouseID as a
           // long, so moving values between them needs a conversion.
           get { return houseID; }
           set { houseID = value; }
       }
       string houseID;

       /// <summary>
       /// 使用范围
       /// </summary>
       public string HouseName
       {
           get { return houseName; }
           set { houseName = value; }
       }
       string houseName;

       /// <summary>
       /// 业主
       /// </summary>
       public long CustomerID
       {
           get { return customerID; }
           set { customerID = value; }
       }

       /// <summary>
       /// The explicit 0 equals the long default, so an unset customer reads as 0.
       /// </summary>
       long customerID = 0;

       /// <summary>
       /// 业主姓名
       /// </summary>

       public string CustomerName
       {
           get { return customerName; }
           set { customerName = value; }
       }
       string customerName;

       /// <summary>
       /// 业主类别
       /// </summary>
       public string CustomerKind
       {
           get { return customerKind; }
           set { customerKind = value; }
       }
       string customerKind;

       /// <summary>
       /// 交费记录ID
       /// </summary>
       public long ChargePaymentID
       {
           get { return chargePaymentID; }
           set { chargePaymentID = value; }
       }

       /// <summary>
       /// Identifies the payment record as a long and reads 0 when not set.
       /// </summary>
       long chargePaymentID;
       /// <summary>
       /// 是否线上交费、方便微信退款2018/4/16
       /// </summary>
       public int PaidType { get; set; }
       /// <summary>
       /// Accessor for orderNo. The private fields declared above the house properties back the
       /// properties from here to the end of the class.
       /// </summary>
       public string OrderNo
        {
            get
            {
                return orderNo;
            }
            set
            {
                this.orderNo = value;
            }
        }

        public string BillNo
        {
            get
            {
                return this.billNo;
            }
            set
            {
                this.billNo = value;
            }
        }

        /// <summary>
        /// Payment time is kept as a string, so its format is whatever the writer supplies, and no
        /// date parsing happens here.
        /// </summary>
        public string OrderPayTime
        {
            get
            {
                return orderPayTime;
            }
            set
            {
                this.orderPayTime = value;
            }
        }

        /// <summary>
        /// Amount is a decimal, so money values keep exact base-10 digits.
        /// </summary>
        public decimal OrderAmount
        {
            get
            {
                return orderAmount;
            }
            set
            {
                orderAmount = value;
            }
        }

        /// <summary>
        /// Square type is text. Per its field comment, 1, 2, 3 and 30 are the listed codes.
        /// </summary>
        public string SquareTypeID
        {
            get
            {
                return squareTypeID;
            }
            set
            {
                squareTypeID = value;
            }
        }

        public string PayTypeName
        {
            get
            {
                return payTypeName;
            }
            set
            {
                payTypeName = value;
            }
        }

        /// <summary>
        /// 1 marks an order that can be invoiced; 0 is the default when unset.
        /// </summary>
        public int IsCanBill
        {
            get
            {
                return isCanBill;
            }
            set
            {
                isCanBill = value;
            }
        }

        /// <summary>
        /// Invoice number, kept apart from BillNo, which holds the bill number.
        /// </summary>
        public string BillNum
        {
            get
            {
                return billNum;
            }
            set
            {
                billNum = value;
            }
        }

    }
}
