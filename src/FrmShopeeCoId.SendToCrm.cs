/*
 * Publishes outgoing ShopeeCoId chat messages to a RabbitMQ queue as JSON-serialized RabbitMsg
 * envelopes. Both methods follow the same path. Each opens a new connection and channel into the
 * form's shared _connection and _channel fields and declares the durable queue named from
 * App.Queue_Web and the configured domain, with a message TTL. It then fills a Campaign, a
 * CampaignResult and a CampaignContact, wraps them in a RabbitMsg and publishes it through the
 * default exchange. Each call disposes and replaces the connection left by the previous call, and
 * failures are logged with the step counter langkah instead of being thrown.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using RabbitMQ.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Obsalin;
using Newtonsoft.Json;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmShopeeCoId : FrmWithCallBack
    {
    /// <summary>
    /// Queues a reply to recipient to on behalf of account, carrying msgId as the campaign id and
    /// errorMsg as the result subject. The body contains no await, so it runs synchronously and
    /// returns a completed task. Callers never see an exception because both catch blocks log it
    /// and swallow it.
    /// </summary>
    async Task SendAsyncV2(string to, string message, Account account, bool tipeText, long msgId, string errorMsg)
    {
      // langkah holds the last step reached, and the catch blocks print it so a log entry shows
      // where the send stopped. For example, 2 means the connection opened but CreateModel threw.
      int langkah = 0;

      try
      {
        langkah = 1;
        var factory = new ConnectionFactory
        {
          HostName = App.Cfg.Rabbit_HostName,
          Port = App.Rabbit_Port,
          UserName = App.Rabbit_UserName,
          Password = App.Rabbit_Password,
          VirtualHost = App.Rabbit_VirtualHost
        };
        langkah = 2;

        // Disposes the previous connection before opening another, so each send works on its own
        // connection. The ?. skips this on the first call, while _connection is still null.
        _connection?.Dispose();
        _connection = factory.CreateConnection();
        langkah = 3;

        _channel = _connection.CreateModel();
        langkah = 4;

        var expir = new Dictionary<string, object>
        {
          {"x-message-ttl", (App.RabbitExpired)},
        };
        // Declares the queue as durable, not exclusive and not auto-delete. RabbitMQ rejects the
        // declaration if a queue with this name already exists with different arguments, including
        // a different x-message-ttl, so App.RabbitExpired must match the queue already on the
        // broker.
        _channel.QueueDeclare(App.Queue_Web + "_" + App.Cfg.Rabbit_Domain, true, false, false, expir);
        langkah = 5;

        var msg = new RabbitMsg();
        var cam = new Campaign();
        var res = new CampaignResult();
        var cont = new CampaignContact();

        // Building the payload has its own try, so a failure here logs and returns before anything
        // is published.
        try
        {
          langkah = 6;
          cam.Id = msgId;
          cam.Name = null;
          cam.Desc = "";
          cam.Status = 0;
          cam.Start = DateTime.Now.ToUniversalTime();
          cam.End = DateTime.Now.ToUniversalTime();
          cam.ChannelId = 1504;
          cam.ChannelNm = "";
          cam.AccountIds = "";
          cam.ListIds = "";
          cam.Tags = "";
          cam.Subject = "";
          cam.ShortLink = 0;
          cam.BodyType = 0;
          cam.Body = "";
          cam.BodyText = "";
          cam.BodyHtml = "";
          cam.Attachment = "";
          cam.DataExcel = null;
          cam.DataLookupBy = null;
          cam.ColumnExcel = "";
          langkah = 7;

          res.Id = 0;
          res.CampaignId = 0;
          res.ContactId = 0;
          res.Subject = errorMsg;
          // tipeText picks the body format. True gives BodyType 1 with HTML-decoded text, so "a
          // &amp; b" becomes "a & b". False gives BodyType 3 with a JSON object such as
          // {"LinkText":"hi","LinkWA":"","LinkNative":""}.
          res.BodyType = (tipeText) ? 1 : 3;
          if (res.BodyType == 1)
          {
            res.Body = HttpUtility.HtmlDecode(message);
          }
          else if (res.BodyType == 3)
          {
            var linkMulti = new Dictionary<string, object>();
            linkMulti.Add("LinkText", message);
            linkMulti.Add("LinkWA", "");
            linkMulti.Add("LinkNative", "");
            res.Body = JsonConvert.SerializeObject(linkMulti);
            linkMulti = null;
          }
          res.Status = 1;
          res.Tags = "";
          res.IsRead = 0;
          res.ReadDate = null;
          res.Created = DateTime.Now.ToUniversalTime();
          res.Sent = null;
          res.Up = DateTime.Now.ToUniversalTime();
          res.ProcessBy = ((account.Id).ToLong(0));
          res.Note = null;
          langkah = 8;

          cont.Id = 0;
          cont.Name = null;
          cont.Phone = null;
          cont.Email = null;
          cont.ExtId = null;
          cont.Username = null;
          cont.AccesHash = null;
          langkah = 9;

          msg.Id = IdGenerator2.NextId();
          msg.TenantId = App.CurrentUser.TenantId;
          msg.Secret = App.CurrentUser.Secret;
          msg.Cmd = "Send";
          msg.Source = "ShopeeCoId";
          msg.SenderId = null;
          // current logged in user here 
          msg.SenderName = currentUserName;
          msg.ToId = to;
          msg.ToName = null;
          msg.Data = cam;
          msg.Detail = res;
          msg.Created = DateTime.Now.ToUniversalTime();
          msg.Contact = cont;
        }
        catch (Exception er)
        {
                this.AddLog(String.Format("CURRENT LANGKAH : {0} --- ERROR PESAN : {1}", langkah, er.Message), "ERROR CATCH RABBIT", true);
                return;
        }

        // Set before publishing, so a 99 in the log means BasicPublish itself failed.
        langkah = 99;
        // With the empty default exchange, RabbitMQ routes by queue name, so the routing key must
        // equal the name declared above. The message is sent with no basic properties.
        _channel.BasicPublish(exchange: "", routingKey: App.Queue_Web + "_" + App.Cfg.Rabbit_Domain, null, Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(msg)));

        factory = null;
        expir = null;
        msg = null;
        cam = null;
        res = null;
        cont = null;

      }
      catch (Exception er)
      {
                this.AddLog(String.Format("CURRENT LANGKAH : {0} --- ERROR PESAN : {1}", langkah, er.Message), "ERROR CATCH RABBIT", true);
      }

      return;
    }

    /// <summary>
    /// Queues a message from sender from to recipient to under a new campaign named partnerName.
    /// Unlike SendAsyncV2, it uses negative placeholder ids and statuses, an empty Cmd,
    /// App.ChannelId and the sender in Subject. It has no inner try, so a failure while building
    /// the payload goes straight to the single catch.
    /// </summary>
    async Task SendCampaignSC(string from, string to, string message, string tipePesan, Account account, string partnerName)
    {
      // langkah stays 0 until the connection is open, so a failed connect logs 0.
      int langkah = 0;

      try
      {
        var factory = new ConnectionFactory
        {
          HostName = App.Cfg.Rabbit_HostName,
          Port = App.Rabbit_Port,
          UserName = App.Rabbit_UserName,
          Password = App.Rabbit_Password,
          VirtualHost = App.Rabbit_VirtualHost
        };

        _connection?.Dispose();
        _connection = factory.CreateConnection();
        langkah = 2;

        _channel = _connection.CreateModel();
        langkah = 3;

        var expir = new Dictionary<string, object>
        {
          {"x-message-ttl", (App.RabbitExpired)},
        };
        _channel.QueueDeclare(App.Queue_Web + "_" + App.Cfg.Rabbit_Domain, true, false, false, expir);
        langkah = 4;

        var msg = new RabbitMsg();

        var cam = new Campaign();
        cam.Id = IdGenerator2.NextId();
        cam.Name = partnerName;
        cam.Desc = "";
        cam.Status = -1;
        cam.Start = DateTime.Now.ToUniversalTime();
        cam.End = DateTime.Now.ToUniversalTime();
        cam.ChannelId = App.ChannelId;
        cam.ChannelNm = "";
        cam.AccountIds = "";
        cam.ListIds = "";
        cam.Tags = "";
        cam.Subject = "";
        cam.ShortLink = 0;
        cam.BodyType = 0;
        cam.Body = "";
        cam.BodyText = "";
        cam.BodyHtml = "";
        cam.Attachment = "";
        cam.DataExcel = null;
        cam.DataLookupBy = null;
        cam.ColumnExcel = "";
        langkah = 5;

        var res = new CampaignResult();
        res.Id = -1;
        res.CampaignId = -1;
        res.ContactId = -1;

        // For LinkMulti the message string itself is JSON-encoded, so hi is stored as "hi" with
        // its quotes and any escapes added. Any other tipePesan stores the text unchanged.
        if (tipePesan == "LinkMulti")
        {
          res.Body = JsonConvert.SerializeObject(message);
        }
        else
        {
          res.Body = message;
        }

        res.Status = -3;
        res.Tags = "";
        res.IsRead = -1;
        res.ReadDate = null;
        res.Created = DateTime.Now.ToUniversalTime();
        res.Sent = null;
        res.Up = DateTime.Now.ToUniversalTime();
        res.BodyType = -3;
        res.Subject = from;
        res.ProcessBy = ((account.Id).ToLong(-1));
        res.Note = null;
        langkah = 6;

        var cont = new CampaignContact();
        cont.Id = -1;
        cont.Name = null;
        cont.Phone = null;
        cont.Email = null;
        cont.ExtId = null;
        cont.Username = null;
        cont.AccesHash = null;
        langkah = 7;

        msg.Id = IdGenerator2.NextId();
        msg.TenantId = App.CurrentUser.TenantId;
        msg.Secret = App.CurrentUser.Secret;
        msg.Cmd = "";
        msg.Source = "ShopeeCoId";
        msg.SenderId = null;
        msg.SenderName = currentUserName;
        msg.ToId = to;
        msg.ToName = null;
        msg.Data = cam;
        msg.Detail = res;
        msg.Created = DateTime.Now.ToUniversalTime();
        msg.Contact = cont;
        langkah = 8;

        _channel.BasicPublish(exchange: "", routingKey: App.Queue_Web + "_" + App.Cfg.Rabbit_Domain, null, Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(msg)));
        // Unlike SendAsyncV2, 99 is set only after the publish succeeds, so a publish failure logs
        // 8.
        langkah = 99;

        factory = null;
        expir = null;
        msg = null;
        cam = null;
        res = null;
        cont = null;

      }
      catch (Exception er)
      {
                // Every exception, from connecting through publishing, ends here and is only
                // logged, so the caller gets no signal that the message was not queued.
                this.AddLog(String.Format("CURRENT LANGKAH : {0} --- ERROR PESAN : {1}", langkah, er.Message), "ERROR CATCH RABBIT", true);
      }

      return;
    }
  }
}
