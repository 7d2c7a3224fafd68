using System;
using System.Configuration;
using System.ServiceModel;
using WebCore.ServerAction;
using WebCore.Utils;
using WebCore.WebParams;

namespace WebCore.Service
{
    [ServiceContract]
    public interface IService
    {
        [OperationContract]
        ResponseData Execute(RequestParams data);
    }

    /// <summary>
    /// Runs each request as the action of its name, on the database named by the "ServerAction"
    /// connection string.
    /// </summary>
    public class Service : IService
    {
        public ResponseData Execute(RequestParams data)
        {
            string connection = ConfigurationManager.ConnectionStrings["ServerAction"].ConnectionString;
            return new ActionController(connection).Execute(data);
        }
    }

    static class Program
    {
        static void Main()
        {
            using (var host = new ServiceHost(typeof(Service)))
            {
                host.Open();
                ClassHelper.WriteConsoleMessage($"Service listening on {host.BaseAddresses[0]}", ConsoleColor.Green);
                // Runs until the process is stopped.
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
