/*
 * Copies every field of a UserEvalutionE, including UserID, into a Hashtable keyed by field name
 * and hands it to Evaluation.InsertImport. The message InsertImport returns becomes NWErrMsg, and
 * the integer it passes back through its ref argument becomes NWRespCode as text.
 */
using SydeBex.Entity.HR.HumanInfo;
using System.Collections;

namespace SydeBex.HR.HumanInfo
{
    public class UserEvaluation
    {
        public UserEvaluation()
        { }

     
        public ResponseData SetEvaluation(UserEvalutionE userEvalutionE)
        {
            ResponseData Rd = new ResponseData();
            Hashtable table = new Hashtable();
            table["UserName"] = userEvalutionE.UserName;
            table["CertificateName"] = userEvalutionE.CertificateName;
            table["PostTitle"] = userEvalutionE.PostTitle;
            table["Year"] = userEvalutionE.Year;
            table["Kind"] = userEvalutionE.Kind;
            table["KindDate"] = userEvalutionE.KindDate;
            table["Evaluation"] = userEvalutionE.Evaluation;
            table["EvaluatorUserName"] = userEvalutionE.EvaluatorUserName;
            table["EvaluatorCertificateName"] = userEvalutionE.EvaluatorCertificateName;
            table["EvaluatorScore"] = userEvalutionE.EvaluatorScore;
            table["IsInterview"] = userEvalutionE.IsInterview;
            table["Remark"] = userEvalutionE.Remark;
            //调用之前先导入用户
            table["UserID"] = userEvalutionE.UserID;
            // Starts at 0. InsertImport may overwrite it through the ref argument, and whatever
            // value it holds afterwards is sent back as the response code.
            int result=0;
            Rd.NWErrMsg = new HumanResourceLib.HumanInfo.Evaluation().InsertImport(table, ref result);

            Rd.NWRespCode = result.ToString();
            return Rd;
        }



      

    }


   
}
