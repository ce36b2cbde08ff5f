using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows;
using PrinterLibrary;
using PrintHub.Model.Instructions;
using PrintHub.Properties;

namespace PrintHub.Model {
  /// <summary>
  /// This is a UI Helper Class to deal with printer errors.
  /// </summary>
  public class PrinterErrorUI : INotifyPropertyChanged {
    /// <summary>
    /// This default is always overwritten by the constructor.
    /// </summary>
    private ErrorPriority _priority = ErrorPriority.High;

    /// <summary>
    /// Initializes a new instance of the <see cref="PrinterErrorUI" /> class.
    /// </summary>
    /// <param name="descriptor">The descriptor.</param>
    /// <param name="fromPrinter">The printer that raised the error.</param>
    internal PrinterErrorUI(PrinterError descriptor, ITorlafenPrinter fromPrinter) {
      this.ErrorPrinter = fromPrinter;
      this.InternalError = descriptor;
      // InternalError must be set first because Descriptor reads it. The key is the enum name plus
      // "Title", e.g. PaperOut gives "PaperOutTitle". A missing resource falls back to the enum
      // name.
      this.Title = this.ErrorResources.GetString(string.Format("{0}Title", this.Descriptor)) ?? this.Descriptor;

      // There is no fallback, so this is null when the resource is missing; the text concatenation
      // later treats null as empty.
      this.Description = this.ErrorResources.GetString(string.Format("{0}Desc", this.Descriptor));

      // This relies on enum order: values below AlignmentNeeded are Low, and AlignmentNeeded and
      // everything after it are High.
      this.Priority = descriptor < PrinterError.AlignmentNeeded ? ErrorPriority.Low : ErrorPriority.High;
    }

    private ITorlafenPrinter ErrorPrinter { get; }

    public event PropertyChangedEventHandler PropertyChanged;

    public string Description { get; }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public InstructionSet Solution {
      // The set is rebuilt on every read from the current InternalError. Title and Description
      // still come from the error given at construction.
      get { return this.GetSolution(this.InternalError, this.ErrorPrinter); }
    }

    public string Title { get; }

    /// <summary>
    /// Gets or sets the internal state.
    /// </summary>
    /// <value>
    /// The state.
    /// </value>
    public PrinterError InternalError { get; set; }

    /// <summary>
    /// Gets or sets the priority.
    /// </summary>
    /// <value>
    /// The priority.
    /// </value>
    public ErrorPriority Priority {
      get { return this._priority; }
      set {
        this._priority = value;
        this.OnPropertyChanged(nameof(this.Priority));
      }
    }

    /// <summary>
    /// Gets the descriptor.
    /// </summary>
    /// <value>
    /// The descriptor.
    /// </value>
    private string Descriptor {
      get { return this.InternalError.ToString(); }
    }

    /// <summary>
    /// Gets the error resources.
    /// </summary>
    /// <value>
    /// The error resources.
    /// </value>
    private ResourceManager ErrorResources {
      get { return ErrorResource.ResourceManager; }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
      Justification = "Only used for giving instructions for each error.")]
    private InstructionSet GetSolution(PrinterError error, ITorlafenPrinter printer) {
      string instructions = null;
      InstructionSet changeCartridge = null;
      InstructionAction suppressAlign = null;
      bool mayContainJobs = false;

      // Any error without a case throws ArgumentOutOfRangeException, so a new PrinterError value
      // needs a case here before Solution is read.
      switch(error) {
        case PrinterError.AlignmentNeeded: {
          changeCartridge = PrinterInstructions.GetAlignInstructions(printer);
          // The second delegate suppresses the alignment request; the third ties the action to
          // printer.CanSendCommands.
          suppressAlign = new InstructionAction(
            "Suppress Alignment",
            () => printer.Cartridge.SetSuppressAlignmentNeeded(true),
            () => printer.CanSendCommands);
          instructions = InstructionResource.AlignmentNeeded;
          break;
        }
        case PrinterError.AmbientTempOutOfRange:
        case PrinterError.InvalidCartridge:
        case PrinterError.ModelNumberError:
        case PrinterError.BufferOverrunError:
        case PrinterError.CarrierServoError:
        case PrinterError.FeedServoError: {
          instructions = InstructionResource.RestartAndCall;
          break;
        }

        case PrinterError.PaperJam:
        case PrinterError.CarrierStall:
        case PrinterError.FeedStall:
        case PrinterError.CutterError:
        case PrinterError.LifterSystemError:
        case PrinterError.PrintImageOutOfBounds: {
          instructions = InstructionResource.RemoveObstruction;
          break;
        }

        case PrinterError.InkEmpty:
        case PrinterError.MissingCartridge:
        case PrinterError.PenTypeError:
        case PrinterError.PenDataError: {
          // These stop the job, which may stay queued, so a Cancel All Jobs step is added.
          mayContainJobs = true;
          changeCartridge = PrinterInstructions.GetChangeCartridgeInstructions(printer);
          instructions = InstructionResource.ChangeCartridge;
          break;
        }

        case PrinterError.PenShort:
        case PrinterError.InkLow:
        case PrinterError.DisplayInkLow: {
          changeCartridge = PrinterInstructions.GetChangeCartridgeInstructions(printer);
          instructions = InstructionResource.ChangeCartridge;
          break;
        }

        case PrinterError.EndOfRoll:
        case PrinterError.PaperOut: {
          instructions = InstructionResource.ChangeMedia;
          mayContainJobs = true;
          break;
        }

        case PrinterError.TofEdgeSensingError: {
          instructions = InstructionResource.MatchSensorMode;
          break;
        }

        default:
          throw new ArgumentOutOfRangeException(nameof(error), error, null);
      }

      // Every extra hangs off the single step tips[0]. They are added in order: cartridge
      // instructions, suppress alignment, then cancel jobs.
      var tips = new InstructionSet("Error Helper") {
        new InstructionStep(this.Title) {
          // Description, a blank line, then the instruction text.
          Text = this.Description + Environment.NewLine + Environment.NewLine + instructions,
          Button = Buttons.OK
        }
      };

      if(changeCartridge != null) {
        tips[0].Add(new InsertInstruction(changeCartridge.Title, changeCartridge));
      }

      if(suppressAlign != null) {
        tips[0].Add(suppressAlign);
      }

      if(mayContainJobs) {
        // This runs CancelAllJobs; the last delegate ties it to IsJobsInQueue.
        tips[0].Add(new InsertInstruction("Cancel All Jobs", PrinterInstructions.GetFinalizeCancelJobsInstructions(),
          printer.LocalQueue.CancelAllJobs, () => printer.LocalQueue.IsJobsInQueue));
      }

      return tips;
    }

    /// <summary>
    /// Used to announce a property change.
    /// </summary>
    /// <param name="propertyName">The name of my property here.</param>
    private void OnPropertyChanged(string propertyName) {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
