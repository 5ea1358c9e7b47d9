/*
 * Saves, uploads and reads problems raised against record details, and lists responsible
 * positions, each through one stored procedure. Writes turn the submitted list into XML and send
 * it with the user ID; Save also passes a status value. Each write returns whatever ReturnCode the
 * procedure gives. Reads map the first result table into entities. RecordDetailProblemGetByID
 * makes a second call through the private GetProblemLog and attaches the log rows to the first
 * problem. The two numbered GetByID variants run the same procedure as the unnumbered one and
 * differ only in the entity type the rows become.
 */
using SydeBex.Entity.UnderTake;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace SydeBex.BLL.UnderTake
{
    public class UnderTakeRecordDetailProblem
    {
        /// <summary>
        /// 新增问题
        /// </summary>
        /// <returns></returns>
        public ReturnCode Save(List<UnderTakeRecordDetailProblemE_Save> lst, long userID, int Status)
        {
            ReturnCode code = new ReturnCode() { Code = 1 };
            string xml = XmlHelper<UnderTakeRecordDetailProblemE_Save>.EntityToXmlNew(lst);
            ParameterList p = new ParameterList();
            p.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            p.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // Status travels with the XML so the procedure can treat the whole batch with one
            // status; it is not taken from the individual entities.
            p.addParameter("@Status", SqlDbType.Int, 4, Status);
            code = DataSource.RunProc("UnderTake_RecordDetailProblem_Save_PDA", p);

            return code;
        }

        /// <summary>
        /// Differs from Save in the entity type serialised and the procedure called, and it sends
        /// no status parameter.
        /// </summary>
        public ReturnCode Upload(List<UnderTakeRecordDetailE_Save_Problem> lst,long userID)
        {
            ReturnCode code = new ReturnCode() { Code = 1 };
            string xml = XmlHelper<UnderTakeRecordDetailE_Save_Problem>.EntityToXmlNew(lst);
            ParameterList p = new ParameterList();
            p.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            p.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            code = DataSource.RunProc("UnderTake_RecordDetailProblem_Upload_PDA", p);

            return code;
        }

        /// <summary>
        /// 根据负责人获取问题列表
        /// </summary>
        /// <returns></returns>
        public List<UnderTakeRecordDetailProblemE> GetDetailProblemListByUserID(UnderTakeRecordDetailProblemE_UserID o)
        {
            ReturnCode code = new ReturnCode() { Code = 1 };
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            p.addParameter("@Status", SqlDbType.Int, 8, o.Status);
            // PageIndex and PageSize are passed straight through, so paging is decided by the
            // procedure. The method returns only the rows of the first table.
            p.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            p.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            DataSet ds = new DataSet();
            code = DataSource.RunProc("UnderTake_Record_GetDetailProblemByUserID_PDA", p, ds);
            return ConvertHelper<UnderTakeRecordDetailProblemE>.FillModel(ds.Tables[0]);

        }

        /// <summary>
        /// 负责人列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakePositionE> GetPositionList(UnderTakePositionE_GetByPrecinctID o)
        {
            ReturnCode code = new ReturnCode() { Code = 1 };

            ParameterList p = new ParameterList();
            // PrecinctID is sent as a string of up to 400 characters rather than as a numeric ID.
            p.addParameter("@PrecinctID", SqlDbType.VarChar, 400, o.PrecinctID);
            DataSet ds = new DataSet();
            code = DataSource.RunProc("UnderTake_Position_GetList_PDA", p, ds);
            return ConvertHelper<UnderTakePositionE>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 获取单条记录实体
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailProblemE> RecordDetailProblemGetByID(IDStatusEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            p.addParameter("@Status", SqlDbType.Int, 8, o.Status);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetailProblem_GetByID_PDA", p, ds);
            // The log comes from a separate procedure call keyed only by the problem ID. Status is
            // not passed to it.
            DataTable dt = GetProblemLog(o.ID);

            List<UnderTakeRecordDetailProblemE> lst = new List<UnderTakeRecordDetailProblemE>();
            lst = ConvertHelper<UnderTakeRecordDetailProblemE>.FillModel(ds.Tables[0]);
            // Logs attach only to the first problem. When the first call returns no rows, the
            // fetched log table is dropped and an empty list is returned.
            if (lst.Count > 0)
                lst[0].LogList = ConvertHelper<UnderTakeRecordDetailProblemLogE>.FillModel(dt);
            return lst;
        }

        /// <summary>
        /// 获取经理审核信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailProblem1E> RecordDetailProblemGetByID1(IDStatusEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            p.addParameter("@Status", SqlDbType.Int, 8, o.Status);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetailProblem_GetByID_PDA", p, ds);

            // Same procedure and parameters as RecordDetailProblemGetByID, without the log lookup,
            // and the rows are mapped into UnderTakeRecordDetailProblem1E.
            return ConvertHelper<UnderTakeRecordDetailProblem1E>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 获取整改信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<UnderTakeRecordDetailProblem2E> RecordDetailProblemGetByID2(IDStatusEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            p.addParameter("@Status", SqlDbType.Int, 8, o.Status);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetailProblem_GetByID_PDA", p, ds);

            // Same procedure again; only the target type UnderTakeRecordDetailProblem2E differs,
            // so both numbered methods see the same rows for the same ID and Status.
            return ConvertHelper<UnderTakeRecordDetailProblem2E>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// Returns the first table of the log procedure for one problem ID. Only
        /// RecordDetailProblemGetByID calls it.
        /// </summary>
        private DataTable GetProblemLog(long ID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("UnderTake_RecordDetailProblemLog_GetByID_PDA", p, ds);
            return ds.Tables[0];
        }
    }
}
