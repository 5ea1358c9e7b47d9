using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A count of service requests by style, which the work-load charts filter.
    /// </summary>
    public class ServiceWorkLoadChartByStyleID : NSEntityBase
    {
    }
}
