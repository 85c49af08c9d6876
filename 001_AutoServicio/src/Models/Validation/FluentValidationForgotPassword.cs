/*
 * Validator for ForgotPasswordViewModel that checks only the Email field.
 */
using AutoServicio.Models;
using FluentValidation;
using FluentValidation.Attributes;

namespace AutoServicio.Models.Validation
{
    [Validator(typeof(ValidationUser))]
    public class FluentValidationForgotPassword : AbstractValidator<ForgotPasswordViewModel>
    {
        public FluentValidationForgotPassword()
        {

            // NotNull rejects only null, so an empty string passes that check and is judged by
            // EmailAddress.
            RuleFor(x => x.Email).NotNull().WithMessage("El correo electrónico no puede estar vacio.")
                .EmailAddress()
                .WithMessage("El Correo electrónico ingresado no es válido.");
        }
    }
}
