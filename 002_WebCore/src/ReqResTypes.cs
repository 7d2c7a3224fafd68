/*
 * Enumerations naming request kinds and the response forms a server call can produce.
 */
namespace WebCore
{
    public enum RequestTypes
    {
        SQL,
        SPR,
        ASM,
    }

    public enum ResponseTypes
    {
        Data,
        Retval,
        None,
    }
}
