using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A row of Sr_GetServiceImageList: a service request with its pictures.
    /// </summary>
    public class ServiceImage : NSEntityBase
    {
    }
}
