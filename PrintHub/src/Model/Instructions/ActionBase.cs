using System;
using System.ComponentModel;
using ElreVel.UI.WPF.Command;

namespace PrintHub.Model.Instructions
{
    /// <summary>
    /// An action the user can run from an instruction step, possible only while its condition
    /// holds.
    /// </summary>
    public abstract class ActionBase : INotifyPropertyChanged
    {
        private readonly FailableAction _action;
        private readonly Condition _actionPossible;

        protected ActionBase(string actionName, FailableAction action, Condition actionPossible)
        {
            ActionName = actionName;
            _action = action;
            _actionPossible = actionPossible;
            ExecuteCommand = new RelayCommand(obj => Execute(), obj => IsPossible);
        }

        protected ActionBase(string actionName, Action action, Condition actionPossible)
            : this(actionName, action == null ? null : () => { action(); return true; }, actionPossible)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ActionName { get; }

        public RelayCommand ExecuteCommand { get; }

        public bool IsPossible => _actionPossible == null || _actionPossible();

        /// <summary>
        /// The step that shows this action.
        /// </summary>
        public InstructionStep Step { get; internal set; }

        public virtual bool Execute()
        {
            return _action == null || _action();
        }

        /// <summary>
        /// Re-reads the condition after the printer's state changed.
        /// </summary>
        public void Update()
        {
            OnPropertyChanged(nameof(IsPossible));
            ExecuteCommand.RaiseCanExecuteChanged();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
