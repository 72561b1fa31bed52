namespace PRIRONOR.Calralio.Style.Controls
{
    /// <summary>
    /// What an activity asks the user to do next: a text, an optional follow-up action, and the
    /// character (symbol) the text is shown with.
    /// </summary>
    public class Instruction
    {
        public Instruction(string text)
            : this(text, null, InstructionCharacter.None)
        {
        }

        public Instruction(string text, InstructionCharacter character)
            : this(text, null, character)
        {
        }

        public Instruction(string text, string actionText)
            : this(text, actionText, InstructionCharacter.None)
        {
        }

        public Instruction(string text, string actionText, InstructionCharacter character)
        {
            Text = text ?? string.Empty;
            ActionText = actionText ?? string.Empty;
            Character = character;
        }

        /// <summary>
        /// The instruction itself.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// What the user does to go on (e.g. which button to click); empty when there is none.
        /// </summary>
        public string ActionText { get; }

        public InstructionCharacter Character { get; }

        public bool HasActionText => ActionText.Length > 0;

        public override string ToString()
        {
            return HasActionText ? Text + " " + ActionText : Text;
        }
    }
}
