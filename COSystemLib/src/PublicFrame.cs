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
    }
}
