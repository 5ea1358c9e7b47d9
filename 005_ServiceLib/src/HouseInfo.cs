/*
 * Reads resource rows from CRM_HouseInfo: a filtered listing, a name-to-ID lookup and an existence
 * check, the last two limited to ResKind '1'. findinfo builds a '#'-delimited string holding a
 * resource's ID, the concatenated names of its ancestor resources, and its linked customer's ID,
 * name and mobile phone. When no ancestor path is passed in, findinfo reads it from the resource
 * row first. It then queries the ancestors with parameters and finds the customer through joins.
 */
using COSystemLib;
using System;
using System.Linq;
using COSystemLib.Base;

namespace ServiceLib
{
    /// <summary>
    /// 客户物业对象
    /// </summary>
    public class HouseInfo : COSystemLib.BusinessBase
    {
        public HouseInfo()
            : base("CRM_HouseInfo")
        {
        }

        public System.Data.DataTable Query(string Condition)
        {
            // Condition is appended as-is after "Where 1=1", so it must begin with " And ..."; a
            // null Condition concatenates as empty and returns all rows.
            string sql = "Select A.* From CRM_HouseInfo A  WITH(NOLOCK) Where 1=1 " + Condition;
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 根据物业名称获取物业ID
        /// </summary>
        public long GetProjectID(string ProjectName){
            // The name may match ResName, HouseName or HouseShortName. With several matches the
            // first returned row wins, and no Order By fixes which one; no match returns 0.
            string sql = "Select A.* From CRM_HouseInfo A  WITH(NOLOCK) Where 1=1  And (A.ResName=@ProjectName OR A.HouseName=@ProjectName OR A.HouseShortName=@ProjectName ) And A.ResKind='1' ";
            ParameterList para = new ParameterList();
            para.addParameter("@ProjectName", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ProjectName));
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, para, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            else
                return 0;
        }

        /// <summary>
        /// 根据物业ID查看是否物业
        /// </summary>
        public bool IsProject(long ID)
        {
            // Goes through Query with the numeric ID formatted into the filter, and is true when
            // at least one row comes back.
            System.Data.DataTable dt = new ServiceLib.HouseInfo().Query(string.Format(" And A.ID={0} And A.ResKind='1' ", ID));
            return dt.Rows.Count > 0;            
        }


        /// <summary>
        /// 根据物业的ID，查找该物业各上级资源的名称及客户的基本资料
        /// 返回数据的字符串为：物业ID#各级资源名称#客户ID#客户名称#手机号码
        /// </summary>
        public string findinfo(long ResID, string AncestorID)
        {
            try
            {
                if (AncestorID == null)
                {
                    string ssql = "select * from CRM_HouseInfo where id=" + PublicFuction.CNullToStr(ResID);
                    System.Data.DataTable sTable = new System.Data.DataTable();
                    COSystemLib.DataSource.Query(ssql, null, sTable);
                    // Exactly one row is required; otherwise AncestorID becomes empty, Substring
                    // below throws, and the catch fallback is returned.
                    if (sTable.Rows.Count == 1)
                    {
                        AncestorID = PublicFuction.CNullToStr(sTable.Rows[0]["AncestorID"]);
                        AncestorID = AncestorID.Replace("|", "-");
                    }
                    else
                    {
                        AncestorID = string.Empty;
                    }
                }
                // Strips the first and last delimiter. Example: a stored "|1|5|9|" becomes
                // "-1-5-9-", then "1-5-9", then "1,5,9", which binds @ID0..@ID2.
                string Ch = AncestorID.Substring(1, AncestorID.Length - 2);
                Ch = Ch.Replace("-", ",");

                string[] ids = Ch.Split(',');
                string[] names = new string[ids.Length];
                ParameterList para = new ParameterList();
                for (int j = 0; j < ids.Length; j++)
                {
                    names[j] = "@ID" + j;
                    para.addParameter(names[j], System.Data.SqlDbType.VarChar, 0, ids[j]);
                }

                string sql = "select * from CRM_HouseInfo where ID in (" + string.Join(",", names) + ") order by ID";
                System.Data.DataTable dt = new System.Data.DataTable();
                COSystemLib.DataSource.Query(sql, para, dt);
                string Result = PublicFuction.CNullToStr(ResID) + "#";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Names are joined with no separator, in ID order rather than by depth in the
                    // path.
                    Result += PublicFuction.CNullToStr(dt.Rows[i]["ResName"]);
                }
                //查手机号码和客户名称
                sql = "select isnull(b.CustomerID,'') CustomerID,isnull(c.CustomerName,'') CustomerName,isnull(d.MobilePhone,'') MobilePhone from CRM_HouseInfo a  WITH(NOLOCK) \n left join CRM_MemberHouse b  WITH(NOLOCK) on a.ID=b.HouseID \n left join CRM_CustomerInfo c  WITH(NOLOCK) on b.CustomerID=c.CustomerID \n left join CRM_CustomerAddressInfo d  WITH(NOLOCK) on b.CustomerID=d.CustomerID \n where a.ID=" + PublicFuction.CNullToStr(ResID);
                System.Data.DataTable dt1 = new System.Data.DataTable();
                COSystemLib.DataSource.Query(sql, null, dt1);

                Result = Result + "#" + PublicFuction.CNullToStr(dt1.Rows[0]["CustomerID"]) + "#" + PublicFuction.CNullToStr(dt1.Rows[0]["CustomerName"]) + "#" + PublicFuction.CNullToStr(dt1.Rows[0]["MobilePhone"]);

                return Result;
            }
            catch
            {
                // Any failure returns the ID followed by "###", which is four fields where success
                // gives five.
                return PublicFuction.CNullToStr(ResID) + "###";

            }
        }



    }
}
