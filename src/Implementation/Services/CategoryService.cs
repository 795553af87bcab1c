/*
 * Extends the generic business-object service for ISAPICategory so that inserting a category also
 * queues a change that switches category tracking on. The insert override adds that operation to
 * the context tree and then hands off to the base insert. The attributes list insert and update as
 * allowed concurrent operation types.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Security;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Info.Attributes;
using VALNEVIK.Huxley.BusinessLayer.API.Security;
using VALNEVIK.Huxley.QueryExpressions;
using VALNEVIK.Huxley.QueryExpressions.Fluent;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using Describable = VALNEVIK.Huxley.Services.API.Entities.Describable;
using ExportConfiguration = VALNEVIK.JalviBex.BusinessLayer.API.Configuration.ExportConfiguration;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.JalviBex.BusinessOperations;


namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    [AllowedConcurrentOperation( ConcurrentBusinessOperationType.InsertItem )]
    [AllowedConcurrentOperation( ConcurrentBusinessOperationType.UpdateItem )]
    public class CategoryService : BusinessObjectService<ISAPICategory> , ICategoryService
    {
        protected override void OnInsertItem( Tree<IBusinessOperation> context, ISAPICategory aggregateRoot )
        {
            // The tracking operation is added before the base call, so it is already in the tree
            // when base.OnInsertItem receives context.
            TurnOnTrackingCategoryPreference( context );
            base.OnInsertItem( context, aggregateRoot );
        }
        private void TurnOnTrackingCategoryPreference( Tree<IBusinessOperation> context )
        {
            // Passing true asks for tracking to be turned on, and the operation is attached as a
            // child of context rather than run here.
            context.AddChild( new ChangeCategoryTrackingStateBusinessOperation( true ) );
        }
    }
}
