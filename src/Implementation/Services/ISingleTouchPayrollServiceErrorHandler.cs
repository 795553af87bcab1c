/*
 * Handles an exception from a single touch payroll service call, given request type and url.
 */
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface ISingleTouchPayrollServiceErrorHandler
    {
        void HandleException(Exception ex, string requestType, string url);
    }
}
