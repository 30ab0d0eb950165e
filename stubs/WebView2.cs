// Stand-in for the WebView2 browser control (Microsoft.Web.WebView2) and WebView2.DevTools.Dom: the Edge WebView2
// runtime does not exist on these machines, so there is no engine. The page's part is played through the members
// marked "Page:": post a page message, answer a script, put elements under a selector and read what they got.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Control = System.Windows.Forms.Control;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;
using Microsoft.Web.WebView2.Core;
using WebView2.DevTools.Dom;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        public Task EnsureCoreWebView2Async()
        {
            if (CoreWebView2 == null) CoreWebView2 = new CoreWebView2(this);
            return Task.CompletedTask;
        }

        /// <summary>Navigations complete at once here, so there is nothing to stop.</summary>
        public void Stop()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString("WebView2 stand-in: " + CoreWebView2?.Source, Font, Brushes.Black, 8, 8);
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        private readonly string message;

        public CoreWebView2WebMessageReceivedEventArgs(string message) => this.message = message;

        public string TryGetWebMessageAsString() => message;
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; } = true;
    }

    public class CoreWebView2Profile
    {
        /// <summary>Page: how often the browsing data was cleared.</summary>
        public int BrowsingDataCleared { get; private set; }

        public Task ClearBrowsingDataAsync()
        {
            BrowsingDataCleared++;
            return Task.CompletedTask;
        }
    }

    public class CoreWebView2
    {
        private readonly Control view;

        public CoreWebView2(Control view) => this.view = view;

        public string Source { get; private set; } = "about:blank";

        public CoreWebView2Profile Profile { get; } = new CoreWebView2Profile();

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        /// <summary>Page: every script that ran, in order.</summary>
        public List<string> Scripts { get; } = new List<string>();

        /// <summary>Page: the JSON result a script returns; "null" for any other script.</summary>
        public Dictionary<string, string> ScriptAnswers { get; } = new Dictionary<string, string>();

        /// <summary>Page: the elements found under each selector or XPath.</summary>
        public Dictionary<string, List<HtmlElement>> Elements { get; } = new Dictionary<string, List<HtmlElement>>();

        public void Navigate(string uri)
        {
            Source = uri;
            view.Invalidate();
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs());
        }

        public Task<string> ExecuteScriptAsync(string script)
        {
            Scripts.Add(script);
            return Task.FromResult(ScriptAnswers.TryGetValue(script, out var answer) ? answer : "null");
        }

        /// <summary>Page: the page posts a message to the host.</summary>
        public void PostPageMessage(string message) =>
            WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs(message));

        /// <summary>Page: puts a new element on the page under the selector.</summary>
        public HtmlElement AddElement(string selector)
        {
            if (!Elements.ContainsKey(selector)) Elements[selector] = new List<HtmlElement>();
            var element = new HtmlElement();
            Elements[selector].Add(element);
            return element;
        }

        internal List<HtmlElement> Find(string selector) =>
            Elements.TryGetValue(selector, out var found) ? found : new List<HtmlElement>();
    }
}

namespace WebView2.DevTools.Dom
{
    public static class DevToolsContextExtensions
    {
        public static Task<WebView2DevToolsContext> CreateDevToolsContextAsync(this CoreWebView2 coreWebView2) =>
            Task.FromResult(new WebView2DevToolsContext(coreWebView2));
    }

    public class Element
    {
    }

    public class HtmlElement : Element
    {
        /// <summary>Page: all text typed into the element.</summary>
        public string TypedText { get; private set; } = "";

        /// <summary>Page: how often the element was clicked.</summary>
        public int Clicks { get; private set; }

        public Task ClickAsync(object options = null)
        {
            Clicks++;
            return Task.CompletedTask;
        }

        public Task TypeAsync(string text)
        {
            TypedText += text;
            return Task.CompletedTask;
        }
    }

    public class WebView2DevToolsContext
    {
        private const int Timeout = 30000;
        private readonly CoreWebView2 page;

        public WebView2DevToolsContext(CoreWebView2 page) => this.page = page;

        public Task<Element[]> XPathAsync(string xpath) => Task.FromResult(page.Find(xpath).ToArray<Element>());

        public Task<HtmlElement> QuerySelectorAsync(string selector) => Task.FromResult(page.Find(selector).FirstOrDefault());

        /// <summary>The first element under the XPath once there is one; null after the time-out.</summary>
        public async Task<HtmlElement> WaitForXPathAsync(string xpath)
        {
            for (var waited = 0; ; waited += 100)
            {
                var found = page.Find(xpath).FirstOrDefault();
                if (found != null || waited >= Timeout) return found;
                await Task.Delay(100);
            }
        }
    }
}
