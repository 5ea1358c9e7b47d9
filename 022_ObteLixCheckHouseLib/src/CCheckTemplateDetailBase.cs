/*
 * Entity for one check template detail: its check class id, two template ids and a Positions
 * string, with the shared entity behaviour inherited from NSEntityBase. The properties only wrap
 * private fields. Nothing here checks the ids or the format of Positions, so any value a caller
 * assigns is kept as given.
 */
namespace ObteLix.CheckHouseLib
{
    using COSystemLib.Base;

    public class CCheckTemplateDetailBase : NSEntityBase
    {
        private long _CheckClassID;
        private long _CheckTemplateID;
        private string _Positions;
        private long _TemplateID;

        public long CheckClassID
        {
            get
            {
                return _CheckClassID;
            }
            set
            {
                _CheckClassID = value;
            }
        }

        public long CheckTemplateID
        {
            get
            {
                return _CheckTemplateID;
            }
            set
            {
                _CheckTemplateID = value;
            }
        }

        public string Positions
        {
            get
            {
                return _Positions;
            }
            set
            {
                _Positions = value;
            }
        }

        public long TemplateID
        {
            get
            {
                return _TemplateID;
            }
            set
            {
                _TemplateID = value;
            }
        }
    }
}
