/*
 * Loads the process flow rows from the service, together with a help text controller and a product
 * controller, so one instance gives a caller all three lists. Each row carries the integers d1 to
 * d3 and the product_pck text.
 */
using System;
using System.Data;
using System.Linq;

using WebCore.WebParams;
using WebCore.Utils;
using WebCore.CollectionHelper;

namespace CallScript.BL.ProcessFlow
{
    class Model : ICommonClass, IAdditional
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int D1 { get; set; }
        public int D2 { get; set; }
        public int D3 { get; set; }
        public string Product { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public string CreatedBy { get; set; }
    }

    class Controller : AbstractBaseColl<Model>
    {
        internal Helptext.Controller Helptext { get; }
        internal Product.Controller Product { get; }

        public Controller()
        {
            // This controller's own rows load first, so if that load throws, the help text and
            // product controllers are never created. Each of them then loads its own data with a
            // further service call.
            LoadData();
            Helptext = new Helptext.Controller();
            Product = new Product.Controller();
        }

        protected override void LoadData()
        {
            var response = ServiceBridge.CallService("udp_process_flow");
            if (ResponseData.HasError(response))
                throw new Exception("Nepodařilo se načíst data procesů.");

            var data = response.GetRows().Select(x => new Model
            {
                CreatedAt = x.Field<DateTimeOffset>("created_at"),
                CreatedBy = x.Field<string>("created_by"),
                D1 = x.Field<int>("d1"),
                D2 = x.Field<int>("d2"),
                D3 = x.Field<int>("d3"),
                Product = x.Field<string>("product_pck")
            });
            Add(data);
        }
    }
}
