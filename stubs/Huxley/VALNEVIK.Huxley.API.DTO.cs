// Stand-in for the platform's request objects (VALNEVIK.Huxley.API.DTO).
namespace VALNEVIK.Huxley.API.DTO
{
    /// <summary>What a pay run is started with.</summary>
    public interface IPayRunParameters
    {
        bool IsTaxTableValid { get; set; }
    }
}
