namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_RoomToCustomerDetailResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_RoomToCustomerDetailResponse", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_RoomToCustomerDetailResponseBody Body;
        
        public getERP_RoomToCustomerDetailResponse() {
        }
        
        public getERP_RoomToCustomerDetailResponse(WyglClass.BriviDex.getERP_RoomToCustomerDetailResponseBody Body) {
            this.Body = Body;
        }
    }
}
