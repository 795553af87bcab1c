/*
 * Applies a parameterless object rule to the whole instance and reports the result under a name
 * read once from a property expression. Parameters are asked of the rule on each call with the
 * context and instance, unlike the one-parameter variant, which always returns its stored value.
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
    /// An <see cref="IValidationOperation{TInstance}"/> that represents an <see cref="ObjectRule{TInstance}"/> with no parameters
    /// </summary>
    /// <typeparam name="TInstance">The type of the instance the rule will evaluate against</typeparam>
    public class ObjectValidationOperation<TInstance, TValue> : ValidationOperation<TInstance, ObjectRule<TInstance>>
    {
        private readonly string _propertyName;

        public ObjectValidationOperation(ObjectRule<TInstance> rule, Expression<Func<TInstance, TValue>> propertyExpression, ValidationCodes? validationCode = null, Severity? severity = null)
            : base(rule, validationCode, severity)
        {
            _propertyName = propertyExpression.GetName();
        }

        public override IEnumerable<object> GetParameters(IScopedDictionary context, TInstance instance)
        {
            return this.Rule.Parameters(context, instance);
        }

        public override string PropertyName
        {
            get { return _propertyName; }
        }

        protected override Func<IScopedDictionary, TInstance, bool> GetRuleEvaluationFunction()
        {
            // The rule receives the whole instance, not a property value, and the bool from
            // GetEvaluationFunction is used directly as the pass flag.
            return (_context, _instance) => this.Rule.GetEvaluationFunction(_context, _instance);
        }
    }
}
