/*
 * Describes what a stored action runs; ActionController keeps it as XML in the action_cont column
 * and reads it back.
 */
using System;
using System.Collections.Generic;

namespace WebCore.ServerAction
{
    public class ActionContent
    {
        public RequestTypes RequestType { get; set; } = RequestTypes.SPR;        
        public string CommandText { get; set; }
        public string ConnectionName { get; set; }
        public ResponseTypes ResponseType { get; set; }
        public List<ActionParam> ActionParams { get; set; } = new List<ActionParam>();
        public String AssemblyName { get; set; }
        public string ClassName { get; set; }

        public override string ToString()
        {
            // Shows the command text only for stored procedures; other commands show "SQL
            // Command", and empty command text gives the type name.
            return !string.IsNullOrEmpty(this.CommandText) ? (this.RequestType != RequestTypes.SPR ? "SQL Command" : this.CommandText): base.ToString();
        }
    }
}
