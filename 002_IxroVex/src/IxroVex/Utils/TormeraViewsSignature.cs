/*
 * Builds authentication headers for one HTTP request by signing the request's path and query, a
 * Unix timestamp and a UID with HMAC-SHA1. The constructor captures all inputs once: the path and
 * query of the URL, the current time, the API id and the UID, where a null or empty id or UID
 * falls back to a fixed default. GetAuthentificationHeader then joins path, timestamp and UID,
 * signs the UTF-8 bytes with the key decoded from hex, and returns the timestamp, the UID and an
 * Authorization value carrying the id and the Base64 signature.
 */
using System;
using System.Text;

namespace IxroVex.Utils
{
    public class TormeraViewsSignature
    {
        public string AAI { get; set; }
        public string A10_UID{ get; set; }

        public string URI_to_sign { get; set; }
        protected string UnixTimestamp { get; set; }

        protected string ASK { get; set; }

        public TormeraViewsSignature( string urlRequest, string tormeraAPIId,string tormeraUID)
        { 
            // extract path and query parameters form url 
            URI_to_sign = new Uri( urlRequest ).PathAndQuery;
            // Whole seconds since 1970-01-01 UTC, truncated to int and computed once, so the
            // X-AID-Timestamp header and the signed string always carry the same value.
            UnixTimestamp = ((int)(DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
            ASK = "<SHARED_SECRET_HEX>";

            if( tormeraAPIId == null || tormeraAPIId.Length == 0 )
                AAI = "<API_ID>";
            else
                AAI = tormeraAPIId;

            if( tormeraUID == null || tormeraUID.Length == 0 )
                A10_UID = "00000000-0000-0000-0000-000000000000";
            else
                A10_UID = tormeraUID;

        }

        protected string GetStringToSign()
        {
            // Plain concatenation with no separators, e.g. "/x?y=1" + "90" + uid gives "/x?y=190"
            // followed by the uid, so the receiver must rebuild it the same way.
            return URI_to_sign + UnixTimestamp + A10_UID;
        }

        protected byte[] UnHexlify( string hexString )
        { // i.e. unhexlify
            // Two hex characters make one byte; integer division drops an odd trailing character,
            // so "0a1" yields a single byte.
            int numberBytes = hexString.Length / 2;
            byte[] data = new byte[numberBytes];
            for (int index = 0; index < numberBytes; index++)
                data[index] = Convert.ToByte(GetHexaDigitFromChar(hexString[2 * index]) * 16 + GetHexaDigitFromChar(hexString[2 * index + 1]));
            return data;
        }

        protected byte GetHexaDigitFromChar( char c )
        {
           // Recognizes '0'-'9' and lowercase 'a'-'f'; any other character, uppercase hex
           // included, maps to 0.
           if( c >= '0' && c<='9')
                return Convert.ToByte( c- '0');
           else if( c >= 'a' && c<='f')
                return Convert.ToByte( c- 'a' + 10);
           else
                return 0;
        }


        protected string GetSignature()
        {
            // get UTF encoding bytes of the string
            byte[] dataBytes = Encoding.UTF8.GetBytes( GetStringToSign());

            // get hash SHA1
            System.Security.Cryptography.HMACSHA1 hmacsha1 = new System.Security.Cryptography.HMACSHA1( UnHexlify(ASK));
            // HMAC-SHA1 gives a 20-byte hash, which Base64 turns into a 28-character string.
            byte[] hashBytes = hmacsha1.ComputeHash(dataBytes);

            // get base64 equivalent of the hash result 
            return Convert.ToBase64String(hashBytes);
        }

        protected string GetAuthorizationString()
        {
            // Produces "AAI " + id + ":" + signature, recomputing the signature on each call from
            // the stored fields.
            return "AAI " + AAI + ":" + GetSignature();
        }

        public System.Net.WebHeaderCollection GetAuthentificationHeader()
        {
            System.Net.WebHeaderCollection NVC = new System.Net.WebHeaderCollection(){
                                            {"X-AID-Timestamp",UnixTimestamp},
                                            {"X-AID-UID",A10_UID},
                                            {"Authorization",GetAuthorizationString()}
            };
           return NVC;
        }

    }
}
