/*
 * Holds string response codes for API replies; SUCCESS equals the "0000" literal that the other
 * classes set directly.
 */
namespace SydeBex
{
    /// <summary>
    /// API响应码常量类
    /// </summary>
    public static class RespCode
    {
        public const string SUCCESS = "0000";
        public const string ERROR = "-999";
        public const string BAD_REQUEST_ERROR = "-998";
        public const string UPDATING = "-997";
        public const string INVALIDUSER = "-111";
    }
}
