/*
 * Wraps a SystemStatus so that it can be shown with a localized label taken from the resource
 * strings. ToString returns that label, so text display of the object shows the translated status.
 * The class does not override Equals, so two instances holding the same Status are different
 * objects and are not equal.
 */
using PrinterLibrary;
using PrintHub.Properties;

namespace PrintHub.Model
{
    public class SystemStatusUI
    {
        public SystemStatusUI(SystemStatus status)
        {
            Status = status;
        }

        public string LocalizedString
        {
            get
            {
                // The seven listed statuses map to their resource strings. Any other value returns
                // an empty string and does not throw.
                switch (Status)
                {
                    case PrinterLibrary.SystemStatus.Busy:
                        {
                            return Resources.Busy;
                        }
                    case PrinterLibrary.SystemStatus.Idle:
                        {
                            return Resources.Idle;
                        }
                    case PrinterLibrary.SystemStatus.Offline:
                        {
                            return Resources.Offline;
                        }
                    case PrinterLibrary.SystemStatus.Paused:
                        {
                            return Resources.Paused;
                        }
                    case PrinterLibrary.SystemStatus.PowerUpCycle:
                        {
                            return Resources.PowerUpCycle;
                        }
                    case PrinterLibrary.SystemStatus.Printing:
                        {
                            return Resources.Printing;
                        }
                    case PrinterLibrary.SystemStatus.Unknown:
                        {
                            return Resources.Unknown;
                        }
                    default:
                        break;
                }
                return "";
            }
        }

        /// <summary>
        /// Only the constructor sets this, so an instance's label never changes after it is
        /// created.
        /// </summary>
        public SystemStatus Status { get; }

        public override string ToString()
        {
            return LocalizedString;
        }
    }
}
