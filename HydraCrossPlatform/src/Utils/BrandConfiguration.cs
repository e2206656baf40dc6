/*
 * Static lookups over PanelVariant values: one list of supported variants and two membership tests
 * that group variants by regional family.
 */
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace HydraCrossPlatform.Utils
{
    public class BrandConfiguration
    {
        public static List<PanelVariant> SupportedPanels
        {
            // Builds a new list on every read, so a caller that adds or removes entries does not
            // change what later reads return.
            get => new List<PanelVariant>() { PanelVariant.SmartXEN, PanelVariant.SmartXUL, PanelVariant.StartXRUL, PanelVariant.StartXUL };
        }

        public static bool IsAUSPanel(PanelVariant variant)
        {
			// Only the two AUS variants listed return true; every other variant returns false,
			// including every variant in SupportedPanels.
			switch (variant)
			{
				case PanelVariant.SmartXFireConnexAUS:
				case PanelVariant.SmartXAUS:
					return true;
				default:
					return false;
			}
		}

        public static bool IsULPanel(PanelVariant variant)
        {
            switch (variant)
            {
                case PanelVariant.SmartXUL:
                case PanelVariant.StartXRUL:
                // StartXUL is grouped with the UL variants here. It is also in SupportedPanels,
                // unlike the AUS variants.
                case PanelVariant.StartXUL:
                    return true;
                default:
                    return false;
            }
        }
    }
}
