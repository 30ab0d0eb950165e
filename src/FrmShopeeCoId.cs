using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public partial class FrmShopeeCoId : FrmWithCallBack
    {
        private async void btnLogin_ClickAsync(object sender, EventArgs e)
        {
            if (Driver == null)
                return;

            if (Browser.WebView.CoreWebView2.Source.Contains("passport.shopee.co.id"))
            {
                this.Step = 5;
                // Auto Fill
                var username = await Driver.WaitForXPathAsync("//*[@id=\"container\"]/div/div/div/div/div/div[2]/div/div/div/div[2]/form/div/div[2]/div[1]/div/div[1]/div/input");
                if (username != null)
                {
                    await username.TypeAsync(Cfg.Username);
                    await Task.Delay(1000);
                }

                this.Step = 6;
                var password = await Driver.WaitForXPathAsync("//*[@id=\"container\"]/div/div/div/div/div/div[2]/div/div/div/div[2]/form/div/div[2]/div[2]/div/div/div/input");
                if (password != null)
                {
                    await password.TypeAsync(Cfg.Password);
                    await Task.Delay(1000);
                }

                this.Step = 7;
                var loginButton = await WebView2Helper.FindElementSafe(this.Driver, ".ssc-button.ssc-button-primary.ssc-button-large.ssc-button-fill-width", true);
                if (loginButton != null)
                {
                    await loginButton.ClickAsync();
                    await Task.Delay(3000);
                }

                this.Step = 8;
                var navigateSeller = await WebView2Helper.FindElementSafe(this.Driver, "//*[@id=\"app\"]/div[2]/div[1]/div/div[3]/div/div[1]/button[3]", true);
                if (navigateSeller != null)
                {
                    await ReloadPage();
                    AddLog("lang.note", "lang.open_setting_shopee_co_id", true);
                    OpenSetting();
                }
            }
            else if (Browser.WebView.CoreWebView2.Source.Contains("seller.shopee.co.id"))
            {
                this.Step = 8;
                var navigateSeller = await Driver.WaitForXPathAsync("//*[@id=\"app\"]/div[2]/div[1]/div/div[3]/div/div[1]/button[3]");
                if (navigateSeller != null)
                {
                    await Task.Delay(1000);
                    GetUser();
                    _ = Browser.WebView.CoreWebView2.ExecuteScriptAsync(Js_Get_Token);
                    await Task.Delay(500);
                    SocketJS();
                    await Task.Delay(15000);

                    if (IsShopeeCoIdReady == false)
                    {
                        AddLog("lang.info", "lang.open_setting_completed", true);
                        this.ShowWarningNotifier("lang.setting_completed_open_browser", true, 5000);
                    }
                }
            }
        }
    }
}
