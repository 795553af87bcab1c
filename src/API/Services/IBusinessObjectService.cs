using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// All the business object services (e.g. TaxTypeService, CardService, etc) should implement this interface to get a
    /// standard dispatching pattern.
    /// </summary>
    public interface IBusinessObjectService
    {  }

    /// <summary>
    /// All the business object services (e.g. TaxTypeService, CardService, etc) should implement this interface to get a
    /// standard dispatching pattern.
    /// </summary>
    /// <typeparam name="T">The business interface of the actual business class that this interface is typed with.</typeparam>
    public interface IBusinessObjectService<in T> : IBusinessObjectService
        where T : class
    {
        /// <summary>
        /// Creates a tree of operations for inserting a new instance of T.
        /// </summary>
        /// <param name="context">The context object used to query for information that is necessary to create the tree of operations.</param>
        /// <param name="item">The object to be inserted.</param>
        /// <returns>A tree of operations for inserting T.</returns>
        Tree<IBusinessOperation> InsertItem(Tree<IBusinessOperation> context, T item);

        /// <summary>
        /// Creates a tree of business operations for creating, updating and deleting audit log items related to T.
        /// </summary>
        /// <param name="context">The context object used to query for information that is necessary to create the tree of operations.</param>
        /// <param name="updatedItem">The item as it will exist after the update.</param>
        /// <param name="deletedItem">The item as it existed before the update.</param>
        /// <returns>A tree of operations for creating, updating and deleting related audit log items.</returns>
        Tree<IBusinessOperation> UpdateItem(Tree<IBusinessOperation> context, T updatedItem, T deletedItem);

        /// <summary>
        /// Creates a tree of operations for deleting an existing instance of T.
        /// </summary>
        /// <param name="context">The context object used to query for information that is necessary to create the tree of operations.</param>
        /// <param name="item">The object to be deleted.</param>
        /// <returns>A tree of operations for deleting T.</returns>
        Tree<IBusinessOperation> DeleteItem(Tree<IBusinessOperation> context, T item);
    }
}
