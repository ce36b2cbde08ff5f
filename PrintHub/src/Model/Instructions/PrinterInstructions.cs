using PrinterLibrary;
using PrintHub.Properties;

namespace PrintHub.Model.Instructions
{
    /// <summary>
    /// The step-by-step instructions that error solutions lead through.
    /// </summary>
    public static class PrinterInstructions
    {
        /// <summary>
        /// Print the alignment page and follow it.
        /// </summary>
        public static InstructionSet GetAlignInstructions(ITorlafenPrinter printer)
        {
            var step = new InstructionStep(InstructionResource.TitleAlignment)
            {
                Text = InstructionResource.AlignmentNeeded,
                Button = Buttons.Back | Buttons.OK
            };
            step.Add(new InstructionAction(InstructionResource.ActionSendAlignmentPrint, () => printer.AlignCartridge(), () => printer.CanSendCommands));
            return new InstructionSet(InstructionResource.TitleAlignment) { step };
        }

        /// <summary>
        /// Open the cover, take out the old cartridge, put in the new one, close the lid, press
        /// the ink button, then align.
        /// </summary>
        public static InstructionSet GetChangeCartridgeInstructions(ITorlafenPrinter printer)
        {
            var set = new InstructionSet(InstructionResource.TitleChangeCartridge)
            {
                new InstructionStep(InstructionResource.TitleOpenCover) { Text = InstructionResource.OpenTheTopCover },
                new InstructionStep(InstructionResource.TitleRemoveOldCartridge) { Text = InstructionResource.RemoveOldCartridge },
                new InstructionStep(InstructionResource.TitleInsertNewCartridge)
                {
                    Text = InstructionResource.JunoInsertCartridge + "\n" + InstructionResource.JunoCartridgeTilt + "\n" + InstructionResource.PlacePrintHeadIntoCarriage + "\n" + InstructionResource.JunoCloseLid
                },
                new InstructionStep(InstructionResource.TitlePressInkButton) { Text = InstructionResource.PressTheInkButton }
            };
            foreach (var step in GetAlignInstructions(printer))
                set.Add(step);
            return set;
        }

        /// <summary>
        /// After the jobs are cancelled, restart the printer.
        /// </summary>
        public static InstructionSet GetFinalizeCancelJobsInstructions()
        {
            return new InstructionSet(InstructionResource.RestartPrinterShort)
            {
                new InstructionStep(InstructionResource.RestartPrinterShort) { Text = InstructionResource.RestartPrinter, Button = Buttons.Back | Buttons.OK }
            };
        }
    }
}
