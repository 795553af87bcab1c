// Stand-in for the platform's audit history (VALNEVIK.Huxley.API.AuditHistory): the row written for a change to
// an audited member, and the attribute that marks such members.
using System;

namespace VALNEVIK.Huxley.API.AuditHistory
{
    /// <summary>Marks an entity member whose changes are written to the audit history.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AuditableAttribute : Attribute
    {
    }

    public enum AuditHistoryOperationType
    {
        Create,
    }

    /// <summary>One audited change: who made it, when, to which member of which record, and the values.</summary>
    public interface IAuditHistory
    {
        int ResourceId { get; set; }
        string ResourceType { get; set; }
        string Operation { get; set; }
        string FileLevelUserName { get; set; }
    }
}
