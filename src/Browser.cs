/*
 * Wraps a WebView2 that fills a user control and adds two ways to navigate: one returns at once,
 * and the other waits for the load to finish or time out. Both use CoreWebView2, so it must be
 * initialized first; the form awaits EnsureCoreWebView2Async in its Load handler for this.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Obsalin
{
    /// <summary>Holds the page's WebView2.</summary>
    public class Browser : UserControl
    {
        public Microsoft.Web.WebView2.WinForms.WebView2 WebView { get; } = new Microsoft.Web.WebView2.WinForms.WebView2 { Dock = DockStyle.Fill };

        public Browser()
        {
            Controls.Add(WebView);
        }

        public Task NavigateToAsync(string url)
        {
            // Navigate only starts the load. The returned task is already complete, so awaiting it
            // does not wait for the page.
            WebView.CoreWebView2.Navigate(url);
            return Task.CompletedTask;
        }

        /// <summary>Navigates and waits until the navigation completes or ms have passed.</summary>
        public async Task NavigateAndWaitAsync(string url, int ms)
        {
            var completed = new TaskCompletionSource<bool>();
            void OnCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e) => completed.TrySetResult(e.IsSuccess);
            WebView.CoreWebView2.NavigationCompleted += OnCompleted;
            try
            {
                WebView.CoreWebView2.Navigate(url);
                // Whichever task finishes first ends the wait. The navigation's IsSuccess is not
                // returned, so a timeout, a failed load and a successful one all end the same way.
                await Task.WhenAny(completed.Task, Task.Delay(ms));
            }
            finally
            {
                // Unsubscribing in finally, even when Navigate throws, keeps handlers from piling
                // up across calls.
                WebView.CoreWebView2.NavigationCompleted -= OnCompleted;
            }
        }
    }
}
