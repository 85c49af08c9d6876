/*
 * Validator for RegisterViewModel. It checks the email format, the match between password and
 * confirmation, and acceptance of the terms.
 */
using AutoServicio.Models;
using FluentValidation;
using FluentValidation.Attributes;

namespace AutoServicio.Models.Validation
{
    /// <summary>
    /// **Clase que valida los usuarios.**
    /// </summary>
    /// <seealso cref="FluentValidation.AbstractValidator{AutoServicio.Models.RegisterViewModel}" />
    [Validator(typeof(ValidationUser))]
    public class ValidationUser : AbstractValidator<RegisterViewModel>
    {
        public ValidationUser()
        {
            // NotNull lets an empty string through, where EmailAddress then judges it.
            RuleFor(x => x.Email).NotNull().WithMessage("El correo electrónico no puede estar vacio.")
                .EmailAddress()
                .WithMessage("El Correo electrónico ingresado no es válido.");
            // ConfirmPassword must be non-null and equal to Password. Equal compares the two
            // strings, so any difference, including casing, fails.
            RuleFor(x => x.ConfirmPassword)
                .NotNull().WithMessage("La Confirmación no puede estar vacio.")
                .Equal(x => x.Password)
                .WithMessage("Estimado Cliente, la contraseña y la confirmación de contraseña deben ser iguales");

            // The rule delegates to ValidConfirmConditions, so an unchecked terms box produces the
            // message below.
            RuleFor(x => x.ConfirmConditions)
                .Must(ValidConfirmConditions)
                .WithMessage("Estimado Cliente, debe de confirmar los términos y condiciones de uso");

        }

        /// <summary>
        /// Returns the flag itself: true passes and false fails.
        /// </summary>
        private bool ValidConfirmConditions(bool confirmcondition)
        {
            if (confirmcondition)
            {
                return true;
            }

            return false;
        }
    }
}
