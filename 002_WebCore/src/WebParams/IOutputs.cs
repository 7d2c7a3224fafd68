/*
 * Declares a generic Execute that accepts an argument of any type and returns ResponseData.
 */
namespace WebCore.WebParams
{
    public interface IOutputs
    {
        ResponseData Execute<T>(T arg);
    }
}
