/*
 * Covers sign-in and sign-out: a successful login and its token, the alert for each bad input, an
 * unreachable portal, remembered credentials across restarts, unconfirmed accounts and the
 * forgot-password form. Restart starts the app again within the same session, so remembered
 * settings carry over to the next start, and StopPortal takes the portal away before signing in.
 */
namespace AutoServicio.Tests
{
    [Collection("App")]
    public class SignInTests
    {
        [Fact]
        public void CustomerSignsInToTheHomePage()
        {
            using var app = new AppSession();

            var screen = app.SignIn();

            Assert.StartsWith("=== CustomerPage \"Inicio\" ===", screen);
            Assert.Contains("Juan Perez", screen);
            Assert.Contains("ID: 1001", screen);
            Assert.Contains("RD$ 2,500.00", screen);
            // The token kept by the shared MainViewModel instance must expire in the future right
            // after sign-in.
            Assert.True(ViewModels.MainViewModel.GetInstance().Token.Expires > System.DateTime.Now);
        }

        [Fact]
        public void SignInHoldsWhateverKeyThePortalSignsWith()
        {
            // The argument sets the Jwt:Key configuration value, so tokens are signed with a
            // different key, and sign-in must still work.
            using var app = new AppSession("--Jwt:Key=otra-clave-del-portal");

            Assert.StartsWith("=== CustomerPage \"Inicio\" ===", app.SignIn());
        }

        [Fact]
        public void EachMistakeGetsItsAlertAndSendsNothing()
        {
            using var app = new AppSession();

            // The checks run in order: empty email, email format, empty password, then the
            // credentials themselves; fixing each one reveals the next alert.
            Assert.Contains("Debe de entrar su correo electrónico.", app.Do("tap INGRESAR"));
            Assert.Contains("Correo electrónico no es válido, favor de verificar.", app.Do("answer Aceptar", "type Correo electrónico cliente", "tap INGRESAR"));
            Assert.Contains("Debe de entrar la contraseña.", app.Do("answer Aceptar", "type Correo electrónico cliente@example.com", "tap INGRESAR"));
            var screen = app.Do("answer Aceptar", "type Contraseña Equivocada1", "tap INGRESAR");
            Assert.Contains("El nombre de usuario y/o contraseña es incorrecta.", screen);
            // A refused sign-in leaves no loading popup on the screen.
            Assert.DoesNotContain("LoadingPopup", screen);
            // The button's line ends with no disabled mark after it, so INGRESAR can be tapped
            // again.
            Assert.Contains("(INGRESAR)\n", app.Do("answer Aceptar"));
        }

        [Fact]
        public void AnUnreachablePortalShowsTheConnectionMessage()
        {
            using var app = new AppSession();
            app.StopPortal();

            var screen = app.SignIn();

            Assert.Contains("Verifica tu conexión a internet.", screen);
        }

        [Fact]
        public void RememberedCredentialsFillTheLoginPageOnTheNextStartUntilSwitchedOff()
        {
            using var app = new AppSession();
            app.Do("type Correo electrónico cliente@example.com", "type Contraseña Cliente123", "toggle Recordar", "tap INGRESAR");

            var screen = app.Restart();
            Assert.Contains("[Correo electrónico: cliente@example.com]", screen);
            // Ten asterisks, one for each character of the remembered password typed above.
            Assert.Contains("[Contraseña: **********]", screen);
            Assert.Contains("[switch Recordar: on]", screen);

            // Signing in with Recordar switched off clears the remembered email for the next
            // start.
            app.Do("toggle Recordar", "tap INGRESAR");
            Assert.Contains("[Correo electrónico: ]", app.Restart());
        }

        [Fact]
        public void AnUnconfirmedUserCanResendTheConfirmation()
        {
            using var app = new AppSession();

            var question = app.SignIn("pendiente@example.com", "Pendiente1");
            Assert.Contains("¿desea reenviar el email de confirmación?", question);

            // Answering Si opens the resend popup, which asks for the email to send the
            // confirmation to.
            Assert.Contains("--- ReesendEmailConfirmetionPopup ---", app.Do("answer Si"));
            Assert.Contains("Le hemos reenviado el correo de confirmación.", app.Do("type Correo electrónico pendiente@example.com", "tap Enviar"));
        }

        [Fact]
        public void ForgotPasswordAnswersKnownUnknownAndInvalidEmails()
        {
            using var app = new AppSession();

            // The same form answers a registered, an unregistered and a malformed email, each with
            // its own alert.
            Assert.Contains("Le hemos enviado un correo para restablecer su contraseña.", app.Do("tap ¿Olvidaste tu contraseña?", "type Correo electrónico cliente@example.com", "tap Enviar"));
            Assert.Contains("El correo electrónico ingresado no está registrado.", app.Do("answer Aceptar", "tap ¿Olvidaste tu contraseña?", "type Correo electrónico nadie@example.com", "tap Enviar"));
            Assert.Contains("El Correo electrónico ingresado no es válido.", app.Do("answer Aceptar", "tap ¿Olvidaste tu contraseña?", "type Correo electrónico nadie", "tap Enviar"));
        }

        [Fact]
        public void LogOutFromTheMenuAndFromTheBackButton()
        {
            using var app = new AppSession();
            app.SignIn();

            Assert.StartsWith("=== LoginPage ===", app.Do("menu", "tap Cerrar sesión"));

            app.SignIn();
            // On the home page the back button asks before signing out: No stays on the page,
            // while Si returns to login and empties the stored token.
            Assert.Contains("¿Desea cerrar la sesión?", app.Do("back"));
            Assert.StartsWith("=== CustomerPage", app.Do("answer No"));
            Assert.StartsWith("=== LoginPage ===", app.Do("back", "answer Si"));
            Assert.Equal(string.Empty, Helpers.Settings.Token);
        }
    }
}
