/*
 * Provides two form helpers: one logs errors and, for one specific error text, tears down the
 * caller form and reloads the page; the other downloads a file from a URL into the browser
 * folder's images directory. Downloads are cached by URL in LstFiles, so a URL that was already
 * fetched returns its stored local path.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmShopeeCoId : FrmWithCallBack
    {
        private async Task HandleErrorAsync(Exception ex, string msg, dynamic frmCaller)
        {
            try
            {
                // If the message lacks this text, it is logged and the method returns without
                // touching frmCaller or the ready flag.
                if (!ex.Message.Contains(Module1.SERT("ᘌᘮᘡᘡᘠᘻᙯᘽᘪᘮᘫᙯᘿᘽᘠᘿᘪᘽᘻᘦᘪᘼᙯᘠᘩᙯᘺᘡᘫᘪᘩᘦᘡᘪᘫ", 1637946959)))
                {
                    this.AddLog(msg, Module1.SERT("韦韑韑韌韑", 1629788067), true);
                    return;
                }

                msg = msg.Replace(Environment.NewLine, "").Replace(Module1.SERT("篔篓", 627538905), "").Replace(Module1.SERT("蒬", 687768737), "")
                    .Replace(Module1.SERT("⇾", 168960500), "");
                msg = msg.Replace("", Module1.SERT("훗횖횃", 942200567));
                msg = msg.Replace("", "");
                this.AddLog(msg, "", true);

                // frmCaller is dynamic, so CloseApp is bound at runtime; a null caller leaves only
                // the log entry.
                if (frmCaller != null)
                {
                    frmCaller.CloseApp();
                    this.IsShopeeCoIdReady = false;
                    this.ShowWarningDialog(this.ToolName,
                        Sunny.UI.BaseConfig<TranslationText>.Current.Disconnected.Replace("{0}", this.ToolCode),
                        UIStyle.Orange, false);
                    await this.ReloadPage();
                }
            }
            catch (Exception error)
            {
                // Any failure during handling, including the dynamic call, is logged instead of
                // rethrown.
                this.AddLog(error.Message, Module1.SERT("韦韑韑韌韑", 1629788067), true);
            }
        }

        private async Task<string> DownloadFileAsync(string Url)
        {
            var result = "";
            // step records the last stage reached, so the catch log shows where the failure
            // happened, for example "3: ..." when the download fails.
            var step = 0;
            try
            {
                step = 1;
                // A URL already in the cache returns its stored path without any download.
                foreach (var file in LstFiles)
                {
                    if (file.Key != Url)
                    {
                        continue;
                    }

                    return file.Value;
                }

                step = 2;
                // For a path ending in a slash, GetDirectoryName yields the images folder itself.
                var directory_file = Path.GetDirectoryName(RootBrowserFolder + "/images/");
                if(!Directory.Exists(directory_file)) Directory.CreateDirectory(directory_file);

                step = 3;
                // The extension comes from the URL's path without its query, so ".../a.jpg?x=1"
                // gives ".jpg".
                var ext = Path.GetExtension(new Uri(Url).AbsolutePath);
                var filename = directory_file + Module1.SERT("鈅", 1383567961) + DateTime.Now.ToString(Module1.SERT("❫❫❫❫❟❟❶❶❚❚❿❿❡❡", 1323640594)) + ext;
                using (var client = new WebClient())
                {
                    await client.DownloadFileTaskAsync(new Uri(Url), filename);
                }

                step = 4;
                LstFiles.Add(Url, filename);
                step = 5;
                result = filename;
            }
            catch (Exception e)
            {
                AddLog(string.Format("{0}: {1}", step, e.Message), Module1.SERT("몰몗몟몖", 1172093689), true);
            }

            // On any failure the result stays an empty string.
            return result;
        }
    }
}
