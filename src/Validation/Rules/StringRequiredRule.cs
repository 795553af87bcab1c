/*
 * Applies ValueNotNullRule to strings and overrides only the failure code, so a string failing the
 * base's check reports FieldIsMandatory.
 */
using VALNEVIK.Huxley.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class StringRequiredRule : ValueNotNullRule<string>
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
                return ValidationCodes.FieldIsMandatory;
            }
        }

        #endregion

        #region Methods

        #endregion

        #region Private Methods

        #endregion
    }
}
