namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_RoomToCustomerDetailRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_RoomToCustomerDetail", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_RoomToCustomerDetailRequestBody Body;
        
        public getERP_RoomToCustomerDetailRequest() {
        }
        
        public getERP_RoomToCustomerDetailRequest(WyglClass.BriviDex.getERP_RoomToCustomerDetailRequestBody Body) {
            this.Body = Body;
        }
    }
}
