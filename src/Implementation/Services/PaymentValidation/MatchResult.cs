/*
 * Pairs a rule name with the text value it matched.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    public class MatchResult
    {
        public string Rule { get; set; }
        public string MatchedValue { get; set; }
    }
}
