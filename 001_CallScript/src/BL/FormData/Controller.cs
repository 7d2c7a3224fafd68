/*
 * Holds the answers of one filled-in form and sends them in a single call to the form save
 * procedure, stamped with the current user's name. Before sending, ClassSerializer.Object2Xml
 * serializes the Disease list to XML, so the procedure receives it as one value instead of a list.
 */
using System;
using System.Collections.Generic;

using WebCore;
using WebCore.WebParams;
using WebCore.Utils;
using WebCore.CollectionHelper;

namespace CallScript.BL.FormData
{
    class Model : IAdditional
    {
        public string Firstname { get; set; }
        public string Surname { get; set; }
        public int Gender { get; set; }
        public string Email { get; set; }
        public string Profession { get; set; }
        public int WorkDifficult { get; set; }
        public int Reason { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is not null unless a caller replaces it.
        /// </summary>
        public List<string> Disease { get; set; } = new List<string>();
        public int Married { get; set; }
        public int Dog { get; set; }
        public string Phone { get; set; }
        public int Age { get; set; }
        public string DiseasePrior { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public string CreatedBy { get; set; }
    }

    class Controller
    {
        /// <summary>
        /// Returns the service response without checking it, so callers must test it for errors.
        /// View.MainForm.CurrentUser must be set, because its name is read while the parameters are
        /// built.
        /// </summary>
        internal static ResponseData SaveData(Model model)
        {
            var par = new ServiceBridge.ParamBuilder
            {
                { "username", View.MainForm.CurrentUser.Name },
                { "fname", model.Firstname },
                { "sname", model.Surname },
                { "email", model.Email },
                { "phone", model.Phone },
                { "gender", model.Gender },
                { "profession", model.Profession },
                { "work_difficult", model.WorkDifficult },
                { "dog", model.Dog },
                { "married", model.Married },
                { "reason", model.Reason },
                { "disease", ClassSerializer.Object2Xml(model.Disease, true) },
                { "age", model.Age }
            };
            return ServiceBridge.CallService("udp_formdata_save", par.Params, ResponseTypes.None, RequestTypes.SPR);
        }
    }
}
