/*
 * Resolves the form name a company uses for a given form type by searching the company default
 * form projections held as a scoped value on the operation context tree; an empty string comes
 * back when none matches.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.QueryRepository.Integration;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using System.Linq;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class CompanyDefaultFormService : BusinessObjectService<ICompanyDefaultForm>, ICompanyDefaultFormService
    {
        public string GetCompanyDefaultFormByFormType(Tree<IBusinessOperation> context, CompanyDefaultFormType formType)
        {
            string formName = String.Empty;
            // Only the dictionary's values are searched; its int keys play no part in the match.
            var companyDefaultForms = context
                .GetScopedValue<ScopedValues, IDictionary<int, ICompanyDefaultFormProjection>>(
                    ScopedValues.CompanyDefaultForms, true, null, null)
                .Values;
            // SingleOrDefault gives null when no projection has this type and throws
            // InvalidOperationException when several share it.
            var selectedCompanyDefaultForms =
                companyDefaultForms
                    .SingleOrDefault(c => c.FormType == formType);
            
            if (selectedCompanyDefaultForms != null)
            {
                formName = selectedCompanyDefaultForms.FormName;
            }

            return formName;
        }
    }
}
