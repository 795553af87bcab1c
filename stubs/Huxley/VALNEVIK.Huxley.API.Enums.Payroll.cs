// Stand-in for the platform's payroll enums (VALNEVIK.Huxley.API.Enums.Payroll).
namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>What an employee's super contribution is worked out on.</summary>
    public enum SuperannuationContributionBasis
    {
    }
}
