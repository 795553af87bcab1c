/*
 * Pairs GeneralAccountingEventValidationOperationContainer with IGeneralAccountingEvent through
 * ObjectBinder and declares no members, leaving every behaviour to the base class.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class GeneralAccountingEventValidationBinder : ObjectBinder<GeneralAccountingEventValidationOperationContainer, IGeneralAccountingEvent>
    {
    }
}
