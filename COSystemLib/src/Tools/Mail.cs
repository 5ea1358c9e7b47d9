using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;
using COSystemLib.Log;

namespace COSystemLib.Tools
{
    /// <summary>
    /// Sends mail over SMTP. A subclass fills the sender's settings in ConfigMailSettings and the
    /// receivers in GetToAddressList.
    /// </summary>
    public class Mail
    {
        public Mail()
        {
            EmailServerPort = 25;
        }

        public string FromAddress { get; set; }

        public string FromName { get; set; }

        public string Password { get; set; }

        public string SMTPAddress { get; set; }

        public int EmailServerPort { get; set; }

        /// <summary>The SMTP login; the sender's address when empty.</summary>
        public string EmailUserName { get; set; }

        /// <summary>Sets the sender's settings; false when they could not be had and nothing is to be sent.</summary>
        public virtual bool ConfigMailSettings()
        {
            return true;
        }

        /// <summary>The addresses a mail goes to.</summary>
        public virtual List<string> GetToAddressList()
        {
            return new List<string>();
        }

        /// <summary>
        /// Sends one HTML mail to all the addresses of GetToAddressList on a pool thread; the caller
        /// does not wait. Nothing is sent when the settings or the addresses are missing.
        /// </summary>
        public void SendMailBatchAsync(string subject, string body)
        {
            System.Threading.Tasks.Task.Run(() => SendMailBatch(subject, body));
        }

        private void SendMailBatch(string subject, string body)
        {
            try
            {
                if (!ConfigMailSettings())
                {
                    return;
                }
                List<string> addresses = GetToAddressList();
                if (addresses == null || addresses.Count == 0 || string.IsNullOrEmpty(SMTPAddress) || string.IsNullOrEmpty(FromAddress))
                {
                    return;
                }
                Send(addresses, subject, body);
            }
            catch (Exception ex)
            {
                new ServiceLogger().LogException("Mail: " + subject, ex);
            }
        }
    

        /// <summary>
        /// Sends one HTML mail to one address and waits: Code 100 when sent, -1 with the reason
        /// when the settings are missing or the server refused it.
        /// </summary>
        public Base.ReturnCode SendMail(string toAddress, string subject, string body)
        {
            if (!ConfigMailSettings() || string.IsNullOrEmpty(SMTPAddress) || string.IsNullOrEmpty(FromAddress))
            {
                return new Base.ReturnCode(-1, "no mail settings");
            }
            try
            {
                Send(new List<string> { toAddress }, subject, body);
                return new Base.ReturnCode(100, string.Empty);
            }
            catch (Exception ex)
            {
                return new Base.ReturnCode(-1, ex.Message);
            }
        }

        /// <summary>One HTML mail (UTF-8) from the configured sender to the given addresses, through the configured server.</summary>
        private void Send(List<string> addresses, string subject, string body)
        {
            using (MailMessage message = new MailMessage())
            using (SmtpClient client = new SmtpClient(SMTPAddress, EmailServerPort))
            {
                message.From = new MailAddress(FromAddress, FromName, Encoding.UTF8);
                foreach (string address in addresses)
                {
                    if (!string.IsNullOrEmpty(address))
                    {
                        message.To.Add(address);
                    }
                }
                message.Subject = subject;
                message.SubjectEncoding = Encoding.UTF8;
                message.Body = body;
                message.BodyEncoding = Encoding.UTF8;
                message.IsBodyHtml = true;
                client.Credentials = new NetworkCredential(string.IsNullOrEmpty(EmailUserName) ? FromAddress : EmailUserName, Password);
                client.Send(message);
            }
        }
    }
}
