namespace AutoServicio.Helpers
{
    /// <summary>
    /// Checks the e-mail entry with RegexUtilities when it loses focus.
    /// </summary>
    public class EmailValidationBehavior : EntryValidationBehavior
    {
        protected override bool Validate(string text) => RegexUtilities.IsValidEmail(text);
    }
}
