/*
 * Drives the seller chat page inside the embedded WebView2 and links it to the CRM. Load
 * initializes the browser and a DevTools context, routes messages posted by the page to
 * CoreWebView2_WebMessageReceived, and reloads the page; Js_Socket makes the page forward every
 * text frame its WebSockets receive through that same route. Outgoing text takes the other
 * direction: TimerSendMessage_Tick drains the RabbitMQ outbox queue into the Outbox control, and
 * sendMessage posts a text through the page's own fetch, records it in ListPsnRbt and reports it
 * with SendAsyncV2. The methods that run scripts need CoreWebView2, which exists only after the
 * first await in Load finishes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public partial class FrmShopeeCoId : FrmWithCallBack
    {
        /// <summary>Returns the page's token.</summary>
        public const string Js_Get_Token = "document.cookie";

        /// <summary>Returns the logged-in seller as {id, name}.</summary>
        public const string Js_Get_User =
            "(function(){var u=JSON.parse(localStorage.getItem('user')||'{}');return {id:String(u.id||''),name:u.name||''};})()";

        /// <summary>Makes the page post every chat frame its socket receives to the host.</summary>
        public const string Js_Socket =
            "(function(){if(window.__socketHooked)return;window.__socketHooked=true;var Native=window.WebSocket;" +
            "window.WebSocket=function(url,protocols){var socket=new Native(url,protocols);socket.addEventListener('message'," +
            "function(e){if(typeof e.data==='string')window.chrome.webview.postMessage(e.data);});return socket;};" +
            "window.WebSocket.prototype=Native.prototype;})()";

        /// <summary>Sends a text to a chat: called with the chat's id and the text.</summary>
        public const string Js_Send_Message =
            "(function(to,text){fetch('/webchat/api/v1.2/messages',{method:'POST',credentials:'include'," +
            "headers:{'Content-Type':'application/json'},body:JSON.stringify({to_id:Number(to),type:'text',content:{text:text}})});})";

        public readonly string ToolCode = "ShopeeCoId";
        public readonly string ToolName = "Shopee Indonesia";
        public readonly string UrlUtama = "https://seller.shopee.co.id/webchat/conversations";
        public readonly string RootBrowserFolder = Path.Combine(Application.StartupPath, "Browser");
        internal readonly AppSession Session;
        /// <summary>
        /// Null until FrmShopeeCoId_Load sets it, so any DOM query through it must wait for Load.
        /// </summary>
        internal WebView2DevToolsContext Driver;
        internal int Step;
        internal Dictionary<string, string> LstFiles = new Dictionary<string, string>();
        internal object LastMessage;
        internal List<IdNama> SelectedIds = new List<IdNama>();
        internal string device_id;
        internal string currentUserId;
        internal string currentUserName;
        internal bool isReady;
        internal bool IsShopeeCoIdReady;
        /// <summary>
        /// sendMessage appends one entry for each text whose script ran without throwing.
        /// </summary>
        internal List<PsnRbt> ListPsnRbt = new List<PsnRbt>();
        internal Chatbot Bot;
        internal Account Account = App.Account;
        /// <summary>
        /// Disposed together with the form. The outbox timer opens its own short-lived connection
        /// on each tick instead of using this one.
        /// </summary>
        private IConnection _connection;
        private IModel _channel;

        /// <summary>
        /// The debug flag lives on the session, so AddLog's filter follows whatever the session
        /// holds.
        /// </summary>
        internal bool IsDebug { get => Session.IsDebug; set => Session.IsDebug = value; }

        internal AppSettings Cfg => Session.Config;

        public FrmShopeeCoId()
        {
            InitializeComponent();
            // Created right after InitializeComponent because AddLog, IsDebug and Cfg all read the
            // session.
            Session = new AppSession(ToolCode, ToolName, App.Cfg);
            Outbox.FrmInduk = this;
            // The string Tags identify the menu entries; SetTreeviewTooltipByTag finds nodes by
            // them, for example "41" for Settings.
            var test = Aside.CreateNode("Test", 120);
            Aside.CreateChildNode(test, "Check price (modal)", 121).Tag = "21";
            Aside.CreateChildNode(test, "Check price (final)", 122).Tag = "22";
            var tools = Aside.CreateNode("Tools", 140);
            Aside.CreateChildNode(tools, "Settings", 141).Tag = "41";
            Aside.CreateChildNode(tools, "Debug", 142).Tag = "42";
            Aside.CreateChildNode(tools, "Reload", 143).Tag = "43";
            Aside.CreateChildNode(tools, "Clear data", 144).Tag = "44";
            Aside.ExpandAll();
        }

        private async void FrmShopeeCoId_Load(object sender, EventArgs e)
        {
            // This must finish before anything touches CoreWebView2, which is null until then.
            await Browser.WebView.EnsureCoreWebView2Async();
            Driver = await Browser.WebView.CoreWebView2.CreateDevToolsContextAsync();
            // WebView2 raises the event without awaiting the async lambda, so handling one message
            // can overlap the next.
            Browser.WebView.CoreWebView2.WebMessageReceived += async (s, args) => await CoreWebView2_WebMessageReceived(s, args);
            // The handler is attached before the reload so that messages from the freshly loaded
            // page are not missed.
            await ReloadPage();
        }

        /// <summary>Keeps the line in the session's logs and shows it; a debug line only while debugging.</summary>
        internal void AddLog(string message, string title, bool debug)
        {
            // Every line is kept in Session.Logs whether or not it is a debug line; only the
            // visible list is filtered.
            Session.Logs.Add(new Log { Created = DateTime.Now, Title = title, Message = message });
            // Inserting at index 0 puts the newest line on top, for example "14:05:09 [Outbox]
            // ...".
            if (!debug || IsDebug) LstLog.Items.Insert(0, $"{DateTime.Now:HH:mm:ss} [{title}] {message}");
        }

        /// <summary>Keeps the logged-in seller's id and name.</summary>
        private async void GetUser()
        {
            // As an async void method, GetUser cannot be awaited by callers, so the user fields
            // are set some time after the call returns. Errors are therefore caught here, since
            // none could reach a caller.
            try
            {
                // ExecuteScriptAsync returns the script's result as JSON text, so the {id, name}
                // object is parsed from that string.
                var user = JsonConvert.DeserializeObject<JObject>(await Browser.WebView.CoreWebView2.ExecuteScriptAsync(Js_Get_User));
                // With no stored user, Js_Get_User yields "" for both fields rather than null.
                currentUserId = (string)user["id"];
                currentUserName = (string)user["name"];
            }
            catch (Exception ex)
            {
                AddLog(ex.Message, "GetUser", true);
            }
        }

        private void SocketJS()
        {
            // The task is discarded, so injection is not awaited. The script's __socketHooked flag
            // makes a second call on the same page do nothing, and only WebSockets created after
            // the script runs are wrapped.
            _ = Browser.WebView.CoreWebView2.ExecuteScriptAsync(Js_Socket);
        }

        private void OpenSetting()
        {
            // Shown modally; the PropertyGrid edits the live Cfg object's properties directly.
            using (var frm = new Form { Text = ToolName, Size = new Size(520, 640), StartPosition = FormStartPosition.CenterParent })
            {
                frm.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Cfg });
                frm.ShowDialog(this);
            }
        }

        private void SetTreeviewTooltipByTag(string tag, string text)
        {
            // Visits each top-level node and its direct children, with the parent first through
            // Prepend. Deeper levels are not visited, which is enough for the two-level menu built
            // in the constructor.
            foreach (var node in Aside.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Prepend(n)))
                if (Equals(node.Tag, tag)) node.ToolTipText = text;
        }

        public void SetIndikator(bool active)
        {
            Indikator.BackColor = active ? Color.LimeGreen : Color.Red;
        }

        /// <summary>
        /// Sends a text to a chat through the page, keeps it for the page's echo and reports the send to the CRM.
        /// </summary>
        public async Task sendMessage(string toId, string toName, string message, long idAgent, long idPesan, int dariCRM)
        {
            var error = "";
            try
            {
                // JsonConvert.ToString emits quoted, escaped JavaScript string literals, so quotes
                // or newlines in the text cannot break the call. For example, toId 123 becomes
                // "123", and Number(to) in the script turns it back into a number. The script
                // starts fetch without awaiting it, so a failed POST does not throw here; only
                // script errors reach the catch.
                await Browser.WebView.CoreWebView2.ExecuteScriptAsync(
                    Js_Send_Message + "(" + JsonConvert.ToString(toId) + "," + JsonConvert.ToString(message) + ")");
                // dariCRM is true only when the argument is exactly 1; 0 or 2 both give false.
                ListPsnRbt.Add(new PsnRbt { IdSender = toId, IdAgent = idAgent.ToString(), IdPesan = idPesan, dariCRM = dariCRM == 1 });
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            // Runs after a failure as well, passing the exception text as the error. On success,
            // error stays "".
            await SendAsyncV2(toId, message, Account, true, idPesan, error);
        }

        /// <summary>Moves the messages the CRM queued for this tool into the outbox.</summary>
        private void TimerSendMessage_Tick(object sender, EventArgs e)
        {
            try
            {
                // HostName comes from the settings object, while the other values come from the
                // App.config fields.
                var factory = new ConnectionFactory
                {
                    HostName = App.Cfg.Rabbit_HostName,
                    Port = App.Rabbit_Port,
                    UserName = App.Rabbit_UserName,
                    Password = App.Rabbit_Password,
                    VirtualHost = App.Rabbit_VirtualHost
                };
                // A new connection and channel are opened and closed on every tick, which the
                // designer sets to every 3000 ms.
                using (var connection = factory.CreateConnection())
                using (var channel = connection.CreateModel())
                {
                    // Declaring the queue durable and non-exclusive ensures it exists before
                    // reading. These arguments must match those of an existing queue, or the
                    // broker rejects the declare.
                    channel.QueueDeclare(App.Queue_Outbox, true, false, false, null);
                    BasicGetResult result;
                    // With autoAck set to true, each message leaves the queue as soon as it is
                    // fetched, so a message that then fails to parse is not redelivered. The loop
                    // ends when BasicGet returns null on an empty queue.
                    while ((result = channel.BasicGet(App.Queue_Outbox, true)) != null)
                    {
                        // The body is the UTF-8 JSON of a RabbitMsg.
                        var msg = JsonConvert.DeserializeObject<RabbitMsg>(Encoding.UTF8.GetString(result.Body.ToArray()));
                        // A non-numeric SenderId gives IdAgent 0, and a missing Detail gives a
                        // null Message. DariCRM 1 is the value that sendMessage treats as coming
                        // from the CRM.
                        Outbox.AddOutbox(new Outbox
                        {
                            ToId = msg.ToId,
                            ToName = msg.ToName,
                            Message = msg.Detail?.Body,
                            IdAgent = msg.SenderId.ToLong(0),
                            IdPesan = msg.Id,
                            DariCRM = 1
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any broker or JSON error ends this tick's draining. Messages already fetched
                // stay removed from the queue, and the log line appears only while debugging.
                AddLog(ex.Message, "Outbox", true);
            }
        }
    }
}
