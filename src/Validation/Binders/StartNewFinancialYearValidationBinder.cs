/*
 * Pairs StartNewFinancialYearValidationOperationContainer with the IStartNewFinancialYearContainer
 * application-service type through ObjectBinder and declares no members, so every behaviour comes
 * from the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.ApplicationServices.Container;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class StartNewFinancialYearValidationBinder : ObjectBinder<StartNewFinancialYearValidationOperationContainer, IStartNewFinancialYearContainer>
    {
    }
}
