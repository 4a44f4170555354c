/*
 * Gets an OAuth bearer token by posting client credentials as a form body to a token endpoint,
 * then uses it to translate English text through an HTTP endpoint. The constructor fetches the
 * first token and works out when it expires. Translate calls RenewTokenIfExpired before each
 * request, so the Authorization header carries a current token. When a translation request fails
 * with a WebException, the response body text is returned in place of a translation. Two parallel
 * static arrays list language codes and their display names, and IsSupported checks a culture
 * against the codes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;

namespace EvbeTec {
    /// <summary>
    /// For Microsoft Translator API
    /// https://datamarket.azure.com/developer/applications/
    /// http://msdn.microsoft.com/en-us/library/ff512386.aspx
    /// http://msdn.microsoft.com/en-us/library/ff512396.aspx
    /// http://code.msdn.microsoft.com/Sample-that-shows-how-aba21581
    /// </summary>
    internal sealed class Translator {
        /// <summary>
        /// Property names match the JSON keys of the token response so the serializer can fill
        /// them. expires_in is kept as text and parsed later as a count of seconds.
        /// </summary>
        [DataContract]
        private sealed class AdmAccessToken {
            [DataMember]
            public string access_token { get; set; }
            [DataMember]
            public string token_type { get; set; }
            [DataMember]
            public string expires_in { get; set; }
            [DataMember]
            public string scope { get; set; }
        }

        /// <summary>
        /// Builds the form-encoded request body once in its constructor and reuses it for every
        /// token request.
        /// </summary>
        private sealed class AdmAuthentication {
            public static readonly string DatamarketAccessUri = "https://datamarket.accesscontrol.windows.net/v2/OAuth2-13";
            private string clientId;
            private string cientSecret;
            private string request;
            public AdmAuthentication(string clientId, string clientSecret) {
                this.clientId = clientId;
                this.cientSecret = clientSecret;
                // Both credentials are URL-encoded so that an '&' or '=' inside them cannot split
                // or add form fields. The scope value is fixed.
                this.request = string.Format("grant_type=client_credentials&client_id={0}&client_secret={1}&scope=http://api.microsofttranslator.com", HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret));
            }
            public AdmAccessToken GetAccessToken() {
                return HttpPost(DatamarketAccessUri, this.request);
            }

            /// <summary>
            /// Any WebException from sending the request or reading the response is not caught
            /// here, so it reaches the caller of GetAccessToken.
            /// </summary>
            private AdmAccessToken HttpPost(string DatamarketAccessUri, string requestDetails) {
                //Prepare OAuth request
                WebRequest webRequest = WebRequest.Create(DatamarketAccessUri);
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.Method = "POST";
                // UrlEncode output holds only ASCII characters, so each character becomes one byte
                // and ContentLength matches the body that is written.
                byte[] bytes = Encoding.ASCII.GetBytes(requestDetails);
                webRequest.ContentLength = bytes.Length;
                using(Stream outputStream = webRequest.GetRequestStream()) {
                    outputStream.Write(bytes, 0, bytes.Length);
                }
                using(WebResponse webResponse = webRequest.GetResponse()) {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(AdmAccessToken));
                    //Get deserialized object from JSON stream
                    AdmAccessToken token = (AdmAccessToken)serializer.ReadObject(webResponse.GetResponseStream());
                    return token;
                }
            }
        }

        /// <summary>
        /// Parallel to SupportedLanguageDisplayNames: both hold 43 entries, and the code at index i
        /// has its display name at the same index.
        /// </summary>
        public static string[] SupportedLanguages = { "ar", "bg", "ca", "zh-CHS", "zh-CHT", "cs", "da", "nl", "en", "et", "fa", "fi", "fr", "de", "el", "ht", "he", "hi", "hu", "id", "it", "ja", "tlh", "tlh-Qaak", "ko", "lv", "lt", "mww", "ms", "mt", "no", "pl", "pt", "ro", "ru", "sk", "sl", "es", "sv", "th", "tr", "uk", "vi" };
        public static string[] SupportedLanguageDisplayNames = { "Arabic", "Bulgarian", "Catalan", "Chinese (Simplified)", "Chinese (Traditional)", "Czech", "Danish", "Dutch", "English", "Estonian", "Persian (Farsi)", "Finnish", "French", "German", "Greek", "Haitian Creole", "Hebrew", "Hindi", "Hungarian", "Indonesian", "Italian", "Japanese", "Klingon", "Klingon (pIqaD)", "Korean", "Latvian", "Lithuanian", "Hmong Daw", "Malay", "Maltese", "Norwegian", "Polish", "Portuguese", "Romanian", "Russian", "Slovak", "Slovenian", "Spanish", "Swedish", "Thai", "Turkish", "Ukrainian", "Vietnamese" };
        private AdmAccessToken admToken;
        private AdmAuthentication admAuth;
        /// <summary>
        /// headerValue and tokenExpiry are always set together, right after a new token arrives.
        /// </summary>
        private string headerValue;
        private DateTime tokenExpiry;

        /// <summary>
        /// The token is first fetched when the object is built, and Translate renews it once it
        /// has expired.
        /// </summary>
        public Translator() {
            try {
                admAuth = new AdmAuthentication("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET");
                admToken = admAuth.GetAccessToken();
            } catch(Exception e) {
                throw e;
            }
            this.headerValue = "Bearer " + admToken.access_token;
            // Example: an expires_in of "600" sets the expiry 600 seconds after now. The invariant
            // culture keeps the parse the same under any user culture, and text that is not a
            // number makes double.Parse throw.
            tokenExpiry = DateTime.UtcNow.AddSeconds(double.Parse(admToken.expires_in, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Keeps the current token while UtcNow is strictly before tokenExpiry. Otherwise it
        /// fetches a new token and rewrites both the header value and the expiry.
        /// </summary>
        private void RenewTokenIfExpired() {
            if(DateTime.UtcNow < tokenExpiry) {
                return;
            }
            admToken = admAuth.GetAccessToken();
            this.headerValue = "Bearer " + admToken.access_token;
            tokenExpiry = DateTime.UtcNow.AddSeconds(double.Parse(admToken.expires_in, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Translates a string to a target language.
        /// See http://msdn.microsoft.com/en-us/library/ff512421.aspx
        /// </summary>
        /// <param name="strTranslate">A String containing the text to translate.</param>
        /// <param name="to">A String containing the language code to translate the text into.</param>
        /// <returns>A String containing the translated text.</returns>
        public string Translate(string strTranslate, string to) {
            string from = "en";
            // The source language is always English. Only the text is URL-encoded, and the target
            // code goes into the query exactly as passed.
            string uri = "http://api.microsofttranslator.com/v2/Http.svc/Translate?text=" + HttpUtility.UrlEncode(strTranslate) + "&from=" + from + "&to=" + to;
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(uri);
            // The renewal must run before the header is added. In the reverse order, an expired
            // token's header would be sent.
            RenewTokenIfExpired();
            // This is the bearer header built from the current token.
            webRequest.Headers.Add("Authorization", this.headerValue);
            WebExceptionStatus wes;
            WebResponse response = null;
            try {
                response = webRequest.GetResponse();
                using(Stream stream = response.GetResponseStream()) {
                    //Microsoft Translator API Sample in MSDN
                    // http://msdn.microsoft.com/en-us/library/ff512412.aspx
                    DataContractSerializer dcs = new DataContractSerializer(Type.GetType("System.String"));
                    // The response body is a string serialized as XML by a data contract, so a
                    // DataContractSerializer for String reads it back.
                    return (string)dcs.ReadObject(stream);
                }
            } catch(WebException we) {
                // On failure the result is the server's error body, or an empty string when no
                // response arrived. It is returned in place of translated text.
                string error = ProcessWebException(we, out wes);
                return error;
            } finally {
                // Runs on both the success and the error path, so the response is closed either
                // way.
                if(response != null) {
                    response.Close();
                    response = null;
                }
            }
        }

        /// <summary>
        /// Returns whether your application supports the language of the specified CultureInfo
        /// </summary>
        /// <param name="cultureInfo">CultureInfo to compare</param>
        /// <returns>True if your application supports the language of the specified CultureInfo, false if not.</returns>
        public static bool IsSupported(CultureInfo cultureInfo) {
            // Compares the parent culture's name. Example: "fr-FR" has the parent "fr", which is
            // in the list, so the result is true. A null culture returns false without any lookup.
            return cultureInfo != null && SupportedLanguages.Contains(cultureInfo.Parent.Name);
        }

        /// <summary>
        /// Reads the error response body as ASCII text and reports the exception status through
        /// wes.
        /// </summary>
        private static string ProcessWebException(WebException we, out WebExceptionStatus wes) {
            string strTranslation = string.Empty;
            using(HttpWebResponse response = (HttpWebResponse)we.Response) {
                // With no response, as when the connection itself failed, the body text stays an
                // empty string.
                if(response != null)
                using(Stream stream = response.GetResponseStream()) {
                    using(StreamReader sr = new StreamReader(stream, Encoding.ASCII)) {
                        strTranslation = sr.ReadToEnd();
                    }
                }
            }
            wes = we.Status;
            return strTranslation;
        }
    }
}
