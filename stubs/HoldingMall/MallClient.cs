// Stand-in for the client of the holding company's mall (控股商城), from which a stock-in bill announced by
// a message (its Id and DataCode) is read. No mall platform is reachable from here, so the call fails the
// way a call to an unreachable platform does.
using System;

namespace HoldingMall
{
    public class MallClient
    {
        /// <summary>The stock-in bill the mall announced, as the mall's JSON.</summary>
        public string GetStoreHouseBill(long id, string dataCode)
        {
            throw new InvalidOperationException("No mall platform is reachable: stock-in bill " + dataCode + " was not read");
        }
    }
}
