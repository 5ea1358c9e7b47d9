namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_RoomToCustomerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_RoomToCustomer", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_RoomToCustomerRequestBody Body;
        
        public getERP_RoomToCustomerRequest() {
        }
        
        public getERP_RoomToCustomerRequest(WyglClass.BriviDex.getERP_RoomToCustomerRequestBody Body) {
            this.Body = Body;
        }
    }
}
