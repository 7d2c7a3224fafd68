/*
 * Sends service requests: CallService wraps a command name and its parameters in RequestParams and
 * runs them through the WS.ServiceClient proxy, while ParamBuilder collects the named parameters.
 */
using System.Collections.Generic;
using System.Linq;
using WebCore;
using WebCore.Utils;
using WebCore.WebParams;

namespace CallScript.BL
{
    class ServiceBridge
    {
        internal static ResponseData CallService(string command, BaseParameter[] par = null, ResponseTypes responseType = ResponseTypes.Data, RequestTypes requestType = RequestTypes.SPR)
        {
            // A new client is opened for each call and disposed when the using block ends, after
            // Execute has returned.
            using (WS.ServiceClient service = new WS.ServiceClient())
            {
                RequestParams rp = new RequestParams
                {
                    Name = command,
                    ActionParams = par,
                    RequestType = requestType,
                    ResponseType = responseType
                };
                return service.Execute(rp);
            }
        }

        /// <summary>
        /// The Add overloads, together with the IEnumerable that the base class implements, let
        /// callers fill the builder with collection initializers such as { "id", id }. Names are
        /// not checked for duplicates.
        /// </summary>
        internal class ParamBuilder : System.Collections.ReadOnlyCollectionBase
        {
            internal void Add(string name, object value)
            {
                Add(new BaseParameter { Name = name, Value = value });
            }
            internal void Add(KeyValuePair<string, object> par)
            {
                Add(new BaseParameter {Name = par.Key, Value = par.Value });
            }
            internal void Add(BaseParameter par)
            {
                InnerList.Add(par);
            }
            internal void Add(IEnumerable<BaseParameter> par)
            {
                InnerList.AddRange(par.ToArray());
            }
            /// <summary>
            /// Builds a new array each time it is read.
            /// </summary>
            internal BaseParameter[] Params { get { return InnerList.Cast<BaseParameter>().ToArray(); } }
        }
    }
}
