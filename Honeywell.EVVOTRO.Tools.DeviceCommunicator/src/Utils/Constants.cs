using System;
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils
{
    /// <summary>
    /// Each response code is its request code plus one: 0x30 gets 0x31, 0x54 gets 0x55. No
    /// constants exist for 0x4A, 0x4B, 0x74, 0x75 or 0x86 to 0x8F. CMD__GET_EVENTS_FROM_PANEL and
    /// CMD_GET_EVENTLOGENTRIES share 0x70, so one switch cannot use both as case labels. Const
    /// values are compiled into calling assemblies and change there only when those are rebuilt.
    /// Static readonly values are read at run time but cannot serve as case labels.
    /// </summary>
    public class Constants
    {
        // Project Related Constants
        public static readonly string MESSAGE = "Communicator.Progress.Message";
        /// <summary>
        /// These are lookup keys, not display text. Code that matches the old string stops finding
        /// the entry if the text changes.
        /// </summary>
        public static readonly string DATA = "Communicator.Progress.Data";

        //DXC protocol communication related constants
        public static readonly int WAIT_TIMEOUT = 180000; // Milli second;
        /// <summary>
        /// 15000 ms is 15 seconds, against 180000 ms (3 minutes) for WAIT_TIMEOUT.
        /// </summary>
        public static readonly int DISCOVERY_TIMEOUT = 15000; // Milli second;

        // DXC protocol related constants
        public static readonly double COMMS_PROTOCOL_VER = 5.1; // Currently supported DXC communication protocol
        /// <summary>
        /// Versions are held as doubles. Per the comments, a version of 5.0 or higher uses a
        /// checksum, so 5.1 does. Keep comparisons against values parsed as double.
        /// </summary>
        public static readonly double COMMS_PROTOCOL_VER_WITH_CRC = 5.0; // From 5.0 onwards checksum is used for communication protocol

        // Do not change any of following versions
        public const int SUPPORTED_MAJOR_VERSION = 5;
        /// <summary>
        /// These are separate from COMMS_PROTOCOL_VER (5.1) and are not derived from it. Being
        /// const, callers keep the old numbers until they are recompiled.
        /// </summary>
        public const int SUPPORTED_MINOR_VERSION = 7;

        // Standard constants used across all supporting protocols
        public const int STARTBYTE_REQUEST = 0XF1; // Request start byte
        /// <summary>
        /// Requests and responses start with different bytes, so the first byte tells the
        /// direction. Both share ENDBYTE. All three fit in one byte and need a cast to byte when
        /// written into a frame.
        /// </summary>
        public const int STARTBYTE_RESPONSE = 0XFA; // Response start byte
        public const int ENDBYTE = 0XFD; // End Byte
        /// <summary>
        /// Two bytes, the size of one 16-bit value as split by Utilities.GetMSB and GetLSB.
        /// </summary>
        public const int CRC_LENGTH = 2;
        /// <summary>
        /// Index of the first data byte in a frame: start byte, two address bytes, command.
        /// </summary>
        public const int ADDITIONAL_UTIL = 4;
        /// <summary>
        /// The end byte as a byte, for searching a frame; INDEXING counts the CRC bytes before it.
        /// </summary>
        public const byte XEVENT_END = 0XFD;
        public const int INDEXING = CRC_LENGTH;
        /// <summary>
        /// Buffer size for a device id payload: loop, address, options and the description.
        /// </summary>
        public const int SUB_XEVENT_DIAG_DIST_TYPE_BYTES_SIZE = 100;
        /// <summary>
        /// Bit positions in the device id bytes: base type in bits 0-4, the details flag in bit
        /// 7; family in bits 0-1 and the PC specifier above it; input count in the low nibble
        /// and output count in the high nibble.
        /// </summary>
        public const int FIXED_ZERO = 0;
        public const int BASE_TYPE_SIZE = 5;
        public const int FAMILY_TYPE_SIZE = 2;
        public const int NUMBER_OF_INPUT_POINTS = 4;
        public const int DEVICE_DETAIL_IND = 7;
        public const int BYTE_SIZE = 8;
        public const int BITARRAY_SIZE = 8;

        public const int LOG_ENTRIES_MAX = 7;
        /// <summary>
        /// Each *_KEY constant is a lookup name. The constant after it is the value paired with
        /// that name.
        /// </summary>
        public const string DXC_PID_KEY = "DXC_PID_KEY";
        public const string DXC_PID = "PID_1410";
        public const string DXC_VID_KEY = "DXC_VID_KEY";
        public const string DXC_VID = "VID_04E2";

        // Device Filter Key
        public const string DeviceIdFilter = "DeviceDiscovery.DeviceIdFilter";

        /**
        * 0X30 - Get Panel General Settings
        */
        public const int CMD_GET_PANEL_GENERAL_SETTINGS = 0x30;

        /**
        * 0X31 - Get Panel General Settings
        */
        public const int CMD_RES_GET_PANEL_GENERAL_SETTINGS = 0x31;

        /**
        * 0X32 - Get Zone Text
        */
        public const int CMD_GET_ZONE_TEXT = 0x32;

        /**
        * 0X33 - Get Zone Text Response
        */
        public const int CMD_RES_GET_ZONE_TEXT = 0x33;

        /**
        * 0X34 - GetDeviceIDAndPointText
        */
        public const int CMD_GET_DEVICE_ID_POINT_TEXT = 0x34;

        /**
        * 0X35 - GetDeviceIDAndPointText Response
        */
        public const int CMD_RES_GET_DEVICE_ID_POINT_TEXT = 0x35;

        /**
        * 0X36 - Get Device Input Point (Sensor, Detector, Input, EXIT add on module)
        */
        public const int CMD_GET_INPUTPOINTDETAILS = 0x36;

        /**
        * 0X37 - Get Device Input Point (Sensor, Detector, Input, EXIT add on module) Response
        */
        public const int CMD_RES_GET_INPUTPOINTDETAILS = 0x37;

        /**
        * 0X38 - Get Panel Output Point Content
        */
        public const int CMD_GET_OUTPUTPOINTDETAILS = 0x38;

        /**
        * 0X39 - Get Panel Output Point Content Response
        */
        public const int CMD_RES_GET_OUTPUTPOINTDETAILS = 0x39;

        /**
        * 0X3A - Get Output Pattern
        */
        public const int CMD_GET_OUTPUTPATTERN = 0x3A;

        /**
        * 0X3B - Get Output Pattern Response
        */
        public const int CMD_RES_GET_OUTPUTPATTERN = 0x3B;

        /**
        * 0X3C - Get Detection Timer
        */
        public const int CMD_GET_DETECTIONTIMER = 0x3C;

        /**
        * 0X3D - Get Detection Timer Response
        */
        public const int CMD_RES_GET_DETECTIONTIMER = 0x3D;

        /**
        * 0X3E - Get PIN Code
        */
        public const int CMD_GET_ACCESSCODE = 0x3E;

        /**
        * 0X3F - Get PIN Code Response
        */
        public const int CMD_RES_GET_ACCESSCODE = 0x3F;

        /**
        * 0X40 - Get Date / Time
        */
        public const int CMD_GET_CURRENTDATETIME = 0x40;

        /**
        * 0X41 - Get Date / Time Response
        */
        public const int CMD_RES_GET_CURRENTDATETIME = 0x41;

        /**
        * 0X42 - Request Upload Bitmap
        */
        public const int CMD_GET_BITMAP = 0x42;

        /**
        * 0X43 - Request Upload Bitmap Response
        */
        public const int CMD_RES_GET_BITMAP = 0x43;

        /**
         * 0X44 - Get Notes
         */
        public const int CMD_GET_NOTES = 0x44;

        /**
        * 0X45 - Get Notes Response
        */
        public const int CMD_RES_GET_NOTES = 0x45;

        /**
        * 0X46 - Get Network Settings
        */
        public const int CMD_GET_NETWORKSETTINGS = 0x46;

        /**
        * 0X47 - Get Network Settings response
        */
        public const int CMD_RES_GET_NETWORKSETTINGS = 0x47;

        /**
        * 0X48 - Get Remote Panel Data
        */
        public const int CMD_GET_REMOTEPANELDATA = 0x48;

        /**
        * 0X49 - Get Remote Panel Data Response
        */
        public const int CMD_RES_GET_REMOTEPANELDATA = 0x49;

        /**
        * 0X4C - Get Secondary Serial Port Setting
        */
        public const int CMD_GET_SECSERIALPORTSETNG = 0x4C;

        /**
        * 0X4D - Get Secondary Serial Port Setting Response
        */
        public const int CMD_RES_GET_SECSERIALPORTSETNG = 0x4D;

        /**
        * 0X4E - Event Log data
        */
        public const int CMD_GET_EVENTLOGDATA = 0x4E;

        /**
        * 0X4F - Event Log data Response
        */
        public const int CMD_RES_GET_EVENTLOGDATA = 0x4F;


        /**
        * 0X50 - Initiate Transfer
        */
        public const int CMD_GET_PANEL_INITIATETRANS = 0x50;

        /**
        * 0X51 - Initiate Transfer Response
        */
        public const int CMD_RES_GET_PANEL_INITIATETRANS = 0x51;

        /**
        *0x52 - Clear the Panel
        */
        public const int CMD_CLEAR_CONFIGURATION = 0x52;

        /**
        * 0x53 - Clear all files response
        */
        public const int CMD_RES_CLEAR_CONFIGURATION = 0x53;

        /**
        * 0X54 - Set Panel General Settings
        */
        public const int CMD_SET_GENERAL_SETITINGS = 0x54;

        /**
        * 0X55 - Set Panel General settings Response
        */
        public const int CMD_RES_SETGENERALSETITINGS = 0x55;

        /**
        * 0X56 - Set Zone Text
        */
        public const int CMD_SET_ZONETEXT = 0x56;

        /**
        * 0X57 - Set Zone Text Response
        */
        public const int CMD_RES_SETZONETEXT = 0x57;

        /**
        * 0X58 - Set Device ID and Point Text
        */
        public const int CMD_SET_DEVICE_ID_POINT_TEXT = 0x58;

        /**
        * 0X59 - Set Device ID and Point Text Response
        */
        public const int CMD_RES_SET_DEVICE_ID_POINT_TEXT = 0x59;

        /**
        * 0X5A - Set Input Point
        */
        public const int CMD_SET_INPUTPOINT = 0x5A;

        /**
        * 0X5B - Set Input Point Response
        */
        public const int CMD_RES_SETINPUTPOINT = 0x5B;

        /**
        * 0X5C - Set Output Point
        */
        public const int CMD_SET_OUTPUTPOINT = 0x5C;

        /**
        * 0X5D - Set Output Point Response
        */
        public const int CMD_RES_SETOUTPUTPOINT = 0x5D;

        /**
        * 0X5E - Set Output Pattern
        */
        public const int CMD_SET_OUTPUTPATTERN = 0x5E;

        /**
        * 0X5F - Set Output Pattern Response
        */
        public const int CMD_RES_SETOUTPUTPATTERN = 0x5F;

        /**
        * 0X60 - Set Detection Timer
        */
        public const int CMD_SET_DETECTIONTIMER = 0x60;

        /**
        * 0X61 - Set Detection Timer Response
        */
        public const int CMD_RES_SET_DETECTIONTIMER = 0x61;

        /**
        * 0X62 - Set PIN Code
        */
        public const int CMD_SET_ACCESSCODE = 0x62;

        /**
        * 0X63 - Set PIN Code Response
        */
        public const int CMD_RES_SET_ACCESSCODE = 0x63;

        /**
        * 0X64 - End Transfer
        */
        public const int CMD_END_TRANSFER = 0x64;

        /**
        * 0X65 - End Transfer Response
        */
        public const int CMD_RES_END_TRANSFER = 0x65;

        /**
        * 0X66 - Set Date / Time
        */
        public const int CMD_SET_CURRENTDATETIME = 0x66;

        /**
        * 0X67 - Set Date / Time response
        */
        public const int CMD_RES_SET_CURRENTDATETIME = 0x67;

        /**
        * 0X68 - Set User defined Bit
        */
        public const int CMD_SET_USERDEFINEDBIT = 0x68;

        /**
        * 0X69 - Set User defined Bit response
        */
        public const int CMD_RES_SET_USERDEFINEDBIT = 0x69;

        /**
        * 0X6A - Set Notes
        */
        public const int CMD_SET_NOTES = 0x6A;

        /**
        * 0X6B - Set Notes response
        */
        public const int CMD_RES_SET_NOTES = 0x6B;

        /**
        * 0X6C - Set Network Settings
        */
        public const int CMD_SET_NETWORK_SETTING = 0x6C;

        /**
        * 0X6D - Set Network Settings response
        */
        public const int CMD_RES_SET_NETWORK_SETTING = 0x6D;

        /**
        * 0X6E - Set Remote Panel Data
        */
        public const int CMD_SET_REMOTE_PANEL_DATA = 0x6E;

        /**
        * 0X6F - Set Remote Panel Data Response
        */
        public const int CMD_RES_SET_REMOTE_PANEL_DATA = 0x6F;

        /**
        * 0X70 - Get Event Log Entries
        */
        public const int CMD_GET_EVENTLOGENTRIES = 0x70;

        /**
        * 0X71 - Get Event Log Entries Response
        */
        public const int CMD_RES_GET_EVENTLOGENTRIES = 0x71;

        /**
        * 0X72 - Get EventText
        */
        public const int CMD_GET_EVENTTEXT = 0x72;

        /**
        * 0X73 - Get EventText Response
        */
        public const int CMD_RES_GET_EVENTTEXT = 0x73;

        /**
        * 0x76 - Get Event Category Text
        */
        public const int CMD_GET_EVENT_CATEGORY_TEXT = 0x76;

        /**
        * 0X77 - Get Event Category Text Response
        */
        public const int CMD_RES_GET_EVENT_CATEGORY_TEXT = 0x77;

        /**
         * 0X78 - SetSerialPortSettings
         */
        public const int CMD_SET_SERIALPORTSETNG = 0x78;

        /**
         * 0X79 - Sets Setting Serial ports
         */
        public const int CMD_RES_SET_SERIALPORTSETNG = 0x79;

        /**
         * 0X7A - Set Event Info
         */
        public const int CMD_SET_EVENTINFO = 0x7A;

        /**
         * 0X7B - Set Event Info response
         */
        public const int CMD_RES_SET_EVENTINFO = 0x7B;

        /**
        * 0X7C - Get Type B Settings
        */
        public const int CMD_GET_TYPEBSETTING = 0x7C;

        /**
        * 0X7D - Get Type B Settings response
        */
        public const int CMD_RES_GET_TYPEBSETTING = 0x7D;

        /**
        * 0X7E - Set Type B Settings
        */
        public const int CMD_SET_SETTYPEBSETTING = 0x7E;

        /**
        * 0X7F - Set Type B Settings response
        */
        public const int CMD_RES_SET_SETTYPEBSETTING = 0x7F;

        /**
        * 0X80 - Get License Settings
        */
        public const int CMD_GET_LICENSESETTINGS = 0x80;

        /**
        * 0X81 - Get License Settings response
        */
        public const int CMD_RES_GET_LICENSESETTINGS = 0x81;

        /**
        * 0X82 - Set License Settings
        */
        public const int CMD_SET_SETLICENSE = 0x82;

        /**
        * 0X83 - Set License Settings response
        */
        public const int CMD_RES_SET_SETLICENSE = 0x83;


        /**
        * 0X84 - Set Loop Parameter
        */
        public const int CMD_SET_SETLOOPPARAMETER = 0x84;

        /**
        * 0X85 - Set Loop Parameter response
        */
        public const int CMD_RES_SET_SETLOOPPARAMETER = 0x85;

        /**
        * 0X90 - Set Panel Option Settings
        */
        public const int CMD_SET_SETPANELOPTIONLANG = 0x90;

        /**
        * 0X91 - Set Panel Option Settings response
        */
        public const int CMD_RES_SETPANELOPTIONLANG = 0x91;

        /**
        * 0X92 - Get Panel Public Key.
        */
        public const int CMD_GET_PANEL_PUBLIC_KEY = 0x92;

        /**
        * 0X93 - Get Panel Public Key Response.
        */
        public const int CMD_RES_GET_PANEL_PUBLIC_KEY = 0x93;

        /**
        * 0X94 - Request Session ID.
        */
        public const int CMD_REQUEST_SESSION_ID = 0x94;

        /**
        * 0X95 - Request Session ID Response.
        */
        public const int CMD_RES_REQUEST_SESSION_ID = 0x95;

        /**
        * 0X96 - Verify Session Key.
        */
        public const int CMD_VERIFY_SESSION_ID = 0x96;

        /**
        * 0X97 - Verify Session Key.
        */
        public const int CMD_RES_VERIFY_SESSION_ID = 0x97;
        /**
        * 0XC8 - Get Panel Software
        */
        public const int CMD_GET_PANEL_SOFTWARE = 0xC8;

        /**
        * 0XC9 - Get Panel Software
        */
        public const int CMD_RES_GET_PANEL_SOFTWARE = 0xC9;

        /**
        * 0XCA - Get Device Capability
        */
        public const int CMD_GET_PANEL_CAPABILITY = 0xCA;

        /**
        * 0XCB - Get Device Capability
        */
        public const int CMD_RES_GET_PANEL_CAPABILITY = 0xCB;

        /**
        * 0XD5 - Get PanelConfig
        */
        public const int CMD__GET_PANEL_CONFIG = 0xD5;

        /**
        * 0X70 - Get Events From Panel
        */
        public const int CMD__GET_EVENTS_FROM_PANEL = 0x70;

        /// <summary>
        /// PairDevicePayloadBuilder stores the pairing pin under this key.
        /// </summary>
        public const string PAIR_KEY = "DeviceCommunicator.PAIR_KEY";
        public const string LICENSE_SETTING = "DeviceCommunicator.LICENSE_SETTING";
        public const string LEVEL3_ACCESS = "Panel.Level3Access";

    }
}
