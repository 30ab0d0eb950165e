/*
 * Send page messages through CoreWebView2_WebMessageReceived and check what the form publishes to
 * a live RabbitMQ on localhost. Each test empties its queue first, logs in with Ui.LoginAs, and
 * posts frames built by Chat. Depending on the frame, a message goes to the account queue, goes to
 * the contact queue, reaches the inbox through an active bot, or is dropped. Several tests also
 * check that a publish leaves the earlier broker connection closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using RabbitMQ.Client;
using Sunny.UI;
using Xunit;

namespace Obsalin.Tests
{
    /// <summary>The page's messages, through CoreWebView2_WebMessageReceived to the real queues.</summary>
    public class MessageTests
    {
        /// <summary>
        /// The two queue names differ only in the character between Queue_Web and the domain, and
        /// the tests use them with different virtual hosts.
        /// </summary>
        private static readonly string AccountQueue = App.Queue_Web + "妝" + App.Cfg.Rabbit_Domain;
        private static readonly string ContactQueue = App.Queue_Web + "漝" + App.Cfg.Rabbit_Domain;

        /// <summary>A chat frame as the page posts it: the marker, then the chat JSON and its ActionType.</summary>
        private static string Chat(string owner, string receiver, string senderId, string action = "ﭥﭾﭢՀﭿﭺﭹ՟ﭢﭜﭩ")
        {
            // The chat is serialized on its own and then placed as a string value, so the frame
            // carries it JSON-encoded twice.
            var chat = new Dictionary<string, string> { { "ផខវឞឬរភ", owner }, { "toUid", receiver }, { "迣迮迧迲", "x" }, { "", senderId } };
            return JsonConvert.SerializeObject(new object[]
            {
                "ﰅﰚﱙﰇﰍﰙﰘ",
                new Dictionary<string, string> { { "ＢＪ＼＼ＮＨＪ０Ｌ＠Ａ［ＪＡ［", JsonConvert.SerializeObject(chat) }, { "ActionType", action } }
            });
        }

        [Fact]
        public void FirstMessageMakesTheToolReadyOnce()
        {
            using (var ui = new Ui())
            {
                // Selects another tab first, so the switch to TabPageShopee shows that the ready
                // message made it.
                ui.Run(() => ui.Form.MainContainer.SelectedIndex = 2);
                ui.MakeReady();
                ui.PostPage("again");
                var readyLine = BaseConfig<TranslationText>.Current.ToolReady.Replace("{0}", ui.Form.ToolCode);
                Ui.Until(() => ui.Logs.Contains(readyLine));
                // Gives a late second ToolReady line time to appear before Assert.Single checks
                // there is only one.
                Thread.Sleep(300);
                Assert.Single(ui.Logs, readyLine);
                ui.Run(() =>
                {
                    Assert.Equal("TabPageShopee", ui.Form.MainContainer.SelectedTab.Name);
                    Assert.True(ui.Form.TimerSendMessage.Enabled);
                    Assert.True(ui.Form.Outbox.CmdOnOff.Active);
                    Assert.Same(ui.Form.Inbox.LstInbox, ui.Form.Inbox.Grid1.DataSource);
                });
            }
        }

        [Fact]
        public void ReloadDeviceAndForeignMessages()
        {
            Rabbit.Empty("響", AccountQueue);
            using (var ui = new Ui())
            {
                ui.LoginAs("111", "Seller");
                // Two ReloadWait lines: one from start-up and one from the reload message that
                // LoginAs posts.
                Assert.Equal(2, ui.Logs.Count(l => l == BaseConfig<TranslationText>.Current.ReloadWait));
                ui.PostPage("ﰆ|device-1");
                // The text after the bar in this frame becomes device_id.
                Ui.Until(() => ui.Run(() => ui.Form.device_id == "device-1"));
                var logs = ui.Logs.Count;
                ui.PostPage("no chat here");
                // Text that is not a chat frame, and a chat with another ActionType, publish
                // nothing within 1.5 s and add no log line.
                ui.PostPage(Chat("111", "222", "222", action: "other"));
                Assert.Null(Rabbit.Take("響", AccountQueue, 1500));
                Assert.Equal(logs, ui.Logs.Count);
            }
        }

        [Fact]
        public void SellersMessageGoesToTheAccountQueueWithTheSentMessagesIds()
        {
            Rabbit.Empty("響", AccountQueue);
            IConnection last;
            using (var ui = new Ui())
            {
                ui.LoginAs("111", "Seller");
                // ListPsnRbt records the test message sent to IdExtShopee. The chat below echoes
                // it, and afterwards the list is empty again.
                ui.ClickMenu("21"); // sends to IdExtShopee and keeps it for the echo
                Ui.Until(() => ui.Run(() => ui.Form.ListPsnRbt.Count == 1));
                ui.PostPage(Chat("111", App.IdExtShopee, App.IdExtShopee));
                var echo = Rabbit.Take("響", AccountQueue);
                Assert.Equal("ಓಱಱಽಧ಼ದ", echo.Cmd);
                Assert.Equal("111", echo.SenderId);
                Assert.Equal(App.IdExtShopee, echo.ToId);
                Assert.Equal("Seller", echo.SenderName);
                Assert.Equal(App.IdExtShopee, echo.Contact.Name);
                // The echo of a recorded message carries note "0", while the seller's message to
                // "222", which was never recorded, carries a different fixed note.
                Assert.Equal("0", echo.Detail.Note);
                Assert.Empty(ui.Run(() => ui.Form.ListPsnRbt.ToList()));
                var first = ui.Connection;

                ui.PostPage(Chat("111", "222", "222"));
                var own = Rabbit.Take("響", AccountQueue);
                Assert.Equal("222", own.ToId);
                Assert.Equal("礣", own.Detail.Note);
                Assert.False(first.IsOpen);
                last = ui.Connection;
            }
            // Closing the form also leaves its last connection closed.
            Assert.False(last.IsOpen);
        }

        [Fact]
        public void ContactsMessageGoesToTheContactQueue()
        {
            Rabbit.Empty("䖕", ContactQueue);
            using (var ui = new Ui())
            {
                ui.LoginAs("111", "Seller");
                // The owner "222" is not the logged-in user "111", so the message goes to the
                // contact queue, with ToName taken from the logged-in name and Contact.Name from
                // the sender id.
                ui.PostPage(Chat("222", "111", "contact-222"));
                var msg = Rabbit.Take("䖕", ContactQueue);
                Assert.Equal("222", msg.SenderId);
                Assert.Equal("111", msg.ToId);
                Assert.Equal("Seller", msg.ToName);
                Assert.Equal("contact-222", msg.Contact.Name);
                // With no active bot, the contact's message does not enter the inbox.
                Assert.Empty(ui.Run(() => ui.Form.Inbox.LstInbox.ToList()));
                var first = ui.Connection;
                ui.PostPage(Chat("333", "111", "contact-333"));
                Assert.Equal("333", Rabbit.Take("䖕", ContactQueue).SenderId);
                Assert.False(first.IsOpen);
            }
        }

        [Fact]
        public void ActiveBotIsStartedAndGetsTheContactsMessages()
        {
            // Binding to port 0 lets the system pick a free port, and the listener is released so
            // HttpListener can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add($"http://localhost:{port}/");
            http.Start();
            // Answers only the first request, with "bot ready", which the form is expected to log
            // after login.
            http.GetContextAsync().ContinueWith(t =>
            {
                var body = Encoding.UTF8.GetBytes("bot ready");
                t.Result.Response.OutputStream.Write(body, 0, body.Length);
                t.Result.Response.Close();
            });
            // App.Account is shared across tests, so BotActive is reset in finally.
            App.Account.BotActive = true;
            App.Account.BotEndpoint = $"http://localhost:{port}/";
            try
            {
                using (var ui = new Ui())
                {
                    ui.LoginAs("111", "Seller");
                    Ui.Until(() => ui.Logs.Contains("bot ready"));
                    ui.PostPage(Chat("222", "111", "contact-222"));
                    var row = Ui.Until(() => ui.Run(() => ui.Form.Inbox.LstInbox.FirstOrDefault()));
                    // With the bot active, the contact's message lands in the inbox, keyed by the
                    // sender id from the chat.
                    Assert.Equal("contact-222", row.ContactId);
                }
            }
            finally
            {
                App.Account.BotActive = false;
                http.Stop();
            }
        }

        [Fact]
        public void MalformedChatIsLoggedWithItsStepAndNotPublished()
        {
            Rabbit.Empty("響", AccountQueue);
            using (var ui = new Ui())
            {
                ui.LoginAs("111", "Seller");
                // The marker followed by "[" is not valid JSON. The failure is logged with a fixed
                // prefix naming the step, and nothing is published.
                ui.PostPage("ﰅﰚﱙﰇﰍﰙﰘ[");
                Ui.Until(() => ui.Logs.Any(l => l.StartsWith("ﱵﱯ 2ﯖ ")));
                Assert.Null(Rabbit.Take("響", AccountQueue, 1500));
            }
        }
    }
}
