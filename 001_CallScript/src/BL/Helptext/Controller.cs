/*
 * Loads help texts and a table of name forms from a single service call. The first result set
 * fills this collection and the second fills a private list of Names. GetName looks up a name in
 * that list by gender, and Save and Delete write single help texts back through their own
 * procedures. The load runs in the constructor, so both lists are ready before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WebCore.CollectionHelper;
using WebCore.Utils;

namespace CallScript.BL.Helptext
{
    class Model : ICommonClass
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public string MessageDesc { get; set; }
        public string Hint { get; set; }
        public string Info { get; set; }
        public int ReasonId { get; set; }
        public int DiseaseId { get; set; }
        public int Disease2Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }
        public bool IsBound { get; set; }
    }

    class Controller : AbstractBaseColl<Model>
    {
        private List<Names> _names;

        public Controller() 
        {
            LoadData();
        }

        protected override void LoadData()
        {
            var response = ServiceBridge.CallService("udp_helptext");
            var data = response.GetRows().Select(x => new Model 
            {
                Id = x.Field<int>("id"),
                CreatedAt = x.Field<DateTime>("created_at"),
                CreatedBy = x.Field<string>("created_by"),
                Message = x.Field<string>("msg"),
                MessageDesc = x.Field<string>("msg_desc"),
                Name = x.Field<string>("msg_identify"),
                Hint = x.Field<string>("hint"),
                Info = x.Field<string>("info"),
                ReasonId = x.Field<int>("reason_type_id"),
                DiseaseId = x.Field<int>("disease_type_id"),
                Disease2Id = x.Field<int>("disease2_type_id"),
            });
            Add(data);
            // GetRows(1) reads the second result set, which supplies the name forms that GetName
            // searches.
            _names = response.GetRows(1).Select(x => new Names { Gender = x.Field<int>("gender"), Name1 = x.Field<string>("name1"), Name5 = x.Field<string>("name5") }).ToList();
        }

        /// <summary>
        /// First throws InvalidOperationException when no entry matches both the gender and Name1,
        /// for example for a name absent from the second result set.
        /// </summary>
        protected internal string GetName(string name, int gender)
        {
            return _names.First(x => x.Gender == gender && x.Name1 == name).Name5;
        }

        internal int Save(int id)
        {
            // Takes the item that the base collection's indexer returns for id and sends its
            // current values, so in-memory edits to that item are what gets saved.
            var m = this[id];
            var par = new ServiceBridge.ParamBuilder
            {
                { "id", m.Id },
                { "msg_identify", m.Name },
                { "msg", m.Message },
                { "msg_desc", m.MessageDesc },
                { "username", View.MainForm.CurrentUser.Name },
                { "reason_id", m.ReasonId },
                { "disease_id", m.DiseaseId },
                { "disease2_id", m.Disease2Id }
            };

            // Retval asks the service for a return value, which Save converts to int and returns.
            var response = ServiceBridge.CallService("udp_helptext_save", par.Params, WebCore.ResponseTypes.Retval, WebCore.RequestTypes.SPR);
            if (WebCore.WebParams.ResponseData.HasError(response))
                throw new Exception("Nastala chyba při ukládání záznamu.");
            return response.ReturnValue.ToInt();
        }

        internal void Delete(int id)
        {
            var par = new ServiceBridge.ParamBuilder
            {
                { "id", id }
            };
            var response = ServiceBridge.CallService("udp_helptext_delete", par.Params, WebCore.ResponseTypes.None, WebCore.RequestTypes.SPR);
            if (WebCore.WebParams.ResponseData.HasError(response))
                throw new Exception("Nastala chyba při odstraňování záznamu.");
        }
    }

    /// <summary>
    /// One row of the second result set: a Name1 form and its Name5 form for a given gender.
    /// </summary>
    internal struct Names
    {
        internal int Gender;
        internal string Name1;
        internal string Name5;
    }
}
