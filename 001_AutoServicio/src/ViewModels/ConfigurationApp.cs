namespace AutoServicio.ViewModels
{
    /// <summary>
    /// Where the portal's API lives.
    /// </summary>
    public class ConfigurationApp
    {
        public string UrlBase { get; set; } = "http://portal.example/";
    }
}
