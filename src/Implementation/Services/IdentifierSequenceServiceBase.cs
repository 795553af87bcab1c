/*
 * Generic base service for aggregate-root types that declares no members of its own: all behaviour
 * comes from BusinessObjectService, and it carries the same insert and update concurrency
 * attributes as CategoryService.
 */
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Info.Attributes;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    [AllowedConcurrentOperation( ConcurrentBusinessOperationType.InsertItem )]
    [AllowedConcurrentOperation( ConcurrentBusinessOperationType.UpdateItem )]
    public class IdentifierSequenceServiceBase<TAggregateRoot> : BusinessObjectService<TAggregateRoot> where TAggregateRoot : class, IAggregateRoot
    {
    }
}
