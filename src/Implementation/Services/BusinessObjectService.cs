using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Implements common properties and methods that represent business rule application
    /// functionality.
    /// </summary>
    /// <typeparam name="TAggregateRoot">
    /// Specifies the type of aggregate root that is queryable by the service.
    /// </typeparam>
    public abstract class BusinessObjectService<TAggregateRoot> : IBusinessObjectService<TAggregateRoot>, IBusinessObjectService
        where TAggregateRoot : class, IAggregateRoot
    {
        /// <summary>
        /// Queues a save under the given context and returns that save node; OnInsertItem hooks
        /// attach beneath it, so their operations run after the save.
        /// </summary>
        public Tree<IBusinessOperation> InsertItem(Tree<IBusinessOperation> context, TAggregateRoot aggregateRoot)
        {
            // There is no original version on insert, so the deleted root passed to the shared
            // hook is null.
            var inserted = OnInsertOrUpdateItem(context, aggregateRoot, default(TAggregateRoot));
            OnInsertItem(inserted, aggregateRoot);
            return inserted;
        }

        /// <summary>
        /// Wraps the update in one edit node so the delete and save of the same root stay grouped
        /// under a single parent.
        /// </summary>
        public Tree<IBusinessOperation> UpdateItem(Tree<IBusinessOperation> context, TAggregateRoot updatedAggregateRoot, TAggregateRoot deletedAggregateRoot)
        {
            var updated = context.AddChild(new EditAggregateBusinessOperation());
            // The delete of the original is queued before the save of the updated root; reversing
            // these would queue removal of the prior state after the new one is written.
            OnDeleteOrUpdateItem(updated, updatedAggregateRoot, deletedAggregateRoot);
            OnInsertOrUpdateItem(updated, updatedAggregateRoot, deletedAggregateRoot);
            // Update hooks hang off the edit node, not off the save or delete child, so they run
            // after both.
            OnUpdateItem(updated, updatedAggregateRoot, deletedAggregateRoot);
            return updated;
        }

        /// <summary>
        /// Returns the delete node; OnDeleteItem hooks attach beneath it, so they run after the
        /// delete.
        /// </summary>
        public Tree<IBusinessOperation> DeleteItem(Tree<IBusinessOperation> context, TAggregateRoot aggregateRoot)
        {
            OnBeforeItemDelete(context, aggregateRoot);
            // There is no updated version on delete, so the updated root passed to the shared hook
            // is null.
            var deleted = OnDeleteOrUpdateItem(context, default(TAggregateRoot), aggregateRoot);
            OnDeleteItem(deleted, aggregateRoot);
            return deleted;
        }

        /// <summary>
        /// The delete as a single operation, for services that override it; no validation runs
        /// here, so the results are empty.
        /// </summary>
        protected virtual IBusinessOperation DeleteItem(Tree<IBusinessOperation> context, TAggregateRoot aggregateRoot, out IEnumerable<IValidationResult> results, bool returnValidationWarnings)
        {
            results = new List<IValidationResult>();
            return DeleteItem(context, aggregateRoot).Item;
        }

        /// <summary>
        /// Virutal method providing the ability to extend insert and update behaviour
        /// for this business object service.
        /// </summary>
        /// <param name="context">Back-end context.</param>
        /// <param name="insertedAggregateRoot">Aggregate partial business object that is being inserted.</param>
        /// <param name="deletedAggregateRoot">Aggregate partial business object that has been updated.</param>
        protected virtual Tree<IBusinessOperation> OnInsertOrUpdateItem(Tree<IBusinessOperation> context, TAggregateRoot insertedAggregateRoot, TAggregateRoot deletedAggregateRoot)
        {
            return context.AddChild(new SaveAggregateBusinessOperation<TAggregateRoot>(insertedAggregateRoot));
        }

        /// <summary>
        /// Virutal method providing the ability to extend update and delete behaviour
        /// for this business object service.
        /// </summary>
        /// <param name="context">Back-end context.</param>
        /// <param name="updatedAggregateRoot">Aggregate partial business object that has been updated.</param>
        /// <param name="deletedAggregateRoot">Aggregate partial business object that is being deleted.</param>
        protected virtual Tree<IBusinessOperation> OnDeleteOrUpdateItem(Tree<IBusinessOperation> context, TAggregateRoot updatedAggregateRoot, TAggregateRoot deletedAggregateRoot)
        {
            return context.AddChild(new DeleteAggregateBusinessOperation<TAggregateRoot>(deletedAggregateRoot));
        }

        public virtual Tree<IBusinessOperation> InsertItems(Tree<IBusinessOperation> context, IEnumerable<TAggregateRoot> items)
        {
            // Every item is queued as a sibling under the same context, and the context itself is
            // returned rather than any child node.
            foreach (var item in items)
            {
                this.InsertItem(context, item);
            }

            return context;
        }

        /// <summary>
        /// Virtual method providing the ability to extend before item delete (handling event sequence etc).
        /// </summary>
        /// <param name="context">Back-end context.</param>
        /// <param name="accountingEvent">Event whose line will be delete from.</param>
        protected virtual void OnBeforeItemDelete(Tree<IBusinessOperation> context, TAggregateRoot accountingEvent)
        {
        }

        /// <summary>
        /// Virutal method providing the ability to extend insert behaviour
        /// for this business object service.
        /// </summary>
        /// <param name="context">Back-end context.</param>
        /// <param name="aggregateRoot">Aggregate root that is being inserted.</param>
        protected virtual void OnInsertItem(Tree<IBusinessOperation> context, TAggregateRoot aggregateRoot)
        {
        }

        /// <summary>
        /// Virutal method providing the ability to extend update behaviour
        /// for this business object service.
        /// </summary>
        /// <param name="context">Back-end context.</param>
        /// <param name="aggregateRoot">Aggregate root that has been updated (current version).</param>
        /// <param name="aggregateRootOriginal">Aggregate root that has been updated (original version).</param>
        protected virtual void OnUpdateItem(Tree<IBusinessOperation> context, TAggregateRoot aggregateRoot, TAggregateRoot aggregateRootOriginal)
        {
        }

        /// <summary>
        /// Virutal method providing the ability to extend delete behaviour
        /// for this business object service.
        /// </summary>
        /// <param name="context">Back-end context.</param>
        /// <param name="aggregateRoot">Aggregate root that is being deleted.</param>
        protected virtual void OnDeleteItem(Tree<IBusinessOperation> context, TAggregateRoot aggregateRoot)
        {
        }

        public virtual TAggregateRoot GetNewItem()
        {
            // Delegates to the generic overload so subclasses that override it also change what
            // this returns.
            return this.GetNewItem<TAggregateRoot>();
        }

        public virtual T GetNewItem<T>() where T : class, IBusinessObject
        {
            // The instance is built dynamically, so IsNew is set through late binding and fails
            // only at run time if the type lacks it.
            dynamic businessObject = JalviBexDynamicType<T>.NewInstance();
            businessObject.IsNew = true;
            return businessObject;
        }

        /// <summary>
        /// Update business object parts in persisted state within a given context.
        /// </summary>
        /// <param name="context">Context identifying persisted state to update.</param>
        /// <param name="updatedAggregateRoots">Collection of incoming updated aggregate roots.</param>
        /// <param name="deletedAggregateRoots">Collection of incoming deleted aggregate roots.</param>
        public virtual Tree<IBusinessOperation> UpdateItems(Tree<IBusinessOperation> context, IEnumerable<TAggregateRoot> updatedAggregateRoots, IDictionary<int, TAggregateRoot> deletedAggregateRoots)
        {
            // Items are matched to their originals by Id; one with no entry in the dictionary is
            // updated with a null original.
            foreach (var item in updatedAggregateRoots)
            {
                // The TryGetValue result is ignored on purpose, leaving deletedItem null when
                // there is no match.
                deletedAggregateRoots.TryGetValue(item.Id, out TAggregateRoot deletedItem);
                this.UpdateItem(context, item, deletedItem);
            }

            return context;
        }
    }
}
