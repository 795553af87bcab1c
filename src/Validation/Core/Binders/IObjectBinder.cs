/*
 * Binds an object, whole or for one named property, into bound validation operations.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders
{
    public interface IObjectBinder<TObject>
    {
        IEnumerable<IBoundValidationOperation> BindObject(TObject instance);
        IEnumerable<IBoundValidationOperation> BindObject(TObject instance, string propertyname);
    }
}
