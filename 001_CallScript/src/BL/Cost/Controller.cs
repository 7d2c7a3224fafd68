/*
 * Loads the items of one named code list from the service, passing the caller's field list, filter
 * and sort order through unchanged. Because those arguments can change which columns come back,
 * only id and item_name are read unconditionally. Every other column is checked for first and
 * given a default when it is absent.
 */
using System;
using System.Data;
using System.Linq;

using WebCore.WebParams;
using WebCore.Utils;
using WebCore.CollectionHelper;

namespace CallScript.BL.Cost
{
    internal class Model : ICommonClass, IAdditional
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; } = 0;
        public string Description { get; set; }
        public int Order { get; set; }
        public int Attribute { get; set; } = 0;
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; } = false;
        public DateTimeOffset CreatedAt { get; set; }
        public string CreatedBy { get; set; }
    }

    class Controller : AbstractBaseColl<Model>
    {
        internal readonly string CostName;
        private readonly string _field_list;
        private readonly string _where;
        private readonly string _order;

        internal Controller(string costName, string field_list = null, string where = null, string order = null)
        {
            CostName = costName;
            _field_list = field_list;
            _where = where;
            _order = order;
            // The name and options must be assigned before this call, because LoadData reads them.
            LoadData();
        }

        protected override void LoadData()
        {
            if (string.IsNullOrEmpty(CostName)) throw new ArgumentNullException("Název číselníku");

            var par = new ServiceBridge.ParamBuilder
            {
                { "cost_name", CostName },
                { "field_list", _field_list },
                { "where", _where },
                { "order", _order }
            };
            var rows = ServiceBridge.CallService("udp_cost_select", par.Params).GetRows();

            var data = rows.Select(x => new Model
            {
                Id = x.Field<int>("id"),
                Name = x.Field<string>("item_name"),
                ParentId = ColContains(x.Table, "parent_id") ? x.Field<int>("parent_id") : 0,
                Description = ColContains(x.Table, "item_desc") ? x.Field<string>("item_desc") : null,
                Order = ColContains(x.Table, "item_order") ? x.Field<int>("item_order") : 0,
                Attribute = ColContains(x.Table, "attribute") ? x.Field<int>("attribute") : 0,
                IsActive = !ColContains(x.Table, "is_active") || x.Field<bool>("is_active"),
                IsDefault = ColContains(x.Table, "is_default") && x.Field<bool>("is_default"),
                CreatedAt = ColContains(x.Table, "created_at") ? x.Field<DateTimeOffset>("created_at") : DateTime.Today,
                CreatedBy = ColContains(x.Table, "created_by") ? x.Field<string>("created_by") : null
            });
            Add(data);
        }

        /// <summary>
        /// Each row passes its own Table, so the check reflects the result set that row came from.
        /// </summary>
        private bool ColContains(System.Data.DataTable tbl, string colName)
        {
             return tbl.Columns.Contains(colName);
        }
    }
}
