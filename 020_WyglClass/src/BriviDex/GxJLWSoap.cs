using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace WyglClass.BriviDex
{
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class HelloWorldRequest
    {
        
        [MessageBodyMemberAttribute(Name="HelloWorld", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.HelloWorldRequestBody Body;
        
        public HelloWorldRequest()
        {
        }
        
        public HelloWorldRequest(WyglClass.BriviDex.HelloWorldRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class HelloWorldRequestBody
    {
        public HelloWorldRequestBody()
        {
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class HelloWorldResponse
    {
        
        [MessageBodyMemberAttribute(Name="HelloWorldResponse", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.HelloWorldResponseBody Body;
        
        public HelloWorldResponse()
        {
        }
        
        public HelloWorldResponse(WyglClass.BriviDex.HelloWorldResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class HelloWorldResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string HelloWorldResult;
        
        public HelloWorldResponseBody()
        {
        }
        
        public HelloWorldResponseBody(string HelloWorldResult)
        {
            this.HelloWorldResult = HelloWorldResult;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class getERP_ProjectRequest
    {
        
        [MessageBodyMemberAttribute(Name="getERP_Project", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_ProjectRequestBody Body;
        
        public getERP_ProjectRequest()
        {
        }
        
        public getERP_ProjectRequest(WyglClass.BriviDex.getERP_ProjectRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getERP_ProjectRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pk_corpList;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string service_validation;
        
        public getERP_ProjectRequestBody()
        {
        }
        
        public getERP_ProjectRequestBody(string pk_corpList, string service_validation)
        {
            this.pk_corpList = pk_corpList;
            this.service_validation = service_validation;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class getERP_ProjectResponse
    {
        
        [MessageBodyMemberAttribute(Name="getERP_ProjectResponse", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_ProjectResponseBody Body;
        
        public getERP_ProjectResponse()
        {
        }
        
        public getERP_ProjectResponse(WyglClass.BriviDex.getERP_ProjectResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getERP_ProjectResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getERP_ProjectResult;
        
        public getERP_ProjectResponseBody()
        {
        }
        
        public getERP_ProjectResponseBody(string getERP_ProjectResult)
        {
            this.getERP_ProjectResult = getERP_ProjectResult;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(IsWrapped=false)]
    public partial class getERP_BuildingRequest
    {
        
        [MessageBodyMemberAttribute(Name="getERP_Building", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_BuildingRequestBody Body;
        
        public getERP_BuildingRequest()
        {
        }
        
        public getERP_BuildingRequest(WyglClass.BriviDex.getERP_BuildingRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getERP_BuildingRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pk_myprojectidList;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string service_validation;
        
        public getERP_BuildingRequestBody()
        {
        }
        
        public getERP_BuildingRequestBody(string pk_myprojectidList, string service_validation)
        {
            this.pk_myprojectidList = pk_myprojectidList;
            this.service_validation = service_validation;
        }
    }
}
