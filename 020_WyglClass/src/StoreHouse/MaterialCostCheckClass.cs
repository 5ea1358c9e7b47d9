///*******************************************************************
///
///	文 件 名：MaterialCostCheckClass.cs
///	文件实现描述：物资成本核定分类信息处理
///
///*******************************************************************

using System.Data;
using COSystemLib;
using System.Web.UI.WebControls;
using COSystemLib.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Business object for cost check item categories stored in SH_MaterialCostCheckItemClass.
    /// </summary>
    public class MaterialCostCheckClass : BusinessBase
    {
        #region MaterialCostCheckClass(物资成本核定分类信息处理类)
        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialCostCheckClass"/> class.
        /// </summary>
        public MaterialCostCheckClass()
            : base("SH_MaterialCostCheckItemClass")
        {
        }
        #endregion

        /// <summary>
        /// Recursively appends the children of iItem in pre-order. Each label is "(Code)ClassName",
        /// prefixed by two dashes per layer beyond the first.
        /// </summary>
        public void addTree(System.Web.UI.WebControls.ListControl ddlTmp, MaterialCostCheckClassItem iItem)
        {
            for (int i = 0; i < iItem.Childs.Length; i++)
            {
                ListItem li = new ListItem();
                if (iItem.Childs[i].LayerID == 1)
                {
                    li.Text = "(" + iItem.Childs[i].Code + ")" + iItem.Childs[i].ClassName;
                }
                else
                {
                    string prefix = "";
                    // Example: LayerID 3 runs j = 2 and 3, giving "----".
                    for (int j = 2; j <= iItem.Childs[i].LayerID; j++)
                    {
                        prefix += "--";
                    }
                    li.Text = prefix + "(" + iItem.Childs[i].Code + ")" + iItem.Childs[i].ClassName;
                }
                li.Value = iItem.Childs[i].ID.ToString();
                ddlTmp.Items.Add(li);
                addTree(ddlTmp, iItem.Childs[i]);
            }
        }

        /// <summary>
        /// Returns the row for one ID, or an empty table if none matches. A null ID is sent as an
        /// empty string.
        /// </summary>
        public DataTable findItem(string ID)
        {
            string strsql = " SELECT * From " + TableName + "    with (nolock) Where ID = @ID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", ID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strsql, parameters, dt);
            return dt;
        }

        /// <summary>
        /// Next display order among siblings under ParentID, returned as a string.
        /// </summary>
        public string GetMaxOrderID(string ParentID)
        {
            string sqltxt = " declare @MaxOrderID int \n";
            sqltxt += " select @MaxOrderID = max(OrderID) from SH_MaterialCostCheckItemClass   with (nolock) where ParentID=@ParentID \n";
            // Example: sibling orders 1 and 4 give 5. No siblings leaves max() NULL, so the result
            // is 1.
            sqltxt += " select @MaxOrderID = isnull(@MaxOrderID,0)+1 \n";
            sqltxt += " select @MaxOrderID as MaxOrderID \n";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ParentID", ParentID ?? "");
            DataTable dtTmp = new DataTable();
            DataSource.Query(sqltxt, parameters, dtTmp);
            string maxOrderId = "1";
            if (dtTmp != null && dtTmp.Rows.Count == 1)
            {
                maxOrderId = dtTmp.Rows[0]["MaxOrderID"].ToString();
            }

            return maxOrderId;
        }
    }
}
