/*
 * Loads the product list from the product procedure into this collection when it is constructed,
 * and throws if the response reports an error.
 */
using System;
using System.Data;
using System.Linq;

using WebCore;
using WebCore.CollectionHelper;
using WebCore.Utils;
using WebCore.WebParams;

namespace CallScript.BL.Product
{
    class Model : ICommonClass
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ProductText { get; set; }
        /// <summary>
        /// These zero defaults only matter for models built outside LoadData, which always sets
        /// both values.
        /// </summary>
        public int DiseasePrior { get; set; } = 0;
        public int DiseaseOther { get; set; } = 0;
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }
    }

    class Controller : AbstractBaseColl<Model>
    {
        public Controller() 
        {
            LoadData();
        }

        protected override void LoadData()
        {
            var response = ServiceBridge.CallService("udp_product");
            if (ResponseData.HasError(response))
                throw new Exception("Nepodařilo se načíst data produktů.");

            // disease1 and disease2 fill DiseasePrior and DiseaseOther; Field<int> throws on a
            // database null, so those columns must hold values for the load to succeed.
            var data = response.GetRows().Select(x => new Model
            {
                CreatedAt = x.Field<DateTime>("created_at"),
                CreatedBy = x.Field<string>("created_by"),
                DiseasePrior = x.Field<int>("disease1"),
                DiseaseOther = x.Field<int>("disease2"),
                ProductText = x.Field<string>("product_text"),
                Id = x.Field<int>("id"),
                Name = x.Field<string>("product")
            });

            Add(data);
        }
    }
}
