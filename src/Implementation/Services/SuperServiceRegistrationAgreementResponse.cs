/*
 * Data contract for a response whose agreement_approved member maps to AgreementApproved.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
  [DataContract]
  public class SuperServiceRegistrationAgreementResponse
  {
    [DataMember(Name = "agreement_approved")]
    public bool AgreementApproved { get; set; }
  }
}
