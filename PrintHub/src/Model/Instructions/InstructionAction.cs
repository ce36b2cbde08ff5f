namespace PrintHub.Model.Instructions
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Helper class for instruction actions
    /// </summary>
    [DebuggerDisplay("{ActionName}")]
    public class InstructionAction : ActionBase
    {
        /// <summary>
        /// Initializes a new instance of the InstructionAction class
        /// </summary>
        public InstructionAction(string actionName, FailableAction action = null, Condition actionPossible = null)
            : base(actionName, action, actionPossible)
        {
        }

        /// <summary>
        /// Initializes a new instance of the InstructionAction class
        /// </summary>
        public InstructionAction(string actionName, Action action, Condition actionPossible = null)
            : base(actionName, action, actionPossible)
        {
        }
    }
}
