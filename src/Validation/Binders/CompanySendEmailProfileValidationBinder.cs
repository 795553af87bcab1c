/*
 * Pairs CompanySendEmailProfileValidationOperationContainer with ICompanySendEmailProfile through
 * ObjectBinder and declares no members of its own.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    using Containers;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;

    internal class CompanySendEmailProfileValidationBinder : ObjectBinder<CompanySendEmailProfileValidationOperationContainer, ICompanySendEmailProfile>
    {
    }
}
