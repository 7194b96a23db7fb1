using System.Collections.Generic;
using System.Net;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// Links the Tormera account of the current session with a Facebook account.
    /// </summary>
    public class FacebookAPI : TormeraServerBaseAPI
    {
        public enum UpdateAccountResponseType
        {
            Success,
            TokenExpired,
            InvalidToken,
            FbUidAssignedToExistingAccount,
            FbEmailUsedInExistingAccount,
            UnexpectedError
        }

        public class UpdateAccountResponse
        {
            public UpdateAccountResponseType type = UpdateAccountResponseType.UnexpectedError;
            public string tormeraUsername;
            public string password;
            public string fbUsername;
        }

        private FacebookAPI(TormeraServerBaseAPI apiBase) : base(apiBase)
        {
        }

        /// <summary>
        /// Signs up or logs in with the Facebook token, or links it to the logged-in account;
        /// forceRemapExistingAccount moves a link held by another account. On success the reply
        /// names the Tormera account (and its password for a new one); errors 400:4 token
        /// expired, 400:5 invalid token, 400:6 Facebook id linked to another account, 400:15 its
        /// email used by another account (with that account's name).
        /// </summary>
        public static UpdateAccountResponse updateAccount(string fbToken, bool forceRemapExistingAccount)
        {
            Dictionary<string, object> postParams = new Dictionary<string, object>();
            postParams["token"] = fbToken;
            postParams["forceRemap"] = forceRemapExistingAccount;

            FacebookAPI api = new FacebookAPI(POST(string.Empty, "user/facebook/update", postParams, false));
            api.Request();

            Dictionary<string, object> reply = api.Response as Dictionary<string, object>;
            UpdateAccountResponse response = new UpdateAccountResponse();
            if (api.Error == null)
            {
                response.type = UpdateAccountResponseType.Success;
            }
            else if (api.Error.Exception is WebException && api.Error.HttpStatusCode == HttpStatusCode.BadRequest)
            {
                switch (api.Error.ErrorNumber)
                {
                    case 4:
                        response.type = UpdateAccountResponseType.TokenExpired;
                        break;
                    case 5:
                        response.type = UpdateAccountResponseType.InvalidToken;
                        break;
                    case 6:
                        response.type = UpdateAccountResponseType.FbUidAssignedToExistingAccount;
                        break;
                    case 15:
                        response.type = UpdateAccountResponseType.FbEmailUsedInExistingAccount;
                        break;
                }
                response.tormeraUsername = api.Error.ExceedingValue as string;
            }
            if (reply != null)
            {
                response.tormeraUsername = reply.ContainsKey("tormeraUsername") ? reply["tormeraUsername"] as string : null;
                response.password = reply.ContainsKey("password") ? reply["password"] as string : null;
                response.fbUsername = reply.ContainsKey("fbUsername") ? reply["fbUsername"] as string : null;
            }
            return response;
        }

        /// <summary>
        /// Removes the link; true when the server took it.
        /// </summary>
        public static bool disconnectAccount()
        {
            FacebookAPI api = new FacebookAPI(POST(string.Empty, "user/facebook/disconnect", null, false));
            api.Request();
            return api.Error == null;
        }

        protected override object ProcessJSON(string jsonString)
        {
            return fastJSON.JSON.Instance.Parse(jsonString);
        }
    }
}
