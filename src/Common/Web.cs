/*
 * Fetches a URL and returns the whole response body as a string, or null if anything fails.
 */
using System;
using System.Net;
using System.IO;

namespace MireTec.Common
{
    public class Web
    {
        public static string GetHTML(string URL)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(URL);
                // Sends the current process's default credentials with the request.
                req.Credentials = CredentialCache.DefaultCredentials;
                WebResponse ws = req.GetResponse();

                Stream st = ws.GetResponseStream();
                StreamReader sr = new StreamReader(st);
                string data = sr.ReadToEnd();
                sr.Close();
                st.Close();

                return data;
            }
            catch (Exception)
            {
            }

            // Reached only after an exception was caught, so any failure in requesting or reading
            // yields null.
            return null;
        }
    }
}
