/*
 * Wraps a TOFSensorType so that it can be shown with a localized label and compared by value. The
 * label comes from the resource strings. ToString returns that label, so anything that renders the
 * object as text shows the localized mode name.
 */
using PrinterLibrary;
using PrintHub.Properties;
using System;

namespace PrintHub.Model
{
    public class SensorModeUI
    {
        public SensorModeUI(TOFSensorType type)
        {
            Type = type;
        }

        public string LocalizedName
        {
            get
            {
                // Only three modes have a label, and ThroughMode uses the DieCut resource. Any
                // other value falls through to an empty string.
                switch (Type)
                {
                    case TOFSensorType.ContinuousMode:
                        {
                            return Resources.Continuous;
                        }
                    case TOFSensorType.ThroughMode:
                        {
                            return Resources.DieCut;
                        }
                    case TOFSensorType.ReflectiveMode:
                        {
                            return Resources.Reflective;
                        }
                    default:
                        break;
                }
                return "";
            }
        }

        public TOFSensorType Type { get; }

        /// <summary>
        /// Equality depends only on Type, so two separate wrappers of the same mode count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is SensorModeUI sensorModeUI &&
                   Type == sensorModeUI.Type;
        }

        /// <summary>
        /// The hash also uses only Type, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 2049151605 + Type.GetHashCode();
        }

        public override string ToString()
        {
            return LocalizedName;
        }
    }
}
