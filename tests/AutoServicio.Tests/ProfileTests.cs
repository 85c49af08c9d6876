/*
 * Exercises the signed-in customer's profile page: its details, the change-password form, and the
 * phone and invoice email editors. The password test ends by signing in again, so the change has
 * to take effect at sign-in. The phone test reads the saved phone back from Helpers.Settings.
 */
namespace AutoServicio.Tests
{
    [Collection("App")]
    public class ProfileTests
    {
        [Fact]
        public void TheProfileShowsTheCustomerAndChangesThePassword()
        {
            using var app = new AppSession();
            app.SignIn();

            var profile = app.Do("menu", "tap Perfil");
            Assert.Contains("Juan Pérez\nFísica\n1001", profile);
            Assert.Contains("(809) 555-0101", profile);
            Assert.Contains("factura@example.com", profile);

            app.Do("tap Cambio de contraseña", "type Digite su contraseña actual Cliente123");
            // A short new password and a differing confirmation are reported together in one
            // alert, one message per line.
            Assert.Contains("Debe tener mínimo ocho caracteres\nLa nueva contraseña y la contraseña de confirmación no coinciden.", app.Do("type Digite su nueva contraseña corta", "type Confirmar contraseña otra", "tap Enviar"));
            Assert.Contains("La contraseña actual es incorrecta.", app.Do("answer Aceptar", "type Digite su contraseña actual Mala12345", "type Digite su nueva contraseña Nueva12345", "type Confirmar contraseña Nueva12345", "tap Enviar"));
            // Only the current password is retyped here; the new and confirmation fields still
            // hold the new password from the previous attempt.
            Assert.Contains("Estimado cliente, su contraseña ha sido cambiada exitosamente.", app.Do("answer Aceptar", "type Digite su contraseña actual Cliente123", "tap Enviar"));

            app.Do("answer Aceptar", "menu", "tap Cerrar sesión");
            // SignIn with no arguments is refused after the change, so the new password must be
            // given from now on.
            Assert.Contains("El nombre de usuario y/o contraseña es incorrecta.", app.SignIn());
            app.Do("answer Aceptar");
            Assert.StartsWith("=== CustomerPage", app.SignIn("cliente@example.com", "Nueva12345"));
        }

        [Fact]
        public void ThePhoneIsCheckedAndKept()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("menu", "tap Perfil", "tap (809) 555-0101");

            // The checks run in a fixed order: phone type, then whether a number was typed at all,
            // then whether it is valid, which 80955 fails.
            Assert.Contains("Por favor seleccionar el tipo de teléfono.", app.Do("tap Enviar"));
            Assert.Contains("Por favor introducir su número de teléfono.", app.Do("answer Aceptar", "pick Teléfono Celular", "tap Enviar"));
            Assert.Contains("El número teléfonico insertado es inválido.", app.Do("answer Aceptar", "type introduzca su número de teléfono 80955", "tap Enviar"));
            // Ten typed digits are shown formatted as (829)555-1234, while Helpers.Settings keeps
            // only the bare digits.
            Assert.Contains("[introduzca su número de teléfono: (829)555-1234]", app.Do("answer Aceptar", "type introduzca su número de teléfono 8295551234"));
            Assert.Contains("Su número de teléfono ha sido agregado satisfactoriamente.", app.Do("tap Enviar"));
            Assert.Equal("8295551234", Helpers.Settings.Phone);

            // After Cancelar the screen still contains the earlier number, in the field's format.
            Assert.Contains("(809)555-0101", app.Do("answer Aceptar", "menu", "tap Perfil", "tap (809) 555-0101", "tap Cancelar"));
        }

        [Fact]
        public void TheInvoiceEmailIsCheckedAndChanged()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("menu", "tap Perfil", "tap factura@example.com");

            // malo is rejected as an address; a valid one is saved and then listed on the profile.
            Assert.Contains("Correo eléctronico inválido.", app.Do("type Correo electrónico malo", "tap Enviar"));
            Assert.Contains("Correo electrónico agregado satisfactoriamente.", app.Do("answer Aceptar", "type Correo electrónico nueva@example.com", "tap Enviar"));
            Assert.Contains("nueva@example.com", app.Do("answer Aceptar", "menu", "tap Perfil"));
        }
    }
}
