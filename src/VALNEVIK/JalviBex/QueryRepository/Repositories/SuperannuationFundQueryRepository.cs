/*
 * Reads superannuation funds from the company file. It has a check for a description another fund
 * already uses, and a lookup of one fund by id.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class SuperannuationFundQueryRepository
    {
        /// <summary>
        /// Whether a fund other than <paramref name="recordId"/> already has the description.
        /// </summary>
        public bool AnySuperannuationFundescriptionExists(IExecutionContext executionContext, int recordId, string description)
        {
            // Skipping recordId lets a fund being edited keep its own description. Case is
            // ignored, so "ABC Fund" and "abc fund" clash.
            return executionContext.CompanyFile.Query<ISuperannuationFund>()
                .Any(a => a.Id != recordId && string.Equals(a.Description, description, StringComparison.OrdinalIgnoreCase));
        }

        public ISAPISuperannuationFund GetById(IExecutionContext executionContext, int id)
        {
            // Null when no fund has the id.
            return executionContext.CompanyFile.Query<ISAPISuperannuationFund>().FirstOrDefault(a => a.Id == id);
        }
    }
}
