/*
 * Checks the home page a customer sees after signing in, the bill download, switching between
 * billing accounts and every side-menu entry. Expected due dates are built from today in the es-ES
 * culture, because the page prints the due day with the current month name in Spanish and the days
 * left.
 */
using System;
using System.Globalization;

namespace AutoServicio.Tests
{
    [Collection("App")]
    public class HomeTests
    {
        [Fact]
        public void HomeShowsTheAccountServicesAndDataUseAndDownloadsTheLastBill()
        {
            using var app = new AppSession();
            var home = app.SignIn();

            // Account 5001 pays by day 28 of the current month; the balance page counts to the same day.
            var today = DateTime.Today;
            // Days left is the due day minus today's day, clamped at zero: on day 10 it reads 18,
            // and on day 30 it reads 0 rather than -2.
            var daysLeft = $"{Math.Max(0, 28 - today.Day)} días restantes";
            Assert.Contains($"28 {today.ToString("MMMM yyyy", CultureInfo.CreateSpecificCulture("es-es"))}\n{daysLeft}", home);
            Assert.Contains("01 diciembre 2026", home);
            Assert.Contains("2\nTelevisión", home);
            Assert.Contains("ID: 7001", home);
            Assert.Contains("[progress 0.25]", home);

            // The download opens the account's bill file and expects a 200 reply carrying a PDF
            // content type.
            var download = app.Do("tap {F1DA}");
            Assert.Contains("open http://portal.example/api/billingaccount-download-pdfMobile?FileRecordId=9003&FileName=122026", download);
            Assert.Contains("200 application/pdf", download);
            Assert.Contains(daysLeft, app.Do("menu", "tap Balance actual"));
        }

        [Fact]
        public void SwitchingTheAccountReloadsTheHomePageForIt()
        {
            using var app = new AppSession();
            app.SignIn();

            Assert.Contains("[PickerListBillingAccount: 5001 - Hogar]", app.Do("menu"));
            var other = app.Do("pick PickerListBillingAccount 5002 - Oficina");

            Assert.StartsWith("=== CustomerPage", other);
            Assert.Contains("US$ 1,200.50", other);
            Assert.Contains($"15 {DateTime.Today.ToString("MMMM yyyy", CultureInfo.CreateSpecificCulture("es-es"))}\n{Math.Max(0, 15 - DateTime.Today.Day)} días restantes", other);
            // Account 5002 has no bill file, so the same tap shows an alert instead of opening
            // one.
            Assert.Contains("No existe, archivo", app.Do("tap {F1DA}"));
            Assert.StartsWith("=== CustomerPage", app.Do("answer Aceptar", "tap PAGAR", "menu", "pick PickerListBillingAccount 5001", "back"));
        }

        [Fact]
        public void EveryMenuEntryOpensItsPage()
        {
            using var app = new AppSession();
            app.SignIn();

            // Each entry is reached from a freshly opened menu, and Inicio comes last so the loop
            // ends back on the home page.
            foreach (var (entry, page) in new[]
            {
                ("Balance actual", "BalancePage"), ("Facturas", "InvoicePage"), ("Pagar factura", "PayBillPage"), ("Consumo", "DataUsagePage"),
                ("Recarga", "RechargePage"), ("Tarjetas registradas", "CreditCardListPage"), ("Perfil", "PerfilPage"), ("Inicio", "CustomerPage"),
            })
            {
                Assert.StartsWith($"=== {page}", app.Do("menu", $"tap {entry}"));
            }
        }
    }
}
