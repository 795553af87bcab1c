/*
 * Business object service for pay run documents, adding load and delete calls that take only a
 * context tree and return a tree.
 */
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IPayRunDocumentService : IBusinessObjectService<IPayRunDocument>
    {
        Tree<IBusinessOperation> LoadPayRunDocument(Tree<IBusinessOperation> context);

        Tree<IBusinessOperation> DeletePayRunDocument(Tree<IBusinessOperation> context);
    }
}
