/*
 * A MatterRecord subclass that only sets its record type; Read does nothing.
 */
using System;
namespace ObteLix.Mobile.Index {
    public class Matter7722 : MatterRecord {
        public Matter7722(ObteLix.Mobile.Common.Enums.EMatterRecordType menuid) {
            RecordType = menuid;
        }

        public override void Read() {
        }
    }
}
