using System;
using System.IO;
using System.Linq;
using FormsHost;
using Microsoft.AspNetCore.Builder;

namespace AutoServicio.Tests
{
    /// <summary>
    /// A fresh portal (seeded state) on 127.0.0.1:80 and the app started through the host's driver,
    /// with its own settings file, as the start command joins them.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        readonly WebApplication portal;
        readonly string settings = Path.Combine(Path.GetTempPath(), $"autoservicio-{Guid.NewGuid():N}.json");

        public AppSession(params string[] portalArgs)
        {
            Environment.SetEnvironmentVariable("AUTOSERVICIO_SETTINGS", settings);
            portal = PortalApi.Program.Create(portalArgs);
            portal.StartAsync().GetAwaiter().GetResult();
            Driver = new Driver();
            Screen = Driver.Start();
        }

        public Driver Driver { get; private set; }

        public string Screen { get; private set; }

        /// <summary>Runs the commands in order and returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Screen = Driver.Do(command);
                Assert.DoesNotContain("! ", Screen.Split('\n').Select(l => l.Length > 2 ? l.Substring(0, 2) : l));
            }
            return Screen;
        }

        public string SignIn(string email = "cliente@example.com", string password = "Cliente123") =>
            Do($"type Correo electrónico {email}", $"type Contraseña {password}", "tap INGRESAR");

        /// <summary>Starts the app again on the same phone: the settings stay.</summary>
        public string Restart()
        {
            Driver.Dispose();
            Driver = new Driver();
            return Screen = Driver.Start();
        }

        public void StopPortal() => portal.StopAsync().GetAwaiter().GetResult();

        public void Dispose()
        {
            Driver.Dispose();
            portal.StopAsync().GetAwaiter().GetResult();
            portal.DisposeAsync().AsTask().GetAwaiter().GetResult();
            File.Delete(settings);
        }
    }
}
