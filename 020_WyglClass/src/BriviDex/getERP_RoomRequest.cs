namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_RoomRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_Room", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_RoomRequestBody Body;
        
        public getERP_RoomRequest() {
        }
        
        public getERP_RoomRequest(WyglClass.BriviDex.getERP_RoomRequestBody Body) {
            this.Body = Body;
        }
    }
}
