/*
 * Handles clicks on the form's side menu by page index. Items numbered 141 or higher, nodes with
 * children, and any item once IsShopeeCoIdReady is true go to a switch of actions; other items
 * show a trial warning that names ToolCode.
 */
using System;
using System.Windows.Forms;

namespace Obsalin
{
    public partial class FrmShopeeCoId : FrmWithCallBack
    {
        private async void AsideOnMenuItemClick(TreeNode node, Sunny.UI.NavMenuItem item, int pageIndex)
        {
            // For example, pageIndex 121 with IsShopeeCoIdReady false and no child nodes falls
            // through to the warning, while 142 always reaches the switch.
            if (IsShopeeCoIdReady || pageIndex >= 141 || node.Nodes.Count != 0)
            {
                switch (pageIndex)
                {
                    case 121:
                        Test(Sunny.UI.BaseConfig<TranslationText>.Current.Success);
                        break;
                    case 122:
                        Test(Sunny.UI.BaseConfig<TranslationText>.Current.Fail);
                        break;
                    case 141:
                        OpenSetting();
                        break;
                    case 142:
                        IsDebug = !IsDebug;
                        Aside.SetNodeTipsText(node, IsDebug ? "Debug" : "");
                        break;
                    case 143:
                        await ReloadPage();
                        break;
                    case 144:
                        // The cache is cleared only if the user confirms the orange ask dialog.
                        if (ShowAskDialog(Sunny.UI.BaseConfig<TranslationText>.Current.DataDelete,
                            Sunny.UI.BaseConfig<TranslationText>.Current.DataDeleteAlert, Sunny.UI.UIStyle.Orange, false))
                        {
                            // ClearCache returns a string that is then navigated to; a null or
                            // empty result skips both the success tip and the navigation.
                            var clear = await WebView2Helper.ClearCache(Browser.WebView);
                            if (!string.IsNullOrEmpty(clear))
                            {
                                Sunny.UI.UIMessageTip.ShowOk(Sunny.UI.BaseConfig<TranslationText>.Current.Successfully, -1, null, null, false);
                                await Browser.NavigateToAsync(clear);
                            }
                        }
                        break;
                }
            }
            else
            {
                // ToolCode appears twice in the message, once before and once after the trial
                // text.
                ShowWarningDialog(ToolCode + Sunny.UI.BaseConfig<TranslationText>.Current.ToolTrial + ToolCode +
                                  Sunny.UI.BaseConfig<TranslationText>.Current.ContactToBuy, false);
            }
        }
    }
}
