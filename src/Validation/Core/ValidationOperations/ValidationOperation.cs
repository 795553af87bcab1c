/*
 * Base for operations that run a rule against an instance and produce a validation result.
 * Subclasses supply the property name, the parameters and the evaluation function; the base builds
 * that function on first use and caches it, resolves code and severity from constructor overrides
 * or the rule's defaults, and forwards initialization requests to database rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.ValidationOperations
{
    public abstract class ValidationOperation<TInstance, TRule> :
        IValidationOperation<TInstance> where TRule : Rule
    {
        public abstract string PropertyName { get; }
        public abstract IEnumerable<object> GetParameters(IScopedDictionary context, TInstance instance);
        protected abstract Func<IScopedDictionary, TInstance, bool> GetRuleEvaluationFunction();

        protected ValidationOperation(TRule rule, ValidationCodes? validationCode = null, Severity? severity = null)
        {
            Rule = rule;
            _validationCode = validationCode;
            _severity = severity;
        }

        /// <summary>
        /// Built on first access and reused afterwards, so GetRuleEvaluationFunction is normally
        /// called once per operation.
        /// </summary>
        protected Func<IScopedDictionary, TInstance, bool> RuleFunction =>
            _ruleFunction ?? (_ruleFunction = GetRuleEvaluationFunction());

        protected TRule Rule { get; private set; }

        public string Name
        {
            get
            {
                var name = Rule.GetType().Name;
                // Strips the generic arity suffix, so a rule type named "RangeRule`2" yields
                // "RangeRule".
                return !name.Contains("`") ? name : name.Left(name.IndexOf("`"));
            }
        }

        public IEnumerable<object> Parameters =>
            GetParameters(null, default(TInstance));

        public ValidationCodes ValidationCode =>
            _validationCode ?? Rule.DefaultFailureCode;

        public Severity Severity =>
            _severity ?? Rule.Severity;

        /// <summary>
        /// Only rules deriving from DatabaseRule for this instance type contribute operations; any
        /// other rule, or a null result from that rule, gives an empty sequence.
        /// </summary>
        public IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TInstance instance) =>
            (Rule as DatabaseRule<TInstance>)?.GetInitializationOperations(instance)
            ?? Enumerable.Empty<IValidationInitializationOperation>();

        public virtual IValidationResult BuildValidationResult(IScopedDictionary context, TInstance instance)
        {
            // Severity is copied even on success; only Code tells a pass (Success) apart from a
            // failure (the resolved ValidationCode).
            var success = RuleFunction.Invoke(context, instance);
            return new VALNEVIK.Huxley.ValidationFramework.ValidationResult
            {
                PropertyName = PropertyName,
                BusinessObject = instance,
                Severity = Severity,
                Code = success ? ValidationCodes.Success : ValidationCode,
                Parameters = this.GetParameters(context, instance).ToArray()
            };
        }

        #region Private Members

        private readonly Severity? _severity;
        private readonly ValidationCodes? _validationCode;
        private Func<IScopedDictionary, TInstance, bool> _ruleFunction;
        private Expression<Func<IScopedDictionary, TInstance, IValidationResult>> _ruleValidationExpression;

        #endregion
    }
}
