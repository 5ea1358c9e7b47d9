/*
 * Builds a user's score history grouped by year. QueryGroupByYear yields one row per year in
 * column YearList, and for each of those years a second Query fetches that year's change records.
 * Each change record is formatted into a UserScoreList with a rounded score, a signed change, a
 * reason and a timestamp. Changes whose ChangeReason is not "0" are summed into the year's total,
 * while reason-"0" rows display the configured base score instead. CurrentScore is the
 * CurrentScore of the first record read across all years, and the result is wrapped in a
 * ReturnCode with Code 100.
 */
using System.Collections.Generic;
using System.Linq;
using SydeBex.Entity.HR.HumanInfo;
using COSystemLib.Base;
using COSystemLib.Ado;
using SydeBex.Entity.Message;
using System.Data;


namespace SydeBex.HR.HumanInfo
{
    /// <summary>
    /// 员工写实体
    /// </summary>
    public class UserScore
    {
        public UserScore()
        { }

        /// <summary>
        /// 根据ID获取员工体系分明细信息
        /// </summary>
        /// <returns></returns>
        public ReturnCode GetScoreList(long UserID)
        {
            ReturnCode RD = new ReturnCode();

            //检索条件
            string Condition = " UserID = " + UserID;
            DataTable UserTable = new HumanResourceLib.HumanInfo.UserScore().QueryGroupByYear(Condition);

            UserScorePad LT = new UserScorePad();

            // When the user has no yearly rows, CurrentScore is "0" and ScoreListByYear is null
            // rather than an empty array.
            if (UserTable == null || UserTable.Rows.Count==0)
            {
                LT.CurrentScore = "0";
                LT.ScoreListByYear = null;
            }
            else
            {
                //剪掉第一个 用户当前分数（取当前第一条分数变化记录的当前分数）
                bool IsSubCtrl = true;
                string TotalScore = "0";
                // Read once before the loops. If it comes back as an empty string, reason-"0" rows
                // show "100" instead.
                string DefaultScore = new SystemParamValue().getParamValue("10400582", "2");//用户体系分基数
                List<UserScoreListGroupYear> UserScoreListGroupYears = new List<UserScoreListGroupYear>() ;

                foreach (DataRow dr in UserTable.Rows)
                {
                    List<UserScoreList> ScoreList = new List<UserScoreList>();
                    //用户体系分 历史变化列表
                    DataTable UserScoreTable = new HumanResourceLib.HumanInfo.UserScore().Query( " And A.UserID = " + UserID + " And Year(A.CreateDate) = " + PublicFuction.CNullToInt(dr["YearList"]));
                    UserScoreListGroupYear UserScoreListGroupYear = new UserScoreListGroupYear();
                    decimal YearScore = 0;
                    foreach (DataRow dr1 in UserScoreTable.Rows)
                    {
                        UserScoreList UserScore = new UserScoreList();
                        UserScore.Score = (decimal.Round(PublicFuction.CNullToDec(dr1["CurrentScore"].ToString()),2)).ToString();
                        //剪掉第一次数据显示
                        if (IsSubCtrl)
                        {
                            TotalScore = UserScore.Score;
                            IsSubCtrl = false;
                        }

                        // If the raw ChangeScore text is exactly "0.00", it stays "0.00".
                        // Otherwise ChangeType "1" prefixes "+", "0" prefixes "-", and any other
                        // value adds no sign. For example, ChangeType 0 with ChangeScore 3.456
                        // gives "-3.46".
                        UserScore.ChangeScore = (dr1["ChangeScore"].ToString()) == "0.00" ? "0.00": ((dr1["ChangeType"].ToString() == "1") ? "+" : ((dr1["ChangeType"].ToString() == "0") ? "-" : "")) + decimal.Round(PublicFuction.CNullToDec(dr1["ChangeScore"].ToString()), 2).ToString();
                        UserScore.ChangeReason = PublicFuction.CNullToStr(dr1["ChangeReasonName"].ToString());
                        UserScore.ChangeTime = PublicFuction.CNullToDate(dr1["CreateDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");//CreateDate

                        ScoreList.Add(UserScore);

                        //设置排序基数未零的数据
                        if (dr1["ChangeReason"].ToString() != "0")
                        {
                            YearScore += PublicFuction.CNullToDec(UserScore.ChangeScore);
                        }
                        else
                        {
                            // Reason-"0" rows display the base score in place of their change
                            // amount.
                            UserScore.ChangeScore = DefaultScore == "" ? "100" : DefaultScore;//默认基数100 可在参数设置
                        }
                    }
                    UserScoreListGroupYear.ScoreList = ScoreList.ToArray();
                    UserScoreListGroupYear.Year = PublicFuction.CNullToInt(dr["YearList"]);
                    // The year total is rounded to two places after all of that year's rows have
                    // been summed.
                    UserScoreListGroupYear.YearScore =  decimal.Round(YearScore,2);
                    UserScoreListGroupYears.Add(UserScoreListGroupYear);
                }

                LT.ScoreListByYear = UserScoreListGroupYears.ToArray();

                LT.CurrentScore = TotalScore;
            }
            RD.Code = 100;
            RD.ReturnData = LT;
            return RD;
        }

    }
}
