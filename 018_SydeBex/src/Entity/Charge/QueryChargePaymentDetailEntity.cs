/*
 * Describes one payment's detail result. The header class repeats the list entity's order, bill,
 * amount, payment-method and invoice fields, adds an invoice image link, and holds a list of
 * ChargePaymentDetailItemEntity lines. Each line records a payment ID, charge item, amount paid,
 * house, customer, billing period and remark. All properties are plain field wrappers, so nothing
 * here sums the lines or compares them with OrderAmount.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 查询缴费详情出参实体
    /// </summary>
    public class ChargePaymentDetailEntity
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
        /// 发票link
        /// </summary>
        string billJPGUrl;

        /// <summary>
        /// Starts null; a list exists only once a caller assigns one through ChargeDetail.
        /// </summary>
        List<ChargePaymentDetailItemEntity> chargeDetail;

        /// <summary>
        /// Order number accessor. The header carries the same fields as ChargePaymentListEntity up
        /// to BillNum, without the house and customer fields.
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
        /// Payment time stays a string, with no parsing or format check.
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
        /// Total for the whole order as a decimal, stored independently of the line amounts.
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
        /// Square type code as text; its field comment lists 1, 2, 3 and 30.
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
        /// Set to 1 when the order can be invoiced; 0 by default.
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

        /// <summary>
        /// Link to the invoice image, kept as plain text with no URL check.
        /// </summary>
        public string BillJPGUrl
        {
            get { return billJPGUrl; }
            set { billJPGUrl = value; }
        }

        /// <summary>
        /// The getter returns the same list instance that was assigned, so items a caller adds
        /// through it change this entity directly.
        /// </summary>
        public List<ChargePaymentDetailItemEntity> ChargeDetail
        {
            get
            {
                return chargeDetail;
            }
            set
            {
                chargeDetail = value;
            }
        }
    }

    /// <summary>
    /// 缴费详情出参实体
    /// </summary>
    public class ChargePaymentDetailItemEntity
    {
        /// <summary>
        /// 缴费记录ID
        /// </summary>
        long paymentID;
        /// <summary>
        /// 房屋收费ID
        /// </summary>
        long chargeItemID;

        /// <summary>
        /// 房屋收费名称
        /// </summary>
        string chargeItemName;

        /// <summary>
        /// 交费金额
        /// </summary>
        decimal chargePaid;

        /// <summary>
        /// 房屋
        /// </summary>
        long houseID;

        /// <summary>
        /// 房屋
        /// </summary>
        string houseName;

        /// <summary>
        /// 业主
        /// </summary>
        long customerID;

        /// <summary>
        /// 业主
        /// </summary>
        string customerName;

        /// <summary>
        /// 帐期开始日期
        /// </summary>
        string calcStartDate;

        /// <summary>
        /// 帐期结束日期
        /// </summary>
        string calcEndDate;
        /// <summary>
        /// 备注
        /// </summary>
        string remark;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free-text remark for the line.
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// Payment record ID of the line, as a long.
        /// </summary>
        public long PaymentID
        {
            get { return paymentID; }
            set { paymentID = value; }
        }

        /// <summary>
        /// Charge item ID; ChargeItemName holds its display name.
        /// </summary>
        public long ChargeItemID
        {
            get { return chargeItemID; }
            set { chargeItemID = value; }
        }

        public string ChargeItemName
        {
            get { return chargeItemName; }
            set { chargeItemName = value; }
        }

        /// <summary>
        /// Amount paid against this charge item, in decimal.
        /// </summary>
        public decimal ChargePaid
        {
            get { return chargePaid; }
            set { chargePaid = value; }
        }

        /// <summary>
        /// House ID is a long here, unlike the string HouseID on ChargePaymentListEntity and
        /// QueryChargePaymentEntity.
        /// </summary>
        public long HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }

        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }

        /// <summary>
        /// Customer ID reads 0 when not set.
        /// </summary>
        public long CustomerID
        {
            get { return customerID; }
            set { customerID = value; }
        }

        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }

        /// <summary>
        /// Billing period bounds are strings, so their format and order depend on whoever fills
        /// them.
        /// </summary>
        public string CalcStartDate
        {
            get { return calcStartDate; }
            set { calcStartDate = value; }
        }

        public string CalcEndDate
        {
            get { return calcEndDate; }
            set { calcEndDate = value; }
        }
    }
}
