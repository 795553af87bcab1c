/*
 * Specializes EntityExistsRule for jobs. It passes ScopedValues.Job and a delegate that fetches
 * the job's validation projection through GetJobById. A job id fails when no job is found, and a
 * null id passes.
 */
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class JobExistsRule : EntityExistsRule<IJobValidationProjection>
    {
        #region Fields

        #endregion

        #region Constructors

        public JobExistsRule()
            : base(ScopedValues.Job, (IScopedDictionary context, int? id) => context.GetJobById<IJobValidationProjection>(id))
        {

        }

        #endregion

        #region Properties

        #endregion

        #region Methods

        #endregion

        #region Private Methods

        #endregion
    }
}
