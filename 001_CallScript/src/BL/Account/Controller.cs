/*
 * Loads the account rows that the select procedure returns for a null account name filter, and
 * wraps the account procedures for validating, adding, deleting, resetting and changing passwords.
 * Each operation fills a ServiceBridge.ParamBuilder with named values and sends it through
 * ServiceBridge.CallService. The write operations ask for no response data and turn an error in
 * the response into a generic exception. ValidateUser instead hands the raw response back to its
 * caller. Deleting takes the acting user from View.MainForm.CurrentUser, while adding and
 * resetting take it as an argument.
 */
using System;
using System.Data;
using System.Linq;

using WebCore.WebParams;
using WebCore.Utils;

namespace CallScript.BL.Account
{
    class Controller : WebCore.CollectionHelper.AbstractBaseColl<Model>
    {
        public Controller()
        {
            // The list is filled as soon as the controller exists, so a service error surfaces as
            // an exception from the constructor.
            LoadData();
        }

        /// <summary>
        /// Returns the response without checking it for errors, so the caller must inspect it; the
        /// default response type asks for data.
        /// </summary>
        internal static ResponseData ValidateUser(Model model)
        {
            var par = new ServiceBridge.ParamBuilder
            {
                { "username", model.Name },
                { "password", model.Password },
            };
            return ServiceBridge.CallService("udp_account_validate", par.Params);
        }

        /// <summary>
        /// Model.Name is sent as the email and creator as the username; no id is sent, so this call
        /// always goes to the add procedure.
        /// </summary>
        internal void SaveAccount(Model model, string creator)
        {
            var par = new ServiceBridge.ParamBuilder
            {
                { "username", creator },
                { "email", model.Name },
                { "name", model.AccountName },
                { "role_id", model.Role_id }
            };
            if (ResponseData.HasError(ServiceBridge.CallService("udp_account_add", par.Params, WebCore.ResponseTypes.None, WebCore.RequestTypes.SPR)))
                throw new Exception("Došlo k chybě při ukládání záznamu, záznam nebyl uložen.");
        }

        /// <summary>
        /// The acting user's name is read from View.MainForm.CurrentUser, so that user must be set
        /// when this runs.
        /// </summary>
        internal void DeleteAccount(int id)
        {
            var par = new ServiceBridge.ParamBuilder
            {
                { "id", id },
                { "username", View.MainForm.CurrentUser.Name }
            };
            if (ResponseData.HasError(ServiceBridge.CallService("udp_account_delete", par.Params, WebCore.ResponseTypes.None, WebCore.RequestTypes.SPR)))
                throw new Exception("Došlo k chybě při odstraňování uživatele, záznam nebyl odstraněn.");
        }

        internal static void ResetPassword(string account, string creator)
        {
            var par = new ServiceBridge.ParamBuilder
            {
                { "username", creator },
                { "account", account }
            };
            var response = ServiceBridge.CallService("udp_account_reset_pwd", par.Params, WebCore.ResponseTypes.None, WebCore.RequestTypes.SPR);
            if (ResponseData.HasError(response))
                throw new Exception("Heslo nebylo resetováno.");
        }

        internal static void ChangePassword(string user, string pass, string old)
        {
            var par = new ServiceBridge.ParamBuilder
            {
                { "username", user },
                { "password", pass },
                { "oldpass", old },
            };
            if (ResponseData.HasError(ServiceBridge.CallService("udp_account_change_pwd", par.Params, WebCore.ResponseTypes.None, WebCore.RequestTypes.SPR)))
                throw new Exception("Došlo k chybě při změně hesla, heslo nebylo změněno.");
        }

        protected override void LoadData()
        {
            var par = new ServiceBridge.ParamBuilder
            {
                { "account_name", null }
            };
            var response = ServiceBridge.CallService("udp_account_select", par.Params);
            if (ResponseData.HasError(response)) throw new Exception("Data o uživatelích nemohla být načtena.");
            // Field<T> throws on a database null when T is a value type such as int, bool or
            // DateTimeOffset, so a null in any of those columns aborts the load. Name is filled
            // from the email column.
            var data = response.GetRows().Select(x => new Model
            {
                AccountName = x.Field<string>("name"),
                CreatedAt = x.Field<DateTimeOffset>("created_at"),
                CreatedBy = x.Field<string>("created_by"),
                Id = x.Field<int>("id"),
                IsActive = x.Field<bool>("is_active"),
                Name = x.Field<string>("email"),
                Role_id = x.Field<int>("role_id")
            });
            Add(data);
        }
    }
}
