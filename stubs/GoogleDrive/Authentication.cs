// Stand-in for the sign-in part of Google's API client (Google.Apis.Authentication and its
// OAuth2 service account flow). It accepts whatever key and service account id it is handed and
// hands out a token that the Drive stand-in (DriveService.cs) takes.
using System;
using System.Net;

namespace Google.Apis.Authentication {
    public interface IAuthenticator {
        void ApplyAuthenticationToRequest(HttpWebRequest request);
    }
}

namespace Google.Apis.Authentication.OAuth2 {
    /// <summary>Puts the client's access token on each request.</summary>
    public class OAuth2Authenticator<TClient> : IAuthenticator {
        private readonly string accessToken;

        public OAuth2Authenticator(TClient client, Func<TClient, string> getState) {
            accessToken = getState(client);
        }

        public void ApplyAuthenticationToRequest(HttpWebRequest request) {
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
        }
    }
}

namespace Google.Apis.Authentication.OAuth2.DotNetOpenAuth {
    /// <summary>The service account flow: any key and id are taken as they are.</summary>
    public class AssertionFlowClient {
        public AssertionFlowClient(byte[] key, string serviceAccountId) {
        }

        public string Scope { get; set; }

        /// <summary>Signs in and returns a new access token.</summary>
        public static string GetState(AssertionFlowClient client) {
            return Guid.NewGuid().ToString("N");
        }
    }
}

namespace Google.Apis.Util {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StringValueAttribute : Attribute {
        public StringValueAttribute(string text) {
            Text = text;
        }
        public string Text { get; private set; }
    }

    public static class Utilities {
        /// <summary>The text of the value's StringValue attribute.</summary>
        public static string GetStringValue(this Enum value) {
            var attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Text : null;
        }
    }
}
