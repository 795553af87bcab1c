// Stand-in for the platform's validation result types (VALNEVIK.Huxley.API.Core.Validation and
// VALNEVIK.Huxley.ValidationFramework).
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.API.Core.Validation
{
    public enum Severity
    {
        Error,
        Warning,
        Message,
        ErrorHard,
        Conflict,
        Confirm,
        NonBlocking,
        RuleError,
    }

    public interface IValidationResult
    {
        string PropertyName { get; }
        Severity Severity { get; }
        ValidationCodes Code { get; }
        object[] Parameters { get; }
    }

    public interface IBusinessRuleDescriptor
    {
        string RuleName { get; set; }
        Type ObjectType { get; set; }
        string PropertyName { get; set; }
        IEnumerable<RuleParameter> Parameters { get; set; }
    }

    public class RuleParameter
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
    }
}

namespace VALNEVIK.Huxley.ValidationFramework
{
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core.Validation;

    public class ValidationResult : IValidationResult
    {
        public string PropertyName { get; set; }
        public object BusinessObject { get; set; }
        public Severity Severity { get; set; }
        public ValidationCodes Code { get; set; }
        public object[] Parameters { get; set; }
    }
}
