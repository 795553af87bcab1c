using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.JalviBex.API.Entities
{
    /// <summary>
    /// A note of a dealing with a card (a customer, supplier or employee).
    /// </summary>
    public interface IContactLog : IAggregateRoot
    {
        int CardId { get; set; }

        string Notes { get; set; }
    }
}
