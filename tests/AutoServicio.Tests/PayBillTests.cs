/*
 * Pays against the signed-in account's balance through the pay form, and checks how its amount
 * switches fill the amount and which mistakes it refuses.
 */
namespace AutoServicio.Tests
{
    [Collection("App")]
    public class PayBillTests
    {
        [Fact]
        public void PayingPartOfTheBalanceLowersItOnTheHomePage()
        {
            using var app = new AppSession();
            app.SignIn();

            var done = app.Do("tap PAGAR", "pick Seleccionar Tarjetas 1111", "type Monto 500", "tap PAGAR", "answer confirmar");
            Assert.Contains("Su pago fue realizado con éxito.", done);

            var home = app.Do("answer Aceptar");
            Assert.StartsWith("=== CustomerPage", home);
            // RD$ 2,000.00 is the starting balance of 2,500.00 minus the 500 just paid.
            Assert.Contains("RD$ 2,000.00", home);
        }

        [Fact]
        public void TheSwitchesFillTheAmountAndTheMistakesAreRefused()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tap PAGAR");

            Assert.Contains("Debe de seleccionar una tarjeta de crédito.", app.Do("toggle Balance Total", "tap PAGAR"));
            // Screen reads the current screen without sending a command; the form behind the alert
            // already holds the full balance.
            Assert.Contains("[Monto: 2,500.00]", app.Screen);
            Assert.Contains("[Monto: 800.00]", app.Do("answer Aceptar", "toggle Atraso Total"));
            // With Balance Total on, picking account 5002 refills the amount with that account's
            // balance.
            Assert.Contains("[Monto: 1,200.50]", app.Do("toggle Balance Total", "pick Cuenta de facturacion 5002"));
            Assert.Contains("Debe de introducir un monto mayor a cero.", app.Do("pick Seleccionar Tarjetas 1111", "toggle Otro Monto", "tap PAGAR"));
            Assert.Contains("[Monto: ]", app.Screen);

            // 9000 passes the form checks and is refused only after confirming, since it exceeds
            // the 1,200.50 balance of 5002; Aceptar then leaves the user on the pay page.
            var refused = app.Do("answer Aceptar", "type Monto 9000", "tap PAGAR", "answer confirmar");
            Assert.Contains("el monto excede el balance de la cuenta.", refused);
            Assert.StartsWith("=== PayBillPage", app.Do("answer Aceptar"));
        }
    }
}
