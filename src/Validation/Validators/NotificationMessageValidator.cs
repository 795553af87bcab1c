using VALNEVIK.JalviBex.BusinessLayer.Core.Exceptions;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Validates an SMS message and each of its To recipients.
    /// </summary>
    public class NotificationMessageValidator : AggregateValidator<ISmsMessage>
    {
        #region Overrides of ObjectValidator<IObjectBinder<ISmsMessage>>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ISmsMessage> DefaultBinder
        {
            get { return new NotificationMessageValidationBinder(); }
        }

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="emailMessage"> The message.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, ISmsMessage emailMessage)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, emailMessage).ToList();
            // Recipient rules follow the message rules, one set per entry in To; an empty To adds
            // none, a null To throws.
            boundValidationOperations.AddRange(from t in emailMessage.To from a in new NotificationMessageToValidationBinder().BindObject(t)
                                               select a);
            return boundValidationOperations;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationMessageValidator"/> class.
        /// </summary>
        public NotificationMessageValidator()
        {
        }

        #endregion
    }
}
