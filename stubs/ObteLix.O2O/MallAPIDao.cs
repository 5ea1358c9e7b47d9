// Stand-in for ObteLix.O2O.Mall.Dao.MallAPIDao of the O2O mall platform, whose orders are kept by that
// platform and not by this program. Its log lines go to the program's log; no order can be booked here.
using System;

namespace ObteLix.O2O.Mall.Dao
{
    public class MallAPIDao
    {
        private readonly COSystemLib.Log.Logger logger = new COSystemLib.Log.Logger();

        /// <summary>Logs a line of the mall's payment notices; level 2 marks a failure.</summary>
        public void AddLog(string message, int level = 1)
        {
            if (level == 2)
            {
                logger.LogException(message);
            }
            else
            {
                logger.LogMessage(message);
            }
        }

        /// <summary>Books the payment of a mall order on the O2O platform.</summary>
        public int OrderCharge(string outTradeNo, string tradeNo, string tradeStatus)
        {
            throw new InvalidOperationException("No O2O mall platform is reachable: order " + outTradeNo + " was not booked");
        }
    }
}
