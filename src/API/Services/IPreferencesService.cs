using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Saves the company preferences.
    /// </summary>
    public interface IPreferencesService : IBusinessObjectService<IIntCompanyPreferences>
    {
    }
}
