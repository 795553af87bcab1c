// Stand-in for the platform's enums (VALNEVIK.Huxley.API.Enums).
namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>The kind of event an identifier sequence numbers.</summary>
    public enum IdentifierSequenceEventType
    {
    }
}
