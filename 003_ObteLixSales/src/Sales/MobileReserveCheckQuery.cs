/*
 * Carries an ID, an integer IsSubmitCheck flag and a CheckOpinion text.
 */
using ObteLix.Interface;

namespace ObteLix.Sales.Sales
{
    public class MobileReserveCheckQuery
    {
        public long ID { get; set; }
        public int IsSubmitCheck { get; set; }
        public string CheckOpinion { get; set; }
    }
}
