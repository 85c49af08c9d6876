/*
 * Validator for ChangeEmailPhone. The constructor registers no rules, so validation passes until
 * ValidateEmail has been called. Each call to ValidateEmail registers the email rules again.
 */
using AutoServicio.Models.Account;
using AutoServicio.Models;
using FluentValidation;
using FluentValidation.Attributes;

namespace AutoServicio.Models.Validation
{
    /// <summary>
    /// Clase para la validación de los campos de Cambiar Correo.
    /// </summary>
    /// <seealso cref="FluentValidation.AbstractValidator{AutoServicio.Models.ChangeEmailPhone}" />
    [Validator(typeof(ChangeEmailPhone))]
    public class FluentValidationChangeEmailPhone : AbstractValidator<ChangeEmailPhone>
    {
        public FluentValidationChangeEmailPhone()
        {
        }

        public void ValidateEmail()
        {
            // NotEmpty fails for null, empty or whitespace text. EmailAddress then checks the
            // format, and each WithMessage applies to the check just before it.
            RuleFor(x => x.EmailDesc)
               .NotEmpty()
               .WithMessage("El correo eléctronico no puede estar vacío.")
               .EmailAddress()
               .WithMessage("Correo eléctronico inválido.");
        }
    }
}
