namespace WyglClass.BriviDex {
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class getERP_RoomToCustomerResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getERP_RoomToCustomerResult;
        
        public getERP_RoomToCustomerResponseBody() {
        }
        
        public getERP_RoomToCustomerResponseBody(string getERP_RoomToCustomerResult) {
            this.getERP_RoomToCustomerResult = getERP_RoomToCustomerResult;
        }
    }
}
