using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Reports.Output;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services.BusinessObjectServices
{
	/// <summary>
	/// Service defining behaviour for <see cref="ICompanySendEmailProfile"/> entity.
	/// </summary>
	public interface ICompanySendEmailProfileService : IBusinessObjectService<ICompanySendEmailProfile>
	{
		/// <summary>
		/// Retrieves the email profile details from the default email sender id.
		/// </summary>
		/// <param name="context">The business operation tree.</param>
		/// <param name="defaultEmailSenderId">Email sender id for the email profile.</param>
		/// <returns>A company send email profile.</returns>
		ICompanySendEmailProfile GetCompanySendEmailProfileByDefaultEmailSenderId(Tree<IBusinessOperation> context, int defaultEmailSenderId);
	}
}
