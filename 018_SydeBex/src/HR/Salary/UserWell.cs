/*
 * Reads and sets a user's personal base amounts held by the Welfare library. GetUserWell first
 * confirms the named base item exists, then looks up the user's row and returns its Money in a
 * one-entry dictionary under "WellMoney". SetUserWell resolves the user's position and grade and
 * validates each requested item against its input rules when system parameter 10402036 enables
 * that. It then serializes all items into one delimited DataInfo string. With IsVerify 1 it stops
 * after validation; otherwise it logs the string through SystemEHRLog and saves it with
 * Welfare.UserSave. Any problem returns "-1000" at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SydeBex.Entity.Message;
using HumanResourceLib.HumanInfo.BPM.Entity;
using HumanResourceLib.Salary;
using COSystemLib.Base;
using System.Data;
using COSystemLib.Ado;
using HumanResourceLib.HumanInfo;

   


namespace SydeBex.HR.Salary
{
    public class UserWell
    {
        public UserWell()
        { }

        /// <summary>
        /// 获取员工个人基数
        /// </summary>
        /// <param name="Req"></param>
        /// <returns></returns>
        public ResponseData GetUserWell(UserWellE Req)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            // Only 0 is rejected here; a negative UserID passes this check.
            if (Req.UserID == 0)
            {
                rd.NWRespCode = "-1000";
                rd.NWErrMsg = "员工UserID错误！";
                return rd;
            }

            if (Req.WellName == null || Req.WellName.Length == 0)
            {
                rd.NWRespCode = "-1000";
                rd.NWErrMsg = "基数项为空错误！";
                return rd;
            }
            // The item is checked globally first, so the two not-found messages separate an
            // unknown item from a user who has no value for it.
            DataTable dtWell = new Welfare().Query(" And A.WellName='"+Req.WellName.Replace("'", "''")+"'");
            if(dtWell==null ||dtWell.Rows.Count==0)
            {
                rd.NWRespCode = "-1000";
                rd.NWErrMsg = "基数项不存在！";
                return rd;
            }
            DataTable dataTable = new Welfare().UserWell(" And A.UserID=" + Req.UserID + " And b.WellName='" + Req.WellName.Replace("'", "''") + "' ");
            
           
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                rd.NWRespCode = "-1000";
                rd.NWErrMsg = "个人基数项不存在！";
            }
            else
            {
                // Only the first matching row's Money is used. Success here is "100", whereas
                // SetUserWell uses "1000".
                var WellMoney = PublicFuction.CNullToDec(dataTable.Rows[0]["Money"]);
                rd.NWErrMsg = "成功";
                rd.NWRespCode = "100";
                Dictionary<string,decimal> DIC=new Dictionary<string,decimal>();
                DIC.Add("WellMoney", WellMoney);
                rd.Record.Add(DIC);
            }
            return rd;
        }

        /// <summary>
        /// 个人基数设置
        /// </summary>
        /// <param name="Req"></param>
        /// <returns></returns>
        public ResponseData SetUserWell(UserWellMutiE Req)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();
            //处理需要添加的字段
            long UserID = Req.UserID;
            string Business = string.Empty;
            string GradeLevel = string.Empty;
            // For a positive UserID, position and grade codes come from the user record. Request
            // names are used later only when these come back empty, so the record takes
            // precedence.
            if (UserID > 0)
            {
                DataTable UserTable = new DataTable();

                UserTable = new SystemUsers().findUser(UserID.ToString());//获取职位信息
                if (UserTable.Rows.Count == 0)
                {
                    rd.NWRespCode = "-1000";
                    rd.NWErrMsg = "员工不存在！";
                    return rd;
                }
                Business = UserTable.Rows[0]["Business"].ToString();
                GradeLevel = UserTable.Rows[0]["GradeLevel"].ToString();
              //当传入职位和职级的时候，以培训的数据为主
            }

            // UserID 0 is accepted only in verify mode. Negative IDs pass this check and skip the
            // user lookup above.
            if (Req.IsVerify != 1 &&UserID == 0)
            {
                rd.NWRespCode = "-1000";
                rd.NWErrMsg = "员工UserID错误！";
                return rd;
            }
            if (Req.WellArray.Length == 0)
            {
                rd.NWRespCode = "-1000";
                rd.NWErrMsg = "基数没有值！";
                return rd;
            }
            string DataInfo = string.Empty; 

            // Item checks run only when the first value is "1" and IsForceSet is false. A "1" in
            // the second value therefore skips all checks outside verify mode.
            bool IsOptionLimit = new SystemParamValue().getParamValue("10402036", "1").Equals("1") ? true : false;// 选项控制和范围控制
            bool IsForceSet = new SystemParamValue().getParamValue("10402036", "2").Equals("1") ? true : false;// 强制基数设置的时候仍然验证合法性

            // Verify mode clears IsForceSet, so checking there depends on the option-limit setting
            // alone.
            if (Req.IsVerify == 1)//验证的时候全部需要进行验证提示
            {
                IsForceSet = false;
            }
            foreach (UserWellArrE item in Req.WellArray)
            {
                //判断设置项是否存在 如果不存在则
                DataTable WellORGRO = new Welfare().Query(" And WellName ='" + (item.WellName ?? string.Empty).Replace("'", "''") + "'");
                if(WellORGRO.Rows.Count==0)
                {
                    rd.NWRespCode = "-1000";
                    rd.NWErrMsg = "基数" + item.WellName + "不存在！";
                    return rd;
                }
                // InputType 1 means a fixed option list and 2 means a min/max range chosen by
                // position and grade. Any other type gets no value check.
                int InputType = PublicFuction.CNullToInt(WellORGRO.Rows[0]["InputType"]);
                int WellID = PublicFuction.CNullToInt(WellORGRO.Rows[0]["ID"]);
                string WellValue = item.WellValue;
                if (IsOptionLimit && !IsForceSet)
                {
                    //选项基数比较

                    if (InputType == 1)
                    {
                        //基数为选项型验证
                        DataTable dtInuptOption= new Welfare().GetInputSetting(WellID.ToString(), "1");
                        bool IsOption = false;
                        string OptionValue=string.Empty;
                        // Values are compared as decimals, so "5" matches an option stored as
                        // 5.00. Options are listed with format "0.##", so 5 and 7.5 become "5,7.5"
                        // once the trailing comma is cut.
                        foreach (DataRow dr in dtInuptOption.Rows)
                        {
                            if(PublicFuction.CNullToDec(dr["InputValue"])==PublicFuction.CNullToDec(WellValue))
                            {
                                IsOption = true;

                            }
                            OptionValue = OptionValue + PublicFuction.CNullToDec(dr["InputValue"].ToString()).ToString("0.##")+",";
                        }
                        OptionValue = OptionValue.Substring(0, OptionValue.Length - 1);
                        if(!IsOption)
                        {
                            rd.NWRespCode = "-1000";
                            rd.NWErrMsg = "基数" + item.WellName + ",对应的值" + WellValue + "不符合输入规则，请输入"+ OptionValue + "其中的值！";
                            return rd;
                        }
                    }

                    if (InputType == 2)
                    {
                        //都不提交判断
                        if (UserID == 0 && string.IsNullOrEmpty(Req.BusinessName) && string.IsNullOrEmpty(Req.GradeLevelName))
                        {
                            rd.NWRespCode = "-1000";
                            rd.NWErrMsg = "基数" + item.WellName + ",需要设置时至少提供职位，职级中的一项！";
                            return rd;
                        }
                        //职位提交的时候 进行输入性验证 先成功后失败
                        if (!string.IsNullOrEmpty(Req.BusinessName))
                        {
                            //判断职位是否存在
                            DataTable BusinessTable = new SystemParamValue().GetParamValueName("10400501");
                            // The request's position name is looked up among the names in
                            // parameter 10400501. An unknown name fails even when the user record
                            // already supplied a position.
                            DataRow[] drList = BusinessTable.Select(" ParamValueName='" + Req.BusinessName + "'");
                            if (drList.Length == 0)
                            {
                                rd.NWRespCode = "-1000";
                                rd.NWErrMsg = "基数" + item.WellName + ",需要设置时提供正确的职位！";
                                return rd;
                            }
                            else
                            {
                                if(string.IsNullOrEmpty(Business))
                                {
                                    Business = drList[0]["ParamValue"].ToString();
                                }

                            }
                        }
                        //职级提交的时候 进行输入性验证 先成功后失败
                        if (!string.IsNullOrEmpty(Req.GradeLevelName))
                        {
                            // The same lookup is done for the grade name against parameter
                            // 1040051170.
                            DataTable GradeLevelTable = new SystemParamValue().GetParamValueName("1040051170");
                            DataRow[] gradedr = GradeLevelTable.Select(" ParamValueName='" + Req.GradeLevelName + "'");
                            if (gradedr.Length == 0)
                            {
                                rd.NWRespCode = "-1000";
                                rd.NWErrMsg = "基数" + item.WellName + ",需要设置时提供正确的职级！";
                                return rd;
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(GradeLevel))
                                {
                                    GradeLevel = gradedr[0]["ParamValue"].ToString();
                                }
                            }
                        }
                        //判断数值 是否在设置的范围内
                        //选项基数比较
                        DataTable dtInuptValue = new Welfare().GetInputSetting(WellID.ToString(), "2");
                        DataRow[] drForCheck = new DataRow[0];
                        // With both codes known, the rule must match both; with one known, only
                        // that column is matched. With neither known, no rows are selected and the
                        // value goes unchecked.
                        if (!string.IsNullOrEmpty(Business) && !string.IsNullOrEmpty(GradeLevel))
                        {
                            //都存在的情况下要查询
                            drForCheck = dtInuptValue.Select("BusinessID = '" + Business + "' And GradeLevelID = '" + GradeLevel + "'");
                        }
                        if (!string.IsNullOrEmpty(Business) && string.IsNullOrEmpty(GradeLevel))
                        {
                            drForCheck = dtInuptValue.Select("BusinessID = '" + Business + "'");
                        }
                        if (string.IsNullOrEmpty(Business) &&  !string.IsNullOrEmpty(GradeLevel))
                        {
                            drForCheck = dtInuptValue.Select("GradeLevelID = '" + GradeLevel + "'");
                           
                        }
                        // The first matching rule's bounds are inclusive. With a 3–8 range, 8
                        // passes and 8.5 fails with a message listing both limits.
                        if(drForCheck.Length>0)
                        {
                            decimal minValue = PublicFuction.CNullToDec(drForCheck[0]["MinValue"]);
                            decimal maxValue = PublicFuction.CNullToDec(drForCheck[0]["MaxValue"]);
                            if(PublicFuction.CNullToDec(WellValue)<minValue ||PublicFuction.CNullToDec(WellValue)>maxValue)
                            {
                                rd.NWRespCode = "-1000";
                                rd.NWErrMsg = "基数" + item.WellName + ",对应的值" + WellValue + "不符合输入规则，请输入"+minValue.ToString("0.##")+"与"+maxValue.ToString("0.##")+"之间的值！";
                                return rd;
                            }
                        }
                    }
                }

                // Each record is name∝value pairs joined by § and ended by " ζ". StartDate, when
                // given, is prefixed to every record. For example, UserID 12, WellID 3 and value
                // 500 without a date give "UserID∝12§WellID∝3§Money∝500 ζ".
                if (!string.IsNullOrEmpty(Req.StartDate))
                {
                    DataInfo = DataInfo + "StartDate∝" + Req.StartDate + "§";
                }
                DataInfo = DataInfo + "UserID∝" + UserID + "§WellID∝" + WellID + "§Money∝" + WellValue + " ζ";
            }
            // Drops only the final ζ, so the string ends in the space that preceded it.
            DataInfo = DataInfo.Substring(0, DataInfo.Length - 1);


            // Verify mode returns here, after all items have passed, without logging or saving.
            if (Req.IsVerify == 1)
            {
                rd.NWRespCode = "1000";
                rd.NWErrMsg = "基数设置验证通过！";
                return rd;
            }

            //添加修改记录
            new HumanResourceLib.HumanInfo.SystemEHRLog().add(DataInfo, "105020", UserID.ToString(), "员工基数设置");
            ReturnCode DataBack=new Welfare().UserSave(DataInfo, "通过接口设置数据");
            // A positive Code from UserSave counts as success; zero or below returns its Message
            // after the failure text.
            if(DataBack.Code>0)
            {
               
                rd.NWRespCode = "1000";
                rd.NWErrMsg = "设置成功！";
                return rd;
            }
            else
            {
                rd.NWRespCode = "-1000";
                rd.NWErrMsg = "设置失败！失败原因"+DataBack.Message;
                return rd;
            }

        }
    }
}
