using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Event numbers for one fan's on, off, feedback and fault signals, keyed by FanNumber.
    /// </summary>
    public class FanControlEventModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeFanControlEventModel.htm">FanControlEventModel</A> class.
        /// </summary>
        public FanControlEventModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeFanControlEventModel.htm">FanControlEventModel</A> class.
        /// </summary>
        public FanControlEventModel()
            : base()
        {
            // The constructor taking an EntityModel skips this call; both paths leave properties
            // at their defaults.
            InitializeDefaultValues();
        }

        /// <summary>
        /// set the default values for the property.
        /// </summary>
        private void InitializeDefaultValues()
        {
        }
        

        /// <summary>
        /// Fan number.
        /// </summary>
        public int FanNumber { get; set; }
        /// <summary>
        /// Fan Description
        /// </summary>
        public string FanDescription { get; set; }
        /// <summary>
        /// Fan ON Event Number
        /// </summary>
        public int FanONEvent { get; set; }
        /// <summary>
        /// Fan OFF Event Number.
        /// </summary>
        public int FanOFFEvent { get; set; }
        /// <summary>
        /// Fan FB Event Number.
        /// </summary>
        public int FanFBEvent { get; set; }
        /// <summary>
        /// Fan Fault Event Number.
        /// </summary>
        public int FanFaultEvent { get; set; }
    }
}
