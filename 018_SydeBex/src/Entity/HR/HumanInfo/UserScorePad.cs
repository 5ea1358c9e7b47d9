/*
 * Models a score lookup. UserScoreReq names the user, and UserScorePad answers with a current
 * score plus a history grouped by year, where each UserScoreListGroupYear holds a yearly total and
 * its UserScoreList change entries. The classes only store values, and nothing here totals, orders
 * or checks them.
 */
namespace SydeBex.Entity.HR.HumanInfo
{
    public class UserScoreReq
    {
        private string userID;
        public string UserID
        {
            get { return userID; }
            set { userID = value; }
        }
    }

    public class UserScorePad
    { 
        private string currentScore;
        public string CurrentScore
        {
            get { return currentScore; }
            set { currentScore = value; }
        }
        /// <summary>
        /// ScoreListByYear is null until assigned, so an empty history can be told apart from a
        /// missing one only if an empty array is set.
        /// </summary>
        private UserScoreListGroupYear[] scoreListByYear;
        public UserScoreListGroupYear[] ScoreListByYear
        {
            get { return scoreListByYear; }
            set { scoreListByYear = value; }
        }

    }

    public class UserScoreListGroupYear
    {
        /// <summary>
        /// Year is nullable, so a group may carry no year at all. YearScore is a decimal, but the
        /// per-entry Score and ChangeScore are strings, so comparing or summing entries needs
        /// parsing first.
        /// </summary>
        private int? year;
        public int? Year
        {
            get { return year; }
            set { year = value; }
        }

        private decimal yearScore;
        public decimal YearScore
        {
            get { return yearScore; }
            set { yearScore = value; }
        }

        private UserScoreList[] scoreList;
        public UserScoreList[] ScoreList
        {
            get { return scoreList; }
            set { scoreList = value; }
        }
    }
    public class UserScoreList
    {
        private string score;
        public string Score
        {
            get { return score; }
            set { score = value; }
        }

        private string changeScore;
        public string ChangeScore
        {
            get { return changeScore; }
            set { changeScore = value; }
        }

        private string changeReason;
        public string ChangeReason
        {
            get { return changeReason; }
            set { changeReason = value; }
        }

        private string changeTime;
        public string ChangeTime
        {
            get { return changeTime; }
            set { changeTime = value; }
        }

    }

}
