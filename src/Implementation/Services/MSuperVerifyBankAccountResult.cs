/*
 * Result handed to callers after mapping, holding the verification status text and its code.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	public class MSuperVerifyBankAccountResult : IMSuperVerifyBankAccountResult
	{
		public string VerifyBankAccountStatus { get; set; }

		public int VerifyBankAccountCode { get; set; }
	}
}
