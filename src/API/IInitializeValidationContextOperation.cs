/*
 * Declares one operation that takes a scoped dictionary to initialise and returns nothing.
 */
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.API
{
    public interface IInitializeValidationContextOperation
    {
        void InitalizeContext(IScopedDictionary context);
    }
}
