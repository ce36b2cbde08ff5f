using System;
using System.Linq;
using System.Text;

namespace PrinterLibrary
{
    /// <summary>
    /// The segment of an RFID tag's memory a command reads or writes.
    /// </summary>
    public enum Segment
    {
        Data,
        Program
    }

    /// <summary>
    /// Data for an RFID tag as upper-case hexadecimal characters; two strings are equal when
    /// their characters are.
    /// </summary>
    public class HexString : IEquatable<HexString>
    {
        private HexString(string hex)
        {
            Value = hex.ToUpperInvariant();
        }

        /// <summary>
        /// The hexadecimal characters.
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Encodes text as the hexadecimal of its ASCII bytes, so "Hi" gives "4869".
        /// </summary>
        public static HexString FromEnglish(string text)
        {
            return new HexString(string.Concat(Encoding.ASCII.GetBytes(text).Select(b => b.ToString("X2"))));
        }

        /// <summary>
        /// Takes characters that are already hexadecimal.
        /// </summary>
        public static HexString FromRawHex(string hex)
        {
            if (hex == null || !hex.All(Uri.IsHexDigit))
                throw new FormatException($"'{hex}' is not hexadecimal data.");
            return new HexString(hex);
        }

        public static bool operator ==(HexString left, object right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(HexString left, object right)
        {
            return !Equals(left, right);
        }

        public bool Equals(HexString other)
        {
            return other != null && other.Value == Value;
        }

        public override bool Equals(object obj)
        {
            return obj is HexString other && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
