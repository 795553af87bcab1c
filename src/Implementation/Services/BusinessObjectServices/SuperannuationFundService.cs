/*
 * Extends the generic business-object insert for superannuation funds by adding child operations
 * to the context tree after the base insert. A FundType 1 fund gets one audit-history record for
 * each auditable property that has a value. If such a fund is also marked IsPaySuperFund, a
 * registration operation is added as well. That operation carries the live-super API url, the
 * application version, the access token and the company file guid. The children are only added to
 * the context here, not run.
 */
using System;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Match;
using VALNEVIK.Huxley.API.MatchTo;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.BusinessLayer.API.Services.BusinessObjectServices;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.BusinessObjectServices
{
    /// <summary>
    /// Defines an implementation for a superannuation fund service
    /// </summary>
    public class SuperannuationFundService : BusinessObjectService<ISuperannuationFund>, ISuperannuationFundService
    {
        /// <summary>
        /// It creates an instance of a super fund by adding a save aggregate business operation instance to the given contexts
        /// children.
        /// </summary>
        /// <param name="context">Tree of business operations instance.</param>
        /// <param name="superFund">super fund instance.</param>
        protected override void OnInsertItem(Tree<IBusinessOperation> context, ISuperannuationFund superFund)
        {
            // The base insert runs first, so its additions come before the registration and audit
            // children in the context.
            base.OnInsertItem(context, superFund);
            RegisterSelfManagedSuperFundWithLiveSuper(context, superFund);
            // Only FundType 1 funds get audit history; registration checks the same type again on
            // its own.
            if(superFund.FundType == 1)
            {
                AddAuditHistoryOnInsert(context, superFund);
            }
        }

        private static void RegisterSelfManagedSuperFundWithLiveSuper(Tree<IBusinessOperation> context, ISuperannuationFund superFund)
        {
            // Both conditions are needed: a FundType 1 fund with IsPaySuperFund false is inserted
            // and audited but not registered.
            if (superFund.FundType == 1 && superFund.IsPaySuperFund)
            {
                RegisterSuperFundWithLiveSuper(context, superFund);
            }
        }

        private static void RegisterSuperFundWithLiveSuper(Tree<IBusinessOperation> context, ISuperannuationFund superFund)
        {
            var liveSuperApiUrl = context.GetExecutionContext().Configuration.LiveSuperApiUrl;
            var applicationVersion = context.GetExecutionContext().ApplicationVersion;
            var authenticationToken = context.GetScopedValue<AuthenticationTokenScopeValues, string>(AuthenticationTokenScopeValues.AccessToken, false, string.Empty, null);
            ICompanyFileLicence licence = context.GetExecutionContext().Licence;

            // The url, version, token and licence guid are read now, at insert time, and handed to
            // the operation's constructor.
            context.AddChild(new RegisterSuperFundBusinessOperation(superFund, liveSuperApiUrl, applicationVersion, authenticationToken, licence.DataFileGuid));
        }

        private static void AddAuditHistoryOnInsert(Tree<IBusinessOperation> context, ISuperannuationFund superannuationFund)
        {
            var executionContext = context.GetExecutionContext();
            // One correlation id and one timestamp are shared by every audit row from this insert,
            // so those rows can be grouped together.
            var correlationId = Guid.NewGuid();
            var currentDateTime = DateUtility.NowForServices();

            // Properties come from the interface but are read by name on the runtime type, so the
            // Auditable attribute must sit on ISuperannuationFund members.
            foreach (var property in typeof(ISuperannuationFund).GetProperties()
                .Where(p => p.GetCustomAttributes(typeof(AuditableAttribute)).Any()))
            {
                // Null-conditional access yields null when the runtime type lacks the property or
                // when its value is null.
                var newValue = superannuationFund.GetType().GetProperty(property.Name)?.GetValue(superannuationFund)?.ToString();
                

                // Null, empty and whitespace values are skipped. For example, three auditable
                // properties with one null value produce two audit records.
                if (string.IsNullOrWhiteSpace(newValue)) continue;

                // OldValue is null because this is a create. ResourceType joins the entity and
                // property names, so property X gives SuperannuationFund_X.
                IAuditHistory auditHistory = new AuditHistory()
                {
                    CorrelationId = correlationId,
                    DateCreated = currentDateTime,
                    ResourceId = superannuationFund.Id,
                    ResourceName = superannuationFund.SuperProductName,
                    EntityType = nameof(SuperannuationFund),
                    Operation = AuditHistoryOperationType.Create.ToString(),
                    Metadata = "SuperProductId: " + superannuationFund.SuperProductId,
                    FileLevelUserName = executionContext.CurrentUserName,
                    SessionId = executionContext.LoginSessionId,
                    AuthenticationUserId = executionContext.AuthenticationUserId,
                    ResourceType = $"{nameof(SuperannuationFund)}_{property.Name}",
                    OldValue = null,
                    NewValue = newValue
                };

                context.AddChild(new SaveAggregateBusinessOperation<IAuditHistory>(auditHistory));
            }
        }
    }
}
