/*
 * Registers a lazy flag from
 * CompanyDefaultFormQueryRepository.AnyCompanyDefaultFormFormTypeExists. It is evaluated on first
 * read with the form's record id and form type, both copied at construction.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesCompanyDefaultFormFormTypeExistInitializationOperation : DatabasePromiseInitializationOperation<CompanyDefaultFormQueryRepository, bool>
	{
        public DoesCompanyDefaultFormFormTypeExistInitializationOperation(ICompanyDefaultForm companyDefaultForm, Func<string> keyFactory) 
            : base(keyFactory)
		{
            // A null form raises ArgumentNullException naming the parameter, before the property
            // reads below could fail.
            if (companyDefaultForm == null)
            {
                throw new ArgumentNullException("companyDefaultForm");
            }
            // Stored as its integer value, which is the type the repository call takes.
            FormType = (int)companyDefaultForm.FormType;
            RecordId = companyDefaultForm.Id;
		}

        public int FormType { get; private set; }
        public int RecordId { get; private set; }

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AnyCompanyDefaultFormFormTypeExists(context.GetExecutionContext(), RecordId, FormType);
        }
	}
}
