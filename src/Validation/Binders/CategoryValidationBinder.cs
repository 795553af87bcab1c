/*
 * Pairs CategoryValidationOperationContainer with ISAPICategory through ObjectBinder and declares
 * no members, leaving all behaviour to that base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class CategoryValidationBinder : ObjectBinder<CategoryValidationOperationContainer, ISAPICategory>
    {
    }
}
