// STAND-IN: an LX910-family label printer (a device), not the real one. It stands where the
// program plugs PrinterConnection: it answers a status request with a record built from its own
// state, applies the system-page writes and other commands it receives, counts raw jobs as
// prints and holds an RFID tag on each label for the RFID commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PrinterLibrary;

namespace StandIns
{
    public class StandInPrinter : IPrinterConnection
    {
        /// <summary>
        /// Where the encoder really reads a tag, in inches from the top of form.
        /// </summary>
        public const double PhysicalAntenna = 1.2;

        private const double ReadWindow = 0.16;
        private readonly byte[] _factoryPage = new byte[0x30];
        private Dictionary<Segment, string> _tag = NewTag();

        public StandInPrinter()
        {
            _factoryPage[0x11] = 0x00; _factoryPage[0x12] = 0x3c; // pen cap timer 60 s
            _factoryPage[0x13] = 20;   // present time
            _factoryPage[0x14] = 60;   // spit every 30 s, counted in half-seconds
            _factoryPage[0x18] = 0x40; // allowed cartridge OEM 0x4000
            _factoryPage[0x1B] = 0x80; // show alignment needed
            _factoryPage[0x1D] = 1;    // edge scan skip count
            _factoryPage[0x1F] = 25;   // labels per pen wipe
            SystemPage = (byte[])_factoryPage.Clone();
        }

        public bool Online { get; set; } = true;
        /// <summary>Answer status requests with a record whose end byte is wrong.</summary>
        public bool BadFrame { get; set; }
        public char Status { get; set; } = 'I';
        public int ErrorFlags { get; set; }
        public bool AlignmentNeeded { get; set; }
        public bool CartridgeInstalled { get; set; } = true;
        public byte[] SystemPage { get; private set; }
        public string UsbSerial { get; private set; } = "001";
        public uint TotalPrints { get; private set; } = 1000;
        public ulong Spits { get; set; } = 40000000;
        public string FirmwareVersionDate { get; set; } = "0305 12/01/2025 ";
        public ushort STM32Version { get; set; } = 0x0102;
        public bool PaperOutCalibrated { get; private set; }
        public int LabelsFed { get; private set; }
        public List<string> Jobs { get; } = new List<string>();
        public List<byte[]> Commands { get; } = new List<byte[]>();

        public double AntennaPosition { get; private set; } = 1.0;
        public int FieldStrength { get; private set; } = 12;
        public double TagLocation { get; private set; }
        public string TagData(Segment segment) => _tag[segment];

        public bool Send(byte[] command)
        {
            return Request(command, 0) != null;
        }

        public byte[] Request(byte[] command, int maxReplyLength)
        {
            if (!Online) return null;
            Commands.Add(command);
            if (command[0] == 0x1b && command[1] == 0x2a && command[2] == 0x72)
                return Encoding.ASCII.GetBytes(Rfid(Encoding.ASCII.GetString(command, 3, command.Length - 3)));
            if (command[0] == 0x1b && command[1] == 0x2a && command[2] == 0x6d && command[3] == 0x04)
                NextLabel();
            if (command[0] == 0x1b && command[1] == 0x04)
            {
                switch (command[2])
                {
                    case 0x00:
                        Array.Copy(command, 5, SystemPage, command[3], command[4]);
                        break;
                    case 0x03:
                        return Record();
                    case 0x0c:
                        UsbSerial = Encoding.ASCII.GetString(command, 3, 3);
                        break;
                    case 0x15:
                        SystemPage = (byte[])_factoryPage.Clone();
                        break;
                    case 0x19:
                        PaperOutCalibrated = true;
                        break;
                }
            }
            return new byte[0];
        }

        public bool SendRawJob(byte[] data, string jobName)
        {
            if (!Online) return false;
            Jobs.Add(jobName);
            TotalPrints++;
            Spits += 8000;
            NextLabel();
            return true;
        }

        private static Dictionary<Segment, string> NewTag()
        {
            return new Dictionary<Segment, string> { { Segment.Data, "0000" }, { Segment.Program, "0000" } };
        }

        private void NextLabel()
        {
            LabelsFed++;
            _tag = NewTag();
            TagLocation = 0;
        }

        private bool TagInField => Math.Abs(TagLocation - PhysicalAntenna) <= ReadWindow;

        private string Rfid(string command)
        {
            var parts = command.Split('=');
            var value = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "AP?": return AntennaPosition.ToString(CultureInfo.InvariantCulture);
                case "AP": AntennaPosition = double.Parse(value, CultureInfo.InvariantCulture); return "OK";
                case "LOC?": return TagLocation.ToString(CultureInfo.InvariantCulture);
                case "FS?": return FieldStrength.ToString();
                case "FS": FieldStrength = int.Parse(value); return "OK";
                case "MT": TagLocation = double.Parse(value, CultureInfo.InvariantCulture); return "OK";
                case "MV": TagLocation += double.Parse(value, CultureInfo.InvariantCulture); return "OK";
                case "RFID": TagLocation = AntennaPosition; return "OK";
                case "RD":
                {
                    if (!TagInField) return "";
                    var args = value.Split(',');
                    var data = _tag[(Segment)Enum.Parse(typeof(Segment), args[0])];
                    int start = int.Parse(args[1]) * 2, count = int.Parse(args[2]);
                    return count < 0 ? data.Substring(Math.Min(start, data.Length)) : data.PadRight(start + count * 2, '0').Substring(start, count * 2);
                }
                case "WR":
                {
                    if (!TagInField) return "ERR";
                    var args = value.Split(',');
                    var segment = (Segment)Enum.Parse(typeof(Segment), args[0]);
                    int start = int.Parse(args[1]) * 2;
                    var data = _tag[segment].PadRight(start, '0');
                    _tag[segment] = data.Substring(0, start) + args[3] + (data.Length > start + args[3].Length ? data.Substring(start + args[3].Length) : "");
                    return "OK";
                }
                default: return "ERR";
            }
        }

        /// <summary>
        /// The 176-byte status record: 1, length, fields with multi-byte values high byte first,
        /// checksum, 4.
        /// </summary>
        private byte[] Record()
        {
            var r = new byte[176];
            r[0] = 1;
            r[1] = 174;
            r[2] = (byte)'S';
            Encoding.ASCII.GetBytes(FirmwareVersionDate.PadRight(16).Substring(0, 16)).CopyTo(r, 4);
            Encoding.ASCII.GetBytes("AB12").CopyTo(r, 20);
            r[24] = 7;
            Encoding.ASCII.GetBytes(UsbSerial).CopyTo(r, 25);
            r[29] = 0x91;
            r[30] = 1;
            r[31] = SystemPage[0x1B];
            r[32] = 5;
            r[33] = (byte)Status;
            r[34] = (byte)ErrorFlags; r[35] = (byte)(ErrorFlags >> 8); r[36] = (byte)(ErrorFlags >> 16);
            r[37] = SystemPage[0x21];
            r[38] = SystemPage[0x20];
            r[39] = SystemPage[0x13];
            r[40] = SystemPage[0x0D];
            r[41] = SystemPage[0x0E];
            r[42] = SystemPage[0x0F];
            r[43] = SystemPage[0x10];
            Array.Copy(SystemPage, 0x01, r, 44, 8);
            r[53] = (byte)(PaperOutCalibrated ? 0x50 : 0);
            r[54] = 0x03;
            BigEndian(r, 60, TotalPrints, 4);
            foreach (var offset in new[] { 64, 68, 72 })
                BigEndian(r, offset, (uint)(Spits / 4), 4);
            r[79] = (byte)(CartridgeInstalled ? 0x09 : 0x00);
            r[82] = 0x64;
            r[83] = (byte)(AlignmentNeeded ? 1 : 0);
            BigEndian(r, 90, 0x4000, 2);
            r[92] = SystemPage[0x18]; r[93] = SystemPage[0x19];
            r[94] = SystemPage[0x22];
            r[108] = SystemPage[0x11]; r[109] = SystemPage[0x12];
            r[110] = SystemPage[0x14];
            r[111] = SystemPage[0x1A];
            r[116] = SystemPage[0x1F];
            r[120] = 10; r[121] = 20; r[122] = 30;
            BigEndian(r, 124, STM32Version, 2);
            r[127] = SystemPage[0x1D];
            r[175] = (byte)(BadFrame ? 0 : 4);
            return r;
        }

        private static void BigEndian(byte[] record, int offset, uint value, int size)
        {
            for (var i = 0; i < size; i++)
                record[offset + i] = (byte)(value >> (8 * (size - 1 - i)));
        }
    }
}
