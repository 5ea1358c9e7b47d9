/*
 * Provides static entry points that find a used-invoice record and pass print and cancel requests
 * on to InvoiceBaiWang. The requests are passed on only when the IsHNBill check returns 2.
 * Otherwise those calls return an empty string and contact no service.
 */
using COSystemLib.Ado;
using COSystemLib.Base;

namespace Obtelix.ElecInvoice
{
    public class ElecInvoiceImpl
    {
        /// <summary>
        /// Returns the record ID that GetInvoiceIDBillNum finds for the type, number, code and
        /// parking lot. It returns 0 when that value does not convert to a positive number.
        /// </summary>
        public static long DestUsedID(string BillType, string BillNum, string BillCode, long ParkingLotID)
        {
            long BillUsedID = 0;
            PublicTools t = new PublicTools();
            object o = t.GetInvoiceIDBillNum(BillType, BillNum, BillCode, ParkingLotID);
            if (PublicFuction.CNullToInt(o) > 0)
            {
                BillUsedID = PublicFuction.CNullToInt(o);
            }
            return BillUsedID;
        }

        #region 电子票据打印
        public static string BillPrint(string BillType, string BillNum, string BillCode, long ParkingLotID)
        {

            long BillUsedID = 0;
            string sResult = "";
            PublicTools t = new PublicTools();
        
            object o = t.GetInvoiceIDBillNum(BillType, BillNum, BillCode, ParkingLotID);
            if (PublicFuction.CNullToInt(o) > 0)
            {
                BillUsedID = PublicFuction.CNullToInt(o);
            }
            
            // The print request goes out only when IsHNBill returns 2. Any other result leaves
            // sResult empty.
            if (COSystemLib.Base.PublicFuction.CNullToInt( t.IsHNBill("30350164","20"))==2)
            {
                InvoiceBaiWang bw = new InvoiceBaiWang();
                sResult = bw.PrintInfo(BillType, BillNum, BillCode);
            }
            return sResult;
            
        }

      

        #endregion

        #region 电子票据冲红
        public static string BillCancel(long BillUsedID)
        {
           
            string sResult = "";
            // Uses the same gate as BillPrint. CancelInvoice then sends an invalidation request
            // for this ID and returns "200" or the failure message.
            if (COSystemLib.Base.PublicFuction.CNullToInt(t.IsHNBill("30350164", "20")) == 2)
            {
                InvoiceBaiWang bw = new InvoiceBaiWang();
                sResult = bw.CancelInvoice(BillUsedID);
            }
            return sResult;

        }

        #endregion

   
        /// <summary>
        /// Static field shared by every call. As a static initializer it is set before BillCancel
        /// first reads it, even though it is declared below the methods.
        /// </summary>
        static PublicTools t = new PublicTools();

    }
}
