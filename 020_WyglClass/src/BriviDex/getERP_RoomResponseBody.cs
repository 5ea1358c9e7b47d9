namespace WyglClass.BriviDex {
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class getERP_RoomResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getERP_RoomResult;
        
        public getERP_RoomResponseBody() {
        }
        
        public getERP_RoomResponseBody(string getERP_RoomResult) {
            this.getERP_RoomResult = getERP_RoomResult;
        }
    }
}
