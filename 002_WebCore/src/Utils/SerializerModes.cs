/*
 * Names the two serializer modes, XML and BIN, used to select a format.
 */
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace WebCore.Utils
{
    public enum SerializerModes
    {
        XML,
        BIN,
    }
}
