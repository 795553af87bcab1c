using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Hands out the numbers of the company-wide identifier sequences (general journals, receipts,
    /// electronic payments, ...), one sequence per event type, recording each change as a child
    /// business operation on the context.
    /// </summary>
    public class IdentifierSequenceService : IdentifierSequenceServiceBase<ISAPISequenceNumber>
    {
        public string IncrementAndReturnFormattedValue(Tree<IBusinessOperation> context, IdentifierSequenceEventType eventType)
        {
            var sequence = GetItemByEventType(context, eventType);
            sequence.Increment();
            context.AddChild(sequence.MapSequenceNumberToBusinessOperation());

            return sequence.GetFormattedValue();
        }

        /// <summary>
        /// Moves the sequence to the number of an id that was entered (its prefix left out), so the
        /// next id issued follows it; an id that is not the prefix and a number leaves it alone.
        /// </summary>
        public void SetSequenceValue(Tree<IBusinessOperation> context, IdentifierSequenceEventType eventType, string eventId)
        {
            var sequence = GetItemByEventType(context, eventType);
            var prefix = sequence.Prefix?.Trim() ?? string.Empty;
            long number;
            if (!eventId.StartsWith(prefix) || !long.TryParse(eventId.Substring(prefix.Length), out number))
            {
                return;
            }

            sequence.LastNumber = number;
            context.AddChild(sequence.MapSequenceNumberToBusinessOperation());
        }

        /// <summary>
        /// Winds the sequence back one number when <paramref name="eventId"/> is the last number it
        /// issued, so the number of the latest event deleted is issued again.
        /// </summary>
        public void SetSequenceValueIfEqualsLastNumber(Tree<IBusinessOperation> context, IdentifierSequenceEventType eventType, string eventId)
        {
            var sequence = GetItemByEventType(context, eventType);
            if (sequence.GetFormattedValue() != eventId)
            {
                return;
            }

            sequence.LastNumber--;
            context.AddChild(sequence.MapSequenceNumberToBusinessOperation());
        }

        /// <summary>
        /// The sequence of the event type: the company's sequence of that type that belongs to no
        /// account.
        /// </summary>
        public ISequenceNumberProjection GetItemByEventType(Tree<IBusinessOperation> context, IdentifierSequenceEventType eventType)
        {
            return context.Query<ISequenceNumberProjection>().FirstOrDefault(a => a.AccountId == null && a.EventType == (int)eventType);
        }
    }
}
