// Stand-in for the platform's service entity interfaces (VALNEVIK.Huxley.Services.API.Entities).
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>Something with a name and a description.</summary>
    public class Describable
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public interface ISAPICategory : IAggregateRoot
    {
        string Identifier { get; set; }
        string Name { get; set; }
        string Description { get; set; }
    }
}
