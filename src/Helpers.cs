using System;
using System.Linq;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public static class StringExtensions
    {
        public static long ToLong(this string text, long defaultValue)
        {
            return long.TryParse(text, out var value) ? value : defaultValue;
        }
    }

    /// <summary>Unique ids that rise with time.</summary>
    public static class IdGenerator2
    {
        private static readonly object Lock = new object();
        private static long lastId;

        public static long NextId()
        {
            lock (Lock)
            {
                lastId = Math.Max(lastId + 1, DateTime.UtcNow.Ticks);
                return lastId;
            }
        }
    }

    public class RandomGenerator
    {
        private static readonly Random Random = new Random();

        /// <summary>A number from min up to, not including, max.</summary>
        public int Next(int min, int max)
        {
            lock (Random) return Random.Next(min, max);
        }

        public int RandomNumber(int min, int max) => Next(min, max);
    }

    public static class WebView2Helper
    {
        /// <summary>
        /// The first element under an XPath (a selector starting with '/') or a CSS selector; when silent,
        /// null instead of a throw.
        /// </summary>
        public static async Task<HtmlElement> FindElementSafe(WebView2DevToolsContext driver, string selector, bool silent)
        {
            try
            {
                if (selector.StartsWith("/"))
                    return (await driver.XPathAsync(selector)).FirstOrDefault() as HtmlElement;
                return await driver.QuerySelectorAsync(selector);
            }
            catch when (silent)
            {
                return null;
            }
        }

        /// <summary>Clears the browser's data; returns the address to load again, "" on failure.</summary>
        public static async Task<string> ClearCache(Microsoft.Web.WebView2.WinForms.WebView2 webView)
        {
            try
            {
                var address = webView.CoreWebView2.Source;
                await webView.CoreWebView2.Profile.ClearBrowsingDataAsync();
                return address;
            }
            catch
            {
                return "";
            }
        }
    }
}
