/*
 * Timer that carries an ID and an int Param, readable in an Elapsed handler by casting the sender
 * to TaskTimer.
 */
namespace SydeBex
{
    public class TaskTimer : System.Timers.Timer
    {
        private long id;

        private int param;

        public long ID
        {
            get { return id; }
            set { id = value; }
        }

        public int Param
        {
            get { return param; }
            set { param = value; }
        }
    }
}
