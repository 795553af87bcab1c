// Stand-in for the platform's domain identity (VALNEVIK.Huxley.Domain).
namespace VALNEVIK.Huxley.Domain
{
    /// <summary>A stored record's identity.</summary>
    public interface IIdentity
    {
        int Id { get; }
    }
}
