/*
 * Pairs AccountDeleteValidationOperationContainer with IAccount through ObjectBinder and declares
 * no members, so all behaviour comes from that base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    public class AccountDeleteValidationBinder : ObjectBinder<AccountDeleteValidationOperationContainer, IAccount>
    {
    }
}
