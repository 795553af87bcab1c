/*
 * Abstract base for validation containers. Subclasses expose ValidationOperations, and protected
 * static factories wrap rules and property expressions into object-level or property-level
 * operation objects. Object rules are typed on the whole instance, while property rules are typed
 * on the selected property's value. Each factory forwards the optional validation code and
 * severity unchanged, defaulting both to null. The factories only construct the operation objects
 * and do not evaluate any rule themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.ValidationOperations;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public abstract class ValidationOperationContainer<TInstance> : IValidationOperationContainer<TInstance>
        where TInstance : class
    {
        /// <summary>
        /// Implementations decide the full set and order of operations for TInstance. The subclass
        /// shown here rebuilds them on every read.
        /// </summary>
        public abstract IEnumerable<IValidationOperation<TInstance>> ValidationOperations { get; }

        /// <summary>
        /// The rule is typed on TInstance, not TProperty. The expression, for example _ =&gt;
        /// _.TaxCodeId, fixes the TProperty of the returned operation.
        /// </summary>
        protected static ObjectValidationOperation<TInstance, TProperty> MakeObjectRule<TProperty>(
            ObjectRule<TInstance> rule,
            Expression<Func<TInstance, TProperty>> propertyExpression, 
            ValidationCodes? validationCode = null, 
            Severity? severity = null)
        {
            return new ObjectValidationOperation<TInstance, TProperty>(rule, propertyExpression, validationCode, severity);
        }

        /// <summary>
        /// Same as the previous overload, plus one extra argument of type TParameter that is handed
        /// to the operation alongside the rule.
        /// </summary>
        protected static ObjectValidationOperation<TInstance, TProperty, TParameter> MakeObjectRule<TProperty, TParameter>(
            ObjectRule<TInstance, TParameter> rule,
            Expression<Func<TInstance, TProperty>> propertyExpression,
            TParameter parameter, 
            ValidationCodes? validationCode = null,
            Severity? severity = null)
        {
            return new ObjectValidationOperation<TInstance, TProperty, TParameter>(rule, propertyExpression, parameter, validationCode, severity);
        }

        /// <summary>
        /// Without a property expression, the operation's property type is TInstance itself, so the
        /// rule targets the instance as a whole.
        /// </summary>
        protected static ObjectValidationOperation<TInstance, TInstance, TParameter> MakeObjectRule<TParameter>(
            ObjectRule<TInstance, TParameter> rule,
            TParameter parameter,
            ValidationCodes? validationCode = null,
            Severity? severity = null)
        {
            return new ObjectValidationOperation<TInstance, TInstance, TParameter>(rule, parameter, validationCode, severity);
        }

        /// <summary>
        /// The property rule is typed on TProperty, so the same rule type can serve any instance
        /// type that exposes a property of that type.
        /// </summary>
        protected static PropertyValidationOperation<TInstance, TProperty> MakePropertyRule<TProperty>(
            PropertyRule<TProperty> rule,
            Expression<Func<TInstance, TProperty>> propertyExpression, 
            ValidationCodes? validationCode = null, 
            Severity? severity = null)
        {
            return new PropertyValidationOperation<TInstance, TProperty>(rule, propertyExpression, validationCode, severity);
        }

        /// <summary>
        /// Property rule with one extra argument, which is passed to the operation in addition to
        /// the expression.
        /// </summary>
        protected static PropertyValidationOperation<TInstance, TProperty, TParameter> MakePropertyRule<TProperty, TParameter>(
            PropertyRule<TProperty, TParameter> rule,
            Expression<Func<TInstance, TProperty>> propertyExpression,
            TParameter parameter, 
            ValidationCodes? validationCode = null,
            Severity? severity = null)
        {
            return new PropertyValidationOperation<TInstance, TProperty, TParameter >(rule, propertyExpression, parameter, validationCode, severity);
        }

        /// <summary>
        /// Builds the same PropertyValidationOperation as the one-argument MakePropertyRule, from
        /// the rule, expression, code and severity.
        /// </summary>
        protected static PropertyValidationOperation<TInstance, TProperty> MakePropertyRuleSpecial<TProperty>(
            IList<IValidationOperation> operations,
            TInstance instance,
            PropertyRule<TProperty> rule,
            Expression<Func<TInstance, TProperty>> propertyExpression, 
            ValidationCodes? validationCode = null, 
            Severity? severity = null)
        {
            return new PropertyValidationOperation<TInstance, TProperty>(rule, propertyExpression, validationCode, severity);
        }

        /// <summary>
        /// Property rule taking two extra arguments, forwarded in order as parameter1 then
        /// parameter2.
        /// </summary>
        protected static PropertyValidationOperation<TInstance, TProperty, TParameter1, TParameter2> MakePropertyRule<TProperty, TParameter1, TParameter2> (
            PropertyRule<TProperty, TParameter1, TParameter2> rule,
            Expression<Func<TInstance, TProperty>> propertyExpression,
            TParameter1 parameter1,
            TParameter2 parameter2,
            ValidationCodes? validationCode = null,
            Severity? severity = null)
        {
            return new PropertyValidationOperation<TInstance, TProperty, TParameter1, TParameter2>(rule, propertyExpression, parameter1, parameter2, validationCode, severity);
        }
    }
}
