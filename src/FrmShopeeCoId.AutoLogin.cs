using System;
using System.Threading.Tasks;
using Sunny.UI;
using WebView2.DevTools.Dom;

namespace Obsalin
{
	public partial class FrmShopeeCoId : FrmWithCallBack
	{
		/// <summary>
		/// async void: callers cannot await it, and it catches its own exceptions. lastStep names
		/// the phase in the error log.
		/// </summary>
		public async void AutoLogin()
		{
			int lastStep = 0;
			try
			{
				lastStep = 1;
				HtmlElement clickTarget = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("℥℥Ⅻ⅑ⅩⅥⅤⅾⅫⅣⅤⅹ™⅊ⅢⅸⅯⅬΩℭⅦⅥⅭⅣⅤℭ℣⅗", 2121343242), true);
				if (clickTarget != null)
				{
					// Finding the target ends the method here, and the steps in the other branch
					// do not run.
					await clickTarget.ClickAsync(null);
				}
				else
				{
					lastStep = 9;
					Element[] elements = await Driver.XPathAsync(Module1.SERT("", 953256788));
					if (elements.Length > 0)
					{
						await Task.Delay(1000);
						GetUser();
						_ = Browser.WebView.CoreWebView2.ExecuteScriptAsync(Module1.SERT("ၤၺၽၷၼၤွၿၼၰၲၧၺၼၽွၡၶၿၼၲၷျ်", 1867976723));
						await Task.Delay(500);
						SocketJS();
						await Task.Delay(15000);
						// IsShopeeCoIdReady is not set in this method. The warning appears if
						// nothing else has set it within the 15 s above.
						if (IsShopeeCoIdReady == false)
						{
							AddLog(Module1.SERT("", 1717644400), Module1.SERT("餂餥餭餤", 171415883), true);
							ShowWarningNotifier(Module1.SERT("", 509179046), true, 5000);
						}
					}
				}
			}
			catch (Exception error)
			{
				AddLog(string.Format(Module1.SERT("\u2E63⹗⹖⹍\u2E6E⹍⹅⹋⹌⸂⹑⹖⹇⹒⸂⹙⸒\u2E5F⸂⸘⸂⹙⸓\u2E5F", 922562082), lastStep, error.Message), Module1.SERT("", 1144134628), true);
			}
		}
	}
}
