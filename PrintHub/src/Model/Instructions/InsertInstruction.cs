using System;

namespace PrintHub.Model.Instructions
{
    /// <summary>
    /// An action that leads the user through another set of steps, put right after the current
    /// step, and may run an action of its own first.
    /// </summary>
    public class InsertInstruction : ActionBase
    {
        public InsertInstruction(string actionName, InstructionSet instructions, Action action = null, Condition actionPossible = null)
            : base(actionName, action, actionPossible)
        {
            Instructions = instructions;
        }

        public InstructionSet Instructions { get; }

        public override bool Execute()
        {
            if (!base.Execute()) return false;
            var set = Step?.Set;
            if (set != null)
            {
                set.InsertAfterCurrent(Instructions);
                set.Next();
            }
            return true;
        }
    }
}
