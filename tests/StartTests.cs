/*
 * Starting the form through Ui must load the page at UrlUtama, create a driver, and log the
 * configured ReloadWait text.
 */
using Sunny.UI;
using Xunit;

namespace Obsalin.Tests
{
    public class StartTests
    {
        [Fact]
        public void FormLoadsTheChatPageAndLogsTheReload()
        {
            using (var ui = new Ui())
            {
                Assert.StartsWith(ui.Form.UrlUtama, ui.Run(() => ui.Page.Source));
                Assert.NotNull(ui.Form.Driver);
                Assert.Contains(BaseConfig<TranslationText>.Current.ReloadWait, ui.Logs);
            }
        }
    }
}
