/*
 * Carries one account's fields between the account controller and the service; every property,
 * Password included, is a data member and so takes part in data-contract serialization.
 */
using System;
using WebCore.CollectionHelper;
using System.Runtime.Serialization;

namespace CallScript.BL.Account
{
    [DataContract]
    internal class Model : ICommonClass, IAdditional
    {
        [DataMember]
        public int Id { get; set; }
        /// <summary>
        /// Holds the email: it is filled from the email column and saved as email.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string AccountName { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public int Role_id { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public DateTimeOffset CreatedAt { get; set; }
        [DataMember]
        public string CreatedBy { get; set; }
    }
}
