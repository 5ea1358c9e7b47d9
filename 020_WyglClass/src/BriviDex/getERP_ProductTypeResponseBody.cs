namespace WyglClass.BriviDex {
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class getERP_ProductTypeResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getERP_ProductTypeResult;
        
        public getERP_ProductTypeResponseBody() {
        }
        
        public getERP_ProductTypeResponseBody(string getERP_ProductTypeResult) {
            this.getERP_ProductTypeResult = getERP_ProductTypeResult;
        }
    }
}
