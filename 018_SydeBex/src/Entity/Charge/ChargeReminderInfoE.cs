/*
 * Holds reminder counts for a precinct and user: how many need reminding, how many have been
 * reminded, and how many today.
 */
using System.Web;



namespace SydeBex.Entity.Charge
{
    public class ChargeReminderInfoE
    {


        public long PrecinctID { get; set; }


        public long UserID { get; set; }


        public long NeedReminderNum { get; set; }


        public long HasReminderNum { get; set; }


        public long HasReminderNumToday { get; set; }


    }
}
