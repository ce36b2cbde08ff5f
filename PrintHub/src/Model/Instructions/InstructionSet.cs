using System;
using System.Collections.ObjectModel;

namespace PrintHub.Model.Instructions
{
    /// <summary>
    /// Steps the user walks through one at a time; past the last step there is no current step.
    /// </summary>
    public class InstructionSet : Collection<InstructionStep>
    {
        private int _current;

        public InstructionSet(string title)
        {
            Title = title;
        }

        public event EventHandler CurrentStepChanged;

        public bool CanBack => _current > 0;

        public bool CanNext => CurrentStep != null;

        public InstructionStep CurrentStep => _current < Count ? this[_current] : null;

        public string Title { get; }

        public void Back()
        {
            if (!CanBack) return;
            _current--;
            CurrentStepChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Puts the steps of another set right after the current step.
        /// </summary>
        public void InsertAfterCurrent(InstructionSet steps)
        {
            for (var i = 0; i < steps.Count; i++)
                Insert(_current + 1 + i, steps[i]);
        }

        public void Next()
        {
            if (!CanNext) return;
            _current++;
            CurrentStepChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, InstructionStep item)
        {
            item.Set = this;
            base.InsertItem(index, item);
        }
    }
}
