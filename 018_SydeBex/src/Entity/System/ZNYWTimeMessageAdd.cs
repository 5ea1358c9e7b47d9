/*
 * Holds a target phone number and a message text as two strings, stored as given with no format or
 * length checks.
 */
namespace SydeBex.Entity.System
{
    public class ZNYWTimeMessageAdd
    {
            private string _toUserPhone;
            public string ToUserPhone
            {
                set { _toUserPhone = value; }
                get { return _toUserPhone; }
            }
            private string _content;
            public string Content
            {
                set { _content = value; }
                get { return _content; }
            }
    }
}
