/*
 * Pairs AccountValidationOperationContainer with IAccount through ObjectBinder and adds nothing,
 * leaving all behaviour to the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    public class AccountValidationBinder : ObjectBinder<AccountValidationOperationContainer, IAccount>
    {
    }
}
