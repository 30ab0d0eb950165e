/*
 * Publishes one message to RabbitMQ and reloads the form's browser page. RabbitContact fills a
 * Campaign, a CampaignResult and a CampaignContact from its arguments and wraps them in a
 * RabbitMsg. It serializes that RabbitMsg to UTF-8 JSON and publishes it through the form's shared
 * _connection and _channel fields, which it replaces on every call. ReloadPage clears the
 * selection state, stops the outbox worker and any current navigation, loads a fresh URL, waits,
 * and then calls AutoLogin.
 */
using Newtonsoft.Json;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace Obsalin;

public partial class FrmShopeeCoId : FrmWithCallBack
{
	private async Task RabbitContact(string from, string to, string message, Account account, string partnerName, string tipePesan)
	{
		// errorStep records the last stage reached, and both catch blocks put it into the log text
		// so a failure can be traced to a stage; 99 marks the publish stage.
		int errorStep = 0;
		try
		{
			errorStep = 1;
			ConnectionFactory connectionFactory = new ConnectionFactory
			{
				HostName = App.Cfg.Rabbit_HostName,
				Port = App.Rabbit_Port,
				UserName = App.Rabbit_UserName,
				Password = App.Rabbit_Password
			};
			connectionFactory.VirtualHost = Module1.SERT("䖕", 1217283514);
			errorStep = 2;
			// The previous connection is disposed before a new one is created, so repeated calls
			// keep only one connection in _connection.
			_connection?.Dispose();
			_connection = connectionFactory.CreateConnection();
			errorStep = 3;
			_channel = _connection.CreateModel();
			errorStep = 4;
			Dictionary<string, object> queueArguments = new Dictionary<string, object>();
			queueArguments.Add(Module1.SERT("ﴂﵗﴗﴟﴉﴉﴛﴝﴟﵗﴎﴎﴖ", 1588198778), App.RabbitExpired);
			string queueName = App.Queue_Web + Module1.SERT("윪", 78235399) + App.Cfg.Rabbit_Domain;
			// The queue is declared durable, non-exclusive and not auto-deleted, with
			// App.RabbitExpired as an argument. If the queue already exists with different
			// arguments, the broker refuses the declare, and the outer catch logs the error.
			_channel.QueueDeclare(queueName, true, false, false, queueArguments);
			errorStep = 5;
			RabbitMsg rabbitMsg = new RabbitMsg();
			Campaign campaign = new Campaign();
			CampaignResult campaignResult = new CampaignResult();
			CampaignContact campaignContact = new CampaignContact();
			try
			{
				errorStep = 6;
				campaign.Id = 0L;
				campaign.Name = null;
				campaign.Desc = "";
				campaign.Status = 0;
				campaign.Start = DateTime.Now.ToUniversalTime();
				campaign.End = DateTime.Now.ToUniversalTime();
				campaign.ChannelId = 1504;
				campaign.ChannelNm = Module1.SERT("⽞⽥⽢⽽⽨⽨⼣⽮⽢⼣⽤⽩", 1300770573);
				campaign.AccountIds = Module1.SERT("짯", 448580063);
				campaign.ListIds = Module1.SERT("ʓ", 2129527459);
				campaign.Tags = "";
				campaign.Subject = "";
				campaign.ShortLink = 0;
				campaign.BodyType = 0;
				campaign.Body = "";
				campaign.BodyText = "";
				campaign.BodyHtml = "";
				campaign.Attachment = Module1.SERT("\uEE85\uEE83", 1010691806);
				campaign.DataExcel = null;
				campaign.DataLookupBy = null;
				campaign.ColumnExcel = "";
				errorStep = 7;
				campaignResult.Id = 0L;
				campaignResult.CampaignId = 0L;
				campaignResult.ContactId = 0L;
				campaignResult.Subject = "";
				// The BodyType comes from tipePesan: the three compared strings map to 1, 3 and
				// 11, and any other value, including null, gives 0.
				if (tipePesan == Module1.SERT("", 1375970050))
				{
					campaignResult.BodyType = 1;
				}
				else if (tipePesan == Module1.SERT("", 2146765413))
				{
					campaignResult.BodyType = 3;
				}
				else if (tipePesan == Module1.SERT("", 2028657894))
				{
					campaignResult.BodyType = 11;
				}
				else
				{
					campaignResult.BodyType = 0;
				}
				// The message text goes to a different place for each type. Type 1 puts it raw
				// into campaignResult.Body. Type 3 puts it into a three-key JSON object in Body,
				// with the other two keys empty. Type 11 puts it into campaign.BodyHtml and leaves
				// Body unset. Type 0 does not carry the message at all.
				if (campaignResult.BodyType == 1)
				{
					campaignResult.Body = message;
				}
				else if (campaignResult.BodyType == 3)
				{
					Dictionary<string, object> bodyData = new Dictionary<string, object>();
					bodyData.Add(Module1.SERT("", 1139825900), message);
					bodyData.Add(Module1.SERT("ⶊ\u2DB7ⶬⶢⶬⶫⶤⶩⶋⶤⶨⶠ", 2034642373), "");
					bodyData.Add(Module1.SERT("", 305777211), "");
					campaignResult.Body = JsonConvert.SerializeObject(bodyData);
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
				campaignResult.ProcessBy = account.Id.ToLong(0L);
				campaignResult.Note = null;
				errorStep = 8;
				campaignContact.Id = 0L;
				campaignContact.Name = partnerName;
				campaignContact.Phone = null;
				campaignContact.Email = null;
				campaignContact.ExtId = null;
				campaignContact.Username = null;
				campaignContact.AccesHash = null;
				errorStep = 9;
				rabbitMsg.Id = IdGenerator2.NextId();
				rabbitMsg.TenantId = App.CurrentUser.TenantId;
				rabbitMsg.Secret = App.CurrentUser.Secret;
				rabbitMsg.Cmd = Module1.SERT("", 1259962676);
				rabbitMsg.Source = Module1.SERT("", 1696714459);
				rabbitMsg.SenderId = from;
				rabbitMsg.SenderName = null;
				rabbitMsg.ToId = to;
				// ToId is the recipient passed in, while ToName is the form's currentUserName
				// rather than partnerName, which goes only to the contact.
				rabbitMsg.ToName = currentUserName;
				rabbitMsg.Data = campaign;
				rabbitMsg.Detail = campaignResult;
				rabbitMsg.Created = DateTime.Now.ToUniversalTime();
				rabbitMsg.Contact = campaignContact;
			}
			catch (Exception caughtError)
			{
				// This catch returns, so a failure while filling the objects publishes nothing.
				AddLog(string.Format(Module1.SERT("", 781178744), errorStep, caughtError.Message), Module1.SERT("됍됪됢됫", 972928068), true);
				return;
			}
			errorStep = 99;
			string routingKey = App.Queue_Web + Module1.SERT("漝", 277311280) + App.Cfg.Rabbit_Domain;
			// With the default exchange, the routing key is matched against queue names, so the
			// message is delivered only if routingKey names an existing queue.
			_channel.BasicPublish("", routingKey, null, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rabbitMsg)));
		}
		catch (Exception channelError)
		{
			AddLog(string.Format(Module1.SERT("", 692835816), errorStep, channelError.Message), Module1.SERT("괠괗괗괊괗", 1016048997), true);
		}
	}

	private async Task ReloadPage()
	{
		// Clearing LastMessage and SelectedIds first means nothing chosen on the old page carries
		// over after the reload.
		LastMessage = null;
		SelectedIds = new List<IdNama>();
		AddLog(BaseConfig<TranslationText>.Current.ReloadWait, Module1.SERT("", 605824091), true);
		Outbox.StopWorker();
		Browser.WebView.Stop();
		// A random number between 10012 and 1237812 is appended, so each reload requests a
		// different URL.
		string targetUrl = UrlUtama + Module1.SERT("", 1759481462) + new RandomGenerator().RandomNumber(10012, 1237812).ToString();
		await Browser.NavigateAndWaitAsync(targetUrl, 30000);
		// After the navigation finishes, a further 1000 ms pause comes before AutoLogin runs on
		// the reloaded page.
		await Task.Delay(1000);
		AutoLogin();
	}
}
