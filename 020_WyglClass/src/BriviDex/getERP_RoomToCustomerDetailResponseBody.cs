namespace WyglClass.BriviDex {
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class getERP_RoomToCustomerDetailResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getERP_RoomToCustomerDetailResult;
        
        public getERP_RoomToCustomerDetailResponseBody() {
        }
        
        public getERP_RoomToCustomerDetailResponseBody(string getERP_RoomToCustomerDetailResult) {
            this.getERP_RoomToCustomerDetailResult = getERP_RoomToCustomerDetailResult;
        }
    }
}
