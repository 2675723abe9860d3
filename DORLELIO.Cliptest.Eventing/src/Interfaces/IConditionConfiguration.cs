/*
 * Contract for a condition configuration: a Guid Id and a Name that may be null.
 */
using System;

namespace DORLELIO.Cliptest.Eventing.Interfaces
{
    public interface IConditionConfiguration
    {
        Guid Id { get; set; }
        string? Name { get; set; }
    }
}
