using System;

namespace BraneRen.Communicator
{
    /// <summary>
    /// ProfileAction Enum.
    /// </summary>
    public enum ProfileAction
    {
        /// <summary>
        /// None.
        /// </summary>
        NONE,

        /// <summary>
        /// Login Level3.
        /// </summary>
        LEVEL3_LOGIN,

        /// <summary>
        /// Receive configuration.
        /// </summary>
        RECEIVE_CONFIG,

        /// <summary>
        /// Send configuration.
        /// </summary>
        SEND_CONFIG,

        /// <summary>
        /// Receive hardcoded config.
        /// </summary>
        RECEIVE_HARDCODED_CONFIG,

        /// <summary>
        /// Send hardcoded config.
        /// </summary>
        SEND_HARDCODED_CONFIG,

        /// <summary>
        /// Sets the date time to panel through M as soon as connected.
        /// </summary>
        SET_DATETIME,

        /// <summary>
        /// Gets the date time from the panel.
        /// </summary>
        GETDATETIME,

        /// <summary>
        /// This indicates we are in configuritaion Layout and the panel needs a L3 upgrade.
        /// </summary>
        PANEL_LEVEL3_CHECK,
    }
}
