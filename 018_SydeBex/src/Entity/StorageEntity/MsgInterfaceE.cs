/*
 * Plain data shapes with no logic: a success, code and message response, a bill message body, and
 * two NC sync records. MsgInterfaceE declares no members.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    public class MsgInterfaceE
    {
    }

    /// <summary>
    /// Property names stay lowercase as written, so any name-based serializer sees them exactly so.
    /// </summary>
    public class ResponseJson
    {
        public bool success { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
    }
    public class StoreHouseBillMsgBody
    {
        public string sGuid { get; set; }
        public long Id { get; set; }
        public string Business { get; set; }
        public int Action { get; set; }
        public string DataCode { get; set; }

    }
    public class NCSyncE
    {
        public string dcno { get; set; }

    }
    /// <summary>
    /// Holds a per-asset int State and ErrorMsg alongside the asset code and card code.
    /// </summary>
    public class NCSyncAssetCodeE
    {
        public string AssetCode { get; set; }
        public string CardCode { get; set; }
        public int State { get; set; }
        public string ErrorMsg { get; set; }
    }
}
