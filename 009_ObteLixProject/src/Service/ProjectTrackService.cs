/*
 * Keeps one track record per project and the file attachments for its stages. GetTrackByProject
 * returns the first stored track, or creates and saves a new one with a fresh file ID in each of
 * its 20 file slots. GetFiles turns those slots into list strings keyed by property name, choosing
 * the editable or download list. Save stamps the audit fields and updates or inserts as needed.
 */
using System;
using System.Collections.Generic;
using ObteLix.Project.Dao;
using ObteLix.Project.Model;
using COSystemLib.Ado;

namespace ObteLix.Project.Service {
    public class ProjectTrackService {
        ProjectTrackDao dao = new ProjectTrackDao();
        public long Save(ProjectTrackEntity model) {
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;
            // An insert happens when the ID is 0 or no row exists for it. The insert stamps the
            // create fields and writes the generated ID back to the model.
            if (model.ID != 0 && dao.Exists(model.ID)) {
                dao.Update(model);
            } else {
                model.CreateDateTime = DateTime.Now;
                model.CreateUserID = SystemUsers.UserID;
                model.ID = dao.Add(model);               
            }
            return model.ID;
        }

        /// <summary>
        /// Only the first returned track is used if a project has several. Reading a project with
        /// no track creates one, so this lookup writes to the database.
        /// </summary>
        public ProjectTrackEntity GetTrackByProject(long projectid) {
            ProjectTrackEntity pte = null;
            List<ProjectTrackEntity> list = dao.GetList(" ProjectID=" + projectid);
            if (list.Count > 0) {
                pte = list[0];
            } else {
                pte = new ProjectTrackEntity();
                // File IDs are allocated before Save, so the new row is stored with all 20 slots
                // filled.
                SetFilesID(pte);
                pte.ProjectID = projectid;               
                // Save already sets pte.ID, so this assignment stores the same value.
                pte.ID = Save(pte);               
            }
            return pte;
        }

        /// <summary>
        /// Each key matches its property name, which lets callers look up a slot by field. isEdit
        /// picks the editable list over the download list for every slot.
        /// </summary>
        public Dictionary<string, string> GetFiles(ProjectTrackEntity track, bool isEdit) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["BidGoupFileID"] = getFileList(track.BidGoupFileID, isEdit);
            dic["PlaceFileID"] = getFileList(track.PlaceFileID, isEdit);
            dic["BidCommentFileID"] = getFileList(track.BidCommentFileID, isEdit);
            dic["BidBookCommentFileID"] = getFileList(track.BidBookCommentFileID, isEdit);
            dic["BiddingBookFileID"] = getFileList(track.BiddingBookFileID, isEdit);
            dic["ContractCommentFileID"] = getFileList(track.ContractCommentFileID, isEdit);
            dic["ContractFileID"] = getFileList(track.ContractFileID, isEdit);
            dic["GroupMemberFileID"] = getFileList(track.GroupMemberFileID, isEdit);
            dic["LaborContractFileID"] = getFileList(track.LaborContractFileID, isEdit);
            dic["MaterialFileID"] = getFileList(track.MaterialFileID, isEdit);
            dic["WorkPlanFileID"] = getFileList(track.WorkPlanFileID, isEdit);
            dic["MaterialPlanFileID"] = getFileList(track.MaterialPlanFileID, isEdit);
            dic["CostControlFileID"] = getFileList(track.CostControlFileID, isEdit);
            dic["DrawingCommentFileID"] = getFileList(track.DrawingCommentFileID, isEdit);
            dic["DesignFileID"] = getFileList(track.DesignFileID, isEdit);
            dic["DeliverFileID"] = getFileList(track.DeliverFileID, isEdit);
            dic["SummaryFileID"] = getFileList(track.SummaryFileID, isEdit);
            dic["MoneySummaryFileID"] = getFileList(track.MoneySummaryFileID, isEdit);
            dic["ToAfterSalesFileID"] = getFileList(track.ToAfterSalesFileID, isEdit);
            dic["SummaryRecord"] = getFileList(track.SummaryRecord, isEdit);
            return dic;
        }

        /// <summary>
        /// One SystemFile instance makes a separate getFileId call for each of the 20 slots.
        /// </summary>
        void SetFilesID(ProjectTrackEntity track) {
            SystemFile sf = new SystemFile();
            track.BidGoupFileID =sf.getFileId();
            track.PlaceFileID = sf.getFileId();
            track.BidCommentFileID = sf.getFileId();
            track.BidBookCommentFileID = sf.getFileId();
            track.BiddingBookFileID = sf.getFileId();
            track.ContractCommentFileID = sf.getFileId();
            track.ContractFileID = sf.getFileId();
            track.GroupMemberFileID = sf.getFileId();
            track.LaborContractFileID = sf.getFileId();
            track.MaterialFileID = sf.getFileId();
            track.WorkPlanFileID = sf.getFileId();
            track.MaterialPlanFileID = sf.getFileId();
            track.CostControlFileID = sf.getFileId();
            track.DrawingCommentFileID = sf.getFileId();
            track.DesignFileID = sf.getFileId();
            track.DeliverFileID = sf.getFileId();
            track.SummaryFileID = sf.getFileId();
            track.MoneySummaryFileID = sf.getFileId();
            track.ToAfterSalesFileID = sf.getFileId();
            track.SummaryRecord = sf.getFileId();
        }

        /// <summary>
        /// A slot with ID 0 yields an empty string and SystemFile is never created.
        /// </summary>
        string getFileList(long fileid,bool isEdit) {
            string filelist = "";
            if(fileid!=0){
                SystemFile sf = new SystemFile();
                if(isEdit){
                    filelist = sf.GetEditList(fileid);
                }else{
                    filelist = sf.GetDowloadList(fileid);
                }              
            }
            return filelist;
        }

    }
}
