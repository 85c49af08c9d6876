/*
 * Carries a user id, the current password and a new password with its confirmation.
 * FluentValidationChangePassword requires these to be filled and the new ones to match.
 */
using System.ComponentModel.DataAnnotations;

namespace AutoServicio.Models.Account
{
    /// <summary>
    /// Clase para cambiar contraseña
    /// </summary>
    public class ChangePasswordViewModel
    {
        public string Id { get; set; }

        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmPassword { get; set; }
    }
}
