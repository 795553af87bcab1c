/*
 * Pairs RollbackFinancialYearValidationOperationContainer with the IRollbackFinancialYearContainer
 * application-service type through ObjectBinder and declares no members, so every behaviour comes
 * from the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.ApplicationServices.Container.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class RollbackFinancialYearValidationBinder : ObjectBinder<RollbackFinancialYearValidationOperationContainer, IRollbackFinancialYearContainer>
    {
    }
}
