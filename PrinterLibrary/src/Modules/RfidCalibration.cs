using System;
using System.Collections.Generic;
using System.Linq;
using ElreVel.Logging;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// What the encoder found with the tag at one location.
    /// </summary>
    public class RfidCalibrationPoint
    {
        public RfidCalibrationPoint(double location, int tagsFound)
        {
            Location = location;
            TagsFound = tagsFound;
        }
        public double Location { get; }
        public int TagsFound { get; }
    }

    /// <summary>
    /// Finds where the encoder reads the tag: moves the label in small steps around the antenna
    /// position, reads at each one and sets the antenna position to the middle of the longest run
    /// of locations where exactly one tag answered.
    /// </summary>
    public class RfidCalibration
    {
        public const double SearchDistance = 0.5;
        public const double Step = 0.05;
        private readonly IHaveRfid _printer;
        private readonly ITrace _trace;

        public RfidCalibration(IHaveRfid printer, ITrace trace)
        {
            _printer = printer;
            _trace = trace;
        }

        /// <summary>
        /// The locations of the last calibration, or null before one ran.
        /// </summary>
        public IList<RfidCalibrationPoint> CalibrationResult { get; private set; }

        public bool Calibrate()
        {
            var rfid = _printer.RfidModule;
            var start = rfid.AntennaPosition;
            var points = new List<RfidCalibrationPoint>();
            var steps = (int)Math.Round(2 * SearchDistance / Step);
            for (var i = 0; i <= steps; i++)
            {
                var location = Math.Round(start - SearchDistance + i * Step, 3);
                var tags = rfid.MoveTagTo(location) ? rfid.ReadEpcTag(1).Count() : 0;
                points.Add(new RfidCalibrationPoint(location, tags));
            }
            CalibrationResult = points;

            var best = new List<RfidCalibrationPoint>();
            var run = new List<RfidCalibrationPoint>();
            foreach (var point in points)
            {
                run = point.TagsFound == 1 ? run.Concat(new[] { point }).ToList() : new List<RfidCalibrationPoint>();
                if (run.Count > best.Count) best = run;
            }
            if (best.Count == 0)
            {
                _trace.Warning("RFID calibration found no location where one tag answers.");
                return false;
            }

            var antenna = Math.Round((best.First().Location + best.Last().Location) / 2, 3);
            _trace.Info($"RFID calibration sets the antenna position from {start} to {antenna}.");
            return rfid.SetAntennaPosition(antenna);
        }
    }
}
