/*
 * Holds a panel's general options and converts them between a binary frame, a JSON string and
 * SQLite rows. The byte-array constructor walks a received frame with one cursor, unpacking a
 * bit-packed setup byte, two-byte time and delay values and one-byte-length UTF-8 strings.
 * GetBytes writes the same fields in the same order for sending, with the private MSB/LSB and bit
 * helpers shared by both directions. SetPanelLanguage must be called before GetBytes, because the
 * language sent is looked up in that list. Five trailing fields travel only with newer protocol
 * versions.
 */
using DeviceCommunicator.Utils;
using WelnoTec.Utils;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace WelnoTec.Model.GeneralOptions
{
    public class GeneralOptionsDataModel : BaseDetailsModel
    {
        public int PanelID { get; set; }

        public int ProjectID { get; set; }

        public string ProjectNo { get; set; }
        public string SiteName { get; set; }

        public string Location { get; set; }

        public string PhoneNo { get; set; }

        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Initializers like this one run before every constructor body, so they are the values
        /// kept when a JSON string lacks a key or a short frame omits a field; this default is the
        /// moment of construction.
        /// </summary>
        public DateTime NextServiceDate { get; set; } = DateTime.Now;

        public int NoRepeaters { get; set; }

        public int AccessTimeout { get; set; } = 1;

        public int DefaultSndrMode { get; set; } = 1;

        public int FireTxResistance { get; set; } = 200;

        public int InhibitTimeout { get; set; }

        public int NoFault { get; set; } = 4;

        public bool ExtendedPSU { get; set; }

        public int DelayT1 { get; set; } = 60;

        public int DelayT2 { get; set; } = 120;

        public int VerificationT1 { get; set; } = 60;

        public int VerificationT2 { get; set; } = 60;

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

        public Utils.Baudrate enuBaudrate { get; set; }

        public serialProtocal enuSerialprotocal { get; set; }

        public Utils.PanelLanguage enuPanelLanguage { get; set; }

        /// <summary>
        /// Not stored in SQLite; holds the raw 1-based language number read from a panel frame.
        /// </summary>
        [SQLite.Ignore]
        public int SelectedLang { get; set; } = 1;

        public bool isSounderFaultDelay { get; set; }

        public Utils.FireTx enumFireTx { get; set; }

        public bool ProgRelay { get; set; }
        public bool FireTxReturn { get; set; }

        public bool FireRelayAs { get; set; }

        public bool FireTxActn { get; set; }

        public bool LatchFireTxActn { get; set; }

        public bool FireTxDsblMode { get; set; }

        public int Hours { get; set; }

        public int Mins { get; set; }

        public bool DeviceBlinking { get; set; }

        public bool AutoTest { get; set; }

        public Utils.Loops enumLoops { get; set; }

        public bool IssysIOcardSND { get; set; }

        public bool FatFBFFitted { get; set; }
        public bool isDefaultLogo { get; set; }

        public SysIOSounder2 SysIOSounder2 { get; set; }

        public WelnoTec.Utils.DetectionMode Detectionmode { get; set; }

        [SQLite.Ignore]
        public List<DetectionTimerDetailsModel> ListofTimers { get; set; }

        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }

        public bool ISDeleted { get; set; }

        public bool ISMigrated { get; set; }

        public int AppVersion { get; set; }

        /// <summary>
        /// Not stored in SQLite, so it must be filled through SetPanelLanguage before GetBytes,
        /// which reads its Count.
        /// </summary>
        [SQLite.Ignore]

        public List<PanelLanguage> LanguagesSupported { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralOptionsDataModel"/> class.
        /// </summary>
        public GeneralOptionsDataModel()
        {

        }
        public void SetPanelLanguage(List<PanelLanguage> panelLanguages)
        {
            // Keeps the caller's list itself; GetSelectedLanguage later maps enuPanelLanguage to
            // its 1-based position in it.
            this.LanguagesSupported = panelLanguages;
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralOptionsDataModel"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public GeneralOptionsDataModel(byte[] data)
        {
            // A single cursor walks the frame in fixed order and every read advances it, so adding
            // or removing a read shifts all later fields. Reading past the end throws
            // IndexOutOfRangeException.
            int i = 0;
            i = i + 4;  /// Excluded Command bytes
            i++;      /// Reserved byte
            i++;       /// Unknown byte
            // Byte 6, after four command bytes and two skipped bytes, holds the packed flags that
            // SetSetupOptions unpacks.
            SetSetupOptions(data[i++]);
            // These two bytes hold the test time in minutes, first byte high. ParseTestTime
            // receives them swapped into its lsb and msb parameters, and CombineLSBandMSB rebuilds
            // first*256+second. For example, bytes 0x00 and 0x5A give 90 minutes, which becomes
            // Hours 1 and Mins 30.
            byte mins = data[i++];
            byte hours = data[i++];
            ParseTestTime(hours, mins);
            i++;        /// Unknown byte
            NoRepeaters = data[i++];
            int NextServiceDay = Convert.ToInt32(data[i++]);
            int nextMonth = Convert.ToInt32(data[i++]);
            // The year byte is an offset from 2000, and the DateTime constructor throws if day,
            // month and year form no valid date, for example a zero month.
            int year = 2000 + Convert.ToInt32(data[i++]);
            NextServiceDate = new DateTime(year, nextMonth, NextServiceDay);
            DelayT1 = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            DelayT2 = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            VerificationT1 = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            VerificationT2 = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            // Each string is a one-byte length followed by that many UTF-8 bytes, so it holds at
            // most 255 bytes; the cursor then jumps past the text.
            int len = data[i++];
            SiteName = Encoding.UTF8.GetString(data, i, len);
            i = i + len;
            int len1 = data[i++];
            PhoneNo = Encoding.UTF8.GetString(data, i, len1);
            i = i + len1;
            //Buzz disable
            i++;
            // Only the raw number is kept here; enuPanelLanguage is set to English whatever this
            // byte holds.
            SelectedLang = data[i++];
            enuPanelLanguage = PanelLanguage.English;
            i++;//Display hold time
            // Each flag byte becomes true for any nonzero value.
            SndrGrpDisable = Convert.ToBoolean(data[i++]);
            AutomaticResound = Convert.ToBoolean(data[i++]);
            ExtendedPSU = Convert.ToBoolean(data[i++]);
            ZoneLEDs = Convert.ToBoolean(data[i++]);
            int len2 = data[i++];
            Location = Encoding.UTF8.GetString(data, i, len2);
            i = i + len2;
            int len3 = data[i++];
            ProjectNo = Encoding.UTF8.GetString(data, i, len3);
            i = i + len3;
            AccessTimeout = data[i++];
            NoFault = data[i++];
            i++;//SysOP
            Stage = Convert.ToBoolean(data[i++]);
            DefaultSndrMode = data[i++];
            IssysIOcardSND = Convert.ToBoolean(data[i++]);
            FatFBFFitted = Convert.ToBoolean(data[i++]);
            // The byte is cast to the enum without a range check, so values outside the named
            // members pass through unchanged.
            SysIOSounder2 = (SysIOSounder2)data[i++];

            VDSLED = Convert.ToBoolean(data[i++]);
            FireTxActn = Convert.ToBoolean(data[i++]);
            LatchFireTxActn = Convert.ToBoolean(data[i++]);
            FireTxResistance = Utilities.CombineLSBandMSB(data[i++], data[i++]);
            enuSerialprotocal = (serialProtocal)data[i++];
            FireTxLED = Convert.ToBoolean(data[i++]);
            FireTxDsblMode = Convert.ToBoolean(data[i++]);
            // The last five fields are read only when at least five bytes remain. Shorter frames
            // leave InhibitTimeout, enumFireTx and the three flags at their defaults.
            if (data.Length >= i + 5)
            {
                this.InhibitTimeout = data[i++];
                this.enumFireTx = (FireTx)data[i++];
                this.ProgRelay = Convert.ToBoolean(data[i++]);
                this.FireTxReturn = Convert.ToBoolean(data[i++]);
                this.FireRelayAs = Convert.ToBoolean(data[i++]);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralOptionsDataModel"/> class.
        /// </summary>
        /// <param name="jsonString">The json string.</param>
        public GeneralOptionsDataModel(string jsonString)
        {
            // PopulateObject writes only the keys present in the JSON onto this instance, so
            // missing keys keep the initializer defaults.
            JsonConvert.PopulateObject(jsonString, this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralOptionsDataModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public GeneralOptionsDataModel(DataAccess.EntityModel model) : base(model)
        {
        }

        /// <summary>
        /// Gets the json string.
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            string strJson = string.Empty;

            // Json.NET serializes every public property, including those marked SQLite.Ignore such
            // as LanguagesSupported and ListofTimers.
            strJson = JsonConvert.SerializeObject(this);

            return strJson;
        }

        /// <summary>
        /// Gets the general options bytes.
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes(PanelSoftware ps)
        {
            // The working buffer is 256 bytes plus the UTF-8 length of the four strings. It is
            // trimmed to the used length at the end.
            byte[] reqBytes = new byte[256 + Encoding.UTF8.GetByteCount(SiteName ?? string.Empty)
                + Encoding.UTF8.GetByteCount(PhoneNo ?? string.Empty)
                + Encoding.UTF8.GetByteCount(Location ?? string.Empty)
                + Encoding.UTF8.GetByteCount(ProjectNo ?? string.Empty)];

            // Apart from the string contents the frame holds at most 50 bytes, so the 256 spare
            // bytes always cover it. Array.Resize at the end cuts the buffer to the cursor.
            int i = 0;
            //// Command container 
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            // The received frame starts with four command bytes and two skipped bytes, but this
            // one starts with two zero bytes, so every later field sits four positions earlier
            // than in the received layout.
            reqBytes[i++] = this.GetSetupOptions();
            // The test time is sent as total minutes, high byte first; for example, Hours 1 and
            // Mins 30 give 90, written as 0x00 then 0x5A.
            int timeinmins = (Hours * 60) + Mins;
            reqBytes[i++] = this.GetMSB(timeinmins);
            reqBytes[i++] = this.GetLSB(timeinmins);
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = Convert.ToByte(this.NoRepeaters);
            reqBytes[i++] = Convert.ToByte(this.NextServiceDate.Day);
            reqBytes[i++] = Convert.ToByte(this.NextServiceDate.Month);
            // Keeps the last two digits of the year text, which needs at least four characters;
            // the parser adds 2000 back.
            reqBytes[i++] = Convert.ToByte(this.NextServiceDate.Year.ToString().Substring(2, 2));
            // Each two-byte value is written high byte first, and values above 65535 lose their
            // upper bits.
            reqBytes[i++] = this.GetMSB(this.DelayT1);
            reqBytes[i++] = this.GetLSB(this.DelayT1);
            reqBytes[i++] = this.GetMSB(this.DelayT2);
            reqBytes[i++] = this.GetLSB(this.DelayT2);
            reqBytes[i++] = this.GetMSB(this.VerificationT1);
            reqBytes[i++] = this.GetLSB(this.VerificationT1);
            reqBytes[i++] = this.GetMSB(this.VerificationT2);
            reqBytes[i++] = this.GetLSB(this.VerificationT2);
            // Written as length-prefixed UTF-8, as the parser expects; a null string is written as
            // length zero.
            SetStringtobyte(ref reqBytes, ref i, SiteName);
            SetStringtobyte(ref reqBytes, ref i, PhoneNo);
            reqBytes[i++] = (byte)0; //Buzzer Disable
            // Sends the 1-based position of enuPanelLanguage in LanguagesSupported, not
            // SelectedLang.
            reqBytes[i++] = Convert.ToByte(GetSelectedLanguage(this.enuPanelLanguage));
            reqBytes[i++] = 0; // Display hold time
            reqBytes[i++] = Convert.ToByte(this.SndrGrpDisable);
            reqBytes[i++] = Convert.ToByte(this.AutomaticResound);
            reqBytes[i++] = Convert.ToByte(this.ExtendedPSU);
            reqBytes[i++] = Convert.ToByte(this.ZoneLEDs);

            SetStringtobyte(ref reqBytes, ref i, Location);
            SetStringtobyte(ref reqBytes, ref i, ProjectNo);
            reqBytes[i++] = Convert.ToByte(this.AccessTimeout);
            reqBytes[i++] = Convert.ToByte(this.NoFault);
            reqBytes[i++] = (byte)0; // SysOP Active
            reqBytes[i++] = Convert.ToByte(this.Stage);
            reqBytes[i++] = Convert.ToByte(this.DefaultSndrMode);
            reqBytes[i++] = Convert.ToByte(this.IssysIOcardSND);
            reqBytes[i++] = Convert.ToByte(this.FatFBFFitted);
            reqBytes[i++] = Convert.ToByte(SysIOSounder2);
            reqBytes[i++] = Convert.ToByte(this.VDSLED);
            reqBytes[i++] = Convert.ToByte(this.FireTxActn);
            reqBytes[i++] = Convert.ToByte(this.LatchFireTxActn);
            reqBytes[i++] = this.GetMSB(this.FireTxResistance);
            reqBytes[i++] = GetLSB(this.FireTxResistance);
            reqBytes[i++] = Convert.ToByte(this.enuSerialprotocal);
            reqBytes[i++] = Convert.ToByte(this.FireTxLED);
            reqBytes[i++] = Convert.ToByte(this.FireTxDsblMode);
            // Protocol 5.7 or later, such as 5.7 or 6.0, gets the five extra fields. Version 5.6,
            // any lower version or a null ps ends the frame after FireTxDsblMode.
            if (ps != null && (ps.MajorProtocolVersion > 5 || (ps.MajorProtocolVersion == 5 && ps.MinorProtocolVersion >= 7)))
            {
                reqBytes[i++] = Convert.ToByte(this.InhibitTimeout);
                reqBytes[i++] = Convert.ToByte(this.enumFireTx);
                reqBytes[i++] = Convert.ToByte(this.ProgRelay);
                reqBytes[i++] = Convert.ToByte(this.FireTxReturn);
                reqBytes[i++] = Convert.ToByte(this.FireRelayAs);
            }
            Array.Resize(ref reqBytes, i);
            return reqBytes;
        }

        /// <summary>
        /// Returns 1 when the list has one entry or none; otherwise it returns the 1-based index,
        /// so the second entry gives 2 and a language missing from the list gives 0. A null list
        /// throws NullReferenceException.
        /// </summary>
        private int GetSelectedLanguage(PanelLanguage enuPanelLanguage)
        {
            int selectedIndex = 1;
            if (LanguagesSupported.Count > 1)
            {
                selectedIndex = this.LanguagesSupported.IndexOf(enuPanelLanguage) + 1;
            }
            return selectedIndex;
        }
        /// <summary>
        /// Gets the hand shake bytes.
        /// </summary>
        /// <returns></returns>
        public byte[] GetHandShakeBytes()
        {
            // A new array is built on every call, so callers may change the returned bytes without
            // affecting later calls.
            byte[] reqBytes = new byte[]
            { 1,0,202,87,160,253,241,1,0,202,87,160,253,241,1,0,202,87,160,253,241,1,0,202};

            return reqBytes;
        }
        private void SetStringtobyte(ref byte[] Req1, ref int i, string strValue)
        {
            if (strValue == null) strValue = string.Empty;
            Byte[] strbyte = Encoding.UTF8.GetBytes(strValue);
            // Convert.ToByte throws OverflowException when the encoded text exceeds 255 bytes,
            // because the length must fit in one byte.
            Req1[i++] = Convert.ToByte(strbyte.Length);
            foreach (var byt in strbyte)
            {
                Req1[i++] = byt;
            }
        }

        /// <summary>
        /// Gets the panel capabilities bytes.
        /// </summary>
        /// <returns></returns>
        public byte[] GetPanelCapabilitiesBytes()
        {
            // Builds 22 bytes: a zero, the enumLoops value twice, then nineteen zeros. The
            // 100-byte buffer is then trimmed to that length.
            byte[] reqBytes = new byte[100];

            int i = 0;
            //// Command container 
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = Convert.ToByte(this.enumLoops);
            reqBytes[i++] = Convert.ToByte(this.enumLoops);
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;
            reqBytes[i++] = (byte)0;

            Array.Resize(ref reqBytes, i);
            return reqBytes;
        }

        /// <summary>
        /// Gets the new connection bytes.
        /// </summary>
        /// <returns></returns>
        public byte[] GetNewConnectionBytes()
        {
            byte[] reqBytes = new byte[100];

            int i = 0;
            //// Command container 
            reqBytes[i++] = Convert.ToByte(this.enuBaudrate);
            Array.Resize(ref reqBytes, i);
            return reqBytes;
        }

        /// <summary>
        /// Gets the MSB.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private byte GetMSB(int value)
        {
            // Takes bits 8 to 15; for example, 300 gives 0x01 here while GetLSB gives 0x2C, and
            // CombineLSBandMSB turns the pair back into 300.
            byte m = (byte)((value >> 8) & 0xFF);
            return m;
        }

        /// <summary>
        /// Gets the LSB.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private byte GetLSB(int value)
        {
            byte l = (byte)(value & 0xFF);
            return l;
        }

        /// <summary>
        /// Combines the LSB and MSB.
        /// </summary>
        /// <param name="msb">The MSB.</param>
        /// <param name="lsb">The LSB.</param>
        /// <returns></returns>
        private int CombineLSBandMSB(byte msb, byte lsb)
        {
            int value = lsb + (msb << 8);
            return value;
        }

        /// <summary>
        /// Parses the test time.
        /// </summary>
        /// <param name="lsb">The LSB.</param>
        /// <param name="msb">The MSB.</param>
        private void ParseTestTime(byte lsb, byte msb)
        {
            // Splits total minutes into hours and remainder; for example, 150 gives Hours 2 and
            // Mins 30.
            int time = CombineLSBandMSB(msb, lsb);
            Hours = time / 60;
            Mins = time - Hours * 60;
        }

        /// <summary>
        /// Gets the setup options.
        /// </summary>
        /// <returns></returns>
        private byte GetSetupOptions()
        {
            // Bits 0, 2, 3, 5 and 6 carry DateFormat, DeviceBlinking, RemoteControl,
            // LogDiagnostics and AutoTest, and bits 1, 4 and 7 are sent as zero. For example,
            // DateFormat and AutoTest set give 1 + 64 = 65.
            BitArray bits = new BitArray(8);
            bits.Set(0, DateFormat);
            bits.Set(1, false);
            bits.Set(2, DeviceBlinking);
            bits.Set(3, RemoteControl);
            bits.Set(4, false);
            bits.Set(5, LogDiagnostics);
            bits.Set(6, AutoTest);
            bits.Set(7, false);

            byte value = 0;

            for (int i = 0; i < 8; i++)
            {
                if (bits[i])
                {
                    value |= (byte)(1 << i);
                }
            }
            return value;
        }

        /// <summary>
        /// Sets the setup options.
        /// </summary>
        /// <param name="data">The data.</param>
        private void SetSetupOptions(byte data)
        {
            // BitArray numbers bits from the least significant bit of the byte, which matches
            // GetSetupOptions; bits 1, 4 and 7 are ignored.
            BitArray bits = new BitArray(new byte[] {
                    data
                });

            DateFormat = bits.Get(0);
            DeviceBlinking = bits.Get(2);
            RemoteControl = bits.Get(3);
            LogDiagnostics = bits.Get(5);
            AutoTest = bits.Get(6);
        }
    }
}
