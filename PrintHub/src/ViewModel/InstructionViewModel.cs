/*
 * Drives a step-by-step instruction window for a printer. It wraps an InstructionSet, exposes the
 * current step, its buttons and its actions, and forwards Next and Back to the set. When the set's
 * step changes, it refreshes the commands and the bound properties and closes itself once no step
 * is left. When the printer status changes, it refreshes NextEnabled and the step's actions. Close
 * removes both event handlers and marks the window controller done.
 */
using System;
using ElreVel.Logging;
using ElreVel.UI.WPF;
using ElreVel.UI.WPF.Command;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrintHub.Model;
using PrintHub.Model.Instructions;

namespace PrintHub.ViewModel
{
   public class InstructionViewModel : ViewModelBase, IControlWindow
   {
      private readonly ITrace _trace = TracerST.Instance;
      /// <summary>
      /// Builds one sample step for preview; Controller, CurrentPrinter and all three commands stay
      /// null in this case.
      /// </summary>
      public InstructionViewModel()
      {
         Instructions = new InstructionSet("Test Instructions. gjpy")
         {
            new InstructionStep("Test Instructions. gjpy")
                                {
                                   ImageSource = "../../Images/Instructions/InstallStock2.png",
                                   Button = Buttons.Cancel | Buttons.Next | Buttons.OK | Buttons.Back
                                        }
         };
         Instructions[0].Add(new InstructionAction("Some Action", () => true, null));
      }

      public InstructionViewModel(ITorlafenPrinter printer, InstructionSet set)
      {
         Instructions = set;
         CurrentPrinter = printer;
         // The window title is taken from the set and updated again on every step change.
         Controller = new WindowSettingsController(Instructions?.Title)
         {
            ResizeMode = System.Windows.ResizeMode.NoResize,
            SizeToContent = System.Windows.SizeToContent.WidthAndHeight
         };

         NextCommand = new RelayCommand(obj => Next(), obj => HasNext);
         BackCommand = new RelayCommand(obj => Back(), obj => HasBack);
         CloseCommand = new RelayCommand(obj => Close());
         // The printer and the set hold a reference back to this view model until Close
         // unsubscribes it.
         CurrentPrinter.StatusChanged += Printer_StatusChanged;
         Instructions.CurrentStepChanged += Instructions_CurrentStepChanged;
      }

      /// <summary>
      /// Shows the solution steps attached to a printer error.
      /// </summary>
      public InstructionViewModel(ITorlafenPrinter printer, PrinterErrorUI error) : this(printer, error.Solution)
      {
      }
      #region Properties
      public System.Collections.Generic.IList<ActionBase> Actions => CurrentStep?.PossibleActions;

      public RelayCommand BackCommand { get; }
      public RelayCommand CloseCommand { get; }

      public InstructionStep CurrentStep => Instructions?.CurrentStep;

      /// <summary>
      /// Each button flag reads false when there is no current step, for example after the last
      /// step.
      /// </summary>
      public bool HasBack => CurrentStep?.Button.HasFlag(Buttons.Back) == true;

      public bool HasCancel => CurrentStep?.Button.HasFlag(Buttons.Cancel) == true;

      public bool HasNext => CurrentStep?.Button.HasFlag(Buttons.Next) == true;

      public bool HasOK => CurrentStep?.Button.HasFlag(Buttons.OK) == true;

      public RelayCommand NextCommand { get; }

      /// <summary>
      /// Refreshed on printer status changes only, not on step changes.
      /// </summary>
      public bool NextEnabled => Instructions.CanNext;

      public WindowSettingsController Controller { get; }
      #endregion
      public void Back()
      {
         // The old title is read before moving; the new step can be null at the end of the set,
         // hence the null check on the second log line.
         _trace.Info("Go to previous Instruction - Old: " + CurrentStep.Title);
         Instructions.Back();
         _trace.Info("New: " + CurrentStep?.Title);
      }

      public void Next()
      {
         _trace.Info("Go to next Instruction - Old: " + CurrentStep.Title);
         Instructions.Next();
         _trace.Info("New: " + CurrentStep?.Title);
      }

      private bool AskIsDone()
      {
         // True once the set has moved past its last step and has no current step left.
         return Instructions != null && CurrentStep == null;
      }

      private void Close()
      {
         CurrentPrinter.StatusChanged -= Printer_StatusChanged;
         Instructions.CurrentStepChanged -= Instructions_CurrentStepChanged;
         Controller.IsDone = true;
      }

      private void Instructions_CurrentStepChanged(object sender, EventArgs e)
      {
         // Closing happens before the notifications below, so bindings still refresh to the empty
         // step.
         if (AskIsDone())
            Close();

         // Re-evaluating the commands makes them read HasNext and HasBack for the new step.
         CloseCommand.RaiseCanExecuteChanged();
         NextCommand.RaiseCanExecuteChanged();
         BackCommand.RaiseCanExecuteChanged();

         OnPropertyChanged(nameof(CurrentStep));
         OnPropertyChanged(nameof(HasBack));
         OnPropertyChanged(nameof(HasNext));
         OnPropertyChanged(nameof(HasOK));
         OnPropertyChanged(nameof(HasCancel));
         OnPropertyChanged(nameof(Actions));

         Controller.Title = Instructions?.Title;
      }

      private void Printer_StatusChanged(object sender, EventArgs e)
      {
         OnPropertyChanged(nameof(NextEnabled));
         // Each action of the current step re-evaluates itself against the new printer state.
         foreach (var action in Actions)
            action.Update();
      }
      private ITorlafenPrinter CurrentPrinter { get; }

      private InstructionSet Instructions { get; }
   }
}
