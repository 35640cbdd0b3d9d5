/*
 * Tests check the reversal and the token validator directly, then start the host and check that a
 * GET without a token is refused. Accepts builds a token in the field format the validator parses
 * and signs it with the ASCII bytes of the given key. Only "key" gives the same bytes as the
 * validator's decoded key. The audience is escaped because the validator unescapes each field
 * value.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class Tests
{
    [Fact]
    public void ServiceReversesTheInput()
    {
        Assert.Equal("olleh", new StringReversalLibrary.ReverseStringTools().ReverseString("hello"));
    }

    static TokenValidator.ACSTokenValidator validator = new TokenValidator.ACSTokenValidator("a2V5", "issuer", "http://a"); // a2V5: "key"

    static bool Accepts(string key, string issuer, string audience, long expiresOn)
    {
        string token = "Issuer=" + issuer + "&Audience=" + Uri.EscapeDataString(audience) + "&ExpiresOn=" + expiresOn;
        byte[] signature = new HMACSHA256(Encoding.ASCII.GetBytes(key)).ComputeHash(Encoding.ASCII.GetBytes(token));
        token += "&HMACSHA256=" + Uri.EscapeDataString(Convert.ToBase64String(signature));
        return validator.ValidateAuthorizationHeader("WRAP access_token=\"" + token + "\"");
    }

    [Fact]
    public void ValidatorAcceptsOnlyValidTokens()
    {
        // Expiry is 99 seconds ahead, so later - 199 is 100 seconds in the past, and that case
        // fails only on expiry.
        long later = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 99;
        Assert.True(Accepts("key", "issuer", "http://a", later));
        Assert.False(validator.ValidateAuthorizationHeader(null));
        Assert.False(Accepts("other", "issuer", "http://a", later));
        Assert.False(Accepts("key", "issuer", "http://a", later - 199));
        Assert.False(Accepts("key", "other", "http://a", later));
        Assert.False(Accepts("key", "issuer", "http://b", later));
    }

    [Fact]
    public void HostRefusesACallWithoutToken()
    {
        Console.SetIn(new StringReader(""));
        Service_Process_String.svcProcessString.Main(new string[0]);
        // GetResponse throws WebException on a 401, and the exception's Response still carries the
        // status and headers checked below.
        var ex = Assert.Throws<WebException>(() => WebRequest.Create("http://localhost/processstring/ReverseString?input=abc").GetResponse());
        Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)ex.Response).StatusCode);
        Assert.Equal("WRAP", ex.Response.Headers["WWW-Authenticate"]);
    }
}
