namespace CallScript.Test
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Test.IService")]
    public interface IService
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/Execute", ReplyAction="http://tempuri.org/IService/ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebCore.RequestTypes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebCore.ResponseTypes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebCore.WebParams.RequestParams))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebCore.WebParams.BaseParameter[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebCore.WebParams.BaseParameter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WebCore.Utils.ClassHelper))]
        WebCore.WebParams.ResponseData Execute(WebCore.WebParams.RequestParams data);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/Execute", ReplyAction="http://tempuri.org/IService/ExecuteResponse")]
        System.Threading.Tasks.Task<WebCore.WebParams.ResponseData> ExecuteAsync(WebCore.WebParams.RequestParams data);
    }
}
