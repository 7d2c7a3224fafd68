/*
 * Keeps every row of the ServerAction table in memory as an ActionModel, loaded once by the
 * constructor. SaveData sends a model to a stored procedure and adds it to the collection only
 * when the call succeeds. Execute finds a stored action by the request's name, runs its command
 * with the request's parameters and returns the provider's ResponseData unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WebCore.CollectionHelper;
using WebCore.DataProvider;
using WebCore.Utils;
using WebCore.WebParams;

namespace WebCore.ServerAction
{

    public class ActionController : AbstractBaseColl<ActionModel>
    {
        private readonly string _con;

        public ActionController(string connection)
        {
            _con = connection;
            // The connection must be set before LoadData runs, because LoadData reads it.
            LoadData();
        }

        protected override void LoadData()
        {
            string sql = "select * from ServerAction";
            // Each row's action_cont XML is turned back into ActionContent; id and created_at must
            // not be NULL, since Field<int> and Field<DateTime> cannot hold it.
            IEnumerable<ActionModel> data = new MSSQL().CallServer(_con, sql, CommandType.Text, ResponseTypes.Data).GetRows().Select(x => new ActionModel()
            {
                Id = x.Field<int>("id"),
                Name = x.Field<string>("action_name"),
                Description = x.Field<string>("action_desc"),
                CreatedAt = x.Field<DateTime>("created_at"),
                CreatedBy = x.Field<string>("created_by"),
                Content = ClassSerializer.Xml2Object<ActionContent>(x.Field<string>("action_cont")),
            });
            base.Add(data);
        }

        /// <summary>
        /// Ulozi akci do databaze (provede INSERT, UPDATE) a nasledne pokud uspesne probehne, prida model do seznamu
        /// </summary>
        /// <param name="model">Model k ulozeni do databaze</param>
        public void SaveData(ActionModel model)
        {
            // Namespaces are stripped, so the stored XML holds only local element and attribute
            // names.
            string content = ClassSerializer.RemoveAllNamespaces(ClassSerializer.Object2Xml(model.Content)).ToString();
            // The user name sent is the fixed value "webadmin", not model.CreatedBy.
            BaseParameter[] prms = { 
                new BaseParameter(){Name = "id", Value = model.Id},
                new BaseParameter(){Name = "action_name", Value = model.Name},
                new BaseParameter(){Name = "action_desc", Value = model.Description},
                new BaseParameter(){Name = "action_cont", Value = content},
                new BaseParameter(){Name = "username", Value = "webadmin"},
            };
            var result = new MSSQL().CallServer(_con, "udp_serveraction_add", CommandType.StoredProcedure, ResponseTypes.None, prms);
            // The model is added only after a successful save; a failure throws with the server's message.
            if (!ResponseData.HasError(result))
            {
                Add(model);                
            }
            else
            {
                throw new Exception(result.ErrorMessage);
            }
        }

        public ResponseData Execute(RequestParams data)
        {
            MSSQL provider = new MSSQL();
            var model = this[data.Name];
            // The request and response types come from the stored action, not from the
            // RequestParams fields of the same names.
            CommandType commandType = model.Content.RequestType == RequestTypes.SPR ? CommandType.StoredProcedure : CommandType.Text;
            return provider.CallServer(_con, model.Content.CommandText, commandType, model.Content.ResponseType, data.ActionParams);
        }
    }
}
