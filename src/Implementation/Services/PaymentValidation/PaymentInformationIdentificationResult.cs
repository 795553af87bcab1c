/*
 * Immutable outcome of one identification rule: whether it matched, the matched text, and the
 * rule's target type, all fixed by the constructor.
 */
using VALNEVIK.Huxley.API.Enums.OnlinePayments;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    public class PaymentInformationIdentificationResult
    {
        public PaymentInformationIdentificationResult(bool isMatched, string matchedValue, TargetType targetType)
        {
            IsMatched = isMatched;
            MatchedValue = matchedValue;
            TargetType = targetType;
        }

        public bool IsMatched { get; }


        public string MatchedValue { get; }

        public TargetType TargetType { get; }
    }
}
