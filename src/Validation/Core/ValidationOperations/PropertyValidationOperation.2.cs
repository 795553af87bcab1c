/*
 * Checks one property of an instance against a rule that takes a single fixed parameter. The
 * constructor keeps the property expression, reads its name and compiles it once into a selector.
 * Each evaluation runs the selector on the instance and passes that value, with Parameter1, to the
 * rule. The reported parameters are just the stored value, whatever the context or instance.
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
    /// An <see cref="IValidationOperation{TInstance}"/> that represents a <see cref="PropertyRule{TValue,TParameter}"/> with a single parameter
    /// </summary>
    /// <typeparam name="TInstance">The type of the instance the rule will evaluate against</typeparam>
    /// <typeparam name="TValue">The type of the property being evaluated</typeparam>
    /// <typeparam name="TParameter1">The type of the rule parameter</typeparam>
    public class PropertyValidationOperation<TInstance, TValue, TParameter1> : ValidationOperation<TInstance, PropertyRule<TValue, TParameter1>>
        where TInstance : class

    {
        public PropertyValidationOperation(PropertyRule<TValue, TParameter1> rule, Expression<Func<TInstance, TValue>> propertyExpression, TParameter1 parameter1, ValidationCodes? validationCode = null, Severity? severity = null)
            : base(rule, validationCode, severity)
        {
            this.Parameter1 = parameter1;
            this.PropertyExpression = propertyExpression;
            this._propertyName = propertyExpression.GetName();
            // Compiling once here keeps Compile out of every rule check; the selector keeps the
            // expression given now, even if PropertyExpression is replaced later.
            this._propertySelector = PropertyExpression.Compile();
        }

        protected Expression<Func<TInstance, TValue>> PropertyExpression { get; set; }

        private readonly Func<TInstance, TValue> _propertySelector;
        private readonly string _propertyName;

        public TParameter1 Parameter1 { get; private set; }

        public override IEnumerable<object> GetParameters(IScopedDictionary context, TInstance instance)
        {
            yield return this.Parameter1;
        }

        public override string PropertyName
        {
            get { return _propertyName; }
        }

        protected override Func<IScopedDictionary, TInstance, bool> GetRuleEvaluationFunction()
        {
            // The selector is applied to the instance as given, so for a null instance a selector
            // that reads a member throws before the rule runs.
            return (_context, _instance) => this.Rule.Evaluate(_context, _propertySelector(_instance), this.Parameter1);
        }
    }
}
