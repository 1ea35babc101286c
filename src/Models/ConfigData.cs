namespace MireTec.Models
{
    /// <summary>
    /// The mail settings of the site configuration.
    /// </summary>
    public class ConfigData
    {
        public string EmailSite { get; set; }
        public string EmailSend { get; set; }
        public string EmailPassword { get; set; }
        public string Server { get; set; }
        public string Logo { get; set; }
    }
}
