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
    /// Validates summary reminder notification details with their own rules only.
    /// </summary>
    public class SummaryReminderValidator : AggregateValidator<INotificationDetails>
    {
        #region Overrides of ObjectValidator<IObjectBinder<INotificationDetails>>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<INotificationDetails> DefaultBinder
        {
            get { return new SummaryReminderValidationBinder(); }
        }

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="notificationDetails"> The notification details.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, INotificationDetails notificationDetails)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, notificationDetails).ToList();
            return boundValidationOperations;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryReminderValidator"/> class.
        /// </summary>
        public SummaryReminderValidator()
        {
        }

        #endregion
    }
}
