/*
 * Holds four string values as auto-properties; each is null until assigned.
 */
namespace ServiceLib.Entity
{
    public class VisitInvite
    {
        public string UUID { get; set; }
        public string Code { get; set; }
        public string Data { get; set; }
        public string Message { get; set; }
    }
}
