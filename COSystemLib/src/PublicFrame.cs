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
    }
}
