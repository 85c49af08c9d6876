/*
 * Drives the signed-in app through the data-use pages and the recharge form with AppSession.Do,
 * which runs text commands in order and returns the resulting screen as text. A recharge bought in
 * one test is then looked for on the pending tab of its subscription.
 */
namespace AutoServicio.Tests
{
    /// <summary>
    /// Tests in the xUnit collection App run one after another, not in parallel, so sessions never
    /// act on shared app state at the same time.
    /// </summary>
    [Collection("App")]
    public class DataUseAndRechargeTests
    {
        [Fact]
        public void DataUseListsTheSubscriptionsWithTheirAppliedAndPendingUse()
        {
            using var app = new AppSession();
            app.SignIn();

            var list = app.Do("menu", "tap Consumo");
            Assert.Contains("- Suscripción: 7001 | Servicio: Internet Móvil | Activa | {F5E0}", list);
            Assert.Contains("- Suscripción: 7002 | Servicio: Internet Fijo", app.Do("refresh"));

            var applied = app.Do("tap Suscripción: 7001");
            Assert.Contains("tabs: *Aplicada <ic_aplicada_B>  Pendiente <ic_pendiente_G>", applied);
            Assert.Contains("Plan Móvil 10 GB", applied);
            Assert.Contains("[progress 0.25]", applied);
            // The pending tab of 7001 lists a recharge already bought, while 7002 further down has
            // none and shows the empty message instead.
            Assert.Contains("- Recarga 1 GB 1 GB | Comprada: 10/12/2026", app.Do("tab Pendiente"));

            var other = app.Do("back", "tap Suscripción: 7002", "tab Pendiente");
            Assert.Contains("No tiene recargas pendientes.", other);
        }

        [Fact]
        public void ARechargeIsBoughtAndWaitsAsPending()
        {
            using var app = new AppSession();
            app.SignIn();

            var form = app.Do("tap RECARGAR", "pick Seleccionar Suscripción 7001", "pick Tipo Recarga 5 GB", "pick Seleccionar la cantidad 03");
            Assert.Contains("Recarga 5 GB 1,500.00", form);

            var done = app.Do("pick Seleccionar tarjetas 1111", "tap RECARGAR", "answer confirmar");
            Assert.Contains("Estimado cliente: Su recarga fue realizada con éxito. Su número de confirmación es", done);

            // 15 GB is the 5 GB item times the quantity 03 picked in the form, the same three
            // units that made the total 1,500.00.
            var pending = app.Do("answer Aceptar", "menu", "tap Consumo", "tap Suscripción: 7001", "tab Pendiente");
            Assert.Contains("- Recarga 5 GB 15 GB", pending);
        }

        [Fact]
        public void EachMissingChoiceOfTheRechargeHasItsAlert()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tap RECARGAR");

            // Each step adds one choice before tapping again, so the alerts must come in this
            // order: subscription, then item, then card.
            Assert.Contains("Debe de seleccionar la suscripción.", app.Do("tap RECARGAR"));
            Assert.Contains("Debe de seleccionar un item de recarga.", app.Do("answer acceptar", "pick Seleccionar Suscripción 7001", "tap RECARGAR"));
            Assert.Contains("Debe de seleccionar una tarjeta de crédito.", app.Do("answer acceptar", "pick Tipo Recarga 1 GB", "tap RECARGAR"));
            // With every choice made, answering Cancelar at the confirmation keeps the user on the
            // recharge page.
            Assert.StartsWith("=== RechargePage", app.Do("answer acceptar", "pick Seleccionar tarjetas 1111", "tap RECARGAR", "answer Cancelar"));
        }
    }
}
