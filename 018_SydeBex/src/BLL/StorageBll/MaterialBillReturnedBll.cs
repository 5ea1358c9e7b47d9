/*
 * Manages material return bills. It covers paged listing with per-user check buttons, detail
 * lines, listing the checked stock bills that can be returned against, and saving, checking,
 * unchecking and deleting return bills. Listings build SQL text with a filter string, wrap it in a
 * row-number page clause, and send it in one batch together with a count query. Rows are read from
 * the first result table and the total from the second. Writes go through MaterialReturned, and
 * its ReturnCode is translated into a ResponseData where NWRespCode "0000" means success and
 * negative codes carry a message.
 */
using AdministrationLib;
using AdministrationLib.AdminTool;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.BLL;
using COSystemLib.User;
using MyProject.Bll.CommonBll;
using SydeBex.BLL.CommonBll;
using SydeBex.Entity.Charge;
using SydeBex.Entity.Owner;
using SydeBex.Entity.StorageEntity;
using System;
using System.Collections.Generic;
using System.Data;
using WyglClass.StoreHouse;

namespace SydeBex.BLL.StorageBll
{
    public class MaterialBillReturnedBll
    {
        /// <summary>
        /// 获取物料退料单列表
        /// </summary>
        /// <returns></returns>
        public List<MaterialBillReturnedE> GetMaterialBillReturnedList(MaterialBillReturnedQueryE model, long userID, out int TotalRecordCount)
        {
            string pageCondition = string.Empty;
            string condition = string.Empty;
            TotalRecordCount = 0;
            List<MaterialBillReturnedE> eCollection = new List<MaterialBillReturnedE>();
            int RowBegin = 1;
            int RowEnd = 0;

            // Paging is 1-based and inclusive: PageIndex 2 with PageSize 10 gives rowIndex 11 to
            // 20.
            if (model.PageIndex > 1)
            {
                RowBegin = (model.PageIndex - 1) * model.PageSize + 1;
                RowEnd = model.PageIndex * model.PageSize;
            }
            else
            {
                RowEnd = model.PageIndex * model.PageSize;
            }
            // A PageIndex of 0 or below leaves the page clause empty, so every matching row is
            // returned.
            if (model.PageIndex > 0)
            {
                pageCondition = string.Format(" WHERE rowIndex BETWEEN {0} AND {1} ", RowBegin, RowEnd);
            }
            // Each filter adds an AND fragment after WHERE 1=1; text values have single quotes
            // doubled, and numeric values are appended as numbers.
            if (!string.IsNullOrEmpty(model.ReturnBillNo))
            {
                condition += " AND smr.ReturnBillNo like '%" + model.ReturnBillNo.Replace("'", "''") + "%'";
            }
            if (model.StoreHouseID > 0)
            {
                condition += " AND sshb.StoreHouseID = " + model.StoreHouseID;
            }
            if (!string.IsNullOrEmpty(model.BillType))
            {
                condition += " AND smr.BillType = '" + model.BillType.Replace("'", "''") + "'";
            }
            if (model.ReturnUserID > 0)
            {
                condition +=  " AND smr.ReturnUserID = " + model.ReturnUserID;
            }
           
            if (!string.IsNullOrEmpty(model.IsCheck))
            {
                // IsCheck arrives as text and is converted with CNullToInt before it is appended.
                condition += " AND smr.IsCheck = " + PublicFuction.CNullToInt(model.IsCheck);
            }
            // A date counts as set only when it is later than 1900-01-01. With both dates set the
            // range is inclusive; with only one set, the other end is the database's GETDATE().
            if (model.StartDate > Convert.ToDateTime("1900-01-01 00:00:00.000") && model.EndDate > Convert.ToDateTime("1900-01-01 00:00:00.000"))
            {
                condition += string.Format(" AND ReturnDate BETWEEN '{0}' AND '{1}' ", model.StartDate, model.EndDate);
            }
            else if (model.StartDate > Convert.ToDateTime("1900-01-01 00:00:00.000") && model.EndDate == null)
            {
                condition += string.Format(" AND ReturnDate BETWEEN '{0}' AND GETDATE() ", model.StartDate);
            }
            else if (model.StartDate == null && model.EndDate > Convert.ToDateTime("1900-01-01 00:00:00.000"))
            {
                condition += string.Format(" AND ReturnDate BETWEEN GETDATE() AND '{0}' ", model.EndDate);
            }
            // Asking for one bill by ID discards all other filters and the paging, so only that
            // bill is returned.
            if (model.ID > 0)
            {
                //单个单据 清除原有条件 
                condition = string.Format(" AND smr.ID = '{0}'", model.ID);
                pageCondition = "";
            }

            // CROSS APPLY on one detail row keeps only bills that have at least one detail and
            // supplies FirstMaterialName from that row, while TotalBalance and DetailCount are
            // summed and counted over all details.
            string sql = $@"SELECT row_number()over (order by smr.UpdateDate desc) rowIndex,smr.*,sshb.StoreHouseID,ssh.StoreHouseName,sshb.ID AS StoreHouseBillID,
                            su1.UserName AS ReturnUserName,su2.UserName AS CheckUserName,sm.MaterialName as FirstMaterialName,ssmrd.TotalBalance,DetailCount
                            FROM SH_Material_Returned smr WITH(NOLOCK) 
                            LEFT JOIN SH_StoreHouseBill sshb WITH(NOLOCK) ON sshb.BillNo = smr.BillNo
                            LEFT JOIN SH_StoreHouse ssh WITH(NOLOCK) ON sshb.StoreHouseID = ssh.ID
                            LEFT JOIN System_Users su1 WITH(NOLOCK) ON smr.ReturnUserID = su1.UserID
                            LEFT JOIN System_Users su2 WITH(NOLOCK) ON smr.CheckUserID = su2.UserID
                            LEFT JOIN (SELECT ReturnedID,SUM(Balance) AS TotalBalance,COUNT(0) AS DetailCount  FROM   SH_Material_Returned_Detail WITH(NOLOCK) GROUP BY ReturnedID) ssmrd ON smr.ID = ssmrd.ReturnedID
                            CROSS APPLY(SELECT  TOP 1 *  FROM SH_Material_Returned_Detail WITH(NOLOCK) WHERE ReturnedID = smr.ID) smrd
                            LEFT JOIN SH_StoreHouseBillDetail sshbd WITH(NOLOCK) ON smrd.StoreHouseBillDetailID = sshbd.ID
                            LEFT JOIN SH_Material sm WITH(NOLOCK) ON sshbd.MaterialID=sm.ID
                            WHERE 1=1 
            " + condition;

            // The count wraps the unpaged query, so TotalRecordCount is the number of all matching
            // bills, not of the page.
            string countSql = "SELECT COUNT(0) FROM (" + sql + ") ct";
            if (!string.IsNullOrEmpty(pageCondition))
            {
                sql = "SELECT * FROM (" + sql + ") t " + pageCondition;
            }
            DataSet DS = new DataSet();
            // Both statements run in one batch; the page rows land in Tables[0] and the count in
            // Tables[1].
            DataSource.Query(sql + countSql, DS);

            // If the requested page has no rows, the list stays empty and TotalRecordCount stays
            // 0, even when other pages hold bills.
            if (DS.Tables.Count > 1 && DS.Tables[0].Rows.Count > 0)
            {
                eCollection = ConvertHelper<MaterialBillReturnedE>.FillModel(DS.Tables[0]);
                // Menu rights are looked up once per call, not once per bill.
                bool isCheckRight = new SystemMenu().IsMenuRightByUserID(userID, "3050205505");
                bool isUnCheckRight = new SystemMenu().IsMenuRightByUserID(userID, "3050205510");

                //设置页面列表审核 反审核按钮是否显示
                foreach (var e in eCollection)
                {
                    // BtnCheck is set for unchecked bills (IsCheck 0) when the user may check, and
                    // BtnUnCheck for checked bills (IsCheck 1) when the user may uncheck; other
                    // IsCheck values leave both unset.
                    if (isCheckRight && e.IsCheck == 0)
                    {
                        e.BtnCheck = 1;
                    }
                    if (isUnCheckRight && e.IsCheck == 1)
                    {
                        e.BtnUnCheck = 1;
                    }
                }

                TotalRecordCount = PublicFuction.CNullToInt(DS.Tables[1].Rows[0][0]);
            }
            return eCollection;
        }

        /// <summary>
        /// 获取物料退料单明细
        /// </summary>
        /// <returns></returns>
        public List<MaterialBillReturnedDetailE> GetMaterialBillReturnedDetail(MaterialBillReturnedQueryE model)
        {
           List<MaterialBillReturnedDetailE> eCollection = new List<MaterialBillReturnedDetailE>();
            DataTable table = new DataTable();
            MaterialReturned dal = new MaterialReturned();
            // Detail lines come from QueryDetail, keyed by the stock bill ID and the return bill
            // ID, both passed as text; an empty table gives an empty list.
            table = dal.QueryDetail(model.StoreHouseBillID.ToString(), model.ID.ToString());
            if (table.Rows.Count > 0)
            {
                eCollection = ConvertHelper<MaterialBillReturnedDetailE>.FillModel(table);
            }
            return eCollection;
        }
        /// <summary>
        /// 获取可以退料的单子
        /// </summary>
        /// <returns></returns>
        public List<MaterialBillList> GetCanBeReturnedMaterialBillList(MaterialBillReturnedQueryE model, long userID, out int TotalRecordCount)
        {
            string pageCondition = string.Empty;
            string condition = string.Empty;
            TotalRecordCount = 0;
            List<MaterialBillList> eCollection = new List<MaterialBillList>();
            int RowBegin = 1;
            int RowEnd = 0;

            if (model.PageIndex > 1)
            {
                RowBegin = (model.PageIndex - 1) * model.PageSize + 1;
                RowEnd = model.PageIndex * model.PageSize;
            }
            else
            {
                RowEnd = model.PageIndex * model.PageSize;
            }
            // As in the return list, PageIndex 0 or below sends no page clause and returns all
            // rows, and page N covers rows (N-1)*PageSize+1 to N*PageSize.
            if (model.PageIndex > 0)
            {
                pageCondition = string.Format(" WHERE rowIndex BETWEEN {0} AND {1} ", RowBegin, RowEnd);
            }
            if (!string.IsNullOrEmpty(model.BillNo))
            {
                condition += " AND a.BillNo like '%" + model.BillNo.Replace("'", "''") + "%'";
            }

            if (model.StoreHouseID > 0)
            {
                condition += " AND a.StoreHouseID = " + model.StoreHouseID;
            }

            // Only checked stock bills whose BusinessFlag is in the fixed list are offered.
            // BillType is 0 when the matching subject's IsDebit is 0, and 1 otherwise, including
            // when no subject matches.
            string sql = $@"SELECT row_number()over (order by a.InOutOpdate desc) rowIndex,a.BillNo,a.ID,ISNULL(b.AncestorName,'') AS DepartmentName,CASE WHEN wcs.IsDebit =0 THEN 0 ELSE 1 END AS BillType
                            FROM SH_StoreHouseBill a WITH(NOLOCK)
                            LEFT JOIN System_Department b WITH(NOLOCK) ON a.DrawDepartmentID=b.DepartmentID
                            LEFT JOIN System_Users c WITH(NOLOCK) ON a.DrawUserID=c.UserID
                            LEFT JOIN Wygl_Charge_SysSubject wcs WITH(NOLOCK) ON a.BusinessFlag = wcs.SubjectCode
                            WHERE a.IsCheck = 1 AND  a.BusinessFlag in('9001','9002','9003','9004','9011','9012','9020','9021','9026','9005','9006','9007','9010','9016','9017') 
            " + condition;

            string countSql = "SELECT COUNT(0) FROM (" + sql + ") ct";
            if (!string.IsNullOrEmpty(pageCondition))
            {
                sql = "SELECT * FROM (" + sql + ") t " + pageCondition;
            }
            DataSet DS = new DataSet();
            DataSource.Query(sql + countSql, DS);

            // As in the return list, a page with no rows leaves TotalRecordCount at 0.
            if (DS.Tables.Count > 1 && DS.Tables[0].Rows.Count > 0)
            {
                eCollection = ConvertHelper<MaterialBillList>.FillModel(DS.Tables[0]);
                TotalRecordCount = PublicFuction.CNullToInt(DS.Tables[1].Rows[0][0]);
            }
            return eCollection;
        }

        /// <summary>
        ///  保存物料退料单
        /// </summary>
        /// <returns></returns>
        public ResponseData SaveMaterialReturnedBill(MaterialBillReturnedE model, long userID)
        {
            ResponseData returnEntity = new ResponseData();
            returnEntity.Record = new List<object>();
            returnEntity.NWRespCode = "0000";
            returnEntity.NWErrMsg = "处理成功！";

            MaterialReturned dal = new MaterialReturned();
            string detail = string.Empty;
            string tempDetail = string.Empty;
            // Each detail line is encoded as ID&MaterialCode&BatchNo&ReturnenfAmount, with code
            // and batch trimmed, and lines are joined with #, so two lines give
            // 5&M01&B1&3#6&M02&B2&1. A null MaterialCode or BatchNo makes Trim throw
            // NullReferenceException.
            foreach (var mr in model.MaterialDetail)
            {
                //库存物料ID&物料编码&物料批次&物料退料总数
                tempDetail = mr.ID + "&";
                tempDetail += mr.MaterialCode.Trim() + "&";
                tempDetail += mr.BatchNo.Trim() + "&";
                tempDetail += mr.ReturnenfAmount;
                detail += tempDetail + "#";
            }
            // Drops the trailing #; with no detail lines the string stays empty.
            if (detail.Length > 0)
            {
                detail = detail.Substring(0, detail.Length - 1);
            }
            // The user ID is passed both as text and as a number, and ReturnDate is turned into
            // text with the current culture.
            COSystemLib.Base.ReturnCode rc = dal.SaveMaterialReturned(model.ID, model.BillNo, model.ReturnDate.ToString(),
                                        userID.ToString(),model.Remark, detail,userID);
            if (rc.Code < 0)
            {
                // Code -2 gets a fixed stock-shortage message; any other negative code passes the
                // data layer's Summary through under -1000.
                if (rc.Code == -2)
                {
                    returnEntity.NWRespCode = "-0002";
                    returnEntity.NWErrMsg = "物料库存不足，请检查！";
                }
                else
                {
                    returnEntity.NWRespCode = "-1000";
                    returnEntity.NWErrMsg = rc.Summary;
                }
            }
            return returnEntity;
        }

        /// <summary>
        /// 审核  反审核物料退库单
        /// </summary>
        /// <param name="IDs">ID集合</param>
        /// <param name="checkType">1：审核2：反审核</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public ResponseData CheckMaterialReturnedBill(string IDs, long checkType,  long UserID)
        {
            ResponseData returnEntity = new ResponseData();
            returnEntity.Record = new List<object>();
            returnEntity.NWRespCode = "0000";
            returnEntity.NWErrMsg = "处理成功！";
            int operationNum = 0;
            int operationNum0 = 0;
            COSystemLib.Base.ReturnCode ReturnCode = new COSystemLib.Base.ReturnCode();
            ReturnCode.Code = 1;
            string terminate = string.Empty;
            string BillNO = string.Empty;
            // checkType 1 sends 1 to ReturnedBillCheck and checkType 2 sends 0; any other value is
            // rejected before any bill is touched.
            if (checkType == 1 || checkType == 2)
            {
                // With several comma-separated IDs, each one is processed separately and only
                // successes and failures are counted. A failure does not stop the loop, and
                // nothing here undoes bills already processed.
                if (IDs.Split(',').Length > 1)
                {
                    for (int i = 0; i < IDs.Split(',').Length; i++)
                    {
                        MaterialReturned dal = new MaterialReturned();
                        ReturnCode = dal.ReturnedBillCheck(PublicFuction.CNullToInt64(IDs.Split(',')[i]), checkType == 1 ? 1 : 0);
                        if (ReturnCode.Code < 0)
                        {
                            operationNum0++;
                        }
                        else
                        {
                            operationNum++;
                        }
                    }
                }
                else
                {
                    // A single ID returns at once and carries the data layer's Summary as the
                    // message when its code is negative.
                    MaterialReturned dal = new MaterialReturned();
                    ReturnCode = dal.ReturnedBillCheck(PublicFuction.CNullToInt64(IDs), checkType == 1 ? 1 : 0);
                    if (ReturnCode.Code < 0)
                    {
                        returnEntity.NWRespCode = "-1000";
                        returnEntity.NWErrMsg = ReturnCode.Summary;
                    }
                    return returnEntity;
                }
            }
            else
            {
                returnEntity.NWRespCode = "-1000";
                returnEntity.NWErrMsg = "请检查CheckType！";
                return returnEntity;
            }
            // For a batch, one success or more keeps code 0000 and reports both counts. IDs 3,4,5
            // with one failure give RecordCount 2 and a message of 2 succeeded and 1 failed. Only
            // when every bill fails is -1000 returned.
            if (operationNum > 0)
            {
                returnEntity.RecordCount = operationNum;
                returnEntity.NWErrMsg = "操作成功" + operationNum + "条单据号，" + operationNum0 + "条单据号失败！";
            }
            else
            {
                if (operationNum0 > 0)
                {
                    returnEntity.NWRespCode = "-1000";
                    returnEntity.NWErrMsg = "操作失败了" + operationNum0 + "条单据号！";
                    return returnEntity;
                }
                returnEntity.NWRespCode = "-1000";
                returnEntity.NWErrMsg = "处理失败！";
                return returnEntity;
            }
            return returnEntity;
        }

        /// <summary>
        /// 删除物料退库单(已审核的不能删除)
        /// </summary>
        /// <param name="IDs">ID集合</param>
        /// <returns></returns>
        public ResponseData DeleteMaterialReturnedBill(string IDs)
        {
            ResponseData returnEntity = new ResponseData();
            returnEntity.Record = new List<object>();
            returnEntity.NWRespCode = "0000";
            returnEntity.NWErrMsg = "处理成功！";
            // The ID string goes to DeleteReturnInfo unchanged, and a negative code returns -1000
            // with its Summary; no check-state test is made in this method itself.
            COSystemLib.Base.ReturnCode rc = new MaterialReturned().DeleteReturnInfo(IDs);
            if (rc.Code < 0)
            {
                returnEntity.NWRespCode = "-1000";
                returnEntity.NWErrMsg = rc.Summary;
            }
            return returnEntity;
        }
    }
}
