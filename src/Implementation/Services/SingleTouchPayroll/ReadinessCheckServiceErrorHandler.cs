/*
 * Turns failures from the readiness check HTTP call into validation results or typed exceptions.
 * HandleException returns parsed errors only for a RestClientException with status 422. Any other
 * RestClientException is rethrown wrapped, and so is every other exception type, each path with
 * its own exception code. For a 422, the exception message is parsed as the JSON response and
 * flattened into error-severity results: one per employer error, one per employee error, and one
 * per payroll category listed under a category group. MapToPayrollCategoryGroupType turns the
 * response's group type name into the local enum used in those results.
 */
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.DataModel;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.SingleTouchPayroll;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.RestClient;
using System;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public class ReadinessCheckServiceErrorHandler : IReadinessCheckServiceErrorHandler
    {
        /// <summary>
        /// Returns only in the 422 case, so callers get results back there and must handle a thrown
        /// exception otherwise. Both throw paths pass the caught exception as the inner exception.
        /// </summary>
        public IEnumerable<IValidationResult> HandleException(Exception ex, string requestType, string url)
        {
            if (ex is RestClientException restException)
            {
                if (restException.StatusCode == 422)
                {
                    return ProcessReadinessCheckServiceLineErrors(restException.Message);
                }
                // Non-422 HTTP failures put the status code and reason into the message and also
                // pass restException.Message along.
                throw new HuxleySingleTouchPayrollReadinessCheckServiceException(ExceptionCodes.STP_READINESS_CHECK_INVOCATION_EXCEPTION,
                     ex, $"Post to '{url}' failed, StatusCode={restException.StatusCode}, Reason={restException.Reason}", restException.Message);
            }
            throw new HuxleySingleTouchPayrollReadinessCheckServiceException(ExceptionCodes.STP_READINESS_CHECK_InvalidOperationException,
                ex, $"Error while trying to {requestType} '{url}'");
        }

        /// <summary>
        /// Returns an empty list for a null, empty or whitespace message instead of parsing it.
        /// Otherwise results come in a fixed order: employer errors, then employee errors in listed
        /// order, then category errors. A null at any level of the response skips only that branch.
        /// </summary>
        private IEnumerable<IValidationResult> ProcessReadinessCheckServiceLineErrors(string errorMessage)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                return new List<IValidationResult>();
            }
            var validationResults = new List<IValidationResult>();

            try
            {
                var stpReadinessResponse = new JsonWebDataSerializer(includeNullProperties: false).Deserialize<StpReadinessCheckDataResponse>(errorMessage);
                if (stpReadinessResponse.Data != null && stpReadinessResponse.Data.Attributes != null)
                {
                    if (stpReadinessResponse.Data.Attributes.EmployerErrors != null &&
                        stpReadinessResponse.Data.Attributes.EmployerErrors.Errors != null)
                    {
                        // Each employer error is a string dictionary, and only its "message" entry
                        // is used. A missing key throws KeyNotFoundException, which the catch
                        // below wraps.
                        foreach (Dictionary<string, string> employerError in stpReadinessResponse.Data.Attributes.EmployerErrors.Errors)
                        {
                            validationResults.Add(new ValidationResult
                            {
                                PropertyName = "EmployerValidationError",
                                Code = ValidationCodes.STP_READINESS_CHECK_EMPLOYER_ERROR,
                                Severity = Severity.Error,
                                Parameters = new object[]
                                {
                                    new StpReadinessCheckEmployerErrorParams(employerError["message"], "Company Information")
                                }
                            });
                        }
                    }

                    if (stpReadinessResponse.Data.Attributes.EmployeeErrors != null)
                    {
                        foreach (EmployeeValidationError employeeError in stpReadinessResponse.Data.Attributes.EmployeeErrors)
                        {
                            if (employeeError.Errors != null)
                            {
                                // One employee can carry several errors. Each becomes its own
                                // result that repeats the employee's Id, Name and EntityId, so the
                                // message stays tied to that employee.
                                foreach (Dictionary<string, string> error in employeeError.Errors)
                                {
                                    validationResults.Add(new ValidationResult
                                    {
                                        PropertyName = "EmployeeValidationError",
                                        Code = ValidationCodes.STP_READINESS_CHECK_EMPLOYER_ERROR,
                                        Severity = Severity.Error,
                                        Parameters = new object[]
                                        {
                                            new StpReadinessCheckEmployeeErrorParams(employeeError.Id, employeeError.Name, error["message"], "Employee Cards", employeeError.EntityId)
                                        }
                                    });
                                }
                            }
                        }
                    }

                    if(stpReadinessResponse.Data.Attributes.StpCategoryErrors != null)
                    {
                        foreach (StpCategoryValidationError stpCategoryError in stpReadinessResponse.Data.Attributes.StpCategoryErrors)
                        {
                            if(stpCategoryError.PayrollCategoryGroups != null)
                            {
                                foreach (PayrollCategoryGroup payrollCategoryGroup in stpCategoryError.PayrollCategoryGroups)
                                {
                                    if(payrollCategoryGroup.PayrollCategories != null)
                                    {
                                        // Every category under a group gets one result with the
                                        // fixed text "ATO reporting category to be assigned" and
                                        // the mapped group type. A group whose PayrollCategoryType
                                        // is null throws here, and the catch wraps it.
                                        foreach (PayrollCategory payrollCategory in payrollCategoryGroup.PayrollCategories)
                                        {
                                            validationResults.Add(new ValidationResult
                                            {
                                                PropertyName = "StpCategoryValidationError",
                                                Code = ValidationCodes.STP_READINESS_CHECK_EMPLOYER_ERROR,
                                                Severity = Severity.Error,
                                                Parameters = new object[]
                                                {
                                                    new StpReadinessCheckPayrollCategoryErrorParams(payrollCategory.EntityId, "ATO reporting category to be assigned", payrollCategory.Name, "Payroll Categories", MapToPayrollCategoryGroupType(payrollCategoryGroup.PayrollCategoryType.Name))
                                                }
                                            });
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure while parsing or reading the response, including malformed JSON,
                // becomes this single exception, so a caller never receives a partial list.
                throw new HuxleySingleTouchPayrollReadinessCheckServiceException(ExceptionCodes.STP_READINESS_CHECK_InvalidOperationException,
                    ex, $"Error while trying to Process Readiness Check Service Line Errors");
            }
            return validationResults;
        }

        /// <summary>
        /// Compares the lowered name against five known labels. For example, "Super Expenses"
        /// becomes SuperExpense, while an unlisted label such as "Leave" stays Default. A null name
        /// throws from ToLower.
        /// </summary>
        private PayrollCategoryGroupType MapToPayrollCategoryGroupType(string payrollCategoryType)
        {
            var normalizedPayrollCategoryType = PayrollCategoryGroupType.Default;
            switch (payrollCategoryType.ToLower())
            {
                case "earnings":
                    normalizedPayrollCategoryType = PayrollCategoryGroupType.Earning;
                    break;
                case "deductions":
                    normalizedPayrollCategoryType = PayrollCategoryGroupType.Deduction;
                    break;
                case "taxes":
                    normalizedPayrollCategoryType = PayrollCategoryGroupType.Taxes;
                    break;
                case "super expenses":
                    normalizedPayrollCategoryType = PayrollCategoryGroupType.SuperExpense;
                    break;
                case "super deductions":
                    normalizedPayrollCategoryType = PayrollCategoryGroupType.SuperDeduction;
                    break;
            }
            return normalizedPayrollCategoryType;
        }
    }
}
