/*
 * Builds the printable house-inspection sheet for one check result by reading the result row, its
 * detail rows, each detail's problem records and the template's check items from the database.
 * LoadCheckHouseInfo is the entry point: it calls listDetailRecord once per detail row and
 * ListCheckItem once for the template, then walks the template items in OrderStr order. Each item
 * is matched to its detail by class ID, turned into a status text, and, when it failed, appended
 * to a numbered attachment text. Items directly under the plan's check class are laid out two per
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using WyglClass.CreditLib;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// Inherits DataSource from CBase, and every query in this class runs through it.
    /// </summary>
    public class CCheckPrint : CBase
    {
        /// <summary>
        /// Returns null when no CheckHouse_CheckResult row has the given ID; otherwise returns a
        /// sheet whose Project rows and Annex text come from the template items rather than only
        /// from the stored details.
        /// </summary>
        public CCheckHouseList LoadCheckHouseInfo(long checkResultId)
        {
            DigitToChnText t = new DigitToChnText();

            // The plan's CheckClassid is read here and kept in checkClassid. It later decides
            // which template items are top-level, meaning their ParentID equals it, and so get a
            // row in Project.
            string restr = "select a.*,b.HouseName,c.CheckClassid from CheckHouse_CheckResult a left join CRM_HouseInfo b on a.HouseID = b.ID left join CheckHouse_CheckPlan c on a.checkplandetailid = c.id Where a.ID = " + checkResultId.ToString();
            DataSet tds = new DataSet();
            DataSource.Query(restr, tds);
            string checkClassid = "";
            DataTable crDT = tds.Tables[0];
            DataRow row;
            CCheckResultBase result;
            if (crDT.Rows.Count > 0)
            {
                row = crDT.Rows[0];

                result = new CCheckResultBase();
                result.ID = row["ID"].ToString();
                result.HouseName = row["HouseName"].ToString();
                result.CheckPlanDetailID = row["CheckPlanDetailID"].ToString();
                result.HouseID = row["HouseID"].ToString();
                result.CustomerName = row["CustomerName"].ToString();
                result.CustomerPhone = row["CustomerPhone"].ToString();
                result.Agent = row["Agent"].ToString();
                result.AgentPhone = row["AgentPhone"].ToString();
                result.BeginDate = PublicFuction.CNullToDate(row["BeginDate"].ToString());
                result.EndDate = PublicFuction.CNullToDate(row["EndDate"].ToString());
                result.DoUserID = row["DoUserID"].ToString();
                result.Result = row["Result"].ToString();
                result.ResultContent = row["ResultContent"].ToString();
                result.Remark = row["Remark"].ToString();
                result.CreateUserID = row["CreateUserID"].ToString();
                result.CreateDate = PublicFuction.CNullToDate(row["CreateDate"].ToString());
                result.UpdateUserID = row["UpdateUserID"].ToString();
                result.UpdateDate = PublicFuction.CNullToDate(row["UpdateDate"].ToString());
                result.SignatureFileID = PublicFuction.CNullToInt64(row["SignatureFileID"]);
                checkClassid = row["CheckClassid"].ToString();
            }
            else
            {
                // An empty result stops the method before any detail or template query runs.
                return null;
            }

            result.resultDetails = new List<CCheckResultDetailBase>();

            //获取检查项
            restr = "select * from CheckHouse_CheckResultDetail Where CheckResultID = " + result.ID.ToString();
            // The detail query reuses the DataSet from the first query, and the code reads
            // Tables[0] again.
            DataSource.Query(restr, tds);
            DataTable crDetailDT = tds.Tables[0];
            CCheckResultDetailBase crDetail;
            foreach (DataRow x in crDetailDT.Rows)
            {
                row = x;
                crDetail = new CCheckResultDetailBase();
                crDetail.ID = row["ID"].ToString();
                crDetail.CheckResultID = row["CheckResultID"].ToString();
                crDetail.CheckClassID = row["CheckClassID"].ToString();
                crDetail.Result = row["Result"].ToString();
                crDetail.InputAssistName = row["InputAssistName"].ToString();
                crDetail.Remark = row["Remark"].ToString();
                crDetail.CreateUserID = row["CreateUserID"].ToString();
                crDetail.CreateDate = PublicFuction.CNullToDate(row["CreateDate"].ToString());
                crDetail.UpdateUserID = row["UpdateUserID"].ToString();
                crDetail.UpdateDate = PublicFuction.CNullToDate(row["UpdateDate"].ToString());
                // listDetailRecord only queries when this detail's Result parses to 0. Any other
                // numeric result gets an empty record list, and a non-numeric Result throws.
                crDetail.detailRecodes = listDetailRecord(crDetail);
                result.resultDetails.Add(crDetail);
            }
            //获取看房单检查模板
            List<CCheckHouseItem> itemList = ListCheckItem(checkResultId);

            CCheckHouseList checkHouseInfo = new CCheckHouseList();
            checkHouseInfo.Room = new CCheckHouse();
            // The room number is the text after the first "->". For example, "Tower A->1203" gives
            // "1203", and "A->B->C" gives "B->C". A name without "->" is used whole.
            if (result.HouseName.IndexOf("->") > -1)
            {
                checkHouseInfo.Room.RoomNo = result.HouseName.Substring(result.HouseName.IndexOf("->") + 2);
            }
            else
            {
                checkHouseInfo.Room.RoomNo = result.HouseName;
            }
            checkHouseInfo.Room.CarBit = "";
            checkHouseInfo.Room.MasterName = result.CustomerName;
            checkHouseInfo.Room.LinkPhone = result.CustomerPhone;
            checkHouseInfo.Room.EntrustMan = result.Agent;
            checkHouseInfo.Room.AgentPhone = result.AgentPhone;
            checkHouseInfo.Room.Other = result.Remark;
            checkHouseInfo.Room.KeyInfo = "";
            checkHouseInfo.Project = new List<CCheckHouseCheckItem>();
            CCheckHouseCheckItem resulitem;

            string desc = "";
            int count = 1;
            int shown = 0;


            // desc accumulates across all items, count numbers the failed non-parent items, and
            // shown counts only the top-level items for the two-column pairing.
            for (int i = 0; i < itemList.Count; i++)
            {
                CCheckHouseItem item = itemList[i];
                string pname = item.ClassName;
                // Takes the first detail whose CheckClassID matches the item ID as a string.
                // Template items with no stored detail get a placeholder with Result "-1", so they
                // fall into the "未验" branch below.
                CCheckResultDetailBase detail = result.resultDetails.Where(p => p.CheckClassID == item.ID.ToString()).FirstOrDefault();
                if (detail == null)
                {
                    detail = new CCheckResultDetailBase();
                    detail.Result = "-1";
                    detail.Remark = "";
                }
                string pexplain = "";
                // Type 1 items show their free-text remark instead of a pass/fail status. Their
                // Result is never parsed, so it may hold any text.
                if (item.Type == 1)
                {
                    pexplain = detail.Remark;
                }
                else
                {
                    // A Result other than 0, 1 or -1 leaves pexplain empty, and a non-numeric
                    // Result throws here.
                    if (int.Parse(detail.Result) == 0)
                    {
                        pexplain = "详见附件";
                        // Only non-parent (leaf) items add a section to the attachment text,
                        // although a failed parent still shows "详见附件".
                        if (item.IsParent != 1)
                        {
                            // For items not directly under the plan class, the label becomes the
                            // ancestor path minus its first level. For example, AncestorName
                            // "|Kitchen|Sink|Tap|" becomes "Kitchen->Sink->Tap", and the label
                            // becomes "Sink->Tap".
                            if (item.ParentID.ToString() != checkClassid)
                            {
                                if (!string.IsNullOrEmpty(item.AncestorName))
                                {
                                    string ancestorName = item.AncestorName.TrimStart('|').TrimEnd('|').Replace("|", "->");
                                    int n = ancestorName.IndexOf("->");
                                    if (n > -1)
                                    {
                                        pname = ancestorName.Substring(n + 2);
                                    }
                                }
                            }
                            if (desc == "")
                            {
                                // The section heading is count converted by DigitToChnText, then
                                // "、", the label and a CRLF. The if/else produces the same text
                                // whether or not desc was empty.
                                desc = t.Convert(count.ToString(), false) + "、" + pname + "\r\n";
                            }
                            else
                            {
                                desc +=  t.Convert(count.ToString(), false) + "、" + pname + "\r\n";
                            }
                            //附件
                            int desclen = 1;
                            count++;
                            // Only records of Type "4" produce a numbered line, and desclen
                            // restarts at 1 for each failed item. Records of other types are
                            // skipped here, although Type "0" records are read as options below.
                            for (int j = 0; j < detail.detailRecodes.Count; j++)
                            {
                                if (detail.detailRecodes[j].Type == "4")
                                {
                                    int len = 1;
                                    string option = "";

                                    // The options for a Type "4" record are the Type "0" records
                                    // whose ipadParentId equals its ipadId. They keep the OrderID
                                    // order from listDetailRecord.
                                    var query = detail.detailRecodes.Where((p) => p.ipadParentId == detail.detailRecodes[j].ipadId && p.Type == "0");
                                    foreach (CCheckResultDetailRecodeBase op in query)
                                    {
                                        option += len + "、 " + op.AssistName + " " + op.Content + "   ";
                                        len++;
                                    }
                                    if (option != "")
                                    {
                                        // For two options this yields "[1、 name content   2、 name
                                        // content]". The trailing spaces are trimmed first, and
                                        // the brackets are omitted when no options exist.
                                        option = "[" + option.Trim() + "]";
                                    }
                                    // The record line is five spaces of indent, then the number,
                                    // the record's Remark, two spaces, its Content and the
                                    // bracketed options.
                                    desc +=  "     " + desclen + ". " + detail.detailRecodes[j].Remark + "  " + detail.detailRecodes[j].Content + option + "\r\n";
                                    desclen++;
                                }
                                continue;
                            }
                            // Annex receives the whole accumulated desc each time, so after the
                            // loop it holds every failed item's section in template order.
                            checkHouseInfo.Room.Annex = desc;
                        }
                    }
                    else if (int.Parse(detail.Result) == 1)
                    {
                        pexplain = "已检";
                    }
                    else if (int.Parse(detail.Result) == -1)
                    {
                        pexplain = "未验";
                    }
                }
                // Items below other parents still add to desc above but get no row in Project.
                if (item.ParentID.ToString() == checkClassid)
                {
                    // Pairing uses the position among the shown items, so an odd position always
                    // writes into the row added just before it.
                    if (shown++ % 2 == 0)
                    {
                        resulitem = new CCheckHouseCheckItem();
                        resulitem.Project1 = pname;
                        resulitem.ProjectExplain1 = pexplain;
                        resulitem.Project2 = "";
                        resulitem.ProjectExplain2 = "";
                        checkHouseInfo.Project.Add(resulitem);
                    }
                    else
                    {
                        // The updated last row is written back into the list, which keeps the
                        // change whether CCheckHouseCheckItem is a class or a struct.
                        CCheckHouseCheckItem newCheckItem = checkHouseInfo.Project[checkHouseInfo.Project.Count - 1];
                        newCheckItem.Project2 = pname;
                        newCheckItem.ProjectExplain2 = pexplain;
                        checkHouseInfo.Project[checkHouseInfo.Project.Count - 1] = newCheckItem;
                    }
                }
             }
            // This replaces the Remark copied into Room.Other earlier with the remark of the
            // detail whose CheckClassID is "24", or "" when none exists.
            checkHouseInfo.Room.Other = GetRemark(result.resultDetails, "24");
            // Builds the keys and door-card sentence from the remarks of the details with class
            // IDs "25" and "26". A missing detail leaves a blank in the sentence.
            checkHouseInfo.Room.KeyInfo = "钥匙 " + GetRemark(result.resultDetails, "25") + " 把、门卡 " + GetRemark(result.resultDetails, "26") + "  张。";

            // The URL is copied only when non-empty, so otherwise Room keeps whatever value it
            // had.
            if (!string.IsNullOrEmpty(result.SignatureFileUrl))
            {
                checkHouseInfo.Room.SignatureFileUrl = result.SignatureFileUrl;
            }

            return checkHouseInfo;
        }
        /// <summary>
        /// A linear scan that returns the Remark of the first detail with a matching CheckClassID,
        /// or "" when none matches or the list is empty.
        /// </summary>
        public string GetRemark(List<CCheckResultDetailBase> xList, string ID)
        {
            for (int i = 0; i < xList.Count; i++)
            {
                if (xList[i].CheckClassID == ID)
                {
                    return xList[i].Remark;
                }
            }
            return "";
        }
        /// <summary>
        /// 根据检查项查询该检查项下的所有问题
        /// </summary>
        /// <param name="checkDetail"></param>
        /// <returns></returns>
        public List<CCheckResultDetailRecodeBase> listDetailRecord(CCheckResultDetailBase checkDetail)
        {
            // The list stays empty, and no query runs, unless Result parses to 0. A non-numeric
            // Result throws before that check completes.
            List<CCheckResultDetailRecodeBase> recodelist = new List<CCheckResultDetailRecodeBase>();
            if (int.Parse(checkDetail.Result) == 0)
            {
                //有问题查询
                string restr = "select * from CheckHouse_CheckResultDetailRecode Where CheckResultDetailID = " + checkDetail.ID + " Order By OrderID asc ";
                DataSet tds = new DataSet();
                // Records come back sorted by OrderID, and LoadCheckHouseInfo relies on this order
                // for its option and line numbering.
                DataSource.Query(restr, tds);
                DataTable crDetailDT = tds.Tables[0];
                CCheckResultDetailRecodeBase crDetail;
                foreach (DataRow row in crDetailDT.Rows)
                {
                    crDetail = new CCheckResultDetailRecodeBase();
                    crDetail.ID = row["ID"].ToString();
                    crDetail.CheckResultDetailID = row["CheckResultDetailID"].ToString();
                    crDetail.Type = row["Type"].ToString();
                    crDetail.OrderID = row["OrderID"].ToString();
                    crDetail.Content = row["Content"].ToString();
                    crDetail.Remark = row["Remark"].ToString();
                    crDetail.CreateUserID = row["CreateUserID"].ToString();
                    crDetail.CreateDate = PublicFuction.CNullToDate(row["CreateDate"].ToString());
                    crDetail.UpdateUserID = row["UpdateUserID"].ToString();
                    crDetail.UpdateDate = PublicFuction.CNullToDate(row["UpdateDate"].ToString());
                    crDetail.AssistName = row["AssistName"].ToString();
                    crDetail.ipadParentId = row["ipadParentId"].ToString();
                    crDetail.ipadId = row["ipadId"].ToString();
                    recodelist.Add(crDetail);
                }
            }
            return recodelist;
        }
        public List<CCheckHouseItem> ListCheckItem(long checkResultId)
        {
            List<CCheckHouseItem> glist = new List<CCheckHouseItem>();
            // Items are the check classes linked to the template of the plan detail that matches
            // both the result's CheckPlanDetailID and its HouseID, sorted by OrderStr. A result
            // with no matching plan detail or template yields an empty list.
            string sql = @"
SELECT e.*
FROM CheckHouse_CheckResult a
JOIN CheckHouse_CheckPlanDetail b ON a.CheckPlanDetailID = CheckPlanID AND a.HouseID = b.HouseID
JOIN CheckHouse_CheckPlanDetail2TemplateDetail c ON b.TemplateID = c.TemplateID
JOIN CheckHouse_CheckPlan d on a.CheckPlanDetailID = d.id
JOIN CheckHouse_CheckClass e ON e.ID = c.CheckClassID
where  a.id=" + checkResultId + @"Order By OrderStr asc";
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            if (ds != null)
            {
                DataTable dt = ds.Tables[0];
                CCheckHouseItem tb;
                foreach (DataRow dr in dt.Rows)
                {
                    tb = new CCheckHouseItem();
                    // The numeric and date columns go through long.Parse, int.Parse and
                    // DateTime.Parse, so a NULL or empty value in any of them throws and stops the
                    // whole load.
                    tb.ID = long.Parse(dr["ID"].ToString());
                    tb.ClassName = dr["ClassName"].ToString();
                    tb.Type = int.Parse(dr["Type"].ToString());
                    tb.ClassType = int.Parse(dr["ClassType"].ToString());
                    tb.ParentID = long.Parse(dr["ParentID"].ToString());
                    tb.LayerID = int.Parse(dr["LayerID"].ToString());
                    tb.OrderID = int.Parse(dr["OrderID"].ToString());
                    tb.OrderStr = dr["OrderStr"].ToString();
                    tb.AncestorID = dr["AncestorID"].ToString();
                    tb.AncestorName = dr["AncestorName"].ToString();
                    tb.CheckDesc = dr["CheckDesc"].ToString();
                    tb.Description = dr["Description"].ToString();
                    tb.Remark = dr["Description"].ToString();
                    tb.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
                    tb.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
                    tb.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
                    tb.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
                    // IsParent is the inverse of IsLeaf: only "1" marks a leaf (IsParent 0), and
                    // any other value, including empty, makes the item a parent (IsParent 1).
                    tb.IsParent = (dr["IsLeaf"].ToString() == "1") ? 0 : 1;
                    glist.Add(tb);
                }
            }
            return glist;
        }
    }
}
