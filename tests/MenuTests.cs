/*
 * Click the side menu as a user does, through Ui.ClickMenu with a node tag: 21 and 22 send test
 * messages, 42 toggles debug, 43 reloads and 44 clears browsing data. The results are checked on
 * the RabbitMQ queue, the page scripts, the log list and the dialogs. Texts is the shared
 * translation instance, so any test that changes a text restores it.
 */
using System.Linq;
using System.Windows.Forms;
using Sunny.UI;
using Xunit;

namespace Obsalin.Tests
{
    /// <summary>The side menu, clicked as a user clicks it.</summary>
    public class MenuTests
    {
        private static readonly TranslationText Texts = BaseConfig<TranslationText>.Current;

        [Fact]
        public void BeforeTheToolIsReadyTheTestsOnlyWarn()
        {
            using (var ui = new Ui())
            {
                ui.ClickMenu("21");
                var tool = ui.Form.ToolCode;
                // Before MakeReady the test command shows only the trial notice, built as tool +
                // ToolTrial + tool + ContactToBuy. Nothing is queued in ListPsnRbt and no send
                // script runs.
                Assert.Equal(tool + Texts.ToolTrial + tool + Texts.ContactToBuy, ui.Answer(true));
                Assert.Empty(ui.Run(() => ui.Form.ListPsnRbt.ToList()));
                Assert.DoesNotContain(ui.Run(() => ui.Page.Scripts.ToList()), s => s.StartsWith(FrmShopeeCoId.Js_Send_Message));
            }
        }

        [Fact]
        public void TestCommandSendsThroughThePageAndReportsToTheCrm()
        {
            var queue = App.Queue_Web + "_" + App.Cfg.Rabbit_Domain;
            // Emptying the queue first stops a message left over from an earlier run from
            // answering Take.
            Rabbit.Empty(App.Rabbit_VirtualHost, queue);
            using (var ui = new Ui())
            {
                ui.MakeReady();
                ui.ClickMenu("21");
                var msg = Rabbit.Take(App.Rabbit_VirtualHost, queue);
                Assert.Equal("Send", msg.Cmd);
                Assert.Equal(App.IdExtShopee, msg.ToId);
                Assert.Equal("欢迎初次访问一颗星星", msg.Detail.Body);
                Assert.True(ui.Run(() => ui.Form.IsDebug));
                Assert.Equal(App.IdExtShopee, ui.Run(() => ui.Form.ListPsnRbt.Single().IdSender));
                Assert.Contains(ui.Run(() => ui.Page.Scripts.ToList()), s => s.StartsWith(FrmShopeeCoId.Js_Send_Message) && s.Contains(App.IdExtShopee));
                // Captures the broker connection before the second publish. It is closed after
                // menu 22 publishes, so that publish left the earlier connection closed.
                var first = ui.Connection;
                ui.ClickMenu("22");
                Assert.Equal("", Rabbit.Take(App.Rabbit_VirtualHost, queue).Detail.Body);
                Assert.False(first.IsOpen);

                var command = Texts.Success;
                // Texts.Success is swapped for a command name the program lacks, to reach the "not
                // available" log line. The finally block restores it, because Texts is shared with
                // later tests.
                Texts.Success = "CheckStock";
                try
                {
                    ui.ClickMenu("21");
                    Ui.Until(() => ui.Logs.Contains("Command CheckStock not available."));
                }
                finally
                {
                    Texts.Success = command;
                }
            }
        }

        [Fact]
        public void DebugShowsDebugLinesOnlyWhileOn()
        {
            using (var ui = new Ui())
            {
                // The debug node, whose tooltip becomes "Debug" while debug is on and "" while it
                // is off.
                var node = ui.Form.Aside.Nodes[1].Nodes[1];
                Assert.Equal(0, ui.Run(() => ui.Form.LstLog.Items.Count));
                ui.ClickMenu("42");
                Ui.Until(() => ui.Run(() => node.ToolTipText == "Debug"));
                ui.ClickMenu("43");
                // While debug is on, the reload's ReloadWait line is shown in LstLog.
                Ui.Until(() => ui.Run(() => ui.Form.LstLog.Items.Cast<string>().Any(l => l.EndsWith(Texts.ReloadWait))));

                ui.ClickMenu("42");
                Ui.Until(() => ui.Run(() => node.ToolTipText == ""));
                var shown = ui.Run(() => ui.Form.LstLog.Items.Count);
                ui.ClickMenu("43");
                // The third ReloadWait (start-up plus two reloads) reaches Session.Logs, but
                // LstLog's count stays the same once debug is off.
                Ui.Until(() => ui.Logs.Count(l => l == Texts.ReloadWait) == 3);
                Assert.Equal(shown, ui.Run(() => ui.Form.LstLog.Items.Count));
            }
        }

        [Fact]
        public void ClearDataAsksThenClearsAndLoadsThePageAgain()
        {
            using (var ui = new Ui())
            {
                ui.ClickMenu("44");
                // Answer(false) presses Cancel, and nothing is cleared.
                Assert.Equal(Texts.DataDeleteAlert, ui.Answer(false));
                Assert.Equal(0, ui.Run(() => ui.Page.Profile.BrowsingDataCleared));

                var address = ui.Run(() => ui.Page.Source);
                var loads = 0;
                // Counts page loads from now on, so the single reload after clearing can be
                // checked.
                ui.Run(() => ui.Page.NavigationCompleted += (s, e) => loads++);
                ui.ClickMenu("44");
                ui.Answer(true);
                Ui.Until(() => Application.OpenForms.OfType<UIMessageForm>()
                    .Any(f => f.Controls.OfType<Label>().First().Text == Texts.Successfully));
                Ui.Until(() => loads == 1);
                Assert.Equal(1, ui.Run(() => ui.Page.Profile.BrowsingDataCleared));
                // The data is cleared once and the page is loaded again at the same address.
                Assert.Equal(address, ui.Run(() => ui.Page.Source));
            }
        }
    }
}
