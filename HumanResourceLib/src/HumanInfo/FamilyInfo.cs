using System;
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>The family members of the employees (HR_FamilyInfo) and the kinds of relation (HR_FamilyRelation).</summary>
    public class FamilyInfo : BusinessBase
    {
        private static readonly string[] FamilyColumns = { "UserID", "MemberName", "Relation", "RelationId", "Age", "Birthday", "WorkDep", "Phone", "Mobile", "Addresss", "ZipCode", "HISID" };

        public FamilyInfo()
            : base("HR_FamilyInfo")
        {
        }

        /// <summary>The kinds of relation that the condition (" And ...") picks.</summary>
        public DataTable RelationSet(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from HR_FamilyRelation with(nolock) where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>The family members (alias A) that the condition (" And ...") picks.</summary>
        public DataTable Query(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from HR_FamilyInfo A with(nolock) where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>
        /// Saves the records of the text ("column∝value" pairs joined by "§", each record ended by "ζ"): a record with an ID
        /// rewrites that member, one without adds him. Code 100 when all are saved, else the failure.
        /// </summary>
        public ReturnCode Save(string records)
        {
            foreach (string record in (records ?? string.Empty).Split('ζ'))
            {
                Hashtable pairs = PublicFunction.Str2HashTable(record);
                Hashtable columns = new Hashtable();
                foreach (string column in FamilyColumns)
                {
                    if (pairs.ContainsKey(column))
                    {
                        columns[column] = pairs[column];
                    }
                }
                if (columns.Count == 0)
                {
                    continue;
                }
                long id = PublicFuction.CNullToInt64(pairs["ID"]);
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
                int code = submit(id > 0 ? OperatorType.Update : OperatorType.Add, columns, id > 0 ? "And ID=@ID" : null, id > 0 ? pl : null);
                if (code < 0)
                {
                    return new ReturnCode(code, "家庭信息保存失败！");
                }
            }
            return new ReturnCode(100, "成功");
        }

        /// <summary>Deletes the family member the HR system knows by that ID. Code 100 when done, else the failure.</summary>
        public ReturnCode DeleteForHIS(string HISID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HISID", SqlDbType.VarChar, 100, HISID);
            ReturnCode rc = DataSource.Execute("delete from HR_FamilyInfo where HISID = @HISID", pl);
            return rc.Code < 0 ? rc : new ReturnCode(100, "成功");
        }
    }
}
