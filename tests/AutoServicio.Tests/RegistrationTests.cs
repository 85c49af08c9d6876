/*
 * Walks the create-account popup along both of its answers: No goes straight to the email and
 * password form, and Si first asks for a document. The tests check the inline hints, the alert
 * that lists the form's errors, the refusal of an already registered email, and that a new account
 * is asked to confirm its email when it signs in.
 */
namespace AutoServicio.Tests
{
    [Collection("App")]
    public class RegistrationTests
    {
        [Fact]
        public void ANewUserRegistersAndIsAskedToConfirmTheAccount()
        {
            using var app = new AppSession();
            Assert.Contains("--- CustomerWindPopup ---", app.Do("tap CREAR CUENTA"));

            var screen = app.Do(
                "tap No",
                "type Correo electrónico ana@example.com",
                "type Nombre Ana",
                "type Apellido Díaz",
                "type Contraseña Clave1234",
                "type Confirmar contraseña Clave1234",
                "toggle Estoy de acuerdo con los Términos y Condiciones",
                "tap Registrar cuenta");
            Assert.Contains("Su cuenta ha sido creada.", screen);

            Assert.StartsWith("=== LoginPage ===", app.Do("answer Aceptar"));
            Assert.Contains("¿desea reenviar el email de confirmación?", app.SignIn("ana@example.com", "Clave1234"));
        }

        [Fact]
        public void TheFormShowsItsChecksAndThePortalsRefusal()
        {
            using var app = new AppSession();
            app.Do("tap CREAR CUENTA", "tap Si", "pick Tipo de documento 1 - Cédula");

            // An unknown document number raises an alert, while a known one passes with no
            // Información alert.
            Assert.Contains("la cédula ingresada no está registrada", app.Do("type Número de documento 99999999999"));
            Assert.DoesNotContain("*** Información ***", app.Do("answer Aceptar", "type Número de documento 00112345678"));
            Assert.Contains("El correo eléctronico es incorrecto", app.Do("type Correo electrónico cliente"));
            Assert.Contains("la contraseña y la confirmación de contraseña deben ser iguales", app.Do("type Contraseña Clave1234", "type Confirmar contraseña Clave9999"));
            // While the inline hints show, the create button is disabled.
            Assert.Contains("(CREAR CUENTA) disabled", app.Screen);

            // Once the terms are accepted, tapping Registrar cuenta lists both remaining errors in
            // one alert.
            var checks = app.Do("toggle Estoy de acuerdo con los Términos y Condiciones", "tap Registrar cuenta");
            Assert.Contains("El Correo electrónico ingresado no es válido.", checks);
            Assert.Contains("Estimado Cliente, la contraseña y la confirmación de contraseña deben ser iguales", checks);

            // With the confirmation fixed and an email that is already registered, the form passes
            // its checks and the registration is refused as a duplicate.
            var refusal = app.Do("answer Aceptar", "type Correo electrónico cliente@example.com", "type Confirmar contraseña Clave1234", "tap Registrar cuenta");
            Assert.Contains("El correo electrónico ya está registrado.", refusal);

            // Tapping the terms label opens the terms and conditions page.
            Assert.Contains("open https://portal.example/terms-and-conditions/", app.Do("answer Aceptar", "tap Estoy de acuerdo con los Términos y Condiciones"));
        }
    }
}
