/*
 * Calls the configured bot endpoint with a GET request and wraps the response body and status into
 * an RsApi result. It adds Basic authentication when a username is set. Of the constructor
 * arguments, only the endpoint and credentials are kept.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Obsalin
{
    /// <summary>The account's chat bot, reached over HTTP at its endpoint.</summary>
    public class Chatbot
    {
        private readonly string endpoint;
        private readonly string username;
        private readonly string password;

        public Chatbot(FrmShopeeCoId form, string name, string engine, string endpoint, string botChannel,
            string username, string password, string options, string channel)
        {
            this.endpoint = endpoint;
            this.username = username;
            this.password = password;
        }

        /// <summary>Asks the endpoint; its answer is the Output, or IsError with the reason.</summary>
        public async Task<RsApi<object>> BotInit()
        {
            var result = new RsApi<object>();
            try
            {
                using (var client = new HttpClient())
                {
                    // The header value is "user:password" in UTF-8, Base64-encoded; for user "a"
                    // and password "b" that is "YTpi".
                    if (!string.IsNullOrEmpty(username))
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                            Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)));
                    var response = await client.GetAsync(endpoint);
                    // The body is read before the status is checked, so the text of an error
                    // response is still returned in Output.
                    result.Output = await response.Content.ReadAsStringAsync();
                    result.IsError = !response.IsSuccessStatusCode;
                    // A 404, for example, gives ErrMsg "404" followed by the server's reason
                    // phrase.
                    if (result.IsError) result.ErrMsg = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception ex)
            {
                // Network errors and a bad endpoint end up here instead of propagating, so a
                // caller only has to check IsError.
                result.IsError = true;
                result.ErrMsg = ex.Message;
            }
            return result;
        }
    }
}
