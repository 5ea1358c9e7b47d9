/*
 * Service layer for contract records, with one ContractInfoDao per service instance. Most methods
 * pass their arguments straight to the DAO. Save stamps audit fields, assigns a file ID when none
 * is set, and then chooses between update and insert. Delete refuses to remove a contract that
 * still has funds records. GetProjectContract narrows an extended list to the main,
 * non-supplementary contract of a project.
 */
using System;
using System.Collections.Generic;
using ObteLix.Project.Model;
using ObteLix.Project.Dao;
using COSystemLib.Base;
using System.Data;
using COSystemLib.Ado;
using System.Web;



namespace ObteLix.Project.Service
{
    /// <summary>
    /// 业务逻辑类 ContractInfo 的摘要说明。
    /// </summary>
    public class ContractInfoService
    {
        /// <summary>
        /// Created together with the service and shared by all of its calls.
        /// </summary>
        ContractInfoDao dao = new ContractInfoDao();
        public ObteLix.Project.Model.ContractInfo Get(long id)
        {
            return dao.GetModel(id);
        }

        public ObteLix.Project.Model.ContractInfo GetExtend(long id)
        {
            return dao.GetModelExtend(id);
        }

        /// <summary>
        /// Always stamps the update time and user. The create time and user are set only on the
        /// insert path. Returns the row ID, which for a new row is the value dao.Add returns.
        /// </summary>
        public long Save(ObteLix.Project.Model.ContractInfo model)
        {
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;
            // The condition reduces to FiledID being null or 0. Example: null or 0 gets a fresh
            // file ID, while 5 is kept.
            if (model.FiledID == null || (model.FiledID == 0 && model.FiledID != null))
            {
                SystemFile sf = new SystemFile();
                long fileId = sf.getFileId();
                model.FiledID = fileId;
                // Passes the new ID with a filter string that selects rows whose FileID is 0 and
                // whose DateTime falls on the current day.
                sf.SetFileID(fileId, " And FileID=0 And DATEDIFF(DD,GETDATE(),DateTime)=0");
            }


            // An ID of 0, or a nonzero ID that is not found, takes the insert path, and the
            // model's ID is then replaced by the generated one.
            if (model.ID != 0 && dao.Exists(model.ID))
            {
                dao.Update(model);
            }
            else
            {
                model.CreateDateTime = DateTime.Now;
                model.CreateUserID = SystemUsers.UserID;
                model.ID = dao.Add(model);
            }

            return model.ID;
        }
        public long Add(ObteLix.Project.Model.ContractInfo model)
        {
            return dao.Add(model);
        }
        public ReturnCode Update(ObteLix.Project.Model.ContractInfo model)
        {
            return dao.Update(model);
        }
        /// <summary>
        /// When funds records exist, returns Code -1 with a message and does not call dao.Delete.
        /// </summary>
        public ReturnCode Delete(long ID)
        {
            ReturnCode rc = new ReturnCode();
            if (dao.ExistsFunds(ID))
            {
                rc.Code = -1;
                rc.Summary = "该项存在款项记录，删除失败！";
                return rc;
            }
            return dao.Delete(ID);
        }

        /// <summary>
        /// The where text is handed to the DAO unchanged.
        /// </summary>
        public List<ObteLix.Project.Model.ContractInfo> GetList(string where)
        {
            return dao.GetList(where);
        }
        /// <summary>
        /// 获得指定项目的项目合同
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public ContractInfo GetProjectContract(long projectID)
        {
            // Filters on ContractType 3 and IsSupplyContract 0. Returns the first match in
            // whatever order the DAO returns, or null when nothing matches.
            List<ContractInfo> list = dao.GetListExtend(string.Format("ProjectID={0} AND ContractType=3 AND IsSupplyContract=0", projectID));
            if (list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        /// <param name="detailData">wbsNodeID,materialID|wbsNodeID,materialID</param>
        public ReturnCode AddMaterialDetail(long projectID, long contractID, string detailData)
        {
            return dao.AddMaterialDetail(projectID, contractID, detailData);
        }

        public DataTable GetMaterialDetailByContractID(long contractID)
        {
            return dao.GetMaterialDetailByContractID(contractID);
        }

        public DataTable GetMaterialDetailByProjectID(long projectID)
        {
            return dao.GetMaterialDetailByProjectID(projectID);
        }

        /// <summary>
        /// This overload and the next differ from the single-ID versions only by their parameter
        /// lists; each one forwards to the matching DAO overload.
        /// </summary>
        public DataTable GetMaterialDetailByContractID(string projectName, string contractIDs)
        {
            return dao.GetMaterialDetailByContractID(projectName, contractIDs);
        }

        public DataTable GetMaterialDetailByProjectID(string projectName, long projectID)
        {
            return dao.GetMaterialDetailByProjectID(projectName, projectID);
        }

        public decimal GetContractSummery(long projectid)
        {
            return dao.GetContractSummery(projectid);
        }

        public bool ExistsContractNumber(long id, string number)
        {
            return dao.ExistsContractNumber(id, number);
        }

        /// <summary>
        /// 返回该合同的补充合同增补金额合计
        /// </summary>
        /// <returns></returns>
        public decimal GetContractSupplySum(long contractid)
        {
            return dao.GetContractSupplySum(contractid);
        }

        /// <summary>
        /// 返回指定类型的合同金额总计（不包含补充合同）
        /// </summary>
        /// <returns></returns>
        public decimal GetContractSumByType(long projectid, string contractType)
        {
            return dao.GetContractSumByType(projectid, contractType);
        }

        /// <summary>
        /// 获取指定项目的合同数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetProjectContractInfo(long projectid)
        {
            return dao.GetProjectContractInfo(projectid);
        }

        /// <summary>
        /// 获取指定项目的合同数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetContractSumByProjectAndReportDate(long projectid, DateTime enddate)
        {
            return dao.GetContractSumByProjectAndReportDate(projectid, enddate);
        }
    }
}
