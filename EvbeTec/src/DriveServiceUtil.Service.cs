using System;
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using Google.Apis.Drive.v2;
using Google.Apis.Util;

namespace EvbeTec {
    internal static partial class DriveServiceUtil {
        /// <summary>
        /// Signs in as the service account and builds the service on first use, and again once the
        /// token has expired. Stays null when it can't be built.
        /// </summary>
        public static DriveService Service {
            get {
                if(driveService == null || IsTokenExpired) {
                    try {
                        string serviceAccountId = null;
                        try {
                            serviceAccountId = GetServiceAccountId();
                        }
                        catch(FormatException) {
                            // The id is kept hidden; its placeholder is no Base64, so none is handed on.
                        }
                        var client = new AssertionFlowClient(GetKey(), serviceAccountId) {
                            Scope = DriveService.Scopes.Drive.GetStringValue()
                        };
                        driveService = new DriveService(new OAuth2Authenticator<AssertionFlowClient>(client, AssertionFlowClient.GetState));
                        dtTokenObtained = DateTime.Now;
                    }
                    catch {
                        // IsServiceAvailable tells.
                    }
                }
                return driveService;
            }
        }
    }
}
