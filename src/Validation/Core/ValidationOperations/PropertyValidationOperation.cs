/*
 * Checks one property of an instance against a rule that takes no parameters. The property
 * expression is named and compiled once in the constructor. Each evaluation applies the compiled
 * selector to the instance and hands the value to the rule, whose GetEvaluationFunction returns
 * the pass flag directly.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.ValidationOperations
{
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Extensions;
    using VALNEVIK.Huxley.Utilities.API;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    /// <summary>
    /// An <see cref="IValidationOperation{TInstance}"/> that represents a <see cref="PropertyRule{TValue}"/> with no parameters
    /// </summary>
    /// <typeparam name="TInstance">The type of the instance the rule will evaluate against</typeparam>
    /// <typeparam name="TValue">The type of the property being evaluated</typeparam>
    public class PropertyValidationOperation<TInstance, TValue> : ValidationOperation<TInstance, PropertyRule<TValue>>
        where TInstance : class
    {
        public PropertyValidationOperation(PropertyRule<TValue> rule, Expression<Func<TInstance, TValue>> propertyExpression, ValidationCodes? validationCode = null, Severity? severity = null)
            : base(rule, validationCode, severity)
        {
            this.PropertyExpression = propertyExpression;
            this._propertyName = propertyExpression.GetName();
            // Compiled once, so each evaluation only invokes a delegate; a later change to
            // PropertyExpression does not change this selector.
            this._propertySelector = PropertyExpression.Compile();
        }

        protected Expression<Func<TInstance, TValue>> PropertyExpression { get; set; }

        private readonly Func<TInstance, TValue> _propertySelector;
        private readonly string _propertyName;

        public override string PropertyName
        {
            get { return _propertyName; }
        }

        public override IEnumerable<object> GetParameters(IScopedDictionary context, TInstance instance)
        {
            // Returns an empty sequence for every context and instance, since the rule takes no
            // parameters.
            yield break;
        }

        protected override Func<IScopedDictionary, TInstance, bool> GetRuleEvaluationFunction()
        {
            return (_context, _instance) => this.Rule.GetEvaluationFunction(_context, _propertySelector(_instance));
        }
    }
}
