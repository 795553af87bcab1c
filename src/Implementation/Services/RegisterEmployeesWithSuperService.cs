/*
 * Decides, per employee, whether the live super service needs a registration or a details update,
 * and expresses that as operations or as an outcome value. An employee counts only when some fund
 * field is filled, and state names are turned into state codes. An employee with no stored
 * registration gets a register operation. One whose mapped details hash differs from the stored
 * hash, or whose stored hash is zero, gets an update. Both public methods change the employee's
 * address state as a side effect.
 */
#region

using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.Huxley.Utilities.Core;

#endregion

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class RegisterEmployeesWithSuperService 
    {
        /// <summary>
        /// Adds operations as children of the given tree and returns that same tree. A null list
        /// leaves it unchanged, and employees without a fund add nothing.
        /// </summary>
        public Tree<IBusinessOperation> GetRegisterEmployeeBusinessOperation(Tree<IBusinessOperation> businessOperationTree,
                                                                             List<IPaySuperEmployeeRegistrationProjection>
                                                                                 employeesToRegister,
                                                                             string liveSuperApiUrl,
                                                                             Version appVersion,
                                                                             Guid? cfid,
                                                                             string authenticationToken)
        {
            if (employeesToRegister == null)
            {
                return businessOperationTree;
            }

            foreach (IPaySuperEmployeeRegistrationProjection employee in employeesToRegister)
            {
                // Ignore employees that haven't chosen a fund yet.
                if (!HasNominatedFund(employee))
                {
                    continue;
                }

                // Normalised before either operation is built, so both send the state code and the
                // hash below is taken over the normalised address.
                GetStateCodeFromAustralianStateName(employee);

                if (employee.LiveCardRegistrationProjection == null)
                {
                    businessOperationTree.AddChild(
                        new RegisterEmployeeWithLiveSuperBusinessOperation(liveSuperApiUrl, appVersion,
                                                                           authenticationToken, cfid, employee));
                    continue;
                }

                int newHashCode;
                // An already registered employee whose details hash is unchanged gets no operation
                // at all.
                if (HasCardInfoHashChanged(employee, out newHashCode))
                {
                    businessOperationTree.AddChild(
                        new UpdateEmployeeDetailsWithLiveSuperBusinessOperation(liveSuperApiUrl, appVersion,
                                                                                authenticationToken, cfid, employee));
                }
            }

            return businessOperationTree;
        }

        /// <summary>
        /// Follows the same decisions as the loop above for one employee without building
        /// operations, and returns which case applies. A changed hash reports MSuperRegistered.
        /// </summary>
        public EmployeeRegistrationSyncOutcome GetOutcome(
            IPaySuperEmployeeRegistrationProjection employee)
        {
            // Ignore employees that haven't chosen a fund yet.
            if (!HasNominatedFund(employee))
            {
                return EmployeeRegistrationSyncOutcome.MSuperRegistrationNotRequired;
            }

            // Employee has never been registered before.
            if (employee.LiveCardRegistrationProjection == null)
            {
                return EmployeeRegistrationSyncOutcome.MSuperNotRegisteredYet;
            }

            // Done only for registered employees and before hashing, so the comparison uses the
            // same normalised address as the operation builder.
            GetStateCodeFromAustralianStateName(employee);

            int newHashCode;
            if (HasCardInfoHashChanged(employee, out newHashCode))
            {
                return EmployeeRegistrationSyncOutcome.MSuperRegistered;
            }
            return EmployeeRegistrationSyncOutcome.MSuperRegistrationNotRequired;
        }


        /// <summary>
        /// A null employee counts as having no fund; otherwise any one of the four fund fields
        /// being non-blank is enough.
        /// </summary>
        private static bool HasNominatedFund(IPaySuperEmployeeRegistrationProjection employee)
        {
            if (employee == null)
            {
                return false;
            }

            return !String.IsNullOrWhiteSpace(employee.SuperProductId) ||
                   !String.IsNullOrWhiteSpace(employee.SuperProductName) ||
                   !String.IsNullOrWhiteSpace(employee.SuperProductAbn) ||
                   !String.IsNullOrWhiteSpace(employee.SuperFundIdentifier);
        }

        private static void GetStateCodeFromAustralianStateName(IPaySuperEmployeeRegistrationProjection employee)
        {
            var state = employee.Address.State;
            // The state is replaced only when it is recognised and has a code, so unknown values
            // pass through unchanged.
            if (StatesOfAustraliaResourceHelper.IsStateValid(state) &&
                StatesOfAustraliaResourceHelper.GetStatesOfAustraliaCode(state) != null)

            {
                employee.Address.State =
                    StatesOfAustraliaResourceHelper.GetStatesOfAustraliaCode(state);
            }
        }

        /// <summary>
        /// Needs LiveCardRegistrationProjection to be non-null, which both callers check first. A
        /// stored hash of 0 always reports a change, even if the new hash is also 0.
        /// </summary>
        private bool HasCardInfoHashChanged(IPaySuperEmployeeRegistrationProjection employee, out int newHashCode)
        {
            var currentHashCode = employee.LiveCardRegistrationProjection.CardInfoHash;
            var employeeMapped = RegisterEmployeesMapper.CreateEmployeeFromProjection(employee);
            newHashCode = MSuperUtility.SerializeAndHash(employeeMapped);

            if ((currentHashCode == 0) || (currentHashCode != newHashCode))
            {
                return true;
            }

            return false;
        }

    }
}
