/*
 * Exercises the registered-cards screens against the seeded portal: adding a card; moving existing
 * cards through sending a code, validation, cancelling, resetting and updating; and requests made
 * after the portal is stopped. Each test signs in on a fresh AppSession. Do fails the test on any
 * screen line that begins with "! ", so each alert is closed with an answer command before the
 * next step.
 */
namespace AutoServicio.Tests
{
    [Collection("App")]
    public class CardTests
    {
        [Fact]
        public void ANewCardIsAddedAsCreated()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("menu", "tap Tarjetas registradas", "tap Plus.png");

            // Four fields are left wrong or empty, so one save gathers every failed check into one
            // message, in this order: code, bank, number, expiry.
            var checks = app.Do("type Alias Mi tarjeta", "type Número de tarjeta 4999", "type Código de seguridad 12", "tap SaveIcon.png");
            Assert.Contains("El código de seguridad debe contener 3 dígitos.\nDebe de seleccionar el banco.\nEl número de tarjeta debe contener 16 dígitos.\nDebe de seleccionar la fecha de expiración.", checks);

            var saved = app.Do(
                "answer Aceptar",
                "pick Seleccione Banco Popular",
                "type Número de tarjeta 4999888877776666",
                "type Código de seguridad 123",
                "pick Seleccionar Mes 05",
                "pick Seleccionar el año 2030",
                "tap SaveIcon.png",
                "answer Confirmar");
            Assert.Contains("Su tarjeta ha sido registrada.", saved);

            // The list masks all but the last four digits and shows the new card as Creada, with
            // its alias and its expiry as MM/YYYY.
            Assert.Contains("- Visa | Creada | {F417} | **** **** **** 6666 | Alias | Mi tarjeta | Expira | 05/2030", app.Do("answer Aceptar"));
        }

        [Fact]
        public void ACardMovesThroughItsStatuses()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("menu", "tap Tarjetas registradas");

            // After the code is sent, the card Nueva shows as Pendiente, but only after going back
            // and refreshing the list.
            Assert.Contains("Le hemos enviado el código de validación", app.Do("tap Nueva", "tap Enviar código", "answer Confirmar"));
            Assert.Contains("- Visa | Pendiente | {F028} | **** **** **** 0002", app.Do("answer Aceptar", "back", "refresh"));

            // Empty codes and the codes 1 and 2 give different messages. After Cancelar the card
            // is still Pendiente, and only the pair 123456 and 654321 makes it Validada.
            Assert.Contains("El código de validación y/o el código de authorizació es inválido", app.Do("tap Master trabajo", "tap Validar", "tap Enviar"));
            Assert.Contains("Estimado cliente, los códigos ingresados no son válidos.", app.Do("answer Aceptar", "type Entre el código de validación 1", "type Entre el código de Autorización 2", "tap Enviar"));
            Assert.Contains("- MasterCard | Pendiente", app.Do("answer Aceptar", "tap Cancelar"));
            var validated = app.Do("tap Master trabajo", "tap Validar", "type Entre el código de validación 123456", "type Entre el código de Autorización 654321", "tap Enviar", "answer Aceptar", "tap Cancelar");
            Assert.Contains("- MasterCard | Validada | {F5E0} | **** **** **** 0004", validated);

            Assert.Contains("Su tarjeta ha sido cancelada.", app.Do("tap Visa personal", "tap Cancelar", "answer Confirmar"));
            Assert.Contains("- Visa | Cancelada | {F159} | **** **** **** 1111", app.Do("answer Aceptar"));

            // Reiniciar on the card Vieja brings it back to Creada.
            Assert.Contains("- Visa | Creada | {F417} | **** **** **** 2222", app.Do("tap Vieja", "tap Reiniciar", "answer Confirmar", "answer Aceptar"));

            // The update form also checks the security code, whose label on this screen is spelled
            // "serguridad". A two-digit code is refused; a three-digit one saves the new alias and
            // leaves the card Pendiente.
            var update = app.Do("tap Nueva", "type Nombre de la tarjeta Visa nueva", "type Código de serguridad 12", "tap SaveIcon.png", "answer Confirmar");
            Assert.Contains("El código de seguridad debe contener 3 dígitos.", update);
            Assert.Contains("- Visa | Pendiente | {F028} | **** **** **** 0002 | Alias | Visa nueva", app.Do("answer Aceptar", "type Código de serguridad 321", "tap SaveIcon.png", "answer Confirmar", "answer Aceptar"));
        }

        [Fact]
        public void ACardRequestThatFailsIsShownAndFreesTheScreen()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("menu", "tap Tarjetas registradas", "tap Nueva");
            // With the portal stopped, both buttons must show Connection refused and close the
            // loading popup, and closing the alert must return to the update page.
            app.StopPortal();

            foreach (var button in new[] { "Enviar código", "Cancelar" })
            {
                var failed = app.Do($"tap {button}", "answer Confirmar");
                Assert.Contains("Connection refused", failed);
                Assert.DoesNotContain("LoadingPopup", failed);
                Assert.StartsWith("=== CreditCardUpdatePage", app.Do("answer Aceptar"));
            }
        }
    }
}
