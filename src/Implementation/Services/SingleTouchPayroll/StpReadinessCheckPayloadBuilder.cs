/*
 * Builds the readiness check payload from a loaded business operation by delegating each part to
 * the payload mapper. The mapper produces the employer details, one employee entry per payroll
 * detail, and the payroll categories. The phase comes from StpPayloadBuilderUtilities. The
 * metadata carries a fixed readiness-check user name and id, not a user taken from the operation,
 * plus the online-product flag, version and region from the operation.
 */
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.BusinessOperations.StpPayload;
using VALNEVIK.Huxley.API.Projections;
using System;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public class StpReadinessCheckPayloadBuilder : IStpReadinessCheckPayloadBuilder
    {
        private readonly IStpPayloadMapper _payloadMapper;
        private const string ReadinessCheckUserName = "readiness_check";

        private static readonly Guid ReadinessCheckUserId =
            Guid.Parse("2dca50c9-9ee7-c7fb-23a7-2a1374bbcf44");

        public StpReadinessCheckPayloadBuilder(IStpPayloadMapper payloadMapper)
        {
            _payloadMapper = payloadMapper;
        }
        public StpReadinessCheckPayloadBuilder()
            : this(new StpPayloadMapper())
        { }

        public StpReadinessCheckPayload Build(StpReadinessCheckBusinessOperation businessOperation)
        {
            if(businessOperation == null)
            {
                throw new ArgumentException($"{nameof(StpReadinessCheckBusinessOperation)} is null");
            }

            var employer = _payloadMapper.MapEmployerDetail(businessOperation.CompanyFileId, businessOperation.CompanyDetails, businessOperation.CompanyContactDetails);
            // Employees follow the enumeration order of the EmployeePayrollDetails values, and
            // each is mapped with the same tax tables. ToList runs the mapping once, here, so the
            // payload holds a fixed list.
            var employees = businessOperation.EmployeePayrollDetails.Values.Select(
                (IEmployeePayrollDetailProjection businessOperationEmployeePayrollDetail) =>
                {
                    return _payloadMapper.MapEmployeeDetail(businessOperationEmployeePayrollDetail, businessOperation.TaxTables);
                }).ToList();
            // A file flagged as transitioning is built as Phase2 even when IsStpPhase2 is false.
            var phase = StpPayloadBuilderUtilities.GetStpPhase(businessOperation.IsStpPhase2, businessOperation.IsTransitioningToPhase2);
            var categories = _payloadMapper.MapCategories(businessOperation.PayrollCategories);

            var metaData = new PayloadMetadata(
                ReadinessCheckUserName,
                ReadinessCheckUserId,
                businessOperation.IsOnlineProduct,
                businessOperation.Version,
                businessOperation.Region,
                phase);
            
            return new StpReadinessCheckPayload(employer, employees, categories, metaData);
        }
    }
}
