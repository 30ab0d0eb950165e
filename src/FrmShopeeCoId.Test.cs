/*
 * Runs a debug test command: it turns on debug mode, sets a tree view tooltip and, when a Shopee
 * extension id is configured, sends one of two preset chat messages through sendMessage, logging
 * unknown commands and any failure.
 */
using Obsalin;
using System;
using System.Net.Http;
using System.Web;
using System.Windows.Forms;
using WebView2.DevTools.Dom;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmShopeeCoId : FrmWithCallBack
    {
        private async void Test(string Cmd)
        {
            // Records the stage reached (1, 121 or 122) so the failure log shows where the
            // exception occurred.
            int step = 0;
            string idExtToUse = string.Empty;
            string extNameToUse = string.Empty;
            try
            {
                step = 1;
                IsDebug = true;

                SetTreeviewTooltipByTag("41", "https://shop.example/");

                idExtToUse = "";
                if (!string.IsNullOrEmpty(App.IdExtShopee))
                {
                    idExtToUse = App.IdExtShopee;
                }
                extNameToUse = "";
                // With no configured id nothing is sent or logged, even for an unknown command.
                if (!string.IsNullOrEmpty(idExtToUse))
                {
                    if (Cmd == "CheckHargaModal")
                    {
                        step = 121;

                        AddLog(Cmd + "启动ChatBot", "\u0FF7\u0F45\u0F60\u0F72\u0F0B\u0F42\u0FB3\u0F0B\u0F62\u0F72\u0F4A\u0F0B\u0F55\u0F7C\u0F53\u0F0B\u0F46\u0F66\u0FB7", debug: true);

                        // Appends the current time in the current culture's default format, so
                        // each run gets a different name.
                        extNameToUse = string.Format("Dilihat {0}", DateTime.Now);


                        // Awaited inside the try, so an exception from sendMessage reaches the
                        // catch below instead of escaping this async void method.
                        await sendMessage(idExtToUse, extNameToUse, "欢迎初次访问一颗星星", 0, 0, 0);
                    }
                    else if (Cmd == "CheckHargaFinal")
                    {
                        step = 122;



                        AddLog(Cmd + "启动ChatBot", "", debug: true);

                        extNameToUse = "Dilihat";



                        await sendMessage(idExtToUse, extNameToUse, "", 0, 0, 0);
                    }
                    else
                    {
                        AddLog("Command " + Cmd + " not available.", "Test", debug: true);
                    }
                }

            }
            catch (Exception ex)
            {
                AddLog($"离线登录后发送Chatbot失败 {step} " + ex.Message, "\u0FF7\u0F45\u0F60\u0F72\u0F0B\u0F42\u0FB3\u0F0B\u0F62\u0F72\u0F4A\u0F0B\u0F55\u0F7C\u0F53\u0F0B\u0F46\u0F66\u0FB7", debug: true);
            }
        }
    }
}
