using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Sunny.UI;
using HtmlElement = WebView2.DevTools.Dom.HtmlElement;
using Xunit;

namespace Obsalin.Tests
{
    /// <summary>The login button, AutoLogin and ReloadPage, with the stand-in playing the page; and the settings.</summary>
    public class LoginTests
    {
        /// <summary>
        /// Both login tests put an element under this XPath before pressing the login button.
        /// </summary>
        private const string SellerButton = "//*[@id=\"app\"]/div[2]/div[1]/div/div[3]/div/div[1]/button[3]";

        /// <summary>
        /// Until treats null as "not yet", so this waits for any open form holding a PropertyGrid
        /// and throws TimeoutException after 20 s if none opens.
        /// </summary>
        private static PropertyGrid SettingsGrid() => Ui.Until(() => Application.OpenForms.OfType<Form>()
            .Select(f => f.Controls.OfType<PropertyGrid>().FirstOrDefault()).FirstOrDefault(g => g != null));

        [Fact]
        public void SettingsFeedTheLoginPage()
        {
            using (var ui = new Ui())
            {
                // Menu tag 41 opens the settings. The Same assertion shows the grid edits App.Cfg
                // itself, so values set here reach the login at once.
                ui.ClickMenu("41");
                var grid = SettingsGrid();
                Assert.Same(App.Cfg, grid.SelectedObject);
                // The grid belongs to the UI thread, so it is edited and its form closed through
                // Run.
                ui.Run(() =>
                {
                    ((AppSettings)grid.SelectedObject).Username = "seller@example.com";
                    ((AppSettings)grid.SelectedObject).Password = "secret";
                    grid.FindForm().Close();
                });
                // Filled inside Run so the elements are created on the UI thread; the test thread
                // then reads their Clicks and TypedText.
                HtmlElement username = null, password = null, login = null;
                ui.Run(() =>
                {
                    username = ui.Page.AddElement("//*[@id=\"container\"]/div/div/div/div/div/div[2]/div/div/div/div[2]/form/div/div[2]/div[1]/div/div[1]/div/input");
                    password = ui.Page.AddElement("//*[@id=\"container\"]/div/div/div/div/div/div[2]/div/div/div/div[2]/form/div/div[2]/div[2]/div/div/div/input");
                    login = ui.Page.AddElement(".ssc-button.ssc-button-primary.ssc-button-large.ssc-button-fill-width");
                    ui.Page.AddElement(SellerButton);
                    ui.Page.Navigate("https://passport.shopee.co.id/buyer/login");
                });
                try
                {
                    // Post rather than Run, because the click may open a modal dialog, and Run
                    // would block until that dialog closed.
                    ui.Post(ui.Form.btnLogin.PerformClick);
                    Ui.Until(() => login.Clicks == 1);
                    // A settings grid opens again during this login; the test waits for it and
                    // closes it, or Dispose would find an extra form.
                    var again = SettingsGrid();
                    ui.Run(() => again.FindForm().Close());
                    Assert.Equal("seller@example.com", username.TypedText);
                    Assert.Equal("secret", password.TypedText);
                    Assert.Equal(1, login.Clicks);
                    // After login the browser is back on the main address.
                    Assert.StartsWith(ui.Form.UrlUtama, ui.Run(() => ui.Page.Source));
                    Assert.Contains("lang.note", ui.Logs);
                }
                finally
                {
                    // App.Cfg is static and outlives this test, so the credentials are cleared
                    // even when an assertion fails.
                    App.Cfg.Username = App.Cfg.Password = "";
                }
            }
        }

        [Fact]
        public void LoginOnTheSellerPageGetsTheUserRunsTheScriptsAndWarnsWhenNotReady()
        {
            using (var ui = new Ui())
            {
                ui.Run(() =>
                {
                    ui.Page.AddElement(SellerButton);
                    ui.Page.ScriptAnswers[FrmShopeeCoId.Js_Get_User] = JsonConvert.SerializeObject(new { id = "111", name = "Seller" });
                });
                ui.Post(ui.Form.btnLogin.PerformClick);
                // Answer(true) waits for the modal dialog, returns its label text and presses OK.
                // The user name and the two scripts are checked only after this, because they
                // follow the dialog.
                Assert.Equal("lang.setting_completed_open_browser", ui.Answer(true));
                Assert.Equal("Seller", ui.Form.currentUserName);
                Assert.Contains(FrmShopeeCoId.Js_Get_Token, ui.Run(() => ui.Page.Scripts.ToList()));
                Assert.Contains(FrmShopeeCoId.Js_Socket, ui.Run(() => ui.Page.Scripts.ToList()));
                Assert.Contains("lang.info", ui.Logs);
            }
        }

        [Fact]
        public void AutoLoginTakesTheSellerPageAndLogsItsFailure()
        {
            using (var ui = new Ui())
            {
                ui.Run(() =>
                {
                    // The same page setup that Ui.LoginAs uses.
                    ui.Page.AddElement("");
                    ui.Page.ScriptAnswers[FrmShopeeCoId.Js_Get_User] = JsonConvert.SerializeObject(new { id = "111", name = "Seller" });
                });
                ui.ClickMenu("43");
                // The dialog this run opens has empty text.
                Assert.Equal("", ui.Answer(true));
                Assert.Equal("111", ui.Form.currentUserId);
                Assert.Contains(FrmShopeeCoId.Js_Socket, ui.Run(() => ui.Page.Scripts.ToList()));

                // With Driver null, the second AutoLogin fails. The test only waits for the fixed
                // line it logs, and Until times out if that line never appears.
                ui.Run(() => ui.Form.Driver = null);
                ui.ClickMenu("43");
                Ui.Until(() => ui.Logs.Contains("\u2E63⹗⹖⹍\u2E6E⹍⹅⹋⹌⸂⹑⹖⹇⹒⸂⹙⸒\u2E5F⸂⸘⸂⹙⸓\u2E5F"));
            }
        }

        [Fact]
        public void ReloadPageResetsStopsTheOutboxAndLogsInAgain()
        {
            using (var ui = new Ui())
            {
                ui.MakeReady();
                HtmlElement target = null;
                // Returns the address before the reload, to prove later that the page was
                // navigated away and then back.
                var before = ui.Run(() =>
                {
                    ui.Form.LastMessage = "last";
                    ui.Form.SelectedIds.Add(new IdNama());
                    target = ui.Page.AddElement("℥℥Ⅻ⅑ⅩⅥⅤⅾⅫⅣⅤⅹ™⅊ⅢⅸⅯⅬΩℭⅦⅥⅭⅣⅤℭ℣⅗");
                    return ui.Page.Source;
                });
                ui.ClickMenu("43");
                // Waits until the reload has clicked the element placed under this selector once.
                Ui.Until(() => target.Clicks == 1);
                ui.Run(() =>
                {
                    Assert.Null(ui.Form.LastMessage);
                    Assert.Empty(ui.Form.SelectedIds);
                    Assert.True(ui.Form.Outbox.IsStopped);
                    Assert.False(ui.Form.Outbox.CmdOnOff.Active);
                    Assert.NotEqual(before, ui.Page.Source);
                    Assert.StartsWith(ui.Form.UrlUtama, ui.Page.Source);
                });
                // Two ReloadWait lines: one from the first AutoLogin at start-up and one from this
                // reload. The debug test confirms the count, reaching 3 after two reloads.
                Assert.Equal(2, ui.Logs.Count(l => l == BaseConfig<TranslationText>.Current.ReloadWait));
            }
        }
    }
}
