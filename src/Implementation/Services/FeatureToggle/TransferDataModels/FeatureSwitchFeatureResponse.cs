/*
 * JSON reply for one feature. The enabled flag arrives as a string, and the settings are free-form
 * key/value pairs that FeatureToggleClient copies into its result.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.FeatureToggle.TransferDataModels
{
	[DataContract]
	public class FeatureSwitchFeatureResponse
	{
		[DataMember(Name = "key")]
		public string Key { get; set; }

		[DataMember(Name = "isEnabled")]
		public string IsEnabled { get; set; }

		[DataMember(Name = "settings")]
		public Dictionary<string, object> Settings { get; set; }
	}
	
}
