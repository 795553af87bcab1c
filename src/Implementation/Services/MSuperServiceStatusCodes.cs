/*
 * Numeric codes for MSuper and single touch payroll service responses, plus validation error codes
 * at the error level and the line level.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Casting a status number with no member here, such as 500, still gives an enum value, just an
    /// unnamed one, so comparisons with members fall through.
    /// </summary>
    public enum MSuperServiceStatusCode
    {
        VersionNotSupported = 301,
        Unauthorized = 401,
        PaymentRequired = 402,
        Forbidden = 403,
        NotAcceptable = 406,
        UnprocessableEntity = 422,
        SmsGateWayError = 550
    }
    /// <summary>
    /// Shares 401, 403 and 422 with the MSuper codes but is a separate type, so the two services'
    /// values stay apart.
    /// </summary>
    public enum SingleTouchPayrollServiceStatusCode
    {
        Unauthorized = 401,
        Forbidden = 403,
        NotFound = 404,
        UnprocessableEntity = 422,
        Error = 500
    }

    /// <summary>
    /// Codes start at 10000 with gaps (for example 10016 and 10018 have no member); 0 is Unknown,
    /// the default for an unset value.
    /// </summary>
    public enum ValidationErrorCode
    {
        Unknown = 0,
        ResourceNotFound = 10000,
        AuthFailed = 10001,
        NotAuthoriser = 10002,
        NotCreator = 10003,
        SmsFailed = 10004,
        IncorrectSmsCode = 10005,
        ExpiredSmsCode = 10006,
        ExceededAttemptLimit = 10007,
        InvalidAuthorisation = 10008,
        DuplicateAuthorisation = 10009,
        InvalidAuthoriser = 10010,
        ExceededPaymentLimit = 10011,
        InvalidBatch = 10012,
        InvalidVerificationCode = 10013,
        MaxInvalidVerificationCode = 10014,
        MobileNumberNotVerified = 10015,
        ErrorInBackendVerificationCode = 10017,
        SuperServiceLineValidationError = 10019,
        NoSuccessfulStpLodgementsFound = 10023,
    }

    /// <summary>
    /// Line codes use the 20000 range, apart from Unknown at 0, keeping them distinct from
    /// ValidationErrorCode values.
    /// </summary>
    public enum ValidationLineErrorCode
    {
        Unknown = 0,
        InactiveEsa = 20000
    }
}
