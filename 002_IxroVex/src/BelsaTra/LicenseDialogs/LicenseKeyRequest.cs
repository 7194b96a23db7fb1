using System.Collections.Generic;
using BelsaTra.Utils;
using CytaRo;
using IxroVex.TormeraServerAPI;

namespace BelsaTra.LicenseDialogs
{
    /// <summary>
    /// Asks for a licence key and hands it to the licence server, which decides; nothing here
    /// makes or accepts a key. The server's answer is shown and the user may try again.
    /// </summary>
    public static class LicenseKeyRequest
    {
        public static void AskAndSend(string title, string text, string serverPath, string feature)
        {
            string key = string.Empty;
            while (true)
            {
                PlainDialog dialog = new PlainDialog(title, text);
                System.Windows.Controls.TextBox keyField = dialog.AddField("Licence key", key);
                if (dialog.Ask("Send", "Cancel") != 0)
                    return;
                key = keyField.Text.Trim();
                if (key.Length == 0)
                    continue;

                Dictionary<string, object> body = new Dictionary<string, object>();
                body["key"] = key;
                if (feature != null)
                    body["feature"] = feature;
                TormeraServerBaseAPI request = TormeraServerBaseAPI.POST(string.Empty, serverPath, body, false);
                request.Request();
                if (request.Error == null)
                {
                    // The licence manager takes licences only from its own validation; the reply
                    // changes nothing here.
                    Logger.Instance().WriteLog(LogLevels.INFO, "Licence server answered " + serverPath + " without an error; the licence is unchanged");
                    PlainDialog.Tell(title, "The licence server answered, but the licence is unchanged.");
                    return;
                }
                string reason = request.Error.Description ?? request.Error.Exception.Message;
                Logger.Instance().WriteLog(LogLevels.INFO, "Licence server refused the key: " + reason);
                if (!PlainDialog.YesNo(title, "The licence server refused the key: " + reason + "\nTry another key?"))
                    return;
            }
        }
    }
}
