/*
 * Manages customers linked to a sales clue. It lists the linked customers through a stored
 * procedure and adds a link from a '§'-separated, URL-encoded "key=value" string. Adding reuses a
 * matching existing customer or creates one, then records the link and turns result codes into
 * user messages. Deleting removes the link row found through the clue's main customer. Add and
 * delete report failures in ReturnCode: thrown exceptions become Code -999 with a replaced
 * message.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using WyglClass.Tenement;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 客户关联
    /// </summary>
    public class SalesClueRelationCustomer : NSDAOBase
    {
        /// <summary>
        /// 将"键=值"形式的字符串拆分为哈希表
        /// </summary>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // The input is split into items on p_1, and each item is split on p_2. For example,
            // "ClueID=5§CustomerName=A%20B" with decoding gives ClueID="5" and CustomerName="A B".
            char[] itemSeparator = new char[] { p_1 };
            char[] valueSeparator = new char[] { p_2 };
            Hashtable ht = new Hashtable();
            string[] items = condition_string.Split(itemSeparator);
            for (int i = 0; i < items.Length; i++)
            {
                string[] pair = items[i].Split(valueSeparator);
                // Items without a separator are skipped. Only the text between the first and
                // second p_2 becomes the value, so anything after a second p_2 is dropped.
                if (pair.Length < 2)
                {
                    continue;
                }
                string key = pair[0];
                string value = pair[1];
                // Only values are URL-decoded; keys are used exactly as split.
                if (need_decode) value = HttpUtility.UrlDecode(value);
                if (key.Length > 0)
                {
                    // Empty keys are ignored. A repeated key makes Hashtable.Add throw, and
                    // callers do not catch that here.
                    ht.Add(key, value);
                }
            }
            return ht;
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="ClueID"></param>
        /// <returns></returns>
        public NSList<SalesCustomerClueRelationCustomerEntity> GetRelationCustomerList(long ClueID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ClueID", System.Data.SqlDbType.BigInt, 8, ClueID);
            DataTable dtList = new DataTable();
            // The raw rows go through CustomerInfo.DecryptPhoneForSales before they are wrapped in
            // the entity list.
            DataSource.RunProc("Sales_CustomerClue_GetRelationCustomer", list, dtList);
            return new NSList<SalesCustomerClueRelationCustomerEntity>(new CustomerInfo().DecryptPhoneForSales(dtList));
        }

        #region 新增关联
        public ReturnCode AddRelationCustomer(string insert_string)
        {
            DataTable dtList = new DataTable();
            ReturnCode result = new ReturnCode();
            Hashtable ht = new Hashtable();
            // Parsing runs outside the try block, so a null insert_string or a duplicate key
            // throws to the caller instead of returning -999.
            ht = StringToHashTable(insert_string, '§', '=', true);
            // UserID is set from the session after parsing, so any UserID key in the input is
            // replaced.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            try
            {
                long custID = 0;
                // An existing customer is looked up by mobile phone and name. When one matches,
                // its ID is linked and no new customer is created.
                CustomerEntityX customer = new CustomerInfo().FindMostMatchCustomerX(PublicFuction.CNullToStr(ht["MobilePhone"]), PublicFuction.CNullToStr(ht["CustomerName"]));
                if (customer.isExists)
                {
                    custID = customer.ID;
                }
                else
                {
                    List<int> FemaleType = new List<int> { 2, 3, 5 };//客户关系类型为关联类型，这三种表示女，其他默认男
                    // The sex is derived from RelationType. For example, RelationType 3 is at
                    // index 1 of {2,3,5}, so CustomerSex is 1; RelationType 4 gives -1, so
                    // CustomerSex is 0.
                    custID = new SalesCustomerClue().AddOrEditCustomerInfo(new SalesClueEntity { ID = PublicFuction.CNullToInt64(ht["ClueID"]), ClueName = PublicFuction.CNullToStr(ht["CustomerName"]), CustomerMPhone = PublicFuction.CNullToStr(ht["MobilePhone"]), CustomerSex = FemaleType.IndexOf(PublicFuction.CNullToInt(ht["RelationType"])) > -1 ? 1 : 0});
                }

                // A zero or negative ID means creation failed. The exception is caught below and
                // reported as Code -999.
                if (!(custID > 0))
                {
                    throw new Exception("添加客户基本信息出错！");
                }

                ParameterList list = new ParameterList();
                list.addParameter("@ClueID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ht["ClueID"]));
                list.addParameter("@RelationCustomerID", System.Data.SqlDbType.BigInt, 8, custID);
                list.addParameter("@RelationType", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["RelationType"]));
                list.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ht["UserID"]));

                //新增客户关联表
                result = DataSource.RunProc("Sales_CustomerClue_AddRelationCustomer", list);
                // Non-negative codes count as success. -1300 gets a specific message that the
                // customer belongs to another broker, and any other negative code passes its
                // Message through.
                if (result.Code >= 0)
                {
                    result.Summary = "新增成功";
                }
                else
                {
                    if (result.Code == -1300)
                    {
                        result.Summary = "此关联客户为其他经纪人的客户，不能新增关联";
                    }
                    else
                    {
                        result.Summary = result.Message;
                    }
                }

            }
            catch (Exception ex)
            {
                result.Summary=new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code=-999;
            }

            return result;
        }
        #endregion

        #region 删除关联
        public ReturnCode DeleteRelationCustomer(string CustomerID, string ClueID)
        {
            DataTable dtList = new DataTable();
            ReturnCode result = new ReturnCode();
            try
            {
                // The clue's CustomerID is looked up as the main customer. If the clue does not
                // exist, @MainCustomerID stays NULL, the equality test matches no rows, and
                // nothing is deleted.
                string sql = @"
                    declare @MainCustomerID bigint
                    select @MainCustomerID = CustomerID from Sales_CustomerClue with (nolock) where ID = @ClueID
                    delete from Wygl_Tenement_CustomerInfo_Relation where MainCustomerID = @MainCustomerID and RelationCustomerID = @RelationCustomerID

                ";

                ParameterList list = new ParameterList();
                // Both string IDs are converted with CNullToInt64 before they are bound as BigInt.
                list.addParameter("@ClueID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ClueID));
                list.addParameter("@RelationCustomerID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(CustomerID));

                //删除客户关联表
                result = DataSource.Execute(sql,list);
                if (result.Code >= 0)
                {
                    result.Summary = "删除成功";
                }
                else
                {
                    result.Summary = result.Message;
                }

            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }

            return result;
        }
        #endregion
    }
}
