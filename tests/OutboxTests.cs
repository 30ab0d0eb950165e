/*
 * These tests drive the real form through the Ui helper, publish messages to the real outbox
 * queue, and check the rows, grid, count label and worker timer that result. Form state is read
 * inside ui.Run, and Ui.Until is given the condition a test waits for, because publishing returns
 * before the form consumes the queue. Tests that publish first empty the queues they use. The send
 * test also lowers shared delay settings and restores them in a finally block, so later tests see
 * the usual values.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Obsalin.Tests
{
    /// <summary>The outbox control in the real form, fed by the real queue.</summary>
    public class OutboxTests
    {
        /// <summary>
        /// The worker's outgoing commands are taken from this queue, whose name is Queue_Web, an
        /// underscore, then the configured Rabbit domain.
        /// </summary>
        private static readonly string CrmQueue = App.Queue_Web + "_" + App.Cfg.Rabbit_Domain;

        /// <summary>
        /// SenderId "7" comes back as the row's IdAgent 7L and the kept record's "7", and Id
        /// becomes IdPesan.
        /// </summary>
        private static RabbitMsg FromCrm(long id, string toId, string text) =>
            new RabbitMsg { Id = id, ToId = toId, ToName = "Budi", SenderId = "7", Detail = new CampaignResult { Body = text } };

        [Fact]
        public void CrmMessagesBecomeOutboxRows()
        {
            // Leftover messages from earlier runs would add extra rows and break the count of 2.
            Rabbit.Empty(App.Rabbit_VirtualHost, App.Queue_Outbox, ttl: false);
            using (var ui = new Ui())
            {
                ui.MakeReady();
                Rabbit.Publish(App.Rabbit_VirtualHost, App.Queue_Outbox, FromCrm(5, "111", "Halo"));
                Rabbit.Publish(App.Rabbit_VirtualHost, App.Queue_Outbox, FromCrm(6, "222", "Apa kabar"));
                Ui.Until(() => ui.Run(() => ui.Form.Outbox.LstOutbox.Count == 2));
                ui.Run(() =>
                {
                    var outbox = ui.Form.Outbox;
                    var first = outbox.LstOutbox[0];
                    // Rows keep publish order, and DariCRM 1 marks a row that came from the CRM.
                    Assert.Equal(("111", "Budi", "Halo", 7L, 5L, 1), (first.ToId, first.ToName, first.Message, first.IdAgent, first.IdPesan, first.DariCRM));
                    Assert.Equal(2, ((IList)outbox.Grid1.DataSource).Count);
                    // The label ends with " / " and the row count.
                    Assert.Equal("票据 / 2", outbox.JmlOutbox.Text);
                });
            }
        }

        [Fact]
        public void WorkerSendsTheFirstRowThenCountsDownAgain()
        {
            Rabbit.Empty(App.Rabbit_VirtualHost, App.Queue_Outbox, ttl: false);
            Rabbit.Empty(App.Rabbit_VirtualHost, CrmQueue);
            // A delay range of 1 to 2 lets the worker's countdown finish within the 15000 passed
            // to Take.
            App.Cfg.JedaPembuatanLinkMin = 1;
            App.Cfg.JedaPembuatanLinkMax = 2;
            try
            {
                using (var ui = new Ui())
                {
                    ui.MakeReady();
                    // Green shows the worker is running before anything is queued.
                    Assert.Equal(Color.LimeGreen, ui.Run(() => ui.Form.Indikator.BackColor));
                    Rabbit.Publish(App.Rabbit_VirtualHost, App.Queue_Outbox, FromCrm(9, "333", "Pesan"));
                    var sent = Rabbit.Take(App.Rabbit_VirtualHost, CrmQueue, 15000);
                    Assert.Equal(("Send", "333", "Pesan", 9L), (sent.Cmd, sent.ToId, sent.Detail.Body, sent.Data.Id));
                    // After sending, the row is removed and the timer is enabled again for the
                    // next countdown.
                    Ui.Until(() => ui.Run(() => ui.Form.Outbox.LstOutbox.Count == 0 && ui.Form.Outbox.TimerNextProcess.Enabled));
                    var kept = ui.Run(() => ui.Form.ListPsnRbt.Single());
                    // The kept record's IdSender is the recipient "333", not the agent.
                    Assert.Equal(("333", "7", 9L, true), (kept.IdSender, kept.IdAgent, kept.IdPesan, kept.dariCRM));
                    Assert.Contains(ui.Run(() => ui.Page.Scripts.ToList()), s => s.StartsWith(FrmShopeeCoId.Js_Send_Message) && s.Contains("\"333\""));
                }
            }
            finally
            {
                App.Cfg.JedaPembuatanLinkMin = 30;
                App.Cfg.JedaPembuatanLinkMax = 60;
            }
        }

        [Fact]
        public void SwitchStopsAndRestartsTheWorker()
        {
            using (var ui = new Ui())
            {
                ui.MakeReady();
                var outbox = ui.Form.Outbox;
                // Switching off stops the worker, disables the timer and turns the indicator red,
                // and switching back on undoes all three.
                ui.Run(() => outbox.CmdOnOff.Active = false);
                ui.Run(() => Assert.Equal((true, false, Color.Red), (outbox.IsStopped, outbox.TimerNextProcess.Enabled, ui.Form.Indikator.BackColor)));
                ui.Run(() => outbox.CmdOnOff.Active = true);
                ui.Run(() => Assert.Equal((false, true, Color.LimeGreen), (outbox.IsStopped, outbox.TimerNextProcess.Enabled, ui.Form.Indikator.BackColor)));
            }
        }

        [Fact]
        public void SearchKeepsRowsByIdOrNameInAnyCase()
        {
            using (var ui = new Ui())
            {
                var outbox = ui.Form.Outbox;
                ui.Run(() =>
                {
                    ui.Form.MainContainer.SelectedIndex = 1;
                    // Rows are added straight to the control here, without the queue or MakeReady.
                    outbox.AddOutbox(new Outbox { ToId = "111", ToName = "Budi" });
                    outbox.AddOutbox(new Outbox { ToId = "222", ToName = "Sari" });
                    outbox.AddOutbox(new Outbox { ToId = "311" });
                });
                // Search types the text, clicks the first button inside the search box, and
                // returns the grid's row count, or 0 when it has no DataSource.
                int Search(string text) => ui.Run(() =>
                {
                    outbox.TxtCari.Text = text;
                    outbox.TxtCari.Controls.OfType<Button>().First().PerformClick();
                    return ((IList)outbox.Grid1.DataSource)?.Count ?? 0;
                });
                // "11" matches ids "111" and "311" but not "222", and "sARi" matches a name
                // regardless of case.
                Assert.Equal(2, Search("11"));
                Assert.Equal(1, Search("sARi"));
                Assert.Equal(3, Search(""));
                Assert.Equal(0, Search("zzz"));
                // After the empty search, the label shows 0, the count of the filtered rows rather
                // than the total.
                Assert.Equal("票据 / 0", ui.Run(() => outbox.JmlOutbox.Text));
            }
        }
    }
}
