/*
 * Validator for ChangePasswordViewModel. It requires the id and both current and new passwords,
 * limits the new password's length, and requires the new password to equal the confirmation.
 */
using AutoServicio.Models.Account;
using FluentValidation;
using FluentValidation.Attributes;

namespace AutoServicio.Models.Validation
{
    /// <summary>
    /// Clase para la validación de los campos de Cambiar contraseña.
    /// </summary>
    /// <seealso cref="FluentValidation.AbstractValidator{AutoServicio.Models.Account.ChangePasswordViewModel}" />
    [Validator(typeof(ChangePasswordViewModel))]
    public class FluentValidationChangePassword : AbstractValidator<ChangePasswordViewModel>
    {
        public FluentValidationChangePassword()
        {
            RuleFor(x => x.Id)
                .NotEmpty();

            RuleFor(x => x.OldPassword)
                .NotEmpty();

            // Length is inclusive: 7 characters fail and 8 to 100 pass. The custom message belongs
            // to Length only, so NotEmpty reports the default message.
            RuleFor(x => x.NewPassword)
                .NotEmpty()
                .Length(8, 100)
                .WithMessage("Debe tener mínimo ocho caracteres");

            // A separate rule on the same property, so a mismatch is reported with its own message
            // alongside any length error.
            RuleFor(x => x.NewPassword)
                .Equal(x => x.ConfirmPassword)
                .WithMessage("La nueva contraseña y la contraseña de confirmación no coinciden.");
        }
    }
}
