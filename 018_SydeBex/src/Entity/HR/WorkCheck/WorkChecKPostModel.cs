/*
 * Pairs a user ID with an integer year on an NSEntityBase subclass.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.HR.WorkCheck
{
    public class WorkChecKPostModel: NSEntityBase
    {
        public long UserID { get; set; }
        public int CheckYear { get; set; }
    }
}
