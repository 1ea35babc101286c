using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using MireTec.DAL;
using MireTec.Models;

namespace MireTec.Common
{
    /// <summary>
    /// Helpers shared by the controllers: paging, password encryption, mail, and the image and file
    /// uploads.
    /// </summary>
    public class Command
    {
        private const string PassPhrase = "MireTec.Command";

        /// <summary>
        /// Pages needed for total items, e.g. 45 items at 20 a page give 3.
        /// </summary>
        public static int PageTotal(int total, int pageSize)
        {
            return (total + pageSize - 1) / pageSize;
        }

        /// <summary>
        /// AES with a fixed key and IV, so the same text always gives the same cipher text and
        /// stored passwords can be compared encrypted.
        /// </summary>
        public static string EncryptString(string text)
        {
            using (var aes = CreateAes())
            using (var encryptor = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string DecryptString(string text)
        {
            using (var aes = CreateAes())
            using (var decryptor = aes.CreateDecryptor())
            {
                var bytes = Convert.FromBase64String(text ?? "");
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            var phrase = Encoding.UTF8.GetBytes(PassPhrase);
            using (var sha = SHA256.Create())
            using (var md5 = MD5.Create())
            {
                aes.Key = sha.ComputeHash(phrase);
                aes.IV = md5.ComputeHash(phrase);
            }
            return aes;
        }

        /// <summary>
        /// A random password of eight letters and digits.
        /// </summary>
        public static string RandomCharecter()
        {
            const string chars = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var bytes = new byte[8];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return new string(bytes.Select(b => chars[b % chars.Length]).ToArray());
        }

        /// <summary>
        /// Scheme, host and application path of the current request, without a trailing slash.
        /// </summary>
        public static string GetSiteRoot()
        {
            var request = HttpContext.Current.Request;
            return request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
        }

        /// <summary>
        /// Sends an HTML mail through the SMTP server at Host; a Port of 0 takes the "Port" row of
        /// the site configuration.
        /// </summary>
        public static void SendEmail(EmailModel model)
        {
            int port = model.Port;
            if (port == 0)
            {
                var config = new UnitOfWork().ConfigRepository.GetConfigs().SingleOrDefault(c => c.Id == "Port");
                int.TryParse(config == null ? null : config.Value, out port);
            }
            using (var message = new MailMessage(model.EmailFrom, model.EmailTo, model.EmailSubject, model.EmailBody))
            using (var client = new SmtpClient(model.Host, port > 0 ? port : 25))
            {
                message.IsBodyHtml = true;
                message.BodyEncoding = Encoding.UTF8;
                message.SubjectEncoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(model.PasswordEmailFrom))
                {
                    client.Credentials = new NetworkCredential(model.EmailFrom, model.PasswordEmailFrom);
                }
                client.Send(message);
            }
        }

        /// <summary>
        /// A file name that no other upload takes: ticks, the slug of the client's name, and its
        /// extension.
        /// </summary>
        public static string GetNameImage(HttpPostedFileBase file)
        {
            var name = Path.GetFileName(file.FileName);
            return DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture) + "-"
                + Extention.Strings.toFriendly(Path.GetFileNameWithoutExtension(name), 50)
                + Path.GetExtension(name).ToLowerInvariant();
        }

        /// <summary>
        /// Saves the upload as path/name, with a copy in path/{Key}/name for each ImageConfig row
        /// of the module; the "large" row sizes path/name itself.
        /// </summary>
        public static void SaveImage(string path, string name, HttpPostedFileBase file, string module)
        {
            CreateFolder(path);
            var sizes = new UnitOfWork().ImageConfigRepository.GetImageConfigs().Where(c => c.Module == module).ToList();
            using (var image = Image.FromStream(file.InputStream))
            {
                var large = sizes.FirstOrDefault(c => c.Key == "large");
                if (large == null)
                {
                    image.Save(Path.Combine(path, name), image.RawFormat);
                }
                foreach (var size in sizes)
                {
                    var folder = size == large ? path : Path.Combine(path, size.Key);
                    CreateFolder(folder);
                    SaveResized(image, Path.Combine(folder, name), size);
                }
            }
        }

        private static void SaveResized(Image image, string fileName, ImageConfig size)
        {
            int width = size.Width > 0 ? size.Width.Value : image.Width;
            int height = size.Height > 0 ? size.Height.Value : image.Height;
            if (size.IsRatio == true)
            {
                // Fits inside width x height and keeps the picture's proportions.
                double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
                width = Math.Max(1, (int)Math.Round(image.Width * scale));
                height = Math.Max(1, (int)Math.Round(image.Height * scale));
            }
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(image, 0, 0, width, height);
                }
                bitmap.Save(fileName, image.RawFormat);
            }
        }

        /// <summary>
        /// Removes path/name and its thumb and medium copies.
        /// </summary>
        public static void DeleteImage(string path, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            DeleteFile(Path.Combine(path, name));
            DeleteFile(Path.Combine(path, "thumb", name));
            DeleteFile(Path.Combine(path, "medium", name));
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static void SaveFile(string path, string name, HttpPostedFileBase file)
        {
            CreateFolder(path);
            file.SaveAs(Path.Combine(path, name));
        }

        public static void CreateFolder(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// The text without Vietnamese accents, for matching: "Đà Nẵng" gives "Da Nang".
        /// </summary>
        public static string toFriendlyForsearch(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            var builder = new StringBuilder();
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    builder.Append(c == 'đ' ? 'd' : c == 'Đ' ? 'D' : c);
                }
            }
            return builder.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
