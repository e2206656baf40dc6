/*
 * Holds a panel's general options and converts them between a stored record, JSON and the panel's
 * binary message. The byte-array constructor walks an incoming buffer with a running index. It
 * skips a four-byte header and reserved bytes, then fills properties in a fixed order. GetBytes
 * writes the same fields in the same order without that header, so a field that is added or moved
 * must change in both. Five option flags are packed into one byte by GetSetupOptions and unpacked
 * by SetSetupOptions. SetPanelLanguage must run before GetBytes, because GetBytes reads
 * LanguagesSupported to pick the language index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using System.Text;
using SQLite;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions
{
    public class GeneralOptionsDataModel : BaseDetailsModel
    {
		public int PanelID { get; set; }

        #region Project Details
        public int ProjectID { get; set; }

        public string ProjectNo { get; set; }

        public string SiteName { get; set; }

        public string Location { get; set; }

        public string PhoneNo { get; set; }

        public string SoftwareVersion { get; set; }
        #endregion
        #region EditSetupOptions
        public int NoRepeaters { get; set; }

        public int InhibitTimeout { get; set; }

        public bool ExtendedPSU { get; set; }

        public bool SndrGrpDisable { get; set; }

        public bool Stage { get; set; }

        public bool LogDiagnostics { get; set; }

        public bool AutomaticResound { get; set; }

        public bool VDSLED { get; set; }

        public bool FireTxLED { get; set; }

        public bool ZoneLEDs { get; set; }

        public bool PanelNetwork { get; set; }

        public bool MonitorLink { get; set; }

        public bool RemoteControl { get; set; }

        public bool DateFormat { get; set; }
        
        /// <summary>
        /// Used only by GetNewConnectionBytes; neither the byte-array constructor nor GetBytes
        /// reads or writes it.
        /// </summary>
        public Honeywell.EVVOTRO.Tools.DataAccess.Baudrate enuBaudrate { get; set; }

        public Honeywell.EVVOTRO.Tools.DataAccess.serialProtocal enuSerialprotocal { get; set; }

        /// <summary>
        /// Defaults to the current local time; the byte-array constructor replaces it.
        /// </summary>
        public DateTime NextServiceDate { get; set; } = DateTime.Now;

        public int AccessTimeout { get; set; } = 10;

        public int DefaultSndrMode { get; set; } = 16;

        public Honeywell.EVVOTRO.Tools.DataAccess.PanelLanguage enuPanelLanguage { get; set; }

        public int FireTxResistance { get; set; } = 200;

        public bool isSounderFaultDelay { get; set; }

        public Honeywell.EVVOTRO.Tools.DataAccess.FireTx enumFireTx { get; set; }

        public bool ProgRelay { get; set; }

        public bool FireTxReturn { get; set; }

        public bool FireRelayAs { get; set; }

        public int NoFault { get; set; } = 4;

        public int DelayT1 { get; set; } = 60;

        public int DelayT2 { get; set; } = 120;

        public int VerificationT1 { get; set; } = 60;

        public int VerificationT2 { get; set; } = 60;

        public bool FireTxActn { get; set; }

        public bool LatchFireTxActn { get; set; }

        public bool FireTxDsblMode { get; set; }

        /// <summary>
        /// Hours and Mins together hold the test time, which GetBytes sends as one minute count, so
        /// 9 hours 30 minutes goes out as 570.
        /// </summary>
        public int Hours { get; set; }

        public int Mins { get; set; }

        public bool DeviceBlinking { get; set; }

        public bool AutoTest { get; set; }

        /// <summary>
        /// Written twice by GetPanelCapabilitiesBytes, at offsets 1 and 2.
        /// </summary>
        public Loops enumLoops { get; set; }

        public bool IssysIOcardSND { get; set; }

        public bool FatFBFFitted { get; set; }

        public bool isDefaultLogo { get; set; }

        public Honeywell.EVVOTRO.Tools.DataAccess.SysIOSounder2 SysIOSounder2 { get; set; }

        public Honeywell.EVVOTRO.Tools.DataAccess.DetectionMode Detectionmode { get; set; }

        /// <summary>
        /// [Ignore] keeps this out of the SQLite table, but GetJsonString still serializes it.
        /// </summary>
        [Ignore]
        public List<DetectionTimerDetailsModel> ListofTimers { get; set; }

        /// <summary>
        /// Null after the parameterless and byte-array constructors until SetPanelLanguage or JSON
        /// sets it.
        /// </summary>
        [Ignore]
        public List<PanelLanguage> LanguagesSupported { get; set; }
        #endregion
        #region Basic Model Properties
        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }

        public bool ISDeleted { get; set; }

        public bool ISMigrated { get; set; }

        public int AppVersion { get; set; }

        /// <summary>
        /// Set from the panel's language byte by the byte-array constructor; GetBytes does not read
        /// it and recomputes that byte from enuPanelLanguage.
        /// </summary>
        [Ignore]
        public int SelectedLang { get; set; } = 1;
        #endregion
        public GeneralOptionsDataModel()
        {

        }
        /// <summary>
        /// Stores the caller's list by reference, so later changes to that list are seen by
        /// GetBytes.
        /// </summary>
        public void SetPanelLanguage(List<PanelLanguage> panelLanguages)
        {
            LanguagesSupported = panelLanguages;
        }
        /// <summary>
        /// Strings are length-prefixed, so every offset after SiteName depends on the string
        /// lengths. Reading past the end of a short buffer throws IndexOutOfRangeException.
        /// </summary>
        public GeneralOptionsDataModel(byte[] data)
        {
            int i = 0;
            // Skip the four-byte header and then two bytes that GetBytes writes as zeros; the
            // setup options byte sits at offset 6.
            i = i + 4;
            i++;
            i++;
            SetSetupOptions(data[i++]);
            // Offset 7 is passed as ParseTestTime's msb argument, so it becomes the high byte of
            // the minute count: bytes 2 and 28 give 2 × 256 + 28 = 540 minutes, 9:00.
            byte byLSB = data[i++];
            byte byMSB = data[i++];
            ParseTestTime(byMSB, byLSB);
            // Reserved byte, written as 0 by GetBytes.
            i++;
            NoRepeaters = data[i++];
            // Day, month and a two-digit year; a year byte of 31 gives 2000 + 31. A zero or
            // out-of-range day or month makes the DateTime constructor throw.
            int D = Convert.ToInt32(data[i++]);
            int M = Convert.ToInt32(data[i++]);
            int y = 2000 + Convert.ToInt32(data[i++]);
            NextServiceDate = new DateTime(y, M, D);
            // Each timer is a byte pair combined by Utilities.CombineLSBandMSB; GetBytes writes
            // these pairs high byte first.
            DelayT1 = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            DelayT2 = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            VerificationT1 = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            VerificationT2 = Utilities.CombineLSBandMSB(data[i++], data[i++]);

            // A count byte followed by that many UTF-8 bytes; a count of 0 yields an empty string.
            int nSiteNameLen = data[i++];
            SiteName = Encoding.UTF8.GetString(data, i, nSiteNameLen);
            i += nSiteNameLen;

            int nPhoneLen = data[i++];
            PhoneNo = Encoding.UTF8.GetString(data, i, nPhoneLen);
            i += nPhoneLen;

            // Reserved byte before the language index.
            i++;
            // The enum on the next line is set to English whatever this byte holds.
            SelectedLang = data[i++];
            enuPanelLanguage = Honeywell.EVVOTRO.Tools.DataAccess.PanelLanguage.English;
            // Reserved byte, also written as 0 by GetBytes.
            i++;
            SndrGrpDisable = Convert.ToBoolean(data[i++]);
            AutomaticResound = Convert.ToBoolean(data[i++]);
            ExtendedPSU = Convert.ToBoolean(data[i++]);
            ZoneLEDs = Convert.ToBoolean(data[i++]);
            int nSiteLocLenLen = data[i++];
            Location = Encoding.UTF8.GetString(data, i, nSiteLocLenLen);
            i += nSiteLocLenLen;

            int nProjNoLen = data[i++];
            ProjectNo = Encoding.UTF8.GetString(data, i, nProjNoLen);
            i += nProjNoLen;

            AccessTimeout = data[i++];
            NoFault = data[i++];
            // Reserved byte, written as 0 by GetBytes.
            i++;
            Stage = Convert.ToBoolean(data[i++]);
            DefaultSndrMode = data[i++];
            IssysIOcardSND = Convert.ToBoolean(data[i++]);
            FatFBFFitted = Convert.ToBoolean(data[i++]);
            // Enum casts accept any byte value, including values with no named member.
            SysIOSounder2 = (Honeywell.EVVOTRO.Tools.DataAccess.SysIOSounder2)data[i++];
            VDSLED = Convert.ToBoolean(data[i++]);
            FireTxActn = Convert.ToBoolean(data[i++]);
            LatchFireTxActn = Convert.ToBoolean(data[i++]);
            FireTxResistance = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            enuSerialprotocal = (Honeywell.EVVOTRO.Tools.DataAccess.serialProtocal)data[i++];
            FireTxLED = Convert.ToBoolean(data[i++]);
            FireTxDsblMode = Convert.ToBoolean(data[i++]);

            // Requires at least seven bytes from the current offset: with i at 100, the five-field
            // block is read only when the buffer has 107 or more bytes.
            if (data.Length - 1 > i + 5)
            {
                InhibitTimeout = data[i++];
                enumFireTx = (Honeywell.EVVOTRO.Tools.DataAccess.FireTx)data[i++];
                ProgRelay = Convert.ToBoolean(data[i++]);
                FireTxReturn = Convert.ToBoolean(data[i++]);
                FireRelayAs = Convert.ToBoolean(data[i++]);
            }
        }

        public GeneralOptionsDataModel(string jsonString)
        {
            // Newtonsoft.Json sets each matching public property on this instance; keys missing
            // from the JSON keep the initial values, such as AccessTimeout 10.
            JsonConvert.PopulateObject(jsonString, this);
        }
        public GeneralOptionsDataModel(EntityModel model)
            : base(model)
        {

        }
        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }
        /// <summary>
        /// The field order must match the byte-array constructor. The buffer holds the fixed fields
        /// and the four strings at their longest, 255 bytes each.
        /// </summary>
        public byte[] GetBytes(PanelSoftware ps)
        {
            int i = 0;
            byte[] data = new byte[256 + 4 * 255];
            // Two zero bytes fill the slots the byte-array constructor skips after its header.
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = GetSetupOptions();
            // Test time as minutes of the day, high byte first; only the low 16 bits are kept.
            data[i++] = GetMSB((Hours *60) + Mins);
            data[i++] = GetLSB((Hours * 60) + Mins);
            data[i++] = 0;
            data[i++] = Convert.ToByte(NoRepeaters);
            // A UTC date is converted first, so the day and month written are the local calendar
            // date.
            DateTime serviceDate = NextServiceDate.Kind == DateTimeKind.Utc ? NextServiceDate.ToLocalTime() : NextServiceDate;
            data[i++] = Convert.ToByte(serviceDate.Day);
            data[i++] = Convert.ToByte(serviceDate.Month);

            try
            {
                // Keeps the last two digits of a four-digit year. If the year string is too short,
                // Substring throws and the catch leaves this byte at 0. The index is evaluated
                // before the value, so i has already advanced and later offsets still line up.
                data[i++] = Convert.ToByte(serviceDate.Year.ToString().Substring(2, 2));
            }
            catch (Exception)
            {
            }
            data[i++] = GetMSB(DelayT1);
            data[i++] = GetLSB(DelayT1);
            data[i++] = GetMSB(DelayT2);
            data[i++] = GetLSB(DelayT2);
            data[i++] = GetMSB(VerificationT1);
            data[i++] = GetLSB(VerificationT1);
            data[i++] = GetMSB(VerificationT2);
            data[i++] = GetLSB(VerificationT2);

            SetStringtobyte(ref data, ref i, SiteName);
            SetStringtobyte(ref data, ref i, PhoneNo);
            data[i++] = 0;
            // The language goes out as a 1-based index into LanguagesSupported, not as the enum
            // value.
            data[i++] = Convert.ToByte(GetSelectedLanguage(enuPanelLanguage));
            data[i++] = 0;
            data[i++] = Convert.ToByte(SndrGrpDisable);
            data[i++] = Convert.ToByte(AutomaticResound);
            data[i++] = Convert.ToByte(ExtendedPSU);
            data[i++] = Convert.ToByte(ZoneLEDs);

            SetStringtobyte(ref data, ref i, Location);
            SetStringtobyte(ref data, ref i, ProjectNo);
            // Convert.ToByte throws OverflowException outside 0 to 255, so an AccessTimeout of 300
            // fails the whole call.
            data[i++] = Convert.ToByte(AccessTimeout);
            data[i++] = Convert.ToByte(NoFault);
            data[i++] = 0;
            data[i++] = Convert.ToByte(Stage);
            data[i++] = Convert.ToByte(DefaultSndrMode);
            data[i++] = Convert.ToByte(IssysIOcardSND);
            data[i++] = Convert.ToByte(FatFBFFitted);
            data[i++] = Convert.ToByte(SysIOSounder2);
            data[i++] = Convert.ToByte(VDSLED);
            data[i++] = Convert.ToByte(FireTxActn);
            data[i++] = Convert.ToByte(LatchFireTxActn);
            data[i++] = GetMSB(FireTxResistance);
            data[i++] = GetLSB(FireTxResistance);
            data[i++] = Convert.ToByte(enuSerialprotocal);
            data[i++] = Convert.ToByte(FireTxLED);
            data[i++] = Convert.ToByte(FireTxDsblMode);
            // Only for protocol version 5.7 and later, including any newer major version.
            if (ps != null)
            {
                // With a null ps this test is not reached and the message ends five bytes earlier.
                if ((ps.MajorProtocolVersion > 5) || ((ps.MajorProtocolVersion == 5) && (ps.MinorProtocolVersion >= 7)))
                {
                    data[i++] = Convert.ToByte(InhibitTimeout);
                    data[i++] = Convert.ToByte(enumFireTx);
                    data[i++] = Convert.ToByte(ProgRelay);
                    data[i++] = Convert.ToByte(FireTxReturn);
                    data[i++] = Convert.ToByte(FireRelayAs);
                }
            }
            // Trim the oversized buffer to the bytes actually written.
            Array.Resize(ref data, i);
            return data;
        }


        /// <summary>
        /// With two or more languages and the second one selected, returns 2. With fewer than two
        /// it returns 1. A language absent from a longer list gives 0, because IndexOf returns -1.
        /// </summary>
        private int GetSelectedLanguage(PanelLanguage enuPanelLanguage)
        {
            int iSelectedLangIndex = 1;
            if (LanguagesSupported.Count > 1)
            {
                iSelectedLangIndex = LanguagesSupported.IndexOf(enuPanelLanguage) + 1;
            }
            return iSelectedLangIndex;
        }
        public byte[] GetHandShakeBytes()
        {
            // A new fixed 24-byte array on each call, independent of any property.
            return new byte[] { 1, 0, 202, 87, 160, 253, 241, 1, 0, 202, 87, 160, 253, 241, 1, 0, 202, 87, 160, 253, 241,1, 0, 202 };
        }

        /// <summary>
        /// Writes the UTF-8 byte count as the length byte, followed by the bytes. More than 255
        /// bytes throws.
        /// </summary>
        private void SetStringtobyte(ref byte[] Req1, ref int i, string strValue)
        {
            // A null string is written as a length byte of 0 followed by no bytes.
            string strData = strValue ?? string.Empty;
            byte[] data = Encoding.UTF8.GetBytes(strData);
            Req1[i++] = Convert.ToByte(data.Length);

            for (int j = 0; j < data.Length; j++)
            {
                var item = data[j];
                Req1[i++] = item;
            }
        }

        /// <summary>
        /// Builds 22 bytes in the order PanelCapabilities reads after its four-byte header:
        /// protocol, loops fitted, loops used, then counts. Only the two loop bytes carry data;
        /// every other byte is 0.
        /// </summary>
        public byte[] GetPanelCapabilitiesBytes()
        {
            int i = 0;
            byte[] data = new byte[100];

            data[i++] = 0;  //LoopDriver Protocol
            data[i++] = Convert.ToByte(enumLoops);
            data[i++] = Convert.ToByte(enumLoops);
            data[i++] = 0;  //No Of Zones
            data[i++] = 0;  //Patterns
            data[i++] = 0; //Timers
            data[i++] = 0;
            data[i++] = 0;  //Log Entry Size
            data[i++] = 0;
            data[i++] = 0;  //Log Position
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;
            data[i++] = 0;

            Array.Resize(ref data, i);
            return data;
        }

        /// <summary>
        /// One byte holding the baud rate enum's value; Convert.ToByte throws if that value exceeds
        /// 255.
        /// </summary>
        public byte[] GetNewConnectionBytes()
        {
            int i = 0;
            byte[] data = new byte[100];

            data[i++] = Convert.ToByte(enuBaudrate);

            Array.Resize(ref data, i);
            return data;
        }

        #region Bit Level Operation

        /// <summary>
        /// For 540, GetMSB gives 2 and GetLSB gives 28.
        /// </summary>
        private byte GetMSB(int value)
        {
            return (byte)((value >> 8) & 0xFF);
        }

        private byte GetLSB(int value)
        {
            return (byte)(value & 0xFF);
        }

        /// <summary>
        /// Rebuilds the 16-bit value: msb 2 and lsb 28 give 540.
        /// </summary>
        private int CombineLSBandMSB(byte msb, byte lsb)
        {
            return (int)lsb + ((int)msb << 8);
        }

        /// <summary>
        /// Splits minutes of the day into hours and minutes: 120 minutes gives 2 hours and 0
        /// minutes.
        /// </summary>
        private void ParseTestTime(byte lsb, byte msb)
        {
            int MinuteIn4bytes = CombineLSBandMSB(msb, lsb);

            Hours = (int)(MinuteIn4bytes / 60);

            Mins = (int)(MinuteIn4bytes - (Hours * 60));

        }
        /// <summary>
        /// Bit 0 holds DateFormat, 2 DeviceBlinking, 3 RemoteControl, 5 LogDiagnostics and 6
        /// AutoTest; bits 1, 4 and 7 are 0. DateFormat plus AutoTest gives 1 + 64 = 65.
        /// </summary>
        private byte GetSetupOptions()
        {
            BitArray arrSetUpOptions = new BitArray(8);

            arrSetUpOptions.Set(0, DateFormat);
            arrSetUpOptions.Set(1, false);
            arrSetUpOptions.Set(2, DeviceBlinking);
            arrSetUpOptions.Set(3, RemoteControl);
            arrSetUpOptions.Set(4, false);
            arrSetUpOptions.Set(5, LogDiagnostics);
            arrSetUpOptions.Set(6, AutoTest);
            arrSetUpOptions.Set(7, false);

            byte ret = 0;

            // Bit i of the array becomes bit i of the byte, least significant first.
            for (int i = 0; i != 8; i++)
            {
                if (arrSetUpOptions[i])
                    ret |= (byte)(1 << i);
            }

            return ret;
        }
        /// <summary>
        /// Uses the same bit positions as GetSetupOptions; bits 1, 4 and 7 of the byte are ignored.
        /// </summary>
        private void SetSetupOptions(byte data)
        {
            // A BitArray built from one byte puts its least significant bit at index 0, which
            // matches the packing order.
            BitArray arrSetUpOptions = new BitArray(new[] { data });
            DateFormat = arrSetUpOptions.Get(0);

            DeviceBlinking = arrSetUpOptions.Get(2);
            RemoteControl = arrSetUpOptions.Get(3);
            LogDiagnostics = arrSetUpOptions.Get(5);
            AutoTest = arrSetUpOptions.Get(6);
        }
        #endregion
    }
}
