/*
 * Signs in as a user with no billing data and walks its smaller menu: the new products list, a
 * product's detail, the profile and sign-out.
 */
namespace AutoServicio.Tests
{
    [Collection("App")]
    public class NewCustomerTests
    {
        [Fact]
        public void AUserWhoIsNotACustomerSeesTheNewProductsAndTheProfile()
        {
            using var app = new AppSession();

            var products = app.SignIn("nuevo@example.com", "Nuevo1234");
            Assert.StartsWith("=== MasterPageNewCustomerDetail \"Nuevos Productos\" ===", products);
            Assert.Contains("- [image http://portal.example/images/movil.png] | Plan móvil 20 GB", products);
            Assert.Contains("Plan móvil 20 GB", app.Do("refresh", "tap Plan móvil 20 GB"));

            Assert.Contains("Maria Lopez\nCorreo electrónico\nnuevo@example.com", app.Do("answer Aceptar", "menu", "tap Perfil"));
            // In this menu Facturas leads to the new-customer profile page, not to a bills page.
            Assert.StartsWith("=== PerfilNewCustomerPage", app.Do("menu", "tap Facturas"));
            Assert.StartsWith("=== MasterPageNewCustomerDetail", app.Do("menu", "tap Inicio"));
            Assert.StartsWith("=== LoginPage", app.Do("menu", "tap Cerrar sesión"));
        }
    }
}
