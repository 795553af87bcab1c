/*
 * Fails a job id that refers to a header job. A null id passes, as does an id the context cannot
 * resolve. JobExistsRule is the rule that fails when GetJobById finds nothing.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class FinanceLineNotHeaderJobRule : PropertyRule<int?>
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.JobCannotBeHeader;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, int? jobId)
        {
            if (!jobId.HasValue)
            {
                return true;
            }
            
            var jobProjection = context.GetJobById<IJobValidationProjection>(jobId);
            if (jobProjection == null)
            {
                // A missing job passes here, so header status is judged only for jobs that are
                // found.
                return true;
            }

            if (!jobProjection.IsHeader)
            {
                return true;
            }

            // Fails only for a resolved job whose IsHeader is true.
            return false;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
