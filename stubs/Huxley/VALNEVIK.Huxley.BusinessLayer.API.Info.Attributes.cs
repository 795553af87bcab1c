// Stand-in for the platform's service attributes (VALNEVIK.Huxley.BusinessLayer.API.Info.Attributes).
using System;

namespace VALNEVIK.Huxley.BusinessLayer.API.Info.Attributes
{
    public enum ConcurrentBusinessOperationType
    {
        InsertItem,
        UpdateItem,
    }

    /// <summary>Marks a service operation as safe to run alongside others.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AllowedConcurrentOperationAttribute : Attribute
    {
        public AllowedConcurrentOperationAttribute(ConcurrentBusinessOperationType operationType)
        {
            OperationType = operationType;
        }

        public ConcurrentBusinessOperationType OperationType { get; }
    }
}
