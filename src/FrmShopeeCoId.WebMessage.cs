/*
 * Handles messages the embedded WebView2 page posts to the form and forwards chat traffic to
 * RabbitAccount or RabbitContact. The first message runs one-time setup: it sets up Outbox and
 * Inbox, starts the send timer and, if the account enables it, starts a Chatbot. Each message is
 * then filtered by its raw text, rewritten, parsed as a JSON array and read member by member
 * through DynamicText. Its direction is set by comparing its owner and receiver IDs with
 * currentUserId. Outgoing messages are matched against pending ListPsnRbt entries. Incoming ones
 * are also fed to Inbox while the bot runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Sunny.UI;

namespace Obsalin
{
	public partial class FrmShopeeCoId
	{
		public async Task CoreWebView2_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
		{
			// step records the last stage reached, so the catch block can log where a failure
			// happened; for example, a parse failure logs step 2.
			int step = 0;
			try
			{
				// isReady is set only at the end of this block, so setup runs on the first message
				// that gets this far and is skipped afterwards.
				if (!isReady)
				{
					MainContainer.SelectedTab = MainContainer.TabPages["TabPageShopee"];
					Outbox.FormInit();
					Inbox.FormInit();
					TimerSendMessage.Start();
					// Bot is cleared first, so with the bot turned off it stays null and the Inbox
					// feed further down is skipped.
					Bot = null;
					if (Account.BotActive)
					{
						AddLog(global::Module1.SERT("إٰﭖﭗﭑﭖﭗ﷽ا", 1864424539), global::Module1.SERT("\u0E61ๆ๎็", 954469928), true);
						Bot = new Chatbot(this, Account.BotName, Account.BotEngine, Account.BotEndpoint, Account.BotChannel, Account.BotUsername, Account.BotPassword, Account.BotOptions, Account.Channel);
						// A failed BotInit does not stop setup; its ErrMsg is logged instead of
						// Output and the tool is still marked ready.
						RsApi<object> result = await Bot.BotInit();
						AddLog(result.IsError ? result.ErrMsg : result.Output, global::Module1.SERT("척첾첶첿", 313248976), true);
					}
					IsShopeeCoIdReady = true;
					AddLog(BaseConfig<TranslationText>.Current.ToolReady.Replace("{0}", ToolCode), global::Module1.SERT("풴풓풛풒", 1957090557), true);
					isReady = true;
				}

				step = 1;
				// A message that is not a string makes this call fail, and the catch block logs it
				// with step 1.
				var message = e.TryGetWebMessageAsString();
				if (message == global::Module1.SERT("xwth~", 1653014555))
				{
					await ReloadPage();
					return;
				}
				else if (message.Contains(global::Module1.SERT("ﰆ", 1979679065)))
				{
					// device_id takes the second '|'-separated segment; with no '|' the index is
					// out of range and the catch block logs step 1.
					device_id = message.Split('|')[1];
					return;
				}
				else if (!message.Contains(global::Module1.SERT("ﰅﰚﱙﰇﰍﰙﰘ", 366541269)))
				{
					return;
				}
				// The marker that let the message through is swapped for another text before the
				// string is parsed as JSON.
				message = message.Replace(global::Module1.SERT("ﰅﰚﱙﰇﰍﰙﰘ", 1081161072), global::Module1.SERT("⬺⭃⬌⬄⬒⬒⬀⬆⬄", 1100557153));
				step = 2;

				// The payload is a JSON array whose second element holds ActionType and a member
				// that is itself a JSON string, so it is parsed a second time.
				var data = JsonConvert.DeserializeObject<List<object>>(message);
				string input = DynamicText(data[1], global::Module1.SERT("ＢＪ＼＼ＮＨＪ０Ｌ＠Ａ［ＪＡ［", 1923940175));
				object pesan = JsonConvert.DeserializeObject<object>(input);
				var act = DynamicText(data[1], "ActionType");
				// Only one action type is handled; every other type ends here without logging.
				if (act != global::Module1.SERT("ﭥﭾﭢՀﭿﭺﭹ՟ﭢﭜﭩ", 25776349))
				{
					return;
				}

				step = 3;
				string owner = DynamicText(pesan, global::Module1.SERT("ផខវឞឬរភ", 248649715));
				var receiver = DynamicText(pesan, "toUid");
				var msgType = DynamicText(pesan, global::Module1.SERT("迣迮迧迲", 892768151));
				step = 4;
				// Messages sent by this account take this branch, and messages sent to it take the
				// next. A message where neither ID matches currentUserId is dropped.
				if (owner == currentUserId)
				{
					step = 5;
					string text = "";
					// produk is filled only for the third message type; for the others it is
					// serialized with its default values.
					Produk produk = new Produk();
					if (msgType == global::Module1.SERT("†‱\u202C†", 1717968980))
					{
						text = DynamicText(pesan, "content", global::Module1.SERT("ϗφϛϗ", 1196491683));
					}
					else if (msgType == global::Module1.SERT("", 1628532585))
					{
						text = DynamicText(pesan, "content", global::Module1.SERT("⤮⤩⤷", 693905755));
					}
					else if (msgType == global::Module1.SERT("", 1879485980))
					{
						produk.Id = DynamicText(pesan, global::Module1.SERT("", 362042605), global::Module1.SERT("", 2065416815));
						produk.Name = DynamicText(pesan, global::Module1.SERT("", 386120787), global::Module1.SERT("", 567130094));
						produk.Image = null;
						// The two nested members are returned as objects, so string.Format inserts
						// their ToString results into the URL.
						produk.Url = string.Format(global::Module1.SERT("ﰅﰉﰎﰘﰇﰎﰘ{0}/{1}", 1248698501),
							DynamicMember(DynamicMember(pesan, global::Module1.SERT("ᅀᅌᅍᅗᅆᅍᅗ", 1433538851)), global::Module1.SERT("", 972110203)),
							DynamicMember(DynamicMember(pesan, global::Module1.SERT("ㅯㅣㅢㅸㅩㅢㅸ", 1765617932)), global::Module1.SERT("ퟻퟹퟤퟯ\uD7FEퟨ\uD7FFퟔퟢퟯ", 565434251)));
						produk.Price = null;
						produk.Stock = null;
						produk.Notes = null;
					}
					if (text.Contains(global::Module1.SERT("", 1520096443)))
					{
						text = global::Module1.SERT("", 275833819);
					}
					string senderId = DynamicText(pesan, global::Module1.SERT("", 1754229568));
					string reference = DynamicText(pesan, global::Module1.SERT("ধ\u09B3মবঞ\u09B4লত\u09B3ঞযঠবত", 689179073));
					// A pending ListPsnRbt entry for this sender supplies the agent, message id
					// and CRM flag. Only the first match is used and then removed, so each entry
					// serves one message.
					var li = ListPsnRbt.FirstOrDefault(f => f.IdSender == senderId);
					if (li != null)
					{
						// An empty text means the message type carried no text, so the serialized
						// produk is sent in its place.
						if (text != "")
						{
							if (text == global::Module1.SERT("", 1586249688)) text = global::Module1.SERT("", 1088397373);
							AddLog(global::Module1.SERT("ﱿﰖﰖﰜﱿﰛﰁﰛﰞﱿﰏﰁ﯃ ", 510295178) + senderId + global::Module1.SERT("ﯖ: ", 1603684008) + text, global::Module1.SERT("撠撇撏撆", 1135371497), true);
							await RabbitAccount(owner, receiver, text, Account, senderId, msgType, li.IdAgent, li.IdPesan, li.dariCRM);
						}
						else
						{
							AddLog(global::Module1.SERT("", 399209245) + senderId + global::Module1.SERT("", 1203673771), global::Module1.SERT("驤驃驋驂", 1446484525), true);
							await RabbitAccount(owner, receiver, JsonConvert.SerializeObject(produk), Account, senderId, msgType, li.IdAgent, li.IdPesan, li.dariCRM);
						}
						ListPsnRbt.Remove(li);
					}
					else
					{
						if (text != "")
						{
							if (text == global::Module1.SERT("", 2028304677)) text = global::Module1.SERT("", 407866433);
							AddLog(global::Module1.SERT("ﱒﱮﱫร ", 990036322) + senderId + global::Module1.SERT("嗌嗑嗑嗒嗌", 1480742380) + text, global::Module1.SERT("ẢẅẍẄ", 1193942763), true);
							// When no pending entry exists, a fixed agent value, id 0 and false
							// are passed instead.
							await RabbitAccount(owner, receiver, text, Account, senderId, msgType, global::Module1.SERT("՟", 182650223), 0, false);
						}
						else
						{
							AddLog(global::Module1.SERT("څڳڸڢ۶ڢڹ۶", 1477379798) + senderId + global::Module1.SERT("", 2068279189), global::Module1.SERT("哅哢哪哣", 2026722444), true);
							await RabbitAccount(owner, receiver, JsonConvert.SerializeObject(produk), Account, senderId, msgType, global::Module1.SERT("礣", 1039431955), 0, false);
						}
					}
				}
				else if (receiver == currentUserId)
				{
					step = 6;
					string text = "";
					Produk produk = new Produk();
					if (msgType == global::Module1.SERT("껊껛껆껊", 152743614))
					{
						text = DynamicText(pesan, global::Module1.SERT("", 720753943), global::Module1.SERT("", 783567525));
					}
					else if (msgType == global::Module1.SERT("", 1273086385))
					{
						text = DynamicText(pesan, global::Module1.SERT("", 70402112), global::Module1.SERT("疷疰疮", 911701442));
					}
					else if (msgType == global::Module1.SERT("", 2050799589))
					{
						produk.Id = DynamicText(pesan, global::Module1.SERT("", 573956567), global::Module1.SERT("", 1840857101));
						produk.Name = DynamicText(pesan, global::Module1.SERT("⍅⍉⍈⍒⍃⍈⍒", 67642150), global::Module1.SERT("", 368673241));
						produk.Image = null;
						produk.Url = string.Format(global::Module1.SERT("", 1106506313),
							DynamicMember(DynamicMember(pesan, global::Module1.SERT("", 197864774)), global::Module1.SERT("", 257707664)),
							DynamicMember(DynamicMember(pesan, global::Module1.SERT("", 1439775604)), global::Module1.SERT("", 159379102)));
						produk.Price = null;
						produk.Stock = null;
						produk.Notes = null;
					}
					string detail = DynamicText(pesan, global::Module1.SERT("", 1702336602));
					string contactId = DynamicText(pesan, global::Module1.SERT("", 1813560571));
					// The same text-or-produk choice as for outgoing messages, but incoming
					// messages go to RabbitContact with the contact's id.
					if (text != "")
					{
						AddLog(global::Module1.SERT("", 1853465593) + contactId + global::Module1.SERT("༦༻༻༸༦", 795873030) + text, global::Module1.SERT("", 1642477747), true);
						await RabbitContact(owner, receiver, text, Account, contactId, msgType);
					}
					else
					{
						AddLog(global::Module1.SERT("", 1406173786) + contactId + global::Module1.SERT("", 1931657597), global::Module1.SERT("탲탕택탔", 630575291), true);
						await RabbitContact(owner, receiver, JsonConvert.SerializeObject(produk), Account, contactId, msgType);
					}
					// Incoming messages reach the chatbot inbox only while the bot is active and
					// was created during setup.
					if (Account.BotActive && Bot != null)
					{
						if (text != "")
						{
							Inbox.AddMessage(owner, contactId, text, global::Module1.SERT("鏂鏓鏎鏂", 871273398), false, false);
						}
						else
						{
							Inbox.AddMessage(owner, contactId, JsonConvert.SerializeObject(produk), global::Module1.SERT("츲츣츾츲", 668323398), false, false);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Every failure ends here, so nothing propagates to the WebView2 event source; the
				// log shows the step reached and the exception message.
				AddLog(String.Format(global::Module1.SERT("ﱵﱯ {0}ﯖ {1}", 2075243647), step, ex.Message), global::Module1.SERT("ٷû", 77926030), true);
			}
		}

		/// <summary>
		/// Builds a C# runtime binder call site for a property get, the same as reading target.name
		/// on a dynamic value. FrmShopeeCoId is the access context, and a new site is created on
		/// every call.
		/// </summary>
		private static object DynamicMember(object target, string name)
		{
			var site = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, name, typeof(FrmShopeeCoId), new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
			return site.Target(site, target);
		}

		/// <summary>
		/// Walks the names in order, so ("content", "x") reads target.content.x. The final value is
		/// converted by a dynamic cast, which throws a RuntimeBinderException if it has no
		/// conversion to string.
		/// </summary>
		private static string DynamicText(object target, params string[] names)
		{
			object value = target;
			foreach (string name in names)
			{
				value = DynamicMember(value, name);
			}
			return (string)(dynamic)value;
		}
	}
}
