/*
 * Runs the validation operations bound to an object, or to one of its properties, and returns
 * their results grouped by property; it can also describe the rules. Binding goes through the
 * subclass's DefaultBinder, and its output is materialized to a list. All initialization
 * operations then run against the context at once. Evaluation is deferred until the caller
 * enumerates the returned query.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators
{
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
    using VALNEVIK.JalviBex.Dynamic;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.Utilities.API;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class ObjectValidator<TObject> : IValidator<TObject>
    {
        protected abstract IObjectBinder<TObject> DefaultBinder { get; }

        public IEnumerable<IValidationResult> Validate(IScopedDictionary context, TObject objectToValidate, string propertyName)
        {
            IList<IBoundValidationOperation> operations = BindObjectPropertyValidationOperations(context, objectToValidate, propertyName);

            return GenerateResultsFromBoundValidationOperations(operations, context);
        }

        public IEnumerable<IValidationResult> Validate(IScopedDictionary context, TObject objectToValidate)
        {
            IList<IBoundValidationOperation> operations = BindObjectValidationOperations(context, objectToValidate);

            return GenerateResultsFromBoundValidationOperations(operations, context);
        }

        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type rulesForType)
        {
            // Binds against default(TObject) with a null context, so a reference-type binder
            // receives null. Nothing here is initialized or evaluated, because only the operations
            // themselves are described.
            IList<IBoundValidationOperation> operations = BindObjectValidationOperations(null, default(TObject));

            return GenerateRulesFromBoundValidationOperations(operations, rulesForType);
        }

        private IEnumerable<IBusinessRuleDescriptor> GenerateRulesFromBoundValidationOperations(IList<IBoundValidationOperation> boundOperations, Type rulesForType)
        {
            var coalescedOperations = CoalesceValidationOperations(boundOperations);
            // Only operations bound for this TObject are described; any other bound operation is
            // dropped by OfType.
            var operationList = coalescedOperations.OfType<IBoundValidationOperation<TObject>>().Select(a => a.ValidationOperation);
            var output = new List<IBusinessRuleDescriptor>();

            // Adding through dynamic binds Add at run time, letting the dynamically created item
            // go into the typed list; the call fails there if item is not an
            // IBusinessRuleDescriptor.
            dynamic typedOutput = output;

            foreach (IValidationOperationSummary operation in operationList)
            {
                // Members are set dynamically, and Parameters is read back as a
                // List<RuleParameter> and filled in place.
                dynamic item = JalviBexDynamicType<IBusinessRuleDescriptor>.NewInstance();

                item.PropertyName = operation.PropertyName;
                // A "JalviBex." prefix is added, e.g. an operation named Required becomes
                // JalviBex.Required.
                item.RuleName = "JalviBex." + operation.Name;
                item.ObjectType = rulesForType;

                List<RuleParameter> parameters = item.Parameters;

                foreach (var parameter in operation.Parameters)
                {
                    // Only the parameter's string form (null for a null parameter) is kept; its name
                    // and type are left empty.
                    parameters.Add(new RuleParameter
                    {
                        Name = string.Empty,
                        Type = string.Empty,
                        Value = parameter?.ToString(),
                    });
                }

                typedOutput.Add(item);
            }

            return output;
        }

        protected IEnumerable<IValidationResult> GenerateResultsFromBoundValidationOperations(IList<IBoundValidationOperation> boundOperations, IScopedDictionary context)
        {
            var coalescedOperations = CoalesceValidationOperations(boundOperations);

            // Initialization runs now, before any evaluation, while the query below runs
            // operations only when enumerated; enumerating it twice evaluates twice but does not
            // initialize again.
            InitializeContext(coalescedOperations, context);

            // Results are grouped by PropertyName. If every result for a property has code
            // NotSpecified, only the first is kept; otherwise the NotSpecified ones are dropped.
            // E.g. codes NotSpecified, X, Y yield X and Y, and three NotSpecified yield one.
            return from result in Evaluate(coalescedOperations, context)
                   group result by result.PropertyName into propertyResultsGroup
                   from errorGroup in propertyResultsGroup.All(a => a.Code == ValidationCodes.NotSpecified)
                                           ? new List<IValidationResult> { propertyResultsGroup.First() }
                                           : new List<IValidationResult>(propertyResultsGroup.Select(a => a).Where(a => a.Code != ValidationCodes.NotSpecified))
                   select errorGroup;
        }

        protected IList<IBoundValidationOperation> BindObjectValidationOperations(IScopedDictionary scopedDictionary, TObject entity)
        {
            return this.DefaultBinder.BindObject(entity).ToList();
        }

        protected IList<IBoundValidationOperation> BindObjectPropertyValidationOperations(IScopedDictionary scopedDictionary, TObject entity, string propertyName)
        {
            return this.DefaultBinder.BindObject(entity, propertyName).ToList();
        }

        private IEnumerable<IValidationResult> Evaluate(IEnumerable<IBoundValidationOperation> coalescedOperations, IScopedDictionary context)
        {
            return from operation in coalescedOperations
                   select operation.Evaluate(context);
        }

        private void InitializeContext(IEnumerable<IBoundValidationOperation> boundOperations, IScopedDictionary context)
        {
            // Initialization operations of every bound operation are gathered in order, duplicates
            // included, and run one by one.
            IList<IValidationInitializationOperation> initializationOperations = boundOperations.SelectMany(a => a.InitializationOperations).ToList();
            IList<IValidationInitializationOperation> coalescedInitializationOperations = this.CoalesceInitializationOperations(initializationOperations);

            foreach (var operation in coalescedInitializationOperations)
            {
                operation.Initialize(context);
            }
        }

        private IList<IValidationInitializationOperation> CoalesceInitializationOperations(IList<IValidationInitializationOperation> initializationOperations)
        {
            return initializationOperations;
        }

        private IList<IBoundValidationOperation> CoalesceValidationOperations(IList<IBoundValidationOperation> boundOperations)
        {
            return boundOperations;
        }
    }
}
