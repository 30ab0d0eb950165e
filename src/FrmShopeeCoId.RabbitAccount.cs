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
        private async Task RabbitAccount(string from, string to, string message, Account account,
            string partnerName, string tipePesan, string AgentId, long msgId, bool dariCRM = false)
        {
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
                _connection?.Dispose();
                _connection = factory.CreateConnection();
                lanjut = 3;
                _channel = _connection.CreateModel();
                lanjut = 4;
                var args = new Dictionary<string, object>();
                args.Add(Module1.SERT("", 259572177), App.RabbitExpired);
                _channel.QueueDeclare(App.Queue_Web + Module1.SERT("惘", 1680079531) + App.Cfg.Rabbit_Domain,
                    durable: true, exclusive: false,
                    autoDelete: false, arguments: args);
                lanjut = 5;

                var rabbitMsg = new RabbitMsg();
                var campaign1 = new Campaign();
                var campaignResutl = new CampaignResult();
                CampaignContact campaignContact = new CampaignContact();
                try
                {
                    lanjut = 6;
                    campaign1.Id = msgId;
                    campaign1.Name = null;
                    campaign1.Desc = "";
                    campaign1.Status = 0;
                    campaign1.Start = DateTime.Now.ToUniversalTime();
                    campaign1.End = DateTime.Now.ToUniversalTime();
                    campaign1.ChannelId = 1504;
                    campaign1.ChannelNm = Module1.SERT("", 975337395);
                    campaign1.AccountIds = Module1.SERT("\uDB5A", 2003622762);
                    campaign1.ListIds = Module1.SERT("콳", 1255460675);
                    campaign1.Tags = "";
                    campaign1.Subject = "";
                    campaign1.ShortLink = 0;
                    campaign1.BodyType = 0;
                    campaign1.Body = "";
                    campaign1.BodyText = "";
                    campaign1.BodyHtml = "";
                    campaign1.Attachment = Module1.SERT("㩿㩹", 516504100);
                    campaign1.DataExcel = null;
                    campaign1.DataLookupBy = null;
                    campaign1.ColumnExcel = "";
                    lanjut = 7;
                    campaignResutl.Id = 0;
                    campaignResutl.CampaignId = 0;
                    campaignResutl.ContactId = 0;
                    campaignResutl.Subject = "";
                    if (tipePesan == Module1.SERT("\uE382\uE393\uE38E\uE382", 476046326))
                    {
                        campaignResutl.BodyType = 1;
                    }
                    else if (tipePesan == Module1.SERT("", 735815792))
                    {
                        campaignResutl.BodyType = 3;
                    }
                    else if (tipePesan == Module1.SERT("", 1983353715))
                    {
                        campaignResutl.BodyType = 11;
                    }
                    else
                    {
                        campaignResutl.BodyType = 0;
                    }

                    if (campaignResutl.BodyType == 1)
                    {
                        campaignResutl.Body = HttpUtility.HtmlDecode(message);
                    }
                    else if (campaignResutl.BodyType == 3 && dariCRM == false)
                    {
                        var d = new Dictionary<string, object>();
                        d.Add("text", message);
                        d.Add("subject", "");
                        d.Add("partnerName", "");
                        campaignResutl.Body = JsonConvert.SerializeObject(d);
                        d = null;
                    }
                    else if (campaignResutl.BodyType == 11)
                    {
                        campaign1.BodyHtml = message;
                    }

                    campaignResutl.Status = 1;
                    campaignResutl.Tags = "";
                    campaignResutl.IsRead = 0;
                    campaignResutl.ReadDate = null;
                    campaignResutl.Created = DateTime.Now.ToUniversalTime();
                    campaignResutl.Sent = null;
                    campaignResutl.Up = DateTime.Now.ToUniversalTime();
                    campaignResutl.ProcessBy = account.Id.ToLong(0);
                    campaignResutl.Note = AgentId == Module1.SERT("繐繐", 1209499232) ? null :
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
                    rabbitMsg.Id = IdGenerator2.NextId();
                    rabbitMsg.TenantId = App.CurrentUser.TenantId;
                    rabbitMsg.Secret = App.CurrentUser.Secret;
                    rabbitMsg.Cmd = Module1.SERT("ಓಱಱಽಧ಼ದ", 765201618);
                    rabbitMsg.Source = Module1.SERT("", 2074769723);
                    rabbitMsg.SenderId = from;
                    rabbitMsg.SenderName = currentUserName;
                    rabbitMsg.ToId = to;
                    rabbitMsg.ToName = null;
                    rabbitMsg.Data = campaign1;
                    rabbitMsg.Detail = campaignResutl;
                    rabbitMsg.Created = DateTime.Now.ToUniversalTime();
                    rabbitMsg.Contact = campaignContact;
                }
                catch (Exception ex)
                {
                    AddLog($"After Rabbit {lanjut} - {ex.Message}", Module1.SERT("봉봾봾봣봾", 2096741708), true);
                    return;
                }

                lanjut = 99;
                _channel.BasicPublish(exchange: "",
                                      routingKey: App.Queue_Web + Module1.SERT("妝", 1979603376) + App.Cfg.Rabbit_Domain,
                                      basicProperties: null,
                                      body: Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rabbitMsg)));
            }
            catch (Exception ex)
            {
                AddLog($"Rabbit Push {lanjut} - {ex.Message}", Module1.SERT("⋢⋕⋕⋈⋕", 2058494631), true);
            }
        }
    }
}
