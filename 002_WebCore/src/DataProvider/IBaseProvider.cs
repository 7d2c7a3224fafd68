/*
 * Declares one call that runs a command on a connection and returns ResponseData shaped by the
 * requested response type.
 */
using System.Data;
using WebCore.WebParams;

namespace WebCore.DataProvider
{
    public interface IBaseProvider
    {
        ResponseData CallServer(string connection, string command, CommandType commandType, ResponseTypes response, BaseParameter[] par = null, int cmdTimeout = 30);
    }
}
