/*
 * Exposes six persisted strings as static properties over the settings store from
 * CrossSettings.Current: token, username, password, remember flag, phone and email. Each getter
 * reads its key and falls back to an empty string when the key is absent. Each setter adds or
 * overwrites that key. Nothing is cached here, so every access goes to the store, and a value
 * written anywhere is seen by the next read. IsRemembered is kept as a string, not a bool.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace AutoServicio.Helpers
{
    public static class Settings
    {
        private const string token = "Token";
        private const string username = "username";
        private const string password = "password";
        private const string isRemembered = "IsRemembered";
        private const string phone = "Phone";
        private const string email = "Email";

        private static readonly string stringDefault = string.Empty;
        private static ISettings AppSettings => CrossSettings.Current;

        public static string Email
        {
            get => AppSettings.GetValueOrDefault(email, stringDefault);
            set => AppSettings.AddOrUpdateValue(email, value);
        }
        public static string Phone
        { 
            get => AppSettings.GetValueOrDefault(phone, stringDefault);
            set => AppSettings.AddOrUpdateValue(phone, value);
        }

        public static string Token
        {
            get => AppSettings.GetValueOrDefault(token, stringDefault);
            set => AppSettings.AddOrUpdateValue(token, value);
        }

        public static string Username
        {
            get => AppSettings.GetValueOrDefault(username, stringDefault);
            set => AppSettings.AddOrUpdateValue(username, value);
        }

        public static string Password
        {
            get => AppSettings.GetValueOrDefault(password, stringDefault);
            set => AppSettings.AddOrUpdateValue(password, value);
        }

        public static string IsRemembered
        {
            get => AppSettings.GetValueOrDefault(isRemembered, stringDefault);
            set => AppSettings.AddOrUpdateValue(isRemembered, value);
        }
    }
}
