/*
 * Request body sent for bank-account verification; the code is serialized under
 * "verification_code".
 */
using System;
using System.Runtime.Serialization;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	[Serializable]
	[DataContract]
	public class MSuperVerifyBankAccountRequest
	{
		[DataMember(Name = "verification_code")]
		public string VerificationCode { get; set; }
	}
}
