using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Master row for an onboard input type: default action, latching, and one flag per panel
    /// variant telling whether the input applies.
    /// </summary>
    public class OnBoardInputMasterModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeOnBoardInputMasterModel.htm">OnBoardInputMasterModel</A> class.
        /// </summary>
        public OnBoardInputMasterModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeOnBoardInputMasterModel.htm">OnBoardInputMasterModel</A> class.
        /// </summary>
        public OnBoardInputMasterModel()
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
        /// OnBoard Input Type
        /// </summary>
        public int OnboardInputTypeId { get; set; }        

        /// <summary>
        /// Default Action
        /// </summary>
        public int DefaultAction { get; set; }


        /// <summary>
        /// One flag per panel variant.
        /// </summary>
        public bool Latching { get; set; }
        public bool StartXUL { get; set; }
        public bool SmartXUL { get; set; }
        public bool StartXEN { get; set; }
        public bool SmartXEN { get; set; }
        public bool SmartXAUS { get; set; }
    }
}
