/*
 * Runs the validators directly on view models, with no app session, and compares the exact
 * messages and their order. These tests are outside the App collection, so they may run alongside
 * the others.
 */
using System.Linq;
using AutoServicio.Models;
using AutoServicio.Models.Account;
using AutoServicio.Models.Validation;


namespace AutoServicio.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void RegistrationRejectsAConfirmationThatDiffersAndUnacceptedTerms()
        {
            var result = new ValidationUser().Validate(new RegisterViewModel { Email = "ana@example.com", Password = "Secreta1", ConfirmPassword = "Secreta2", ConfirmConditions = false });

            // Both failures are reported, the mismatch before the terms, so validation does not
            // stop at the first error.
            Assert.Equal(
                new[] { "Estimado Cliente, la contraseña y la confirmación de contraseña deben ser iguales", "Estimado Cliente, debe de confirmar los términos y condiciones de uso" },
                result.Errors.Select(e => e.ErrorMessage));
        }

        [Fact]
        public void ChangePasswordReportsAShortPasswordAndAMismatchTogether()
        {
            var result = new FluentValidationChangePassword().Validate(new ChangePasswordViewModel { Id = "u1", OldPassword = "Vieja123", NewPassword = "corta", ConfirmPassword = "otra" });

            // These are the same two lines the profile's change-password alert shows together.
            Assert.Equal(
                new[] { "Debe tener mínimo ocho caracteres", "La nueva contraseña y la contraseña de confirmación no coinciden." },
                result.Errors.Select(e => e.ErrorMessage));
        }

        [Fact]
        public void CardSecurityCodeMustHaveThreeCharacters()
        {
            // The nickname passes, so the two-character code is the only error.
            var result = new FluentValidationPersonAccountUpdate().Validate(new PersonAccountViewModel { NickName = "Mía", SecurityCode = "12" });

            Assert.Equal(new[] { "El código de seguridad debe contener 3 dígitos." }, result.Errors.Select(e => e.ErrorMessage));
        }
    }
}
