/*
 * JSON reply from bank-account verification, carrying a text message and a numeric code.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	[DataContract]
	public class MSuperVerifyBankAccountResponse
	{
		[DataMember(Name = "message")]
		public string Message { get; set; }

		[DataMember(Name = "code")]
		public int Code { get; set; }
	}
}
