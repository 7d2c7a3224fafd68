/*
 * One stored server action: its identity, name, description and the ActionContent that says what
 * it runs.
 */
using System;
using WebCore.CollectionHelper;

namespace WebCore.ServerAction
{
    public class ActionModel : ICommonClass
    {        
        public ActionModel()
        {
            Content = new ActionContent();
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ActionContent Content { get; set; }
        /// <summary>
        /// Defaults to the time of construction; LoadData overwrites it with the database value.
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public string CreatedBy { get; set; }
    }
}
