/*
 * Pairs a string customerId with an externalUserId, while UnBind_QW_Req carries customerId as an
 * int, so moving between them needs conversion.
 */
namespace SydeBex.Entity.Charge
{
    public class UnBind_QW_Rep
    {
        private string _customerId;

        public string customerId
        {
            get { return _customerId; }
            set { _customerId = value; }
        }
        private string _externalUserId;

        public string externalUserId
        {
            get { return _externalUserId; }
            set { _externalUserId = value; }
        }

    }

}
