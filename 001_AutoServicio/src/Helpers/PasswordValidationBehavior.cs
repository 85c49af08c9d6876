using System.Text.RegularExpressions;

namespace AutoServicio.Helpers
{
    /// <summary>
    /// Checks the password entry when it loses focus: at least eight characters with an upper-case
    /// letter, a lower-case letter and a number, as the registration page's message asks.
    /// </summary>
    public class PasswordValidationBehavior : EntryValidationBehavior
    {
        private const string passwordRegex = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d).{8,}$";

        protected override bool Validate(string text) => Regex.IsMatch(text, passwordRegex);
    }
}
