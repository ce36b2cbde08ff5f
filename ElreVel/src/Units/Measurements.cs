using System;
using System.Linq;

namespace ElreVel.Units
{
    /// <summary>
    /// Unit helpers for label sizes. Results of pixel conversions depend on the dpi passed with
    /// each call.
    /// </summary>
    public static class UnitConversions
    {
        /// <summary>
        /// Gets conversion function between measurements, where unitFrom takes dpi into account and unitTo doesn't
        /// </summary>
        /// <param name="unitFrom"></param>
        /// <param name="unitTo"></param>
        /// <returns></returns>
        public static Func<double, int, double> GetPixelConversion(Measurement unitFrom, Measurement unitTo)
        {
            switch(unitFrom)
            {
                case Measurement.Inches:
                    return InchesToPixels;
                case Measurement.Millimeters:
                    return MMToPixels;
                case Measurement.Pixels when unitTo == Measurement.Millimeters:
                    return PixelsToMM;
                case Measurement.Pixels when unitTo == Measurement.Inches:
                    return PixelsToInches;
                default:
                    // Covers pixels to pixels and every undefined pair; dpi is ignored.
                    return (d, dpi) => d;
            }
        }

        /// <summary>
        /// Gets conversion function between two metric systems. Doesn't support conversion to or from pixels.
        /// </summary>
        /// <param name="unitFrom"></param>
        /// <param name="unitTo"></param>
        /// <returns></returns>
        public static Func<double, double> GetStandardConversion(Measurement unitFrom, Measurement unitTo)
        {
            // Any pair involving pixels, or a unit to itself, returns the value unchanged.
            var Identity = new Func<double, double>(d => d);

            switch (unitFrom)
            {
                case Measurement.Millimeters when unitTo == Measurement.Inches:
                    return MMToInches;
                case Measurement.Inches when unitTo == Measurement.Millimeters:
                    return InchesToMM;
                default:
                    return Identity;
            }
        }

        /// <summary>
        /// Converts inches to MM using conversion factor: 1 inch = 25.4 mm
        /// </summary>
        /// <param name="inches"></param>
        /// <returns></returns>
        public static double InchesToMM(double inches)
        {
            return inches * 25.4;
        }

        /// <summary>
        /// Converts mm to inches in usin conversion factor 1 inch = 25.4 mm
        /// </summary>
        /// <param name="mm"></param>
        /// <returns></returns>
        public static double MMToInches(double mm)
        {
            return mm / 25.4;
        }

        /// <summary>
        /// Convert inches to pixels using DPI as the conversion factor
        /// </summary>
        /// <param name="inches"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static double InchesToPixels(double inches, int dpi)
        {
            // The result is rounded to whole pixels using the default midpoint-to-even rule, so
            // 0.5 in at 201 dpi gives 100.5 and then 100.
            return Math.Round(inches * dpi,0);
        }

        /// <summary>
        /// Converts Pixels to Inches using the given DPI
        /// </summary>
        /// <param name="pixels"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static double PixelsToInches(double pixels, int dpi)
        {
            // This is floating-point division, so a dpi of zero gives infinity, or NaN for zero
            // pixels, rather than an exception.
            return pixels / dpi;
        }

        /// <summary>
        /// Converts mm to pixels using using given dpi as the conversion factor and converting through inches as an intermediate measurement
        /// < 1 inch = 25.4 mm >
        /// </summary>
        /// <param name="mm"></param>
        /// <returns></returns>
        public static double MMToPixels(double mm, int dpi)
        {
            // For example, 25.4 mm at 300 dpi is 1 inch, which gives 300 px.
            return InchesToPixels(MMToInches(mm), dpi);
        }

        /// <summary>
        /// Converts pixels to mm using given dpi as the conversion factor
        /// </summary>
        /// <param name="pixels"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static double PixelsToMM(double pixels, int dpi)
        {
            // This result is not rounded, so 150 px at 300 dpi gives exactly 12.7 mm.
            return InchesToMM(PixelsToInches(pixels, dpi));
        }
    }

    public enum Measurement {Millimeters, Inches, Pixels}
}
