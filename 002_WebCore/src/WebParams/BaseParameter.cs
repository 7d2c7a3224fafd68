/*
 * One named value passed to CallServer as a command parameter.
 */
using WebCore.Utils;

namespace WebCore.WebParams
{
    public class BaseParameter : ClassHelper
    {
        public BaseParameter() { }

        public BaseParameter(string name, object value)
        {
            Name = name;
            Value = value;            
        }
        public object Value { get; set; }

        public override string ToString()
        {
            // Shows, for example, "id --> 5" or "id --> NULL"; without a Name it falls back to
            // ClassHelper.
            return this.Name.HasValue()
                ? $"{this.Name} --> {this.Value ?? "NULL"}"
                : base.ToString();
        }
    }
}
