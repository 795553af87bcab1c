// Stand-in for the platform's core entity and execution-context interfaces and its tracked values
// (VALNEVIK.Huxley.API.Core).
using VALNEVIK.Huxley.CompanyFile;

namespace VALNEVIK.Huxley.API.Core
{
    public interface IBusinessObject
    {
        int Id { get; set; }
        bool IsNew { get; set; }
    }

    public interface IAggregateRoot : IBusinessObject
    {
    }

    /// <summary>What a request runs against: here, the in-memory company file.</summary>
    public interface IExecutionContext
    {
        InMemoryCompanyFile CompanyFile { get; }
    }

    /// <summary>An amount that can be changed in place.</summary>
    public interface IMutableAmount
    {
        decimal Value { get; set; }
    }

    /// <summary>A money amount.</summary>
    public interface IAmount
    {
        decimal Value { get; }
    }

    /// <summary>
    /// A value an entity tracks, such as the stored state of a member before an edit; reads as the
    /// value itself.
    /// </summary>
    public class TrackingReference<T>
    {
        public T Value { get; set; }

        public static implicit operator T(TrackingReference<T> reference) => reference.Value;
    }

    /// <summary>A tracked money amount that can also be changed in place as an amount.</summary>
    public class TrackingAmount : TrackingReference<decimal>, IMutableAmount
    {
    }
}
