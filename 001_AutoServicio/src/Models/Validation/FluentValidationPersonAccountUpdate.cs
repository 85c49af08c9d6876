/*
 * Validator used when updating saved card data. NickName must not be empty, and SecurityCode must
 * be exactly three characters long.
 */
using AutoServicio.Models;
using FluentValidation;
using FluentValidation.Attributes;

namespace AutoServicio.Models.Validation
{
    /// <summary>
    /// Clase para la validación de los campos para actualizar informacion de tarjeta.
    /// </summary>
    /// <seealso cref="FluentValidation.AbstractValidator{AutoServicio.Models.PersonAccountViewModel}" />
    [Validator(typeof(FluentValidationPersonAccountUpdate))]
    public class FluentValidationPersonAccountUpdate : AbstractValidator<PersonAccountViewModel>
    {
        public FluentValidationPersonAccountUpdate()
        {
            RuleFor(x => x.NickName)
                .NotEmpty()
                .WithMessage("El nombre de la tarjeta no puede estar vacío.")
                .NotEmpty()
                .WithMessage("El nombre de la tarjeta no puede estar vacío.");

            // MaximumLength(3) together with MinimumLength(3) demand exactly three characters.
            // Only the length is checked, so any three characters pass. For example, "12" fails
            // and "123" passes.
            RuleFor(x => x.SecurityCode)
                .NotEmpty()
                .WithMessage("El código de seguridad no puede estar vacío.")
                .NotEmpty()
                .WithMessage("El código de seguridad no puede estar vacío.")
                .MaximumLength(3)
                .WithMessage("El código de seguridad debe contener 3 dígitos.")
                .MinimumLength(3)
                .WithMessage("El código de seguridad debe contener 3 dígitos.");
        }
    }
}
