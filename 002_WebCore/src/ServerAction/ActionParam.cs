/*
 * Defines one parameter of an action, with Czech captions for property-based editors and Id hidden
 * from them.
 */
using System.ComponentModel;
using System.Data;
using WebCore.CollectionHelper;

namespace WebCore.ServerAction
{
    public class ActionParam : ICommonClass
    {
        [Browsable(false)]
        public int Id { get; set; }
        [DisplayName("Název")]
        public string Name { get; set; }
        [DisplayName("Typ")]
        public SqlDbType Type { get; set; } = SqlDbType.NVarChar;
        [DisplayName("Povinný")]
        public bool Required { get; set; }
        [DisplayName("Směr")]
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        [DisplayName("Vých. hodnota")]
        public string DefaultValue { get; set; }
        [DisplayName("Popis")]
        public string Description { get; set; }
        [DisplayName("Ukázka")]
        public string Example { get; set; }
    }
}
