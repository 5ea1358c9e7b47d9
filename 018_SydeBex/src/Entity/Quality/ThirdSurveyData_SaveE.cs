/*
 * Bundles a customer id and name, a house name, a survey date and survey data into one plain
 * get/set object with no validation. SurveyDate and SurveyData are both strings, so the date
 * format and the layout of the data are whatever the writer supplies, and nothing here parses
 * them. Unset strings read as null, and an unset CustomerID reads as 0.
 */
namespace SydeBex.Entity.Quality
{
    public class ThirdSurveyData_SaveE
    {
        private long customerID;

        public long CustomerID
        {
            get
            {
                return customerID;
            }
            set
            {
                customerID = value;
            }
        }

        private string customerName;

        public string CustomerName
        {
            get
            {
                return customerName;
            }
            set
            {
                customerName = value;
            }
        }

        private string houseName;

        public string HouseName
        {
            get
            {
                return houseName;
            }
            set
            {
                houseName = value;
            }
        }

        private string surveyDate;

        public string SurveyDate
        {
            get
            {
                return surveyDate;
            }
            set
            {
                surveyDate = value;
            }
        }

        private string surveyData;

        public string SurveyData
        {
            get
            {
                return surveyData;
            }
            set
            {
                surveyData = value;
            }
        }
    }
}
