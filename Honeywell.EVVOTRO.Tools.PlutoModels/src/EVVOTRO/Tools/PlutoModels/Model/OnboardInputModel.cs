using System;

using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// An onboard input configured on a panel, with its action, latching and zone.
    /// </summary>
    public class OnboardInputModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeOnboardInputModel.htm">OnboardInputModel</A> class.
        /// </summary>
        public OnboardInputModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeOnboardInputModel.htm">OnboardInputModel</A> class.
        /// </summary>
        public OnboardInputModel()
            : base()
        {
            // Not called by the EntityModel constructor.
            InitializeDefaultValues();
        }

        /// <summary>
        /// set the default values for the property.
        /// </summary>
        private void InitializeDefaultValues()
        {
        }

        /// <summary>
        /// Id of the owning panel.
        /// </summary>
        public int PanelId { get; set; }

        /// <summary>
        /// Onboard Input Type
        /// </summary>
        public OnBoardInput OnboardInputTypeId { get; set; }


        /// <summary>
        /// Onboard Input Type string
        /// </summary>
        [Ignore]
        public string OnboardInputTypeStr { get; set; }

        /// <summary>
        /// Default Action
        /// </summary>
        public OnboardIOAction Action { get; set; }

        /// <summary>
        /// Latching
        /// </summary>
        public bool Latching { get; set; }

        /// <summary>
        /// Zone Reference
        /// </summary>
        public int ZoneId { get; set; }
        /// <summary>
        /// Zone Number
        /// </summary>
        [Ignore]
        public int ZoneNumber { get; set; }
    }
}
