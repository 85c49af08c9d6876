/*
 * Drives a signed-in app through the balance screen, its two tabs and the invoice list, and checks
 * the screen text against the seeded portal state. Each test opens its own AppSession, so the
 * portal state and the settings start fresh.
 */
namespace AutoServicio.Tests
{
    [Collection("App")]
    public class BalanceAndInvoiceTests
    {
        [Fact]
        public void BalanceShowsTheAccountWithAPointPerBillAndPaysFromThere()
        {
            using var app = new AppSession();
            app.SignIn();

            var balance = app.Do("menu", "tap Balance actual");

            Assert.Contains("tabs: *Balance <icStsB>  Factura <icFacB>", balance);
            Assert.Contains("RD$\n2,500.00\nATRASO: RD$ 800.00", balance);
            Assert.Contains("[chart PointChart: 10-2026=1,650.00, 11-2026=1,700.00, 12-2026=1,700.00]", balance);
            Assert.StartsWith("=== PayBillPage", app.Do("tap PAGAR"));
        }

        [Fact]
        public void TabsSwapTheirIconsAsTheRendererSetsThem()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("menu", "tap Balance actual");

            // On a tab switch the selected tab shows its plain icon and the other tab shows its
            // gris variant.
            Assert.Contains("tabs: Balance <icon_currency_usd_circlegris>  *Factura <icon_file_document>", app.Do("tab Factura"));
            Assert.Contains("tabs: *Balance <icon_currency_usd_circle>  Factura <icon_file_documentgris>", app.Do("tab Balance"));
        }

        [Fact]
        public void InvoicesListTheBillsAndDownloadThoseWithAPdf()
        {
            using var app = new AppSession();
            app.SignIn();

            var invoices = app.Do("menu", "tap Facturas");
            Assert.Contains("- diciembre 2026 | RD$ 1,700.00", invoices);
            Assert.Contains("- octubre 2026 | RD$ 1,650.00", invoices);

            // The October bill downloads as a PDF. Tapping November gives the alert "No existe,
            // archivo", which the next step closes with answer Aceptar.
            Assert.Contains("FileRecordId=9001&FileName=102026\n  200 application/pdf", app.Do("tap octubre 2026"));
            Assert.Contains("No existe, archivo", app.Do("tap noviembre 2026"));

            // Picking account 5002 in the menu's picker switches the list to that account's bills,
            // which are shown in US$.
            var other = app.Do("answer Aceptar", "menu", "pick PickerListBillingAccount 5002");
            Assert.Contains("- diciembre 2026 | US$ 600.25", other);
        }
    }
}
