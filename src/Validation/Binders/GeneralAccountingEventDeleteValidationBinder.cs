/*
 * Pairs GeneralAccountingEventDeleteValidationOperationContainer with IGeneralAccountingEvent
 * through ObjectBinder; the same entity type is also bound in
 * GeneralAccountingEventValidationBinder.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class GeneralAccountingEventDeleteValidationBinder : ObjectBinder<GeneralAccountingEventDeleteValidationOperationContainer, IGeneralAccountingEvent>
    {
    }
}
