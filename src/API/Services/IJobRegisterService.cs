using System;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations.Jobs;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.DBAccess;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// This class is responsible for maintaining any job registers and the job cache which is used as part of the 
	/// WIP calculation.  When transactions occurs, they are tagged with the job id.  If there is no job id, we 
	/// cannot make any updates to the register and cache objects.  
	/// 
	/// This system part of the Live background calculations, requiring no user involvement. 
	/// 
	/// We refer to this process of 'making scheduled updates to the register and cache objects' as 'job postings'.  Job
	/// postings that are invalid will occur when a Time Billing event is made whilst in obsolete mode and job caches are 
	/// not relevant. 
	/// </summary>
	public interface IJobRegisterService
    {
        /// <summary>
        /// Adds an amount to the job register for the account, per month and year. If income/expense, then ignored in this method.
        /// 
        /// We refer to this process of 'making scheduled updates to the job register' as 'job posting', as it is akin to the 
        /// accounts posting system - without user involvement. 
        /// </summary>
        /// <remarks>
        /// Delegate to appropriate registers which in turn delegate to appropriate register handling classes.
        /// </remarks>
        void AddToRegister(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, int year, int month, decimal amount, bool is13Period);
    }
}
