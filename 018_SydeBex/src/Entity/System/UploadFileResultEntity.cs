/*
 * Groups a long file id, a one-byte flag limited by its type to 0 through 255, and a file path
 * string, each stored exactly as given.
 */
namespace SydeBex.Entity.System
{
   public  class UploadFileResultEntity
    {
       private long _fileID;
       public long FileID
       {
           set { _fileID = value; }
           get { return _fileID; }
       }

       private byte _businessFlag;
       public byte BusinessFlag
       {
           set { _businessFlag = value; }
           get { return _businessFlag; }
       }

       private string _filePath;
       public string FilePath
       {
           set { _filePath = value; }
           get { return _filePath; }
       }
 
    }
}
