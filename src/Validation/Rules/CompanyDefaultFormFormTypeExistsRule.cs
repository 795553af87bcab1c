/*
 * Rejects a company default form whose form type already exists. An initialization operation runs
 * the lookup first and sets the key from the form type.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CompanyDefaultFormFormTypeExistsRule : DatabaseRule<ICompanyDefaultForm>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.CompanyDefaultFormAlreadyExists; }
        }

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(ICompanyDefaultForm instance)
        {
            // SetKey receives the instance's FormType, and Evaluate reads the stored result under
            // that same key.
            yield return new Initialization.DoesCompanyDefaultFormFormTypeExistInitializationOperation(
                instance, () => SetKey(instance.FormType));
        }

        public override bool Evaluate(IScopedDictionary context, ICompanyDefaultForm companyDefaultForm)
        {
            if (companyDefaultForm == null)
            {
                return true;
            }
            // True means a form of this type already exists, so the rule fails; a null form
            // passes.
            var exists = context.GetScopedValue<string, bool>(Key);
            return !exists;
        }
    }
}
