namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_RoomToCustomerResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_RoomToCustomerResponse", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_RoomToCustomerResponseBody Body;
        
        public getERP_RoomToCustomerResponse() {
        }
        
        public getERP_RoomToCustomerResponse(WyglClass.BriviDex.getERP_RoomToCustomerResponseBody Body) {
            this.Body = Body;
        }
    }
}
