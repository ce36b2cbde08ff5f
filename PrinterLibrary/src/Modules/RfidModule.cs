using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PrinterLibrary.Status_Interfaces;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The RFID encoder of a printer: antenna, field strength, moving the label, reading and
    /// writing tags.
    /// </summary>
    public interface IRfidModule
    {
        /// <summary>
        /// Distance of the antenna from the top of form, in inches.
        /// </summary>
        double AntennaPosition { get; }

        /// <summary>
        /// Where the current label's tag is, relative to the antenna.
        /// </summary>
        double RelativeTagLocation { get; }

        int GetFieldStrength();
        bool MoveTag(double moveInches);
        bool MoveTagTo(double relativeLocation);
        bool MoveTagToRfidLocation();
        IEnumerable<HexString> ReadEpcTag(int attempts);
        IEnumerable<HexString> ReadTag(Segment segment, int startByte, int numberOfBytes, int attempts);
        bool SetAntennaPosition(double inchOffset);
        bool SetFieldStrength(int strength);
        bool WriteEpcTag(HexString hexDataToWrite, int attempts);
        bool WriteTag(Segment segment, HexString hexDataToWrite, int startByte, int numberOfBytes, int attempts);
    }

    /// <summary>
    /// The encoder's commands travel on the printer's connection as ESC * r followed by ASCII
    /// text, such as "FS?" or "WR=Data,0,-1,4869", and the encoder answers in ASCII: a value, a
    /// comma-separated list of tags, "OK" or "ERR".
    /// </summary>
    public class RfidModule : PrinterModule<IRfidStatus>, IRfidModule
    {
        private const int MaxReplyLength = 512;
        private static readonly byte[] CommandPrefix = { 0x1b, 0x2a, 0x72 };

        public RfidModule(IRfidStatus status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        public double AntennaPosition => double.Parse(Ask("AP?"), CultureInfo.InvariantCulture);

        public double RelativeTagLocation => double.Parse(Ask("LOC?"), CultureInfo.InvariantCulture);

        /// <summary>
        /// Tag data is written in whole 16-bit words, four hexadecimal characters each.
        /// </summary>
        public static bool IsCharacterCountValid(HexString data)
        {
            return data.Value.Length > 0 && data.Value.Length % 4 == 0;
        }

        /// <summary>
        /// Pads the data with zeros to whole words.
        /// </summary>
        public static HexString FixHexData(HexString data)
        {
            var length = Math.Max(4, (data.Value.Length + 3) / 4 * 4);
            return HexString.FromRawHex(data.Value.PadRight(length, '0'));
        }

        public int GetFieldStrength()
        {
            return int.Parse(Ask("FS?"), CultureInfo.InvariantCulture);
        }

        public bool MoveTag(double moveInches)
        {
            return Ask(FormattableString.Invariant($"MV={moveInches}")) == "OK";
        }

        public bool MoveTagTo(double relativeLocation)
        {
            return Ask(FormattableString.Invariant($"MT={relativeLocation}")) == "OK";
        }

        public bool MoveTagToRfidLocation()
        {
            return Ask("RFID") == "OK";
        }

        public IEnumerable<HexString> ReadEpcTag(int attempts)
        {
            return ReadTag(Segment.Data, 0, -1, attempts);
        }

        /// <summary>
        /// Reads every tag in the field; an encoder that refuses each attempt raises
        /// RfidException.
        /// </summary>
        public IEnumerable<HexString> ReadTag(Segment segment, int startByte, int numberOfBytes, int attempts)
        {
            for (var attempt = 0; attempt < attempts; attempt++)
            {
                var reply = Ask($"RD={segment},{startByte},{numberOfBytes}");
                if (reply != "ERR")
                    return reply.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(HexString.FromRawHex).ToList();
            }
            throw new RfidException($"Tag could not be read in {attempts} attempts.");
        }

        public bool SetAntennaPosition(double inchOffset)
        {
            return Ask(FormattableString.Invariant($"AP={inchOffset}")) == "OK";
        }

        public bool SetFieldStrength(int strength)
        {
            return Ask($"FS={strength}") == "OK";
        }

        public bool WriteEpcTag(HexString hexDataToWrite, int attempts)
        {
            return WriteTag(Segment.Data, hexDataToWrite, 0, -1, attempts);
        }

        public bool WriteTag(Segment segment, HexString hexDataToWrite, int startByte, int numberOfBytes, int attempts)
        {
            for (var attempt = 0; attempt < attempts; attempt++)
            {
                if (Ask($"WR={segment},{startByte},{numberOfBytes},{hexDataToWrite}") == "OK")
                    return true;
            }
            return false;
        }

        private string Ask(string command)
        {
            var reply = Connection.Request(CommandPrefix.Concat(Encoding.ASCII.GetBytes(command)).ToArray(), MaxReplyLength);
            if (reply == null)
                throw new ConnectionErrorException($"The printer did not answer the RFID command {command}.");
            return Encoding.ASCII.GetString(reply).Trim();
        }
    }
}
