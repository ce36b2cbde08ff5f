using System.Collections.Generic;

namespace PrintHub.Model.Instructions
{
    /// <summary>
    /// One step: its text, picture, buttons and the actions it offers.
    /// </summary>
    public class InstructionStep
    {
        public InstructionStep(string title)
        {
            Title = title;
        }

        public Buttons Button { get; set; } = Buttons.Next | Buttons.Back | Buttons.Cancel;

        public string ImageSource { get; set; }

        public IList<ActionBase> PossibleActions { get; } = new List<ActionBase>();

        public string Text { get; set; }

        public string Title { get; }

        /// <summary>
        /// The set this step is in.
        /// </summary>
        public InstructionSet Set { get; internal set; }

        public void Add(ActionBase action)
        {
            action.Step = this;
            PossibleActions.Add(action);
        }
    }
}
