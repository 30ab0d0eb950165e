/*
 * Builds a campaign-style record from an outgoing chat message and publishes it as JSON to a
 * RabbitMQ queue. RabbitAccount opens a connection into the form's shared _connection and _channel
 * fields and declares the queue with one extra argument. It then fills Campaign, CampaignResult
 * and CampaignContact objects and wraps them in a RabbitMsg. The lanjut counter records the last
 * step reached, so each logged error shows where it failed. Errors while filling the objects are
 * logged and skip the publish, while errors in connecting, declaring or publishing are caught and
 * logged by the outer handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obsalin;
using Sunny.UI;
using RabbitMQ.Client;

namespace Obsalin
{
    public partial class FrmShopeeCoId : FrmWithCallBack
    {
        /// <summary>
        /// Maps from to SenderId and to to ToId, msgId to the campaign Id, account.Id to ProcessBy
        /// and AgentId to Note, while tipePesan and dariCRM decide where message is stored.
        /// </summary>
        private async Task RabbitAccount(string from, string to, string message, Account account,
            string partnerName, string tipePesan, string AgentId, long msgId, bool dariCRM = false)
        {
            // Steps are marked 1 to 9, then 99 just before publishing; an exception thrown by
            // BasicPublish is logged as "Rabbit Push 99 - " followed by the exception message.
            var lanjut = 0;
            try
            {
                lanjut = 1;
                var factory = new ConnectionFactory
                {
                    HostName = App.Cfg.Rabbit_HostName,
                    Port = App.Rabbit_Port,
                    UserName = App.Rabbit_UserName,
                    Password = App.Rabbit_Password,
                    VirtualHost = Module1.SERT("響", 460585701)
                };
                lanjut = 2;
                // Disposes any connection left in the shared field by an earlier call before
                // replacing it; on the first call the field is null and the null-conditional skips
                // the dispose.
                _connection?.Dispose();
                _connection = factory.CreateConnection();
                lanjut = 3;
                // The channel comes from the connection just created and is used below both to
                // declare the queue and to publish.
                _channel = _connection.CreateModel();
                lanjut = 4;
                // The single entry pairs a key from Module1.SERT with App.RabbitExpired and is
                // passed as the queue's declaration arguments.
                var args = new Dictionary<string, object>();
                args.Add(Module1.SERT("", 259572177), App.RabbitExpired);
                // The declaration succeeds when the queue already exists with matching settings;
                // RabbitMQ rejects it when an existing queue with this name was declared with
                // different arguments or flags, and the outer catch logs step 4.
                _channel.QueueDeclare(App.Queue_Web + Module1.SERT("惘", 1680079531) + App.Cfg.Rabbit_Domain,
                    durable: true, exclusive: false,
                    autoDelete: false, arguments: args);
                lanjut = 5;

                var rabbitMsg = new RabbitMsg();
                var campaign = new Campaign();
                var campaignResult = new CampaignResult();
                CampaignContact campaignContact = new CampaignContact();
                // Failures in this block are logged with the "After Rabbit" prefix and return
                // before anything is published.
                try
                {
                    lanjut = 6;
                    campaign.Id = msgId;
                    campaign.Name = null;
                    campaign.Desc = "";
                    campaign.Status = 0;
                    campaign.Start = DateTime.Now.ToUniversalTime();
                    campaign.End = DateTime.Now.ToUniversalTime();
                    campaign.ChannelId = 1504;
                    campaign.ChannelNm = Module1.SERT("", 975337395);
                    campaign.AccountIds = Module1.SERT("\uDB5A", 2003622762);
                    campaign.ListIds = Module1.SERT("콳", 1255460675);
                    campaign.Tags = "";
                    campaign.Subject = "";
                    campaign.ShortLink = 0;
                    campaign.BodyType = 0;
                    campaign.Body = "";
                    campaign.BodyText = "";
                    campaign.BodyHtml = "";
                    campaign.Attachment = Module1.SERT("㩿㩹", 516504100);
                    campaign.DataExcel = null;
                    campaign.DataLookupBy = null;
                    campaign.ColumnExcel = "";
                    lanjut = 7;
                    campaignResult.Id = 0;
                    campaignResult.CampaignId = 0;
                    campaignResult.ContactId = 0;
                    campaignResult.Subject = "";
                    // The type string is compared against three Module1.SERT values, giving
                    // BodyType 1, 3 or 11; any other value, including null, gives 0.
                    if (tipePesan == Module1.SERT("\uE382\uE393\uE38E\uE382", 476046326))
                    {
                        campaignResult.BodyType = 1;
                    }
                    else if (tipePesan == Module1.SERT("", 735815792))
                    {
                        campaignResult.BodyType = 3;
                    }
                    else if (tipePesan == Module1.SERT("", 1983353715))
                    {
                        campaignResult.BodyType = 11;
                    }
                    else
                    {
                        campaignResult.BodyType = 0;
                    }

                    // Type 1 stores the HTML-decoded text, so "a &amp; b" becomes "a & b". Type 3
                    // outside CRM stores JSON such as {"text":"hi","subject":"","partnerName":""}.
                    // Type 11 puts the raw text in campaign.BodyHtml rather than in the result.
                    // Type 0, and type 3 when dariCRM is true, set no body here.
                    if (campaignResult.BodyType == 1)
                    {
                        campaignResult.Body = HttpUtility.HtmlDecode(message);
                    }
                    else if (campaignResult.BodyType == 3 && dariCRM == false)
                    {
                        var bodyData = new Dictionary<string, object>();
                        bodyData.Add("text", message);
                        bodyData.Add("subject", "");
                        bodyData.Add("partnerName", "");
                        campaignResult.Body = JsonConvert.SerializeObject(bodyData);
                        bodyData = null;
                    }
                    else if (campaignResult.BodyType == 11)
                    {
                        campaign.BodyHtml = message;
                    }

                    campaignResult.Status = 1;
                    campaignResult.Tags = "";
                    campaignResult.IsRead = 0;
                    campaignResult.ReadDate = null;
                    campaignResult.Created = DateTime.Now.ToUniversalTime();
                    campaignResult.Sent = null;
                    campaignResult.Up = DateTime.Now.ToUniversalTime();
                    // The account Id is converted through ToLong, which is passed 0 as its
                    // fallback argument.
                    campaignResult.ProcessBy = account.Id.ToLong(0);
                    // Note is null when AgentId matches the Module1.SERT value or is empty; a null
                    // AgentId also leaves Note null.
                    campaignResult.Note = AgentId == Module1.SERT("繐繐", 1209499232) ? null :
                        AgentId == "" ? null : AgentId;
                    lanjut = 8;
                    campaignContact.Id = 0;
                    campaignContact.Name = partnerName;
                    campaignContact.Phone = null;
                    campaignContact.Email = null;
                    campaignContact.ExtId = null;
                    campaignContact.Username = null;
                    campaignContact.AccesHash = null;
                    lanjut = 9;
                    // Each message gets a fresh id from IdGenerator2. The tenant id and secret
                    // come from App.CurrentUser, and the sender name comes from the form's
                    // currentUserName.
                    rabbitMsg.Id = IdGenerator2.NextId();
                    rabbitMsg.TenantId = App.CurrentUser.TenantId;
                    rabbitMsg.Secret = App.CurrentUser.Secret;
                    rabbitMsg.Cmd = Module1.SERT("ಓಱಱಽಧ಼ದ", 765201618);
                    rabbitMsg.Source = Module1.SERT("", 2074769723);
                    rabbitMsg.SenderId = from;
                    rabbitMsg.SenderName = currentUserName;
                    rabbitMsg.ToId = to;
                    rabbitMsg.ToName = null;
                    rabbitMsg.Data = campaign;
                    rabbitMsg.Detail = campaignResult;
                    rabbitMsg.Created = DateTime.Now.ToUniversalTime();
                    rabbitMsg.Contact = campaignContact;
                }
                catch (Exception ex)
                {
                    AddLog($"After Rabbit {lanjut} - {ex.Message}", Module1.SERT("봉봾봾봣봾", 2096741708), true);
                    return;
                }

                lanjut = 99;
                // With the default exchange "", RabbitMQ treats the routing key as the name of the
                // target queue. The body is the UTF-8 JSON of rabbitMsg.
                _channel.BasicPublish(exchange: "",
                                      routingKey: App.Queue_Web + Module1.SERT("妝", 1979603376) + App.Cfg.Rabbit_Domain,
                                      basicProperties: null,
                                      body: Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rabbitMsg)));
            }
            catch (Exception ex)
            {
                // Logs the step reached together with the exception text; the exception is not
                // rethrown, so callers awaiting this method see it complete normally.
                AddLog($"Rabbit Push {lanjut} - {ex.Message}", Module1.SERT("⋢⋕⋕⋈⋕", 2058494631), true);
            }
        }
    }
}
