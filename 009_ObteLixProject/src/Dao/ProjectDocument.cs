/*
 * Reads and writes Project_ProjectDocument rows, which tie a document to a project, a catalog and
 * a group of System_File records that share one FileID. Reads join the creator and updater user
 * names and wrap the resulting DataTable in an NSList<ProjectDocumentEntity>. QueryByID goes
 * through the private QueryByCondition helper, which leaves out the attachment columns that
 * QueryFileByCatalog adds. Insert and Update stamp the user taken from SystemUsers.UserID, not
 * from the entity. DeleteAttachment removes one file and drops the document once no file with its
 * FileID remains.
 */
using System;
using System.Text;
using ObteLix.Project.Model;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;

namespace ObteLix.Project.Dao
{
    public class ProjectDocument : NSDAOBase
    {
        /// <summary>
        /// 根据目录ID获取项目文件
        /// </summary>
        public NSList<ProjectDocumentEntity> QueryFileByCatalog(long catalogID,long projectID)
        {
            // The filter is built only from the two numeric arguments. For example, catalog 4 and
            // project 9 give " and a.CatalogID=4 and a.ProjectID=9".
            string filter = " and a.CatalogID=" + catalogID + " and a.ProjectID=" + projectID;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a8.UserName as CreateUserName,a10.UserName as UpdateUserName,");
            // The file columns come from a left join, so a document whose FileID matches no
            // System_File row still appears, with null attachment fields. A document with several
            // matching files appears once per file.
            strSql.AppendLine("f.URL as AttachmentURL,f.id as AttachmentID,f.FileName as AttachmentName,f.FileSize as AttachmentSize from Project_ProjectDocument a ");
            strSql.AppendLine("          left join System_File f on a.FileID=f.FileID ");
            strSql.AppendLine("          left join System_Users a8 on a.CreateUserID=a8.UserID ");
            strSql.AppendLine("          left join System_Users a10 on a.UpdateUserID=a10.UserID ");
            // "where 1=1" lets each condition be appended as an " and ..." clause without checking
            // whether it is the first.
            strSql.AppendLine("where 1=1  ");
            if (!string.IsNullOrEmpty(filter))
            {
                strSql.Append(filter);
            }
            DataTable dt = new DataTable();

            DataSource.Query(strSql.ToString(), null, dt);
            return new NSList<ProjectDocumentEntity>(dt);
        }

        /// <summary>
        /// 根据ID获取项目文档信息
        /// </summary>
        /// <param name="id">项目文档的id</param>
        public ProjectDocumentEntity QueryByID(long id)
        {
            // A result is returned only when exactly one row matches. Zero rows, or more than one,
            // give null.
            string filter = " and a.ID=" + id;
            NSList<ProjectDocumentEntity> result = QueryByCondition(filter);
            if (result != null && result.Count==1)
            {
                return result[0];
            }
            return null;
        }

        /// <summary>
        /// 编辑项目文档
        /// </summary>
        /// <param name="projectDocument">项目文档实体</param>
        public ReturnCode Update(ProjectDocumentEntity projectDocument)
        {
            // FileID and the creation columns are not touched. UpdateDateTime comes from the
            // server's getdate(), and UpdateUserID comes from SystemUsers.UserID, whatever the
            // entity holds.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ID", SqlDbType.BigInt, 8,projectDocument.ID);
            parameter.addParameter("@ProjectID", SqlDbType.BigInt, 8,projectDocument.ProjectID);
            parameter.addParameter("@CatalogID", SqlDbType.Int, 4,projectDocument.CatalogID);
            parameter.addParameter("@DocumentName", SqlDbType.NVarChar, 200,projectDocument.DocumentName);
            parameter.addParameter("@DocumentDate", SqlDbType.DateTime, 8, projectDocument.DocumentDate);
            parameter.addParameter("@DocumentAuthor", SqlDbType.NVarChar, 50,projectDocument.DocumentAuthor);
            parameter.addParameter("@Remark", SqlDbType.NVarChar, 2000,projectDocument.Remark);
            parameter.addParameter("@UpdateUserID", SqlDbType.BigInt,8,SystemUsers.UserID);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update Project_ProjectDocument set ProjectID=@ProjectID,CatalogID=@CatalogID,DocumentName=@DocumentName,DocumentDate=@DocumentDate,DocumentAuthor=@DocumentAuthor,Remark=@Remark,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID");
            strSql.AppendLine("where ID=@ID");

            ReturnCode returncode=DataSource.Execute(strSql.ToString(),parameter);
            return returncode;
        }

        /// <summary>
        /// 添加项目文档
        /// </summary>
        public ReturnCode Insert(ProjectDocumentEntity projectDocument,out long id)
        {
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ProjectID", SqlDbType.BigInt, 8, projectDocument.ProjectID);
            parameter.addParameter("@CatalogID", SqlDbType.Int, 4, projectDocument.CatalogID);
            parameter.addParameter("@DocumentName", SqlDbType.NVarChar, 200, projectDocument.DocumentName);
            parameter.addParameter("@DocumentDate", SqlDbType.DateTime, 8, projectDocument.DocumentDate);
            parameter.addParameter("@DocumentAuthor", SqlDbType.NVarChar, 50, projectDocument.DocumentAuthor);
            parameter.addParameter("@Remark", SqlDbType.NVarChar, 2000, projectDocument.Remark);
            parameter.addParameter("@FileID", SqlDbType.BigInt, 8, projectDocument.FileID);
            parameter.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            parameter.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            StringBuilder strSql = new StringBuilder();
            // This statement runs before the insert. It gives the document's FileID to every
            // System_File row that still has a FileID of zero or less and was created by the
            // current user. For example, FileID 123 and user 7 relabel all such rows of user 7 to
            // 123.
            strSql.AppendLine("update System_File set FileID=" + projectDocument.FileID + " where FileID<=0 and CreateUserID= " + SystemUsers.UserID );
            strSql.AppendLine(" Insert into  Project_ProjectDocument(ProjectID,CatalogID,DocumentName,DocumentDate,DocumentAuthor,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,FileID)");
            strSql.AppendLine("     values(@ProjectID,@CatalogID,@DocumentName,@DocumentDate,@DocumentAuthor,@Remark,getdate(),@CreateUserID,getdate(),@UpdateUserID,@FileID)");
            // SCOPE_IDENTITY returns the identity created by the insert in this batch, which
            // becomes the out id.
            strSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode returncode=DataSource.Query(strSql.ToString(),parameter,dt);
            // If no row comes back, id is 0. The ReturnCode from the query is passed back
            // unchanged.
            if (dt.Rows.Count>0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return returncode;
        }

        /// <summary>
        /// 根据条件获取项目文档
        /// </summary>
        private NSList<ProjectDocumentEntity> QueryByCondition(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a8.UserName as CreateUserName,a10.UserName as UpdateUserName from Project_ProjectDocument a ");
            strSql.AppendLine("          left join System_Users a8 on a.CreateUserID=a8.UserID ");
            strSql.AppendLine("          left join System_Users a10 on a.UpdateUserID=a10.UserID ");
            strSql.AppendLine("where 1=1  ");
            if (!string.IsNullOrEmpty(condition))
            {
                strSql.Append(condition);
            }
            DataTable dt = new DataTable();

            DataSource.Query(strSql.ToString(), null, dt);
            return new NSList<ProjectDocumentEntity>(dt);
        }

        /// <summary>
        /// 删除项目文件
        /// </summary>
        public ReturnCode DeleteAttachment(long documentID, long attachmentID)
        {
            // The file row is matched on System_File.id, not FileID. The remaining files that
            // share the document's FileID are then counted, and the document is deleted only when
            // that count is 0. For example, with two files under FileID 50, the first delete
            // leaves a count of 1 and keeps the document; the second delete gives 0 and removes
            // it.
            string strSql = @"
                delete System_File where id=@AttachmentID
                declare @attachCount int 
                select @attachCount=count(*) 
                from Project_ProjectDocument p,System_File f where p.FileID=f.FileID
                and p.id=@DocumentID
                if(@attachCount=0)
                begin
                    delete Project_ProjectDocument where id=@DocumentID
                end

            ";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@AttachmentID", SqlDbType.VarChar, 0, attachmentID);
            parameter.addParameter("@DocumentID", SqlDbType.VarChar, 0, documentID);
            return DataSource.Execute(strSql, parameter);
        }
    }
}
