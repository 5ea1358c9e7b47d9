namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_RoomResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_RoomResponse", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_RoomResponseBody Body;
        
        public getERP_RoomResponse() {
        }
        
        public getERP_RoomResponse(WyglClass.BriviDex.getERP_RoomResponseBody Body) {
            this.Body = Body;
        }
    }
}
