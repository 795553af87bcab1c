// Stand-in for the platform's core entity and execution-context interfaces (VALNEVIK.Huxley.API.Core).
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

    /// <summary>A money amount.</summary>
    public interface IAmount
    {
        decimal Value { get; }
    }
}
