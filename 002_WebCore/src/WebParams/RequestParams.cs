/*
 * An incoming call of a stored action: Name, inherited from ClassHelper, picks the action in
 * ActionController.Execute, and ActionParams become its command parameters.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using WebCore.CollectionHelper;
using WebCore.Utils;

namespace WebCore.WebParams
{
    public class RequestParams:ClassHelper
    {
        public RequestTypes RequestType { get; set; } = RequestTypes.SPR;
        public BaseParameter[] ActionParams { get; set; }
        public String Profile { get; set; }
        public ResponseTypes ResponseType { get; set; }

        public override string ToString()
        {
            // A null Name gives the type name and an empty one gives an empty string, since
            // ClassHelper returns Name whenever it is not null.
            if (!this.Name.HasValue()) { return base.ToString(); }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Input params:");
            sb.AppendLine("-------------");
            sb.AppendLine($"ActionName --> {this.Name}");
            sb.AppendLine($"Profile --> {this.Profile ?? "NULL"}");
            sb.AppendLine();
            sb.AppendLine("Parametry akce:");
            sb.AppendLine("--------------");
            // Null parameters print "EMPTY"; otherwise each parameter prints as "name --> value".
            if (this.ActionParams == null) { sb.AppendLine("EMPTY"); }
            else { this.ActionParams.ToList().ForEach(prm => { sb.AppendLine(prm.ToString()); }); }
            sb.AppendLine();
            return sb.ToString();
        }
    }
}
