using System;

namespace PrintHub.Views
{
    /// <summary>
    ///     Helper class for drawing arcs
    /// </summary>
    public class ArcHelper
    {
        /// <summary>
        ///     Calculates the radians value based on the angle
        /// </summary>
        /// <returns>
        ///     the given angle in Radians
        /// </returns>
        public static double AngleToRadians(double angle)
        {
            // Adds one turn to negatives, so -90 becomes 270.
            angle = angle < 0 ? angle + 360 : angle;
            // Reduces to one turn first: 450 becomes 90, giving π/2.
            var radians = angle % 360 * Math.PI / 180;
            return radians;
        }
    }
}
