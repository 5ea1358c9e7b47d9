///*******************************************************************
///
///	文 件 名：MaterialClass.cs
///	文件实现描述：物资分类管理
///
///*******************************************************************

using System;
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using System.Web.UI.WebControls;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Business object for material categories kept in SH_MaterialClass. Each row stores its place
    /// in the tree three ways: ParentID, a LayerID depth that starts at 1, and an AncestorID path
    /// of pipe-delimited IDs. It also stores AncestorName, the "-&gt;"-joined full name. Most
    /// members here build or read those columns.
    /// </summary>
    public class MaterialClass : BusinessBase
    {
        /// <summary>
        /// Type key passed to SystemParamType.getValues in LoadBusinnessLines to fetch the business
        /// line options.
        /// </summary>
        public const string BusinessLineTypeId = "30501005";

        #region MaterialClass(物资分类信息类)
        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialClass"/> class.
        /// </summary>
        public MaterialClass()
            : base("SH_MaterialClass")
        {
        }
        #endregion

        #region add(新增物资分类信息)
        /// <summary>
        /// 新增物资分类
        /// </summary>
        /// <param name="Code">物资分类编号</param>
        /// <param name="Name">物资分类名称</param>
        /// <param name="ParentID">父结点</param>
        /// <param name="OrderID">显示顺序</param>
        /// <param name="CreateUserID">制单人ID</param>
        /// <param name="UpdateUserID">修改人ID</param>
        /// <param name="Remark">描述</param>
        /// <param name="businessLineType"></param>
        /// <param name="budgetSubjects"></param>
        /// <returns></returns>
        public int add(string Code, string Name, string ParentID, string OrderID,
            string CreateUserID, string UpdateUserID, string Remark, string businessLineType, string budgetSubjects,string IsAssets, string ApplyRange)
        {
            // Derived tree columns for the new row, computed from the parent row or set to root
            // defaults.
            string layerID;
            string newAncestorID;
            string newfullName;

            // A null, empty or "0" parent all mean a top-level class, so each of them takes the
            // else branch.
            if ((ParentID != null) && (!ParentID.Equals("")) && (!ParentID.Equals("0")))
            {
                // Rows[0] is read without a count check, so ParentID must name an existing class.
                DataTable Nodesinfo = findItem(ParentID);
                // The new class sits one layer below its parent, e.g. a parent at LayerID 2 gives
                // "3".
                layerID = Convert.ToString(PublicFuction.CNullToInt(Nodesinfo.Rows[0]["LayerID"]) + 1);
                // Parent at layer 1 or deeper: the path extends the parent's AncestorID and full
                // name. Parent at layer 0: the path starts fresh with "|" and no name prefix.
                newAncestorID = PublicFuction.CNullToInt(Nodesinfo.Rows[0]["LayerID"]) >= 1 ? Nodesinfo.Rows[0]["AncestorID"].ToString() : "|";
                newfullName = PublicFuction.CNullToInt(Nodesinfo.Rows[0]["LayerID"]) >= 1 ? Nodesinfo.Rows[0]["AncestorName"].ToString() + "->" : "";
                // Example: a top-level parent with ID 5 and AncestorID "|0|" gives "|0|5|". A
                // parent named "Tools" then gives the full name "Tools->" followed by the new
                // name.
                newAncestorID += Nodesinfo.Rows[0]["ID"].ToString() + "|";
                newfullName += Name;

                Parameters.addParameter("@ParentID", ParentID);
                Parameters.addParameter("@AncestorID", newAncestorID);
                Parameters.addParameter("@AncestorName", newfullName);
            }
            else
            {
                //如果是根目录下的类, 那么以下值就会得到默认值.
                layerID = "1";
                // Top-level classes carry the sentinel path "|0|" and a full name equal to their
                // own name, matching what the parent branch reads back for layer-1 parents.
                newAncestorID = "|0|";
                newfullName = Name;
                Parameters.addParameter("@ParentID", "0");
                Parameters.addParameter("@AncestorID", newAncestorID);
                Parameters.addParameter("@AncestorName", newfullName);
            }

            // Code, OrderID and Remark are added only when non-null, so a null leaves those
            // columns out of the insert.
            if (Code != null)
            {
                Parameters.addParameter("@Code", Code);
            }
            Parameters.addParameter("@ClassName", Name);
            if (OrderID != null)
            {
                Parameters.addParameter("@OrderID", OrderID);
            }
            Parameters.addParameter("@CreateUserID", CreateUserID);
            Parameters.addParameter("@UpdateUserID", UpdateUserID);
            Parameters.addParameter("@BusinessLineType", businessLineType);
            Parameters.addParameter("@BudgetSubjects", budgetSubjects);
            if (Remark != null)
            {
                Parameters.addParameter("@Remark", Remark);
            }
            Parameters.addParameter("@layerID", layerID);
            Parameters.addParameter("@IsAssets", IsAssets);
            Parameters.addParameter("@ApplyRange", ApplyRange);
            // Passing 0 as the class ID makes UpdateMaterialApplyRange locate the class by Code.
            // This runs before submit, so it sees only rows already stored.
            UpdateMaterialApplyRange(Code, 0,ApplyRange);
            // Every value above is collected on the inherited Parameters list, and submit with
            // Insert uses that accumulated state.
            return submit(OperatorType.Insert);
        }
        #endregion

        #region delete(删除物资分类信息)
        /// <summary>
        /// 删除物资分类信息
        /// </summary>
        /// <param name="Id">物资分类ID</param>
        /// <returns></returns>
        public int delete(Int64 Id)
        {
            // T-SQL batch that collects the class and all its descendants in #temp1 and deletes
            // them. Each pass of the while loop adds the children of every ID already gathered. It
            // runs (deepest layer − current layer + 1) times; deleting a layer-2 class when the
            // deepest is layer 4 gives 3 passes. If any material references a gathered class, the
            // batch returns a one-cell message row instead of deleting. An unknown ID leaves
            // @curlayer NULL, so the loop never runs and nothing is deleted.
            string strSql = ""
                + " \r\n"
                + "declare @curlayer int \r\n"
                + "declare @maxlayer int\r\n"
                + "select @curlayer=ISNULL(LayerID,0)  from SH_MaterialClass where  id=@ID\r\n"
                + "select @maxlayer=ISNULL(max(LayerID),0)  from SH_MaterialClass\r\n"
                + "Create Table #Temp1\r\n"
                + "(\r\n"
                + "    ID bigint \r\n"
                + ") \r\n"
                + "Insert Into  #temp1  \r\n"
                + "select ID  from SH_MaterialClass where  ID=@ID\r\n"

                + "\r\n"
                + "while @curlayer<=@maxlayer\r\n"
                + "begin\r\n"
                + "    insert into #temp1 select ID from SH_MaterialClass where ParentID in(select ID from #temp1)\r\n"
                + "    select @curlayer=@curlayer+1\r\n"
                + "end\r\n"
                + "\r\n"
                + "if exists(select 1 from SH_Material where MaterialClassID in(select ID from #temp1))\r\n"
                + "begin\r\n"
                + "    select '该物资分类下已经存在物资，无法删除！'    \r\n"
                + "end\r\n"
                + "else\r\n"
                + "begin\r\n"
                + "    delete SH_MaterialClass where ID in (select ID from #temp1)\r\n"
                + "    DROP Table #temp1\r\n"
                + "end";
            // This local list shadows the inherited Parameters, so this query does not touch state
            // built up by add or update.
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, Id);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(strSql, Parameters, dt);
            // A positive code means the batch ran. Whether rows were deleted is told only by the
            // result row.
            if (code.Code > 0)
            {
                string strResult = "";
                if (dt.Rows.Count > 0)
                {
                    strResult = dt.Rows[0][0].ToString();
                }

                // An empty result means the delete branch ran, because that branch selects
                // nothing. Any text is the refusal message produced by the batch.
                if (strResult.Length == 0)
                {
                    PublicFuction.PopMsg("处理成功!");
                }
                else
                {
                    PublicFuction.PopMsg("处理失败!" + strResult);
                }
                
            }
            else
            {
                PublicFuction.PopMsg("处理失败!" + code.Message);
            }
            // The caller gets the query status code. A positive value is returned even when the
            // batch refused the delete.
            return code.Code;
        }
        #endregion

        #region update(更新物资分类信息)
        /// <summary>
        /// 更新物资分类
        /// </summary>
        /// <param name="Code">物资分类编号</param>
        /// <param name="Name">物资分类名称</param>
        /// <param name="ParentID">父结点</param>
        /// <param name="OrderID">显示顺序</param>
        /// <param name="UpdateUserId">修改人ID</param>
        /// <param name="UpdateDate">修改时间</param>
        /// <param name="Remark">描述</param>
        /// <param name="id"></param>
        /// <param name="businessLineType"></param>
        /// <param name="budgetSubjects"></param>
        /// <returns></returns>
        public int update(string Code, string Name, string ParentID, string OrderID,
            string UpdateUserId, string UpdateDate, string Remark, string id, string businessLineType, string budgetSubjects, 
            string IsAssets, string ApplyRange)
        {
            // The ParentID argument is replaced by the stored parent, so update never moves a
            // class. LayerID and AncestorID are not re-sent.
            ParentID = this.findItem(id).Rows[0]["ParentID"].ToString();
            // The stored full name is kept so that, after the row is saved, the same prefix can be
            // found and rewritten in descendants.
            string oldfullName = this.findItem(id).Rows[0]["AncestorName"].ToString();
            string newfullName;

            // Same top-level test as add: null, empty or "0" means no parent prefix.
            if ((ParentID != null) && (!ParentID.Equals("")) && (!ParentID.Equals("0")))
            {
                DataTable Nodesinfo = this.findItem(ParentID);
                // Example: a parent full name "Tools" and new Name "Hand Saws" give "Tools->Hand
                // Saws". A parent at layer 0 contributes no prefix.
                newfullName = PublicFuction.CNullToInt(Nodesinfo.Rows[0]["LayerID"]) >= 1 ? Nodesinfo.Rows[0]["AncestorName"].ToString() + "->" : "";
                newfullName += Name;

                Parameters.addParameter("@AncestorName", newfullName);
            }
            else
            {
                newfullName = Name;
                Parameters.addParameter("@AncestorName", newfullName);
            }

            if (Code != null)
            {
                Parameters.addParameter("@Code", Code);
            }
            Parameters.addParameter("@ClassName", Name);
            if (OrderID != null)
            {
                Parameters.addParameter("@OrderID", OrderID);
            }
            Parameters.addParameter("@UpdateUserId", UpdateUserId);
            Parameters.addParameter("@UpdateDate", UpdateDate);
            Parameters.addParameter("@BusinessLineType", businessLineType);
            Parameters.addParameter("@BudgetSubjects", budgetSubjects);
            if (Remark != null)
            {
                Parameters.addParameter("@Remark", Remark);
            }
            Parameters.addParameter("@IsAssets", IsAssets);
            Parameters.addParameter("@ApplyRange", ApplyRange);
            // The ID is converted to a number before being concatenated, so the condition text
            // holds only digits.
            Parameters.addConditions("AND", "ID=" + Convert.ToString(PublicFuction.CNullToInt64(id)));
            // With a positive ID, the apply range is pushed to materials of this class and its
            // descendants without a Code lookup.
            UpdateMaterialApplyRange(Code,PublicFuction.CNullToInt64(id), ApplyRange);
            int result = submit(OperatorType.Update);
            // Descendant names are rewritten only when the row update reported success and the
            // full name actually changed.
            if (result > 0 && oldfullName != newfullName)
            {
                UpdateChildAncestorName(PublicFuction.CNullToInt64(id), oldfullName, newfullName);
            }
            return result;
        }

        /// <summary>
        /// Rewrites the AncestorName prefix of every descendant after a class's full name changes.
        /// Descendants are found by "|classID|" appearing inside their AncestorID path.
        /// </summary>
        private void UpdateChildAncestorName(long classID, string oldfullName, string newfullName)
        {
            ParameterList parameters = new ParameterList();
            // STUFF swaps the first LEN(@OldName) characters for @NewName. The LEFT test requires
            // the old name to be followed by "->", so only real path prefixes change. Example: old
            // "Tools", new "Hand Tools"; "Tools->Saws" becomes "Hand Tools->Saws".
            string sql = " UPDATE SH_MaterialClass SET AncestorName = STUFF(AncestorName, 1, LEN(@OldName), @NewName) "
                + " WHERE AncestorID LIKE '%|' + CAST(@ID AS VARCHAR(100)) + '|%' AND LEFT(AncestorName, LEN(@OldName) + 2) = @OldName + '->'";
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, classID);
            parameters.addParameter("@OldName", oldfullName);
            parameters.addParameter("@NewName", newfullName);
            DataSource.Execute(sql, parameters);
        }
        #endregion

        /// <summary>
        /// Fills a list control with every class in depth-first order, indenting each label by
        /// depth. For a DropDownList it also appends a "please select" entry with value 0 and sets
        /// the selection.
        /// </summary>
        public void BandSelect(ListControl ddlTmp, string General)
        {
            ArrayList al = new ArrayList();
            DataTable dt = new DataTable();

            MaterialClassTree tree = new MaterialClassTree();

            // The tree's root holds only layer-1 classes, so this loop covers the top level and
            // addTree handles the rest.
            for (int i = 0; i < tree.Root.Childs.Length; i++)
            {
                ListItem li = new ListItem();

                if (tree.Root.Childs[i].LayerID == 1)
                {
                    li.Text = "(" + tree.Root.Childs[i].Code + ")" + tree.Root.Childs[i].ClassName;
                }
                else
                {
                    string prefix = "";
                    // Two dashes per layer beyond the first, e.g. LayerID 3 gives
                    // "----(Code)Name".
                    for (int j = 2; j <= tree.Root.Childs[i].LayerID; j++)
                    {
                        prefix += "--";
                    }
                    li.Text = prefix + "(" + tree.Root.Childs[i].Code + ")" + tree.Root.Childs[i].ClassName;
                }

                li.Value = tree.Root.Childs[i].ID.ToString();

                ddlTmp.Items.Add(li);
                // Each child is followed immediately by its own subtree, so the list reads in tree
                // pre-order.
                this.addTree(ddlTmp, tree.Root.Childs[i]);
            }

            if (ddlTmp is DropDownList)
            {
                if ((General != null) && (General != ""))
                {
                    // The preselected value must already be in the list. If it is missing, no
                    // placeholder is added and the selection is left unchanged.
                    ListItem ListItemtemp = ddlTmp.Items.FindByValue(General);
                    if (ListItemtemp != null)
                    {
                        ddlTmp.ClearSelection();
                        // The placeholder is appended at the end of the list, after all class
                        // items.
                        ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                        ListItemtemp.Selected = true;
                    }
                }
                else
                {
                    // With no preselected value, the just-appended placeholder is selected through
                    // its index, which is the last one.
                    ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Recursively appends the children of iItem, and their subtrees, using the same
        /// "--"-per-layer label rule as BandSelect.
        /// </summary>
        public void addTree(ListControl ddlTmp, MaterialClassItem iItem)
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
        /// Returns the full row for one ID. The table is empty when no class matches, and add and
        /// update then fail on Rows[0].
        /// </summary>
        public DataTable findItem(string ID)
        {
            string strsql = " SELECT * From " + TableName + "  Where ID = @ID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", ID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strsql, parameters, dt);
            return dt;
        }

        /// <summary>
        /// Returns the next display order among the siblings under ParentID as a string.
        /// </summary>
        public string GetMaxOrderID(string ParentID)
        {
            string sqltxt = " declare @MaxOrderID int \n";
            sqltxt += " select @MaxOrderID = max(OrderID) from SH_MaterialClass   with (nolock) where ParentID=@ParentID \n";
            // Example: siblings with OrderID 1, 2 and 5 give 6. No siblings makes max() NULL, so
            // the result is 1.
            sqltxt += " select @MaxOrderID = isnull(@MaxOrderID,0)+1 \n";
            sqltxt += " select @MaxOrderID as MaxOrderID \n";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ParentID", ParentID ?? "");
            DataTable dtTmp = new DataTable();
            DataSource.Query(sqltxt, parameters, dtTmp);
            // Fallback if the query returns no single row.
            string maxOrderId = "1";
            if (dtTmp != null && dtTmp.Rows.Count == 1)
            {
                maxOrderId = dtTmp.Rows[0]["MaxOrderID"].ToString();
            }

            return maxOrderId;
        }

        /// <summary>
        /// 获得物资台账树形分类的所有子分类信息
        /// </summary>
        /// <param name="ID">物资树型分类ID，0 一级大类 非0 具体分类ID</param>
        /// <returns>子分类信息</returns>
        public DataTable GetMaterialClassChild(long ID)
        {
            string strSql = "";
            string whereID = "";
            DataTable dt=new DataTable();
            // ID 0 seeds the recursion with every top-level class. Any other ID seeds it with that
            // one class, which is included in the result.
            if(ID==0)
            {
                whereID = " ParentID=0";
            }
            else
            {
                whereID = " ID=" + ID;
            }

            // Recursive CTE that walks down through ParentID links to collect every descendant.
            // Rows are numbered by AncestorID text and the columns get display headings. The
            // creator name comes from a left join, so it is NULL when no user matches. Style 120
            // formats the date as yyyy-mm-dd hh:mi:ss.
            strSql =
            @"with x as ( 
            select ID,Code,ClassName,AncestorName,CreateUserID,CreateDate,AncestorID
             from SH_MaterialClass WITH(NOLOCK) where " + whereID
            +@"
            union all 
            select m.ID,m.Code,m.ClassName,m.AncestorName,m.CreateUserID,m.CreateDate,m.AncestorID
            from  SH_MaterialClass m 
            inner join x p on m.ParentID= p.ID 
            )
            select ROW_NUMBER() OVER(order by x.AncestorID) 序号, X.Code 分类编号,X.ClassName 分类名称,X.AncestorName 分类全称,U.UserName 创建人,
            Convert(varchar(30),X.CreateDate,120) 创建时间 from x
            left join system_Users U with (nolock)
            on X.CreateUserID=U.UserId
             ";
            // The ID is embedded as a number in whereID, so no parameter list is needed.
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 根据物资台账树型分类ID判断是否存在子节点
        /// </summary>
        /// <param name="ID">物资台账树型分类ID</param>
        /// <returns>子节点数量</returns>
        public int GetMaterialClassSonNode(long ID)
        {
            // Counts direct children only, not deeper descendants.
            string strSql = "SELECT COUNT(1) as NodeCount FROM dbo.SH_MaterialClass WHERE ParentID=" + ID.ToString();
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            int nodeCount = 0;
            // Returns 0 if the count row is missing.
            if (dt != null && dt.Rows.Count == 1)
            {
                nodeCount = int.Parse(dt.Rows[0]["NodeCount"].ToString());
            }
            return nodeCount;
        }
        /// <summary>
        /// 根据查询条件获得物资台账树型分类数据
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns></returns>
        public DataTable GetMaterialClass(string strWhere)
        {
            // This overload sends no parameters, so strWhere cannot refer to @ names.
            return GetMaterialClass(strWhere, null);
        }

        private DataTable GetMaterialClass(string strWhere, ParameterList parameters)
        {
            // "where 1=1" lets strWhere be appended as-is, so it must start with " AND" or be
            // empty.
            string strSql = "SELECT * FROM dbo.SH_MaterialClass WITH (NOLOCK) where 1=1 ";
            strSql += strWhere;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            return dt;
        }
        /// <summary>
        /// 物资台账树型分类名称同父节点下已经存在
        /// </summary>
        /// <param name="className"></param>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public bool IsMaterialClassNameExistWithParentID(string className, string parentID)
        {
            bool flag = false;
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ClassName", className ?? "");
            parameters.addParameter("@ParentID", parentID ?? "");
            // True when a class with the same name already exists directly under the given parent.
            flag = GetMaterialClass(" AND ClassName=@ClassName AND ParentID=@ParentID", parameters).Rows.Count > 0;
            return flag;
        }
        /// <summary>
        /// 物资台账树型分类名称同父节点下已经存在，排除本身
        /// </summary>
        /// <param name="className"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool IsMaterialClassNameExistWithID(string className, string ID)
        {
            bool flag = false;
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ClassName", className ?? "");
            parameters.addParameter("@ID", ID ?? "");
            // The subquery finds the class's own parent, and ID<>@ID excludes the class itself. An
            // unknown ID makes the subquery NULL, so nothing matches and the result is false.
            flag = GetMaterialClass(" AND ClassName=@ClassName AND ParentID=(SELECT ParentID FROM SH_MaterialClass WITH (NOLOCK) WHERE ID=@ID) AND ID<>@ID", parameters).Rows.Count > 0;
            return flag;
        }
        /// <summary>
        /// 判断物资分类编码是否已经存在
        /// </summary>
        /// <param name="classCode"></param>
        /// <param name="ID">ID为空时，为新增修改</param>
        /// <returns></returns>
        public bool IsMaterialClassCodeExist(string classCode, string ID)
        {
            bool flag = false;
            ParameterList parameters = new ParameterList();
            string strWhere = " AND Code=@Code ";
            parameters.addParameter("@Code", classCode ?? "");
            // An empty ID means a new class, so every code counts. Any other value excludes that
            // row, so a class keeping its own code is not reported.
            if (ID != "")
            {
                strWhere += " AND ID<>@ID";
                parameters.addParameter("@ID", ID ?? "");
            }
            flag = GetMaterialClass(strWhere, parameters).Rows.Count > 0;
            return flag;
        }

        #region 从系统参数中获得结算类型
        /// <summary>
        /// 从系统参数中获得结算类型
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> LoadBusinnessLines()
        {
            // Iterator method: the lookup runs only when the result is enumerated, and again on
            // each enumeration. Each yielded pair is (ParamValueID, ParamValueName).
            COSystemLib.Ado.SystemParamType paramType = new COSystemLib.Ado.SystemParamType();
            COSystemLib.Ado.SystemParamValue paramValue =
                paramType.getValues(BusinessLineTypeId);
            if (paramValue.Data.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow rowTmp in paramValue.Data.Tables[0].Rows)
                {
                    yield return new System.Collections.Generic.KeyValuePair<string, string>(rowTmp["ParamValueID"].ToString(), rowTmp["ParamValueName"].ToString());
                }
            }

        }
        #endregion

        /// <summary>
        /// 更新物资申购报批金额是否计入 租赁费专项支出/采暖费专项支出/水费专项支出
        /// </summary>
        public void UpdateMaterialApplyRange(string MaterialClassCode, long MaterialClassID, string ApplyRange)
        {
            ParameterList parameters = new ParameterList();
            string sql = "DECLARE @MaterialClassID BIGINT \r\n";
            // A positive ID is used directly. Otherwise the class is found by Code.
            if (MaterialClassID > 0)
            {
                sql += " SELECT @MaterialClassID=" + MaterialClassID;
            }
            else
            {
                // If no class has this code, @MaterialClassID stays NULL, both WHERE tests are
                // unknown, and no material is updated.
                sql += " SELECT @MaterialClassID=ID FROM SH_MaterialClass WITH (NOLOCK) WHERE Code=@MaterialClassCode";
                parameters.addParameter("@MaterialClassCode", MaterialClassCode ?? "");
            }
            sql += " UPDATE sm SET sm.ApplyRange=@ApplyRange FROM SH_Material sm WITH(NOLOCK) ";
            parameters.addParameter("@ApplyRange", ApplyRange ?? "");
            sql += " LEFT JOIN SH_MaterialClass smc WITH(NOLOCK) ON sm.MaterialClassID = smc.ID ";
            // Matches materials whose class path contains "|id|", which covers every descendant,
            // plus materials assigned to the class itself. For id 5, a class with AncestorID
            // "|0|5|12|" matches.
            sql += " WHERE smc.AncestorID LIKE  '%|' + CAST(@MaterialClassID AS VARCHAR(100)) + '|%' OR sm.MaterialClassID = @MaterialClassID";
            DataSource.Execute(sql, parameters);
        }
    }
}
