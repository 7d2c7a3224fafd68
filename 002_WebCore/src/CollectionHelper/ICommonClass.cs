/*
 * Declares the Id and Name that collection items need, plus optional creation details.
 */
using System;

namespace WebCore.CollectionHelper
{
    public interface ICommonClass
    {
        int Id { get; set; }

        string Name { get; set; }
    }

    public interface IAdditional
    {
        DateTimeOffset CreatedAt { get; set; }

        string CreatedBy { get; set; }
    }
}
