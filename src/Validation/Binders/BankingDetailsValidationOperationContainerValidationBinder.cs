/*
 * Pairs BankingDetailsValidationOperationContainer with the IBankingDetails value object through
 * ObjectBinder and adds no members, so the base class supplies everything.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class BankingDetailsValidationOperationContainerValidationBinder : ObjectBinder<BankingDetailsValidationOperationContainer, IBankingDetails>
    {
    }
}
