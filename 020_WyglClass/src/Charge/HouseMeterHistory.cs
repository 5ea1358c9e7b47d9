/*
 * Keeps a change history for house meters. add and addByEquip read the first Item element of an
 * XML string into a Hashtable. In one SQL batch they write a history row for the meter and for
 * each meter whose RefMeterID points to it, then overwrite those live meter rows with the
 * submitted values. CanAdd checks the submitted ChangeDate against existing history and meter
 * readings, and query lists history rows filtered by house subtree and by the session user's
 * houses. Del removes a history row together with its linked child rows, but only when it is the
 * newest row for its meter. Submitted values are spliced into the SQL text through SqlText for
 * quoted strings and SqlNumber for numbers.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using System.Data;
using COSystemLib.Base;
using System.Web;
namespace WyglClass.Charge
{
	public class HouseMeterHistory:COSystemLib.BusinessBase
	{
		//初始化表
		public HouseMeterHistory():base("Wygl_Charge_HouseMeter")
		{}
		
		//按关键字查询
		public DataTable query(string strWhere, int HouseID)
		{
			// dt is created before the try so the catch can return it; a failure such as a null
			// session UserID is swallowed and the caller gets this table back, which may be empty.
			DataTable dt=new DataTable();
			try
			{
				string sql=string.Empty;
				// A negative HouseID is treated like 0, and 0 skips the house-subtree filter
				// further down.
				if(HouseID<0)
				{
					HouseID=0;
				}
				#region 组合SQL语句
				sql+= " Declare @HouseID varchar(200) \n";
				sql+= " Set @HouseID='"+HouseID.ToString()+"' \n";
				sql+= " Declare @UserID BigInt \n";
				sql+= " Set @UserID="+System.Web.HttpContext.Current.Session["UserID"].ToString()+" \n";
				sql+= " Select A.*,Case \n";
				sql+= " When A.IsUsing=1 Then '启用' \n";
				sql+= " When A.IsUsing=0 Then '停用' \n";
				sql+= " Else '停用' End As IsUsingName , B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName As ChangeUserName \n";
				sql+= " from Wygl_Charge_HouseMeterHistory A  with (nolock) \n";
				sql+= " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n" ;
				sql+= " Left Join Wygl_Charge_ChargeStandard B  with (nolock) On A.ChargeID=B.ID \n";
				sql+= " Left Join System_Users U  with (nolock) On A.ChangeUserID=U.UserID \n" ;
				sql+= " Left Join CRM_HouseInfo D  with (nolock) On A.HouseID=D.ID  \n";
				sql+= " Left Join Wygl_Charge_HouseMeter W  with (nolock) on A.MID=W.id \n";
				// Only session user "1" sees every history row. For any other user the where
				// clause on x turns the left join into a filter: a row is kept when its house D is
				// an ancestor of, or the same as or below, a house assigned to that operator, and
				// it can appear once per matching operator house.
				if(!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1")) 
				{
					sql+=" Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n ";
					sql+=" or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n";
					sql+=" where  x.operatorcode = @UserID \n";
				}
				else
				{
					// Where 1=1 gives this branch a where clause too, so the later filters, which
					// start with And, append the same way in both branches.
					sql+= " Where 1=1 ";     
                }
				if (HouseID>0)
				{
					// Matches the house and everything below it; with D.AncestorID '|1|5|' and
					// D.id 9 the path becomes '|1|5|9|', which matches HouseID 5 or 9.
					sql+=" And (D.ancestorid + convert(varchar(20),D.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
				}
				if (strWhere!=null && !strWhere.Equals(""))
				{
					// strWhere is appended as raw SQL after the where clause and before Order By,
					// so it must begin with a connective such as And.
					sql+=strWhere;
				}
				sql+= " Order By A.ChangeDate Desc  ";
				#endregion
				COSystemLib.DataSource.Query(sql,null,dt);
				return dt;
			}
			catch
			{
				return dt;
			}

		}

		//XML列表转Hash 
		public Hashtable XmlToHashtable(XmlNode xmlNode)
		{
			// Only element names and inner text are kept; two children with the same name make
			// Hashtable.Add throw an ArgumentException.
			Hashtable nRes = new Hashtable();
			for(int i = 0; i < xmlNode.ChildNodes.Count; i ++)
			{
				nRes.Add(xmlNode.ChildNodes[i].Name, xmlNode.ChildNodes[i].InnerText);
			}

			return nRes;
		}

		//转义SQL字符串中的单引号
		private static string SqlText(object value)
		{
			// A key missing from the XML reads as null here and becomes '' in the SQL.
			if(value==null)
			{
				return string.Empty;
			}
			return value.ToString().Replace("'","''");
		}

		//判断是否为数值
		private static bool IsSqlNumber(string text)
		{
			decimal number;
			// Float with the invariant culture accepts forms such as " -12.5 " and "1e3" but
			// rejects "12,5" and empty text.
			return text!=null && decimal.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		//校验数值后返回
		private static string SqlNumber(object value)
		{
			// A missing key or non-numeric value throws; add and addByEquip catch this and return
			// -1.
			string text = value==null ? string.Empty : value.ToString().Trim();
			if(!IsSqlNumber(text))
			{
				throw new FormatException("传入的参数有误！");
			}
			return text;
		}

		#region 房屋表计信息
		//添加
		public int add(string MeterXmlTable)
		{
			// LoadXml runs outside the try, so malformed XML throws to the caller instead of
			// returning -1; only the first Item element is used.
			XmlDocument doc=new XmlDocument();
            doc.LoadXml(MeterXmlTable);
			XmlNodeList ListControl = doc.GetElementsByTagName("Item");
			if(ListControl.Count<1)
			{
				return -1;
			}
			Hashtable MeterHash= XmlToHashtable(ListControl[0]);
			try
			{
				//插入历史记录
				string insertSql=string.Empty;
				#region 要插入的Sql
				insertSql="Insert Into Wygl_Charge_HouseMeterHistory ("; 
				insertSql+="\nMID,MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Specification,"; 
				insertSql+="\nPosition,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark,"; 
				insertSql+="\nChangeUserID,ChangeDate,LastDegree,LastUseDegree,RefHistoryID)"; 
				// The history insert is a template that is used twice. ID, MeterID, HouseID,
				// MeterTypeID, ChargeID, MeterKindID and IsUsing are copied from the live meter
				// row, the edited fields come from the XML, and RefHistoryID takes whatever
				// @HistoryID holds when the insert runs. The trailing From still needs a Where.
				insertSql+="\nSelect ID,MeterID,HouseID,MeterTypeID,ChargeID,'";
				insertSql+=SqlText(MeterHash["InstallDate"])+"','";
				insertSql+=SqlText(MeterHash["Specification"])+"',\n'";
				insertSql+=SqlText(MeterHash["Position"])+"','";
				insertSql+=SqlText(MeterHash["Dynameter"])+"','";
				insertSql+=SqlText(MeterHash["BaseDegree"])+"','";
				insertSql+=SqlText(MeterHash["MaxDegree"])+"',";
				insertSql+="MeterKindID,IsUsing,'";
				insertSql+=SqlText(MeterHash["Remark"])+"',\n'";
				insertSql+=SqlText(MeterHash["ChangeUserID"])+"','";
				insertSql+=SqlText(MeterHash["ChangeDate"])+"',";
				insertSql+=SqlNumber(MeterHash["LastDegree"])+",";
				insertSql+=SqlNumber(MeterHash["LastUseDegree"])+",@HistoryID \n";
				insertSql+="From Wygl_Charge_HouseMeter \n"; 
				#endregion
				// The order of steps matters. @HistoryID starts at 0, so the main meter's history
				// row is written with RefHistoryID 0, and SCOPE_IDENTITY then captures that row's
				// ID before the child rows are inserted.
				string UpdateSql=" DECLARE @HistoryID BIGINT \n";
                //增加UPDATE语句的传出参数 生成HistoryID
                UpdateSql += " select @HistoryID=0 \n";
				//update 更新检测表的安装日期,规格,安装位置,变比,初始度数,最大表度数,备注等字段 
				UpdateSql+=" Declare @MeterID bigint \n";
				UpdateSql+=" Set @MeterID="+SqlNumber(MeterHash["ID"])+" \n";
				#region 注释分表产生新表的历史添加记录
				// The child meters are collected before the main meter is added to the table, so
				// the second insert covers only the children.
				UpdateSql+=" DECLARE @TempMeterID TABLE(MeterID bigint) \n";
				UpdateSql+=" INSERT INTO @TempMeterID(MeterID) \n";
				UpdateSql+=" SELECT ID FROM Wygl_Charge_HouseMeter WHERE RefMeterID=@MeterID \n";
				UpdateSql+=insertSql;
				UpdateSql+=" Where ID=@MeterID \n";
                //添加插入日志时，查询出插入的日志的ID：HistoryID
                UpdateSql += " SELECT @HistoryID=SCOPE_IDENTITY() ";
				// This second insert runs after @HistoryID is set, so each child row points at the
				// main row. For example, if the main row gets ID 500, its children get
				// RefHistoryID 500, which is how Del later finds them.
				UpdateSql+=insertSql;
				UpdateSql+=" Where ID in(select MeterID FROM @TempMeterID) \n";
				// The main meter is added to the table only after both inserts, so the Update that
				// follows changes the main meter and its children together.
				UpdateSql+=" insert into @TempMeterID(MeterID) select @MeterID";
				#endregion
				UpdateSql+=" Update Wygl_Charge_HouseMeter \n";
				UpdateSql+=" Set InstallDate='"+SqlText(MeterHash["InstallDate"])+"',Specification='"+SqlText(MeterHash["Specification"])+"',Position='"+SqlText(MeterHash["Position"])+"',\n";
				UpdateSql+=" Dynameter='"+SqlText(MeterHash["Dynameter"])+"',BaseDegree='"+SqlText(MeterHash["BaseDegree"])+"',MaxDegree='"+SqlText(MeterHash["MaxDegree"])+"',Remark='"+SqlText(MeterHash["Remark"])+"'\n";
				UpdateSql+=" Where ID IN(SELECT MeterID FROM @TempMeterID) ";
                //更新度数记录表 将添加的日志ID（HistoryID）更新到度数记录表的 HouseMeterHistoryID 上
                UpdateSql += " UPDATE Wygl_Charge_HouseMeterDegrees SET HouseMeterHistoryID=@HistoryID";
                // Only the main meter's newest degrees row (highest ID) is linked to the new
                // history row; readings of the child meters are left untouched.
                UpdateSql += " FROM Wygl_Charge_HouseMeterDegrees WHERE ID IN( ";
                UpdateSql += " SELECT MAX(ID) FROM Wygl_Charge_HouseMeterDegrees WHERE MeterID=@MeterID)";
                
                // The whole batch goes through a single Execute call; any exception, including
                // SqlNumber's FormatException, becomes -1.
                return COSystemLib.DataSource.Execute(UpdateSql,null).Code;
			}
			catch
			{
				return -1;
			}
		}

        /// <summary>
        /// 根据通用设备添加XML转入记录
        /// </summary>
        public int addByEquip(string MeterXmlTable)
        {
            // The steps are the same as in add, plus an update of Wygl_Charge_HouseMeterExpand for
            // the same meters.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(MeterXmlTable);
            XmlNodeList ListControl = doc.GetElementsByTagName("Item");
            if (ListControl.Count < 1)
            {
                return -1;
            }
            Hashtable MeterHash = XmlToHashtable(ListControl[0]);
            try
            {
                //插入历史记录
                string insertSql = string.Empty;
                #region 要插入的Sql
                insertSql = "Insert Into Wygl_Charge_HouseMeterHistory (";
                insertSql += "\nMID,MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Specification,";
                insertSql += "\nPosition,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark,";
                insertSql += "\nChangeUserID,ChangeDate,LastDegree,LastUseDegree,RefHistoryID)";
                insertSql += "\nSelect ID,MeterID,HouseID,MeterTypeID,ChargeID,'";
                insertSql += SqlText(MeterHash["InstallDate"]) + "','";
                insertSql += SqlText(MeterHash["Specification"]) + "',\n'";
                insertSql += SqlText(MeterHash["Position"]) + "','";
                insertSql += SqlText(MeterHash["Dynameter"]) + "','";
                insertSql += SqlText(MeterHash["BaseDegree"]) + "','";
                insertSql += SqlText(MeterHash["MaxDegree"]) + "',";
                insertSql += "MeterKindID,IsUsing,'";
                insertSql += SqlText(MeterHash["Remark"]) + "',\n'";
                insertSql += SqlText(MeterHash["ChangeUserID"]) + "','";
                insertSql += SqlText(MeterHash["ChangeDate"]) + "',";
                insertSql += SqlNumber(MeterHash["LastDegree"]) + ",";
                insertSql += SqlNumber(MeterHash["LastUseDegree"]) + ",@HistoryID \n";
                insertSql += "From Wygl_Charge_HouseMeter \n";
                #endregion
                string UpdateSql = " DECLARE @HistoryID BIGINT \n";
                //增加UPDATE语句的传出参数 生成HistoryID
                UpdateSql += " select @HistoryID=0 \n";
                //update 更新检测表的安装日期,规格,安装位置,变比,初始度数,最大表度数,备注等字段 
                UpdateSql += " Declare @MeterID bigint \n";
                UpdateSql += " Set @MeterID=" + SqlNumber(MeterHash["ID"]) + " \n";
                #region 注释分表产生新表的历史添加记录
                UpdateSql += " DECLARE @TempMeterID TABLE(MeterID bigint) \n";
                UpdateSql += " INSERT INTO @TempMeterID(MeterID) \n";
                UpdateSql += " SELECT ID FROM Wygl_Charge_HouseMeter WHERE RefMeterID=@MeterID \n";
                UpdateSql += insertSql;
                UpdateSql += " Where ID=@MeterID \n";
                //添加插入日志时，查询出插入的日志的ID：HistoryID
                UpdateSql += " SELECT @HistoryID=SCOPE_IDENTITY() ";
                UpdateSql += insertSql;
                UpdateSql += " Where ID in(select MeterID FROM @TempMeterID) \n";
                UpdateSql += " insert into @TempMeterID(MeterID) select @MeterID";
                #endregion
                UpdateSql += " Update Wygl_Charge_HouseMeter \n";
                UpdateSql += " Set InstallDate='" + SqlText(MeterHash["InstallDate"]) + "',Specification='" + SqlText(MeterHash["Specification"]) + "',Position='" + SqlText(MeterHash["Position"]) + "',\n";
                UpdateSql += " Dynameter='" + SqlText(MeterHash["Dynameter"]) + "',BaseDegree='" + SqlText(MeterHash["BaseDegree"]) + "',MaxDegree='" + SqlText(MeterHash["MaxDegree"]) + "',Remark='" + SqlText(MeterHash["Remark"]) + "'\n";
                UpdateSql += " Where ID IN(SELECT MeterID FROM @TempMeterID) ";
                //添加通用设备修改
                UpdateSql += " Update Wygl_Charge_HouseMeterExpand \n";
                // In the expand table the fields map as InstallDate to BaseDate, Dynameter to
                // TransformerRatio and BaseDegree to InitializeMeter; Specification and MaxDegree
                // are not copied there.
                UpdateSql += " Set BaseDate='" + SqlText(MeterHash["InstallDate"]) + "',Position='" + SqlText(MeterHash["Position"]) + "',\n";
                UpdateSql += " TransformerRatio='" + SqlText(MeterHash["Dynameter"]) + "',InitializeMeter='" + SqlText(MeterHash["BaseDegree"]) + "',Remark='" + SqlText(MeterHash["Remark"]) + "'\n";
                UpdateSql += " Where MeterID IN(SELECT MeterID FROM @TempMeterID) ";
                //更新度数记录表 将添加的日志ID（HistoryID）更新到度数记录表的 HouseMeterHistoryID 上
                UpdateSql += " UPDATE Wygl_Charge_HouseMeterDegrees SET HouseMeterHistoryID=@HistoryID";
                UpdateSql += " FROM Wygl_Charge_HouseMeterDegrees WHERE ID IN( ";
                UpdateSql += " SELECT MAX(ID) FROM Wygl_Charge_HouseMeterDegrees WHERE MeterID=@MeterID)";

                return COSystemLib.DataSource.Execute(UpdateSql, null).Code;
            }
            catch
            {
                return -1;
            }
        }
		//判断是否可以添加
		public bool CanAdd(string MeterXmlTable)
		{
			XmlDocument doc=new XmlDocument();
            doc.LoadXml(MeterXmlTable);
			XmlNodeList ListControl = doc.GetElementsByTagName("Item");
			if(ListControl.Count<1)
			{
				return false;
			}
			Hashtable MeterHash= XmlToHashtable(ListControl[0]);
			try
			{
				string Sql="Declare @LastChangeDate datetime ";
				// Finds the latest history change on or before the submitted ChangeDate for this
				// meter, then looks for readings dated from that change up to, but not including,
				// the new date.
				Sql+="\nSELECT @LastChangeDate=  MAX( [ChangeDate])  FROM [Wygl_Charge_HouseMeterHistory] WHERE [MID]="+SqlNumber(MeterHash["ID"])+" AND [ChangeDate]<='"+SqlText(MeterHash["ChangeDate"])+"'";
				Sql+=" \r\nIF @LastChangeDate IS NOT NULL";
				Sql+=" \r\nSELECT * FROM [Wygl_Charge_HouseMeterDegrees] WHERE [MeterID]="+SqlNumber(MeterHash["ID"])+" AND currentreaddate >=@LastChangeDate  AND currentreaddate <'"+SqlText(MeterHash["ChangeDate"])+"'";
				Sql+=" \r\nELSE";
				// With no earlier history the batch returns one row, so CanAdd returns true.
				Sql+=" \r\n select 1";
				Sql+=" \r\n";
				DataTable dt=new DataTable();
				COSystemLib.DataSource.Query(Sql,null,dt);
				// With a last change on the 1st and a new ChangeDate on the 20th, a reading dated
				// the 10th gives a row and true, while no reading in that range gives false.
				if(dt.Rows.Count>0)
				{
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		//Edit 删除历史
		public string Del(string ID)
		{
			// Checking the ID before splicing it in means non-numeric text returns the message
			// without running any SQL.
			if(!IsSqlNumber(ID))
			{
				return "传入的参数有误！";
			}
			string Sql=" DECLARE @TempID TABLE(HisID bigint) ";
			Sql+=" Declare @MeterID bigint \n";
			// @MeterID holds the history row ID passed in, and the queries below compare it with
			// history IDs.
			Sql+=" Set @MeterID="+ID.Trim()+" \n";
			Sql+=" INSERT INTO @TempID(HisID) \n";
			Sql+=" SELECT @MeterID \n";
			// Collects the given row plus the child rows that add linked to it through
			// RefHistoryID.
			Sql+=" UNION SELECT ID FROM Wygl_Charge_HouseMeterHistory Where RefHistoryID=@MeterID \n";
			Sql+=" Declare @IsDel int \n";
			Sql+=" Set @IsDel=0 \n";
			// If any later history row exists for the same MID, @IsDel is non-zero and the whole
			// Begin/End block is skipped.
			Sql+=" Select @IsDel=Count(*) From Wygl_Charge_HouseMeterHistory \n";
			Sql+=" Where ChangeDate>(Select ChangeDate From Wygl_Charge_HouseMeterHistory Where ID=@MeterID) \n";
			Sql+=" and MID IN (Select MID From Wygl_Charge_HouseMeterHistory Where ID=@MeterID) \n";
			Sql+=" IF @IsDel=0 \n";
			Sql+=" Begin \n";
			// Copies the fields of the history rows being deleted onto their meters before those
			// rows go.
			Sql+="  Update Wygl_Charge_HouseMeter\n";
			Sql+="  Set InstallDate=B.InstallDate,Specification=B.Specification,Position=B.Position,\n";
			Sql+="  Dynameter=B.Dynameter,BaseDegree=B.BaseDegree,MaxDegree=B.MaxDegree \n";
			Sql+="  From Wygl_Charge_HouseMeter A Left Join Wygl_Charge_HouseMeterHistory B On A.ID=B.MID \n";
			Sql+=" Where B.ID in(select HisID from @TempID) \n";
			// Degree rows that point at the deleted history IDs are reset to 0 first, so no
			// reading is left pointing at a removed row.
			Sql+=" UPDATE Wygl_Charge_HouseMeterDegrees SET HouseMeterHistoryID=0 \n";
			Sql+=" WHERE HouseMeterHistoryID IN(select HisID from @TempID) \n";
			Sql+=" Delete Wygl_Charge_HouseMeterHistory Where ID in(select HisID from @TempID) \n";
			Sql+="End";
			try
			{
				// The Execute code is returned as a string; an exception returns the same message
				// as a bad ID.
				return COSystemLib.DataSource.Execute(Sql,null).Code.ToString();
			}
			catch
			{
				return "传入的参数有误！";
			}
		}
		#endregion
	}
}
