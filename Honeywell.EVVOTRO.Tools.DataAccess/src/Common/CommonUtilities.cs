/*
 * Translates between the PlutoPanelVariant and PanelVariant enums and turns display strings into
 * DeviceAction and SenstivityType values. Every method is static and falls back to a fixed default
 * when no case matches, so unknown input gives that default rather than an error; only a null
 * sensitivity string throws.
 */
using System;
namespace Honeywell.EVVOTRO.Tools.DataAccess.Common
{
    public class CommonUtilities
    {
        /// <summary>
        /// StartXUL is the only variant that depends on the loop: Normal_CLIP gives StartXRUL,
        /// Extended_CLIP gives StartXUL, and any other loop type leaves None, as does any unlisted
        /// panel variant.
        /// </summary>
        public static PanelVariant ConvertToToolAppPanelVariant(PlutoPanelVariant pnl_vrnt, LoopType looptype)
        {
            PanelVariant vrnt = PanelVariant.None;
            switch (pnl_vrnt)
            {
                case PlutoPanelVariant.SmartXEN:
                    vrnt = PanelVariant.SmartXEN;
                    break;
                case PlutoPanelVariant.SmartXUL:
                    vrnt = PanelVariant.SmartXUL;
                    break;
                case PlutoPanelVariant.StartXEN:
                    vrnt = PanelVariant.StartXEN;
                    break;
                case PlutoPanelVariant.StartXUL:
                    if (looptype == LoopType.Normal_CLIP)
                    {
                        vrnt = PanelVariant.StartXRUL;
                    }
                    else if (looptype == LoopType.Extended_CLIP)
                    {
                        vrnt = PanelVariant.StartXUL;
                    }
                    
                    break;
                case PlutoPanelVariant.AUS_Honeywell:
                    vrnt = PanelVariant.SmartXAUS;
                    break;
                case PlutoPanelVariant.AUS_FireSense:
                    vrnt = PanelVariant.SmartXFireConnexAUS;
                    break;
            }

            return vrnt;
        }

        /// <summary>
        /// Reverses ConvertToToolAppPanelVariant, except that StartXRUL and StartXUL both give
        /// StartXUL, so the loop distinction is lost on a round trip; None and unlisted values also
        /// give StartXUL.
        /// </summary>
        public static PlutoPanelVariant ConvertToPlutoPanelVariant(PanelVariant pnl_vrnt)
        {
            PlutoPanelVariant vrnt = PlutoPanelVariant.StartXUL;
            switch (pnl_vrnt)
            {
                case PanelVariant.SmartXEN:
                    vrnt = PlutoPanelVariant.SmartXEN;
                    break;
                case PanelVariant.SmartXUL:
                    vrnt = PlutoPanelVariant.SmartXUL;
                    break;
                case PanelVariant.StartXEN:
                    vrnt = PlutoPanelVariant.StartXEN;
                    break;
                case PanelVariant.StartXUL:
                    vrnt = PlutoPanelVariant.StartXUL;
                    break;
                case PanelVariant.StartXRUL:
                    vrnt = PlutoPanelVariant.StartXUL;
                    break;
                case PanelVariant.SmartXAUS:
                    vrnt = PlutoPanelVariant.AUS_Honeywell;
                    break;
                case PanelVariant.SmartXFireConnexAUS:
                    vrnt = PlutoPanelVariant.AUS_FireSense;
                    break;
            }

            return vrnt;
        }

        /// <summary>
        /// Matches the whole string exactly and case-sensitively, e.g. "Fire" gives Fire, but
        /// "fire" or null falls through to the No_Action default.
        /// </summary>
        public static DeviceAction ConvertDevactstringtoenum(string devaction)
        {
            DeviceAction action = DeviceAction.No_Action;

            switch (devaction)
            {
                case ("Fire"):
                    action = DeviceAction.Fire;
                    break;
                case ("Ext PSU fault"):
                    action = DeviceAction.External_PSU_Fault;
                    break;
                case ("No Action"):
                    action = DeviceAction.No_Action;
                    break;
                case ("Plant warning"):
                    action = DeviceAction.PlantWarning;
                    break;
                case ("Supervisory"):
                    action = DeviceAction.Supervisory;
                    break;
            }
            return action;
        }

        public static SenstivityType ConvertSensitivityStringToEnum(string devaction)
        {
            SenstivityType action = SenstivityType.Low;

            // Matches by prefix in this order, so "Medium (2)" gives Medium; an unmatched string
            // gives Low, and a null string throws because StartsWith is called on it.
            if (devaction.StartsWith("Low"))
            {
                action = SenstivityType.Low;
            }
            else if(devaction.StartsWith("Medium"))
            {
                action = SenstivityType.Medium;
            }
            else if (devaction.StartsWith("High"))
            {
                action = SenstivityType.High;
            }
            else if (devaction.StartsWith("Heat Only"))
            {
                action = SenstivityType.HeatOnly;
            }
            return action;
        }
    }
}
