#region

using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.Base.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Utilities.Core;

#endregion

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <inheritdoc cref="IPreferencesService" />
    public class PreferencesService :
        BusinessObjectService<IIntCompanyPreferences>,
        IPreferencesService
    {
    }
}
