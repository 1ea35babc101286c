namespace MireTec.Models
{
    /// <summary>
    /// Answer of CheckDomain: the lookup's status and whois text, and the names of the page
    /// elements that show them.
    /// </summary>
    public class CheckDomainModels
    {
        public string status { get; set; }
        public string whois { get; set; }
        public string domain { get; set; }
        public string content { get; set; }
        public string link { get; set; }
        public string contenshow { get; set; }
    }
}
