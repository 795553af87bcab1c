using VALNEVIK.Huxley.API.Core.Exceptions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Service defining a CompanySettings entity. <see cref="ICompanySettings"/>.
	/// </summary>
	public interface ICompanySettingsService : IBusinessObjectService<ICompanySettings>
	{
		/// <summary>
		/// Gets company settings for the current data file.
		/// This method is to be preferred over a call into <see cref="IBusinessObjectSelectorService"/> for company settings data due to
		/// the fact that specific CS behaviour needs to be applied when Time Billing simple mode turned off ( e.g.: setting bill
		/// rate to 0 - do not delete the settings but simply set that property to 0 )
		/// </summary>
		/// <param name="context">The business operation context to use.</param>
		/// <returns>CompanySettings entity for the current data file.</returns> 
		ICompanySettings GetCompanySettings(Tree<IBusinessOperation> context);
	}
}
