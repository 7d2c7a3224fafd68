namespace CallScript.WS {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IServiceChannel : CallScript.WS.IService, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ServiceClient : System.ServiceModel.ClientBase<CallScript.WS.IService>, CallScript.WS.IService {
        
        public ServiceClient() {
        }
        
        public WebCore.WebParams.ResponseData Execute(WebCore.WebParams.RequestParams data) {
            return base.Channel.Execute(data);
        }
        
        public System.Threading.Tasks.Task<WebCore.WebParams.ResponseData> ExecuteAsync(WebCore.WebParams.RequestParams data) {
            return base.Channel.ExecuteAsync(data);
        }
    }
}
