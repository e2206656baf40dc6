/*
 * Reads the minimum free-space and battery-charge requirements from the app configuration as
 * strings.
 */
using HydraCrossPlatform.DependencyServices;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class RequirementsService : IRequirementsService
	{
		public string GetRequirement (RequirementType type)
		{
			switch(type){
				case RequirementType.Space: {
						// A missing setting falls back to "0" for space and "50" for charge; any
						// other requirement type yields an empty string.
						return PCLAppConfig.ConfigurationManager.AppSettings["requiredSpace"] ?? "0";
                   }
				case RequirementType.Charge:{
						return PCLAppConfig.ConfigurationManager.AppSettings["requiredCharge"] ?? "50";
                   }
				default: {
						return string.Empty;
                   }
			}
		}
	}
}
