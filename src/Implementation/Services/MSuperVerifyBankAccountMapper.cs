/*
 * Builds the bank-account verification request from a code, and turns the service's
 * message-and-code reply into the result type that callers receive.
 */
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	public class MSuperVerifyBankAccountMapper
	{
		public MSuperVerifyBankAccountRequest Map(string verificationCode)
		{
			var request = new MSuperVerifyBankAccountRequest
			{
				VerificationCode = verificationCode,
			};
			return request;
		}

		/// <summary>
		/// A null model throws NullReferenceException; Message becomes the status text and Code
		/// becomes the numeric code.
		/// </summary>
		public MSuperVerifyBankAccountResult Map(MSuperVerifyBankAccountResponse model)
		{
			var result = new MSuperVerifyBankAccountResult
			{
				VerifyBankAccountStatus = model.Message,
				VerifyBankAccountCode = model.Code
			};
			return result;
		}
	}
}
