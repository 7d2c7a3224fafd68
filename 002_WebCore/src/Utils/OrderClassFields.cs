using System;
using System.ComponentModel;

namespace WebCore.Utils
{
    /// <summary>
    /// Sets output order and visibility of a property for GetSortedProperties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OrderClassFields : Attribute
    {
        /// <summary>
        /// Lower values come first; attributed properties stay ahead of unattributed ones.
        /// </summary>
        public int OrderIndex { get; set; }
        public string SourceField { get; set; }
        [DefaultValue(false)]
        public bool HideInOutput { get; set; }
    }
}
