/*
 * Requests a captcha challenge and registers a new user with its solution. Each call wraps the
 * base GET or POST request in a UserAPI tagged with a UserRequestType, then calls Request.
 * ProcessJSON stores the captcha reply in the captchaResponse field rather than returning it as
 * Response. Registration outcomes are read from Error and mapped to RegisterResponseType.
 */
using fastJSON;
using System.Collections.Generic;
using System.Net;

namespace IxroVex.TormeraServerAPI
{
    public class UserAPI : TormeraServerBaseAPI
    {
        public enum RegisterResponseType
        {
            Success,

            UsernameRequired,
            PasswordRequired,
            EmailRequired,
            CaptchaChallengeRequired,
            CaptchaSolutionRequired,

            CaptchaSolutionNotValid,
            UsernameAlreadyExists,
            UsernameNotValid,
            PasswordTooWeak,
            EmailNotValid,
            EmailAlreadyUsed,

            UnknownError
        }


        #region public methods
        /// <summary>
        /// Returns null when the reply is not a JSON object or lacks either key, because
        /// captchaResponse is assigned only when both are present.
        /// </summary>
        public static GetCaptchaResponse getNewCaptchaChallenge()
        {
            UserAPI api = new UserAPI(GET(string.Empty, "user/captcha", null), UserRequestType.GetCaptcha);

            api.Request();

            return api.captchaResponse;
        }

        public class GetCaptchaResponse
        {
            public string captcha_challenge = string.Empty;
            public string captcha_url = string.Empty;
        }

        /// <summary>
        /// The challenge from getNewCaptchaChallenge and the user's answer to it go together in the
        /// same POST.
        /// </summary>
        public static RegisterResponseType registerNewUser(string username, string email, string password, string captcha_challenge, string captcha_solution)
        {
            Dictionary<string, object> paramsToSend = new Dictionary<string, object>();
            paramsToSend["username"] = username;
            paramsToSend["email"] = email;
            paramsToSend["password"] = password;
            paramsToSend["captcha_challenge"] = captcha_challenge;
            paramsToSend["captcha_solution"] = captcha_solution;

            UserAPI api = new UserAPI(POST(string.Empty, "user/register", paramsToSend, false), UserRequestType.RegisterNewUser);

            api.Request();

            if (api.Error != null)
            {
                // Only a WebException with status 400 is mapped; any other failure, or a 400 with
                // an unlisted number, returns UnknownError.
                if (api.Error.Exception is WebException && api.Error.HttpStatusCode == HttpStatusCode.BadRequest)
                {
                    // Error numbers do not follow the enum order: 20 gives CaptchaSolutionNotValid
                    // even though that member comes before UsernameAlreadyExists. As another
                    // example, 17 gives PasswordTooWeak.
                    switch (api.Error.ErrorNumber)
                    {
                        case 10:
                            return RegisterResponseType.UsernameRequired;
                        case 11:
                            return RegisterResponseType.PasswordRequired;
                        case 12:
                            return RegisterResponseType.EmailRequired;
                        case 13:
                            return RegisterResponseType.CaptchaChallengeRequired;
                        case 14:
                            return RegisterResponseType.CaptchaSolutionRequired;
                        case 15:
                            return RegisterResponseType.UsernameAlreadyExists;
                        case 16:
                            return RegisterResponseType.UsernameNotValid;
                        case 17:
                            return RegisterResponseType.PasswordTooWeak;
                        case 18:
                            return RegisterResponseType.EmailNotValid;
                        case 19:
                            return RegisterResponseType.EmailAlreadyUsed;
                        case 20:
                            return RegisterResponseType.CaptchaSolutionNotValid;
                    }
                }
                return RegisterResponseType.UnknownError;
            }
            return RegisterResponseType.Success;
        }
        #endregion

        #region non public stuff
        private enum UserRequestType
        {
            GetCaptcha,
            RegisterNewUser
        };

        private UserRequestType requestType;
        private GetCaptchaResponse captchaResponse;

        private UserAPI(TormeraServerBaseAPI apiBase, UserRequestType requestType) :
            base(apiBase)
        {
            this.requestType = requestType;
        }

        /// <summary>
        /// Always returns null, so Response carries nothing for either request type;
        /// RegisterNewUser does no parsing at all.
        /// </summary>
        protected override object ProcessJSON(string jsonString)
        {
            switch (this.requestType)
            {
                case UserRequestType.GetCaptcha:
                    string CaptchaChallenge = "captcha_challenge";
                    string CaptchaUrl = "captcha_url";
                    // Parse gives a dictionary only for a JSON object; anything else makes the
                    // as-cast null and leaves captchaResponse unset.
                    Dictionary<string, object> captchaResp = JSON.Instance.Parse(jsonString) as Dictionary<string, object>;
                    if (captchaResp != null && captchaResp.ContainsKey(CaptchaChallenge) && captchaResp.ContainsKey(CaptchaUrl))
                    {
                        captchaResponse = new GetCaptchaResponse();
                        // A value that is not a string, such as a number, becomes null through the
                        // as-cast rather than throwing.
                        captchaResponse.captcha_challenge = captchaResp[CaptchaChallenge] as string;
                        captchaResponse.captcha_url = captchaResp[CaptchaUrl] as string;
                    }
                    break;
            }
            return null;
        }

        #endregion
    }
}
