/*
 * Translates between the authorisation service's request/response shapes and this layer's result
 * types, using three Map overloads on one mapper. One overload wraps an authorisation code into a
 * request, and the other two flatten nested responses into flat result objects. The mapper holds
 * no state.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperCreateAuthorisationResult : VALNEVIK.JalviBex.BusinessLayer.API.Services.IMSuperCreateAuthorisationResult
    {
        public string AuthorisationId { get; set; }

        public string Status { get; set; }

        public string Email { get; set; }
    }

    public class MSuperAuthorisationMapper
    {
        public MSuperAuthorisationRequest Map(string authorisationCode)
        {
            return new MSuperAuthorisationRequest
            {
                AuthorisationCode = authorisationCode
            };
        }

        /// <summary>
        /// Flattens the nested response: the status text is read from
        /// Authorisation.Embedded.Status.Title, and the ID and email are read straight from
        /// Authorisation.
        /// </summary>
        public MSuperCreateAuthorisationResult Map(MSuperCreateAuthorisationResponse model)
        {
            return new MSuperCreateAuthorisationResult
            {
                AuthorisationId = model.Authorisation.Id,
                Status = model.Authorisation.Embedded.Status.Title,
                Email = model.Authorisation.Email
            };
        }

        /// <summary>
        /// Keeps both the readable title and the numeric code of the batch payment status, so
        /// callers can show one and branch on the other.
        /// </summary>
        public MSuperVerifyAuthorisationResult Map(MSuperVerifyAuthorisationResponse model)
        {
            return new MSuperVerifyAuthorisationResult
            {
                BatchPaymentStatus = model.BatchPaymentStatus.Title,
                BatchPaymentStatusCode = model.BatchPaymentStatus.Code,
            };
        }

    }
}
