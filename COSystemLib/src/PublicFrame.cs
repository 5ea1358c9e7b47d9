

namespace COSystemLib
{
    public class PublicFrame
    {
        /// <summary>A message made fit to show in a page or a script: no line breaks, no single quotes.</summary>
        public string GetReplacedMessage(string message)
        {
            if (message == null)
            {
                return string.Empty;
            }
            return message.Replace("\r", " ").Replace("\n", " ").Replace("'", "\"");
        }
    

        /// <summary>
        /// The value of one condition of a page's bound condition ("key￡value§key￡value"), or ""
        /// when it has none.
        /// </summary>
        public string GetParaValueByName(string condition, string name)
        {
            foreach (string item in (condition ?? string.Empty).Split('§'))
            {
                int pos = item.IndexOf('￡');
                if (pos > 0 && item.Substring(0, pos).Trim() == name)
                {
                    return item.Substring(pos + 1);
                }
            }
            return string.Empty;
        }

        private readonly System.Web.SessionState.HttpSessionState session;

        public PublicFrame()
        {
        }

        /// <summary>A frame for the user of a session.</summary>
        public PublicFrame(System.Web.SessionState.HttpSessionState session)
        {
            this.session = session;
        }

        /// <summary>Whether the user of the session is the super operator "admin", who sees every house.</summary>
        public bool IsSuperOperator()
        {
            return session != null && session["UserName"] != null && session["UserName"].ToString().Equals("admin");
        }
    }
}
