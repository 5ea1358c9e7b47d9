/*
 * Stores and reads rows of CheckHouse_CheckPlanDetail2TemplateDetail, which link a template ID to
 * check classes and their position text. Both Save overloads follow one order. For a positive
 * template ID they first delete that template's rows; otherwise they insert a header row whose
 * identity becomes the template ID. They then insert one row per check class. The ref overload
 * takes its classes from the CheckHouse_CheckClass tree through GetList, and SetPositions and
 * GetPositions fill missing positions from the nearest ancestor. Each step returns at the first
 * ReturnCode whose Code is negative.
 */
namespace ObteLix.CheckHouseLib
{
    using COSystemLib;
    using COSystemLib.Base;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class CCheckTemplateDetail
    {
        public NSList<CCheckTemplateDetailBase> List(string condition)
        {
            // The condition is appended after "where 1=1", so callers pass it starting with "
            // and", or pass an empty string to read every row.
            string selectCommandText = "select * from CheckHouse_CheckPlanDetail2TemplateDetail where 1=1 " + condition;
            DataTable dataTableSource = new DataTable();
            DataSource.Query(selectCommandText, (ParameterList)null, dataTableSource);
            return new NSList<CCheckTemplateDetailBase>(dataTableSource);
        }

        public NSList<CCheckTemplateDetailBase> List(long TemplateID)
        {
            return List(" and TemplateID=" + TemplateID);
        }

        public ReturnCode Delete(string condition)
        {
            // This takes the same condition form as List, so an empty condition deletes every row
            // of the table.
            return DataSource.Execute("delete from CheckHouse_CheckPlanDetail2TemplateDetail where 1=1 " + condition, new ParameterList());
        }

        public ReturnCode Insert(CCheckTemplateDetailBase item, out long id)
        {
            // The insert and SELECT @@IDENTITY run as one batch, so the new row's identity comes
            // back as the first cell of the result table.
            string selectCommandText = "insert into CheckHouse_CheckPlanDetail2TemplateDetail(CheckTemplateID,CheckClassID,Positions,TemplateID)values(@CheckTemplateID,@CheckClassID,@Positions,@TemplateID)  SELECT @@IDENTITY AS ID";
            ParameterList list = new ParameterList();
            list.addParameter("@CheckClassID", SqlDbType.BigInt, 0, item.CheckClassID);
            list.addParameter("@Positions", SqlDbType.VarChar, 100, item.Positions);
            list.addParameter("@TemplateID", SqlDbType.BigInt, 0, item.TemplateID);
            list.addParameter("@CheckTemplateID", SqlDbType.BigInt, 0, item.CheckTemplateID);
            DataTable dataTableSource = new DataTable();
            ReturnCode code = DataSource.Query(selectCommandText, list, dataTableSource);
            // The id stays 0 when the batch returns no row.
            id = 0L;
            if (dataTableSource.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dataTableSource.Rows[0][0]);
            }
            return code;
        }

        internal ReturnCode Save(long templateID, List<CCheckTemplateDetailBase> detailList, long checkTemplateID)
        {
            ReturnCode code = new ReturnCode();
            if (templateID > 0L)
            {
                code = Delete(" and TemplateID=" + templateID);
                if (code.Code < 0)
                {
                    return code;
                }
            }
            else
            {
                CCheckTemplateDetailBase item = new CCheckTemplateDetailBase();
                item.CheckTemplateID = checkTemplateID;
                // The header row carries only CheckTemplateID, and its identity replaces
                // templateID. Here templateID is a value parameter, so the caller does not see the
                // new ID.
                code = Insert(item, out templateID);
                if (code.Code < 0)
                {
                    return code;
                }
            }
            // This loop changes the caller's own objects, so they keep the stamped IDs after the
            // call.
            foreach (CCheckTemplateDetailBase base3 in detailList)
            {
                CCheckTemplateDetailBase base4 = base3;
                base4.TemplateID = templateID;
                base4.CheckTemplateID = checkTemplateID;
            }
            foreach (CCheckTemplateDetailBase base3 in detailList)
            {
                CCheckTemplateDetailBase item = base3;
                long num2 = 0L;
                // Items with a CheckClassID of 0 or less are skipped and not inserted.
                if (item.CheckClassID > 0L)
                {
                    code = Insert(item, out num2);
                    if (code.Code < 0)
                    {
                        return code;
                    }
                }
            }
            return code;
        }

        internal ReturnCode Save(ref long templateID, Dictionary<string, string> dic, string[] unCheckList, long checkTemplateID)
        {
            ReturnCode code = new ReturnCode();
            if (templateID > 0L)
            {
                code = Delete(" and TemplateID=" + templateID);
                if (code.Code < 0)
                {
                    return code;
                }
            }
            else
            {
                CCheckTemplateDetailBase item = new CCheckTemplateDetailBase();
                item.CheckTemplateID = checkTemplateID;
                // Because templateID is passed by ref, the new identity reaches the caller as
                // well.
                code = Insert(item, out templateID);
                if (code.Code < 0)
                {
                    return code;
                }
            }
            // A ref parameter cannot be used inside the query expression below, so its value is
            // copied into a local first.
            long currentTemplateID = templateID;
            ReturnCode listCode;
            List<CheckTemplate> list = GetList(unCheckList, checkTemplateID, dic, out listCode);
            if (listCode.Code < 0)
            {
                return listCode;
            }
            // The query is deferred and runs in the foreach below. long.Parse throws if an ID is
            // not numeric text, for example the empty string from a null cell.
            IEnumerable<CCheckTemplateDetailBase> source = from a in list select new CCheckTemplateDetailBase { TemplateID = currentTemplateID, CheckTemplateID = checkTemplateID, CheckClassID = long.Parse(a.ID), Positions = a.Positions };
            long id = 0L;
            foreach (CCheckTemplateDetailBase base2 in source)
            {
                CCheckTemplateDetailBase item = base2;
                code = Insert(item, out id);
                if (code.Code < 0)
                {
                    return code;
                }
            }
            return code;
        }

        private List<CheckTemplate> GetList(string[] unCheckList, long checkTemplateID, Dictionary<string, string> dic, out ReturnCode code)
        {
            // Selects every class whose AncestorID path contains |checkTemplateID|, leaving out
            // the template row itself. For example, checkTemplateID 5 with unCheckList ["8"]
            // appends "AND AncestorID NOT LIKE @UnCheckID0" with the value "%|8|%", which drops
            // every class under class 8.
            string commandText = "SELECT ID,ParentID,'' Positions FROM dbo.CheckHouse_CheckClass WHERE AncestorID LIKE '%|" + checkTemplateID + "|%' AND ID <> " + checkTemplateID;
            ParameterList parameterList = new ParameterList();
            int index = 0;
            foreach (string str2 in unCheckList)
            {
                string unID = str2;
                string parameterName = "@UnCheckID" + index;
                commandText = commandText + " AND AncestorID NOT LIKE " + parameterName;
                parameterList.addParameter(parameterName, SqlDbType.VarChar, 200, "%|" + unID + "|%");
                index++;
            }
            DataTable table = new DataTable();
            code = DataSource.Query(commandText, parameterList, table);
            List<CheckTemplate> list = new List<CheckTemplate>();
            foreach (DataRow row in table.Rows)
            {
                string str3 = row["ID"].ToString();
                string parentID = row["ParentID"].ToString();
                list.Add(new CheckTemplate { ID = str3, ParentID = parentID });
            }
            SetPositions(list, dic);
            return list;
        }

        private void SetPositions(List<CheckTemplate> list, Dictionary<string, string> dic)
        {
            // Entries named in dic take their positions directly. The others are linked to a
            // parent found in the same list, and that link stays null when the parent was not
            // selected, such as the template itself.
            foreach (CheckTemplate entity in list)
            {
                if (dic.ContainsKey(entity.ID))
                {
                    entity.Positions = dic[entity.ID];
                }
                else
                {
                    entity.Parent = list.Find(a => a.ID == entity.ParentID);
                }
            }
            // This second pass needs every Parent link from the first loop to be set already.
            foreach (CheckTemplate template2 in list)
            {
                if (template2.Positions == null)
                {
                    template2.Positions = GetPositions(template2);
                }
            }
        }

        private string GetPositions(CheckTemplate entity)
        {
            // Returns the first non-null Positions found going upward. For example, a class whose
            // parent is not in dic but whose grandparent maps to "A" gets "A", and a class with no
            // listed ancestor gets "".
            while (entity.Parent != null)
            {
                if (entity.Parent.Positions != null)
                {
                    return entity.Parent.Positions;
                }
                entity = entity.Parent;
            }
            return "";
        }
    }
}
