/*
 * Plain settable description of a business rule: its name, target type, property, parameters, tag
 * and a server-independence flag, exposed through IBusinessRuleDescriptor.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using System;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules
{
    public class JalviBexBusinessRuleDescriptor : IBusinessRuleDescriptor
    {
        public string RuleName { get; set; }
        public Type ObjectType { get; set; }
        public string PropertyName { get; set; }
        public IEnumerable<RuleParameter> Parameters { get; set; }
        public string RuleTag { get; set; }
        public bool IsServerIndependent { get; set; }
    }
}
