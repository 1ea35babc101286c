/*
 * Holds site-wide settings as named properties, filled from a sequence of key/value Config rows
 * whose Id names the setting. The parameterless constructor leaves every property at its default.
 * The other constructor copies thirteen keys and leaves DateFormat, MultiLang, Captcha, Analytics,
 * Name, PageTitle and Notes unset for callers to fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using MireTec.DAL;

namespace MireTec.Models
{
    /// <summary>
    /// ViewModel tuy neu site, ban co the bo sung them vao
    /// mac dinh tuy theo pham vi cua config, model se lay du ca title
    /// </summary>
    public class ConfigModel
    {
        public string EmailSite { get; set; }
        public string PhoneSite { get; set; }
        public string DateFormat { get; set; }
        public Boolean MultiLang { get; set; }
        public Boolean Captcha { get; set; }
        public string Analytics { get; set; }
        public string SeoDescription { get; set; }
        public string Logo { get; set; }
        public string Message { get; set; }
        public string Name { get; set; }
        public string Banner { get; set; }
        public string ColorMenu { get; set; }
        public string Password { get; set; }
        public string Port { get; set; }
        public string Protocol { get; set; }
        public string Server { get; set; }
        public string EmailSend { get; set; }
        public string Title { get; set; }
        public string PageTitle { get; set; }
        public string Notes { get; set; }

        public ConfigModel()
        {
        }

        /// <summary>
        /// Each key is looked up on its own. A missing Id gives null, one match gives its Value,
        /// and two rows with the same Id make Single throw InvalidOperationException. The sequence
        /// is enumerated up to twice per key, so a lazily evaluated query runs again each time.
        /// </summary>
        public ConfigModel(IEnumerable<Config> configs)
        {
            // Example: given only a row with Id Title and Value Home, Title becomes Home and the
            // other twelve properties stay null.
            EmailSite = configs.Any(c => c.Id == "EmailSite") ? configs.Where(c => c.Id == "EmailSite").Single().Value : null;
            PhoneSite = configs.Any(c => c.Id == "PhoneSite") ? configs.Where(c => c.Id == "PhoneSite").Single().Value : null;
            SeoDescription = configs.Any(c => c.Id == "SeoDescription") ? configs.Where(c => c.Id == "SeoDescription").Single().Value : null;
            Message = configs.Any(c => c.Id == "Message") ? configs.Where(c => c.Id == "Message").Single().Value : null;
            Logo = configs.Any(c => c.Id == "Logo") ? configs.Where(c => c.Id == "Logo").Single().Value : null;
            Banner = configs.Any(c => c.Id == "Banner") ? configs.Where(c => c.Id == "Banner").Single().Value : null;
            ColorMenu = configs.Any(c => c.Id == "ColorMenu") ? configs.Where(c => c.Id == "ColorMenu").Single().Value : null;
            EmailSend = configs.Any(c => c.Id == "EmailSend") ? configs.Where(c => c.Id == "EmailSend").Single().Value : null;
            // The Password property is read from the row with Id PasswordEmail, not Password, so
            // renaming either side breaks the mapping.
            Password = configs.Any(c => c.Id == "PasswordEmail") ? configs.Where(c => c.Id == "PasswordEmail").Single().Value : null;
            Port = configs.Any(c => c.Id == "Port") ? configs.Where(c => c.Id == "Port").Single().Value : null;
            Protocol = configs.Any(c => c.Id == "Protocol") ? configs.Where(c => c.Id == "Protocol").Single().Value : null;
            Server = configs.Any(c => c.Id == "Server") ? configs.Where(c => c.Id == "Server").Single().Value : null;
            Title = configs.Any(c => c.Id == "Title") ? configs.Where(c => c.Id == "Title").Single().Value : null;
        }
    }
}
