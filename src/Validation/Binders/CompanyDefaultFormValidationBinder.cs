/*
 * Pairs CompanyDefaultFormValidationOperationContainer with ICompanyDefaultForm through
 * ObjectBinder and adds no members, so all behaviour comes from the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class CompanyDefaultFormValidationBinder : ObjectBinder<CompanyDefaultFormValidationOperationContainer, ICompanyDefaultForm>
    {
    }
}
