/*
 * Adds a business operation, with an overload that takes an email request; both overloads return
 * an IBusinessOperation.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	public interface IEmailInvoiceService
	{
		IBusinessOperation AddBusinessOperation(IBusinessOperation businessOperation);

		IBusinessOperation AddBusinessOperation(EmailRequestBusinessOperation emailRequest);
	}
}
