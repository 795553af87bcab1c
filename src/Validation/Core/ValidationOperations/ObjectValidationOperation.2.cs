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
    /// An <see cref="IValidationOperation{TInstance}"/> that represents an <see cref="ObjectRule{TInstance, TParameter}"/> with a single parameter
    /// </summary>
    /// <typeparam name="TInstance">The type of the instance the rule will evaluate against</typeparam>
    /// <typeparam name="TParameter1">The type of the rule parameter</typeparam>
    public class ObjectValidationOperation<TInstance, TValue, TParameter1> : ValidationOperation<TInstance, ObjectRule<TInstance, TParameter1>>
    {
        private readonly string _propertyName;

        public ObjectValidationOperation(ObjectRule<TInstance, TParameter1> rule, Expression<Func<TInstance, TValue>> propertyExpression, TParameter1 parameter1, ValidationCodes? validationCode = null, Severity? severity = null)
            : base(rule, validationCode, severity)
        {
            this.Parameter1 = parameter1;
            _propertyName = propertyExpression.GetName();
        }

        /// <summary>
        /// for when the property name is not available e.g. multivalue validators
        /// </summary>
        public ObjectValidationOperation(ObjectRule<TInstance, TParameter1> rule, TParameter1 parameter1, ValidationCodes? validationCode = null, Severity? severity = null)
            : base(rule, validationCode, severity)
        {
            this.Parameter1 = parameter1;
            _propertyName = null;
        }

        public TParameter1 Parameter1 { get; private set; }

        public override IEnumerable<object> GetParameters(IScopedDictionary context, TInstance instance)
        {
            // Always exactly one parameter, the value fixed at construction, whatever the context
            // or instance.
            yield return this.Parameter1;
        }

        public override string PropertyName
        {
            get { return _propertyName; }
        }

        protected override Func<IScopedDictionary, TInstance, bool> GetRuleEvaluationFunction()
        {
            // The rule is given the whole instance together with the fixed parameter.
            return (_context, _instance) => this.Rule.Evaluate(_context, _instance, this.Parameter1);
        }
    }
}
