/*
 * Shared protocol constants: supported version numbers, framing bytes, USB identifiers with their
 * lookup keys, string keys and numeric command codes. Command codes come in pairs in which the
 * response code is the request code plus one, for example CMD_GET_ZONE_TEXT 50 is answered by
 * CMD_RES_GET_ZONE_TEXT 51. Every request code is even and every response code is odd.
 */
namespace DeviceCommunicator.Utils
{
    public class Constants
    {
        /// <summary>
        /// These are const, so their values are built into any assembly that compiles against them,
        /// and changing them means rebuilding those assemblies.
        /// </summary>
        public const int SUPPORTED_MAJOR_VERSION = 5;
        public const int SUPPORTED_MINOR_VERSION = 7;
        /// <summary>
        /// These are static fields that are neither const nor readonly, so code can reassign them
        /// at runtime and every reader sees the current value.
        /// </summary>
        public static double COMMS_PROTOCOL_VER = 5.1;
        public static double COMMS_PROTOCOL_VER_WITH_CRC = 5.0;
        /// <summary>
        /// static readonly strings are read at runtime, so a changed value reaches referencing
        /// assemblies without recompiling them. Their dotted forms keep them distinct from the
        /// other string keys in this library.
        /// </summary>
        public static readonly string MESSAGE = "Communicator.Progress.Message";
        public static readonly string DATA = "Communicator.Progress.Data";
        /// <summary>
        /// Also static readonly rather than const, so it is read at runtime like the keys above.
        /// </summary>
        public static readonly int WAIT_TIMEOUT = 180000;

        // Protocol constants
        public const int STARTBYTE_REQUEST = 0xF1;
        /// <summary>
        /// Requests and responses begin with different start bytes, so the first byte tells the
        /// direction of a frame. Both kinds share the single ENDBYTE.
        /// </summary>
        public const int STARTBYTE_RESPONSE = 0xFA;
        public const int ENDBYTE = 0xFD;
        /// <summary>
        /// Two bytes is the width that GetMSB and GetLSB produce for a 16-bit value and that
        /// CombineLSBandMSB joins back.
        /// </summary>
        public const int CRC_LENGTH = 2;
        public const int LOG_ENTRIES_MAX = 7;

        /// <summary>
        /// Each *_KEY constant names the key for the value constant that follows it. Use the values
        /// exactly as written.
        /// </summary>
        public const string DXC_PID_KEY = "DXC_PID_KEY";
        public const string DXC_PID = "PID_1410";
        public const string DXC_VID_KEY = "DXC_VID_KEY";
        public const string DXC_VID = "VID_04E2";

        //USB device filtering
        public const string DeviceIdFilter = "DeviceDiscovery.DeviceIdFilter";

        /// <summary>
        /// The codes are ints, so writing one into a single frame byte needs a cast. All codes here
        /// fit, because the highest is 203.
        /// </summary>
        public const int CMD_GET_PANEL_GENERAL_SETTINGS     = 48;
        public const int CMD_RES_GET_PANEL_GENERAL_SETTINGS = 49;
        public const int CMD_GET_ZONE_TEXT = 50;
        public const int CMD_RES_GET_ZONE_TEXT = 51;
        public const int CMD_GET_DEVICE_ID_POINT_TEXT = 52;
        public const int CMD_RES_GET_DEVICE_ID_POINT_TEXT = 53;
        public const int CMD_GET_INPUTPOINTDETAILS = 54;
        public const int CMD_RES_GET_INPUTPOINTDETAILS = 55;
        public const int CMD_GET_OUTPUTPOINTDETAILS = 56;
        public const int CMD_RES_GET_OUTPUTPOINTDETAILS = 57;
        public const int CMD_GET_OUTPUTPATTERN = 58;
        public const int CMD_RES_GET_OUTPUTPATTERN = 59;  
        public const int CMD_GET_DETECTIONTIMER = 60;
        public const int CMD_RES_GET_DETECTIONTIMER = 61;
        public const int CMD_GET_ACCESSCODE = 62;
        public const int CMD_RES_GET_ACCESSCODE = 63;
        public const int CMD_GET_CURRENTDATETIME = 64;
        public const int CMD_RES_GET_CURRENTDATETIME = 65;
        public const int CMD_GET_BITMAP = 66;
        public const int CMD_RES_GET_BITMAP = 67;      
        public const int CMD_GET_NOTES = 68;
        public const int CMD_RES_GET_NOTES = 69;
        public const int CMD_GET_NETWORKSETTINGS = 70;
        public const int CMD_RES_GET_NETWORKSETTINGS = 71;
        public const int CMD_GET_REMOTEPANELDATA = 72;
        public const int CMD_RES_GET_REMOTEPANELDATA = 73;      
        public const int CMD_GET_SECSERIALPORTSETNG = 76;
        public const int CMD_RES_GET_SECSERIALPORTSETNG = 77;   

        public const int CMD_GET_EVENTLOGDATA = 78;
        public const int CMD_RES_GET_EVENTLOGDATA = 79;
        public const int CMD_GET_PANEL_INITIATETRANS= 80;
        public const int CMD_RES_GET_PANEL_INITIATETRANS = 81;
        public const int CMD_CLEAR_CONFIGURATION = 82;
        public const int CMD_RES_CLEAR_CONFIGURATION = 83;

        /// <summary>
        /// For the first eight SET pairs, each SET code is its GET counterpart plus 36, for example
        /// CMD_GET_ZONE_TEXT 50 and CMD_SET_ZONETEXT 86. From the date and time pair onward that
        /// offset no longer holds.
        /// </summary>
        public const int CMD_SET_GENERAL_SETITINGS = 84;
        public const int CMD_RES_SETGENERALSETITINGS = 85;
        public const int CMD_SET_ZONETEXT = 86;
        public const int CMD_RES_SETZONETEXT = 87;
        public const int CMD_SET_DEVICE_ID_POINT_TEXT = 88;
        public const int CMD_RES_SET_DEVICE_ID_POINT_TEXT = 89;
        public const int CMD_SET_INPUTPOINT = 90;
        public const int CMD_RES_SETINPUTPOINT = 91;
        public const int CMD_SET_OUTPUTPOINT = 92;
        public const int CMD_RES_SETOUTPUTPOINT = 93;
        public const int CMD_SET_OUTPUTPATTERN = 94;
        public const int CMD_RES_SETOUTPUTPATTERN = 95;
        public const int CMD_SET_DETECTIONTIMER = 96;
        public const int CMD_RES_SET_DETECTIONTIMER = 97;
        public const int CMD_SET_ACCESSCODE = 98;
        public const int CMD_RES_SET_ACCESSCODE = 99;
        /// <summary>
        /// CMD_END_TRANSFER sits among the SET codes but follows the same rule, with its response
        /// at 101.
        /// </summary>
        public const int CMD_END_TRANSFER = 100;                 
        public const int CMD_RES_END_TRANSFER = 101;
        public const int CMD_SET_CURRENTDATETIME = 102;
        public const int CMD_RES_SET_CURRENTDATETIME = 103;
        public const int CMD_SET_USERDEFINEDBIT = 104;
        public const int CMD_RES_SET_USERDEFINEDBIT = 105;
        public const int CMD_SET_NOTES = 106;               
        public const int CMD_RES_SET_NOTES = 107;
        public const int CMD_SET_NETWORK_SETTING = 108;
        public const int CMD_RES_SET_NETWORK_SETTING = 109;
        public const int CMD_SET_REMOTE_PANEL_DATA = 110;
        public const int CMD_RES_SET_REMOTE_PANEL_DATA = 111;      

        /// <summary>
        /// These codes keep the even request and odd response pattern with response = request + 1,
        /// for example 112 and 113, and 144 and 145.
        /// </summary>
        public const int CMD_GET_EVENTLOGENTRIES = 112;
        public const int CMD_RES_GET_EVENTLOGENTRIES = 113;
        public const int CMD_GET_EVENTTEXT = 114;
        public const int CMD_RES_GET_EVENTTEXT = 115;
        public const int CMD_GET_EVENT_CATEGORY_TEXT = 118;
        public const int CMD_RES_GET_EVENT_CATEGORY_TEXT = 119;
        public const int CMD_SET_SERIALPORTSETNG = 120;
        public const int CMD_RES_SET_SERIALPORTSETNG = 121;
        public const int CMD_SET_EVENTINFO = 122;
        public const int CMD_RES_SET_EVENTINFO = 123;
        public const int CMD_GET_TYPEBSETTING = 124;
        public const int CMD_RES_GET_TYPEBSETTING = 125;
        public const int CMD_SET_SETTYPEBSETTING = 126;
        public const int CMD_RES_SET_SETTYPEBSETTING = 127;
        public const int CMD_GET_LICENSESETTINGS = 128;
        public const int CMD_RES_GET_LICENSESETTINGS = 129;
        public const int CMD_SET_SETLICENSE = 130;
        public const int CMD_RES_SET_SETLICENSE = 131;
        public const int CMD_SET_SETLOOPPARAMETER = 132;
        public const int CMD_RES_SET_SETLOOPPARAMETER = 133;
        public const int CMD_SET_SETPANELOPTIONLANG = 144;
        public const int CMD_RES_SETPANELOPTIONLANG = 145;

	    /// <summary>
	    /// The panel software and capability queries use the 200 range and keep the same even and
	    /// odd pairing.
	    /// </summary>
	    public const int CMD_GET_PANEL_SOFTWARE = 200;
        public const int CMD_RES_GET_PANEL_SOFTWARE = 201;
        public const int CMD_GET_PANEL_CAPABILITY = 202;
        public const int CMD_RES_GET_PANEL_CAPABILITY = 203;

        /// <summary>
        /// These are string keys, not command codes. LEVEL3_ACCESS has a shorter prefix than the
        /// other two, so it must be matched exactly as written.
        /// </summary>
        public const string PAIR_KEY = "DeviceCommunicator.PAIR_KEY";
        public const string LICENSE_SETTING = "DeviceCommunicator.LICENSE_SETTING";
        public const string LEVEL3_ACCESS = "Panel.Level3Access";
    }
}
