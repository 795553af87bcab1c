/*
 * Turns a validation operation container's operations into bound operations for one object, either
 * all of them or only those for one named property.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.ValidationOperations;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders
{
    public abstract class ObjectBinder<TValidationOperationContainer, TObject> : IObjectBinder<TObject>
        where TValidationOperationContainer : class, IValidationOperationContainer<TObject>, new()
    {
        #region Private Fields

        /// <summary>
        /// Builds a fresh container on every access through its parameterless constructor, so each
        /// BindObject call reads its own operation set.
        /// </summary>
        private TValidationOperationContainer OperationContainer => new TValidationOperationContainer();

        #endregion

        public IEnumerable<IBoundValidationOperation> BindObject(TObject instance)
        {
            return OperationContainer.ValidationOperations.Select(validationOperation =>
                new BoundValidationOperation<TObject>(validationOperation, instance));
        }

        public IEnumerable<IBoundValidationOperation> BindObject(TObject instance, string propertyName)
        {
            // Property names match by exact string equality; the operations are read and bound
            // only when the returned sequence is enumerated.
            return OperationContainer.ValidationOperations.Where(validationOperation =>
                    validationOperation.PropertyName == propertyName)
                .Select(validationOperation => new BoundValidationOperation<TObject>(validationOperation, instance));
        }
    }
}
