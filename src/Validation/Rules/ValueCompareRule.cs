using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.Services.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Serves as the base for rules that compare a property with a limit of the same type. A
    /// subclass passes its failure code to the constructor and decides pass or fail from the sign
    /// that CompareTo returns.
    /// </summary>
    public abstract class ValueCompareRule<TProperty> : PropertyRule<TProperty, TProperty> where TProperty : IComparable
    {
        private readonly ValidationCodes _code;

        protected ValueCompareRule(ValidationCodes code)
        {
            _code = code;
        }

        public override ValidationCodes DefaultFailureCode
        {
            get { return _code; }
        }

        public override bool Evaluate(IScopedDictionary context, TProperty value, TProperty limit)
        {
            // Only the sign of CompareTo is defined by IComparable. For example, value 5 against
            // limit 10 gives a negative result, which a rule requiring values below the limit
            // would accept.
            return TranslateCompareResult(value.CompareTo(limit));
        }

        /// <summary>
        /// Implementations should test only whether compareResult is below, equal to or above zero,
        /// not its exact size.
        /// </summary>
        protected abstract bool TranslateCompareResult(int compareResult);
    }

}
