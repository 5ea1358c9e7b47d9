// Stand-in for the entity classes and enums of the O2O mall platform's library (ObteLix.O2O):
// only the members the program sets or reads.
namespace ObteLix.O2O.Property.Entity
{
    public class PrecinctEntity
    {
        public int ID { get; set; }
        public string PrecinctName { get; set; }
        public int CompanyID { get; set; }
    }
}

namespace ObteLix.O2O.System.Entity
{
    public class AppExceptionEntity
    {
    }

    public class CompanyEntity
    {
        public string ServerAddress { get; set; }
    }

    public class ServiceIDEntity
    {
        public long BusinessID { get; set; }
        public long PhotoAnnexID { get; set; }
        public string ServicesID { get; set; }
    }

    public class MessageEntity
    {
        public string WyServiceID { get; set; }
        public ObteLix.O2O.System.Common.Enum.PushKind PushKind { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }
}

namespace ObteLix.O2O.System.Common.Enum
{
    public enum PushKind
    {
        Home
    }
}

namespace ObteLix.O2O.Mall.Common.Enum
{
    public enum OrderStatus
    {
        已取消
    }
}
