/*
 * Validation operation that checks one property of an instance against a two-parameter property
 * rule. The constructor turns the property expression into a name and a compiled getter once; at
 * evaluation time the getter reads the value, and the rule receives it together with the two
 * stored parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.ValidationOperations
{
    public class PropertyValidationOperation<TInstance, TValue, TParameter1, TParameter2> :
        ValidationOperation<TInstance, PropertyRule<TValue, TParameter1, TParameter2>>
        where TInstance : class
    {
        public PropertyValidationOperation(PropertyRule<TValue, TParameter1, TParameter2> rule,
            Expression<Func<TInstance, TValue>> propertyExpression, TParameter1 parameter1, TParameter2 parameter2,
            ValidationCodes? validationCode = null, Severity? severity = null) : base(rule,
            validationCode, severity)
        {
            Parameter1 = parameter1;
            Parameter2 = parameter2;
            PropertyExpression = propertyExpression;
            // Name and compiled selector are computed once here, so no evaluation has to recompile
            // the expression.
            _propertyName = PropertyExpression.GetName();
            _propertySelector = PropertyExpression.Compile();
        }

        protected Expression<Func<TInstance, TValue>> PropertyExpression { get; set; }
        public TParameter1 Parameter1 { get; private set; }
        public TParameter2 Parameter2 { get; private set; }

        /// <summary>
        /// Ignores context and instance, which lets the base Parameters property call it with a
        /// null context and a default instance.
        /// </summary>
        public override IEnumerable<object> GetParameters(IScopedDictionary context, TInstance instance)
        {
            yield return Parameter1;
            yield return Parameter2;
        }

        public override string PropertyName => _propertyName;

        /// <summary>
        /// Reads the property through the compiled selector on each call, so the rule sees the
        /// instance's value at evaluation time.
        /// </summary>
        protected override Func<IScopedDictionary, TInstance, bool> GetRuleEvaluationFunction() =>
            (_context, _instance) =>
            Rule.EvaluationFunction(_context, _propertySelector(_instance), Parameter1, Parameter2);

        #region Private Members

        private readonly string _propertyName;
        private readonly Func<TInstance, TValue> _propertySelector;

        #endregion
    }
}
