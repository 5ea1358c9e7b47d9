/*
 * Service layer for funds records, with one FundsRecordDao per instance. Save stamps audit fields
 * and chooses between update and insert. All other methods pass their arguments straight to the
 * DAO.
 */
using System;
using System.Collections.Generic;
using ObteLix.Project.Model;
using ObteLix.Project.Dao;
using COSystemLib.Base;
using System.Data;
using COSystemLib.Ado;



namespace ObteLix.Project.Service
{
    /// <summary>
    /// 业务逻辑类 FundsRecord 的摘要说明。
    /// </summary>
    public class FundsRecordService
    {
        FundsRecordDao dao = new FundsRecordDao();
        public Model.FundsRecord Get(long id)
        {
            return dao.GetModel(id);
        }
        public long Save(Model.FundsRecord model)
        {
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;

            // An ID of 0, or an ID that is not found, inserts a new row. The create stamps are set
            // only then, and the model's ID is replaced by the generated one.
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
        public long Add(Model.FundsRecord model)
        {
            return dao.Add(model);
        }
        public ReturnCode Update(Model.FundsRecord model)
        {
            return dao.Update(model);
        }
        public ReturnCode Delete(long ID)
        {
            return dao.Delete(ID);
        }

        /// <summary>
        /// The filter text reaches the DAO unchanged.
        /// </summary>
        public List<Model.FundsRecord> GetList(string strWhere)
        {
            return dao.GetList(strWhere);
        }
        public DataTable GetFundsByContract(long contractID)
        {
            return dao.GetFundsByContract(contractID);
        }

        /// <summary>
        /// The funds type is passed through as a string, with no check here.
        /// </summary>
        public DataTable GetFundsByProject(long projectid,string fundsType)
        {
            return dao.GetFundsByProject(projectid, fundsType);
        }

        public DataTable GetBankHistory(long contractid)
        {
            return dao.GetBankHistory(contractid);
        }
    }
}
