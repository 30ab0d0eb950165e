using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using RabbitMQ.Client;
using Sunny.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obsalin.Tests
{
    /// <summary>
    /// Starts the program as Program.Main does, under Xvfb. Mono's WinForms keeps its synchronization context on the
    /// first UI thread, so one thread runs Program.Main once for each test, and the test closes the form at its end.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        private static readonly SemaphoreSlim NextRun = new SemaphoreSlim(0);
        private static readonly SemaphoreSlim Ended = new SemaphoreSlim(0);
        private static Thread uiThread;

        public readonly FrmShopeeCoId Form;

        public Ui()
        {
            if (uiThread == null)
            {
                uiThread = new Thread(() =>
                {
                    while (true)
                    {
                        NextRun.Wait();
                        try { Program.Main(); }
                        catch (Exception ex) { Console.WriteLine("Program.Main: " + ex); }
                        Ended.Release();
                    }
                }) { IsBackground = true };
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.Start();
            }
            NextRun.Release();
            Form = Until(() => Application.OpenForms.OfType<FrmShopeeCoId>().FirstOrDefault(f => !f.IsDisposed));
            Until(() => Run(() => Page?.Source.StartsWith(Form.UrlUtama) == true));
            Thread.Sleep(1500); // the first AutoLogin, a second after the page loaded
        }

        public CoreWebView2 Page => Form.Browser.WebView.CoreWebView2;

        public T Run<T>(Func<T> func) => (T)Form.Invoke(func);

        public void Run(Action action) => Form.Invoke(action);

        /// <summary>Does it on the UI thread without waiting, as a user's click: it may open a modal dialog.</summary>
        public void Post(Action action) => Form.BeginInvoke(action);

        public void PostPage(string message) => Post(() => Page.PostPageMessage(message));

        public void ClickMenu(string tag) => Post(() =>
        {
            var node = Form.Aside.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).First(n => Equals(n.Tag, tag));
            typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form.Aside, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
        });

        /// <summary>The broker connection the form publishes through now.</summary>
        public IConnection Connection => Run(() => (IConnection)typeof(FrmShopeeCoId).GetField("_connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form));

        public List<string> Logs => Run(() => Form.Session.Logs.Select(l => l.Message).ToList());

        /// <summary>The tool made ready by a first page message, as the program does.</summary>
        public void MakeReady()
        {
            PostPage("ready");
            Until(() => Run(() => Form.IsShopeeCoIdReady));
        }

        /// <summary>The page holds the XPath of AutoLogin and answers GetUser; the page's reload message runs AutoLogin.</summary>
        public void LoginAs(string id, string name)
        {
            Run(() =>
            {
                Page.AddElement("");
                Page.ScriptAnswers[FrmShopeeCoId.Js_Get_User] = JsonConvert.SerializeObject(new { id, name });
            });
            PostPage("xwth~");
            Until(() => Run(() => Form.currentUserId == id));
        }

        /// <summary>Waits for a message dialog of the stand-in kit, then returns its text.</summary>
        public string Answer(bool ok)
        {
            var dialog = Until(() => Application.OpenForms.OfType<UIMessageForm>().FirstOrDefault(f => f.Modal));
            var text = Run(() => dialog.Controls.OfType<Label>().First().Text);
            Run(() => ((Button)(ok ? dialog.AcceptButton : dialog.CancelButton)).PerformClick());
            return text;
        }

        public static T Until<T>(Func<T> probe, int ms = 20000)
        {
            for (var waited = 0; waited < ms; waited += 50)
            {
                var value = probe();
                if (!EqualityComparer<T>.Default.Equals(value, default)) return value;
                Thread.Sleep(50);
            }
            throw new TimeoutException("waited " + ms + " ms");
        }

        public void Dispose()
        {
            foreach (var dialog in Application.OpenForms.OfType<Form>().Where(f => f != Form).ToList()) Run(dialog.Close);
            Run(Form.Close);
            if (!Ended.Wait(20000))
                throw new TimeoutException("still open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name)));
        }
    }

    /// <summary>The real RabbitMQ server on localhost.</summary>
    public static class Rabbit
    {
        public static IModel Channel(string vhost) =>
            new ConnectionFactory { HostName = "localhost", UserName = "guest", Password = "guest", VirtualHost = vhost }
                .CreateConnection().CreateModel();

        /// <summary>Declares the queue as the program declares its own (with the TTL; the outbox without) and empties it.</summary>
        public static void Empty(string vhost, string queue, bool ttl = true)
        {
            using (var channel = Channel(vhost))
            {
                channel.QueueDeclare(queue, true, false, false, ttl ? new Dictionary<string, object> { { "x-message-ttl", App.RabbitExpired } } : null);
                channel.QueuePurge(queue);
            }
        }

        public static void Publish(string vhost, string queue, RabbitMsg msg)
        {
            using (var channel = Channel(vhost))
                channel.BasicPublish("", queue, null, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(msg)));
        }

        /// <summary>The next message of the queue, waiting up to ms; null when none came.</summary>
        public static RabbitMsg Take(string vhost, string queue, int ms = 10000)
        {
            using (var channel = Channel(vhost))
            {
                for (var waited = 0; waited < ms; waited += 100)
                {
                    var result = channel.BasicGet(queue, true);
                    if (result != null) return JsonConvert.DeserializeObject<RabbitMsg>(Encoding.UTF8.GetString(result.Body.ToArray()));
                    Thread.Sleep(100);
                }
                return null;
            }
        }
    }
}
