/*
 * Validation happens in one call: a regex splits the header into token text and signature, the
 * signature is recomputed over that text, and then expiry, issuer and audience are read from the
 * token's fields by name.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace TokenValidator
{
    /// <summary>
    /// Accepts a WRAP header whose simple web token is signed with the key, unexpired, and from the
    /// trusted issuer for the trusted audience.
    /// </summary>
    public class ACSTokenValidator
    {
        string signingKey, trustedIssuer, trustedAudience;

        public ACSTokenValidator(string signingKey, string trustedIssuer, string trustedAudience)
        {
            this.signingKey = signingKey;
            this.trustedIssuer = trustedIssuer;
            this.trustedAudience = trustedAudience;
        }

        public bool ValidateAuthorizationHeader(string header)
        {
            // A null header is matched as empty, so it is rejected; the greedy first group lets
            // the token text keep its own ampersands.
            Match match = Regex.Match(header ?? "", "^WRAP access_token=\"(.+)&HMACSHA256=([^&\"]+)\"$");
            if (!match.Success)
                return false;

            string token = match.Groups[1].Value;
            // The signing key is base64-decoded, but the token is signed as its ASCII bytes.
            byte[] signature = new HMACSHA256(Convert.FromBase64String(signingKey)).ComputeHash(Encoding.ASCII.GetBytes(token));
            // ExpiresOn counts seconds since 1970-01-01 UTC
            return Uri.UnescapeDataString(match.Groups[2].Value) == Convert.ToBase64String(signature)
                && long.TryParse(Value(token, "ExpiresOn"), out long expiresOn) && expiresOn > DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                && Value(token, "Issuer") == trustedIssuer && Value(token, "Audience") == trustedAudience;
        }

        static string Value(string token, string name)
        {
            // A missing field gives an empty string, because the group of a failed match has an
            // empty value.
            return Uri.UnescapeDataString(Regex.Match(token, "(^|&)" + name + "=([^&]*)").Groups[2].Value);
        }
    }
}
