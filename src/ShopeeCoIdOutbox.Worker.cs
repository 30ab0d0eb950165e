/*
 * Queues outgoing chat messages in a list and sends them one at a time, oldest first, through the
 * parent form's sendMessage. Starting the worker draws a random wait between the configured
 * minimum and maximum into CounterNextProcess and enables TimerNextProcess. ProcessMessage sends
 * the front entry, removes it and refreshes the list, then restarts the timer only while IsStopped
 * is false. FrmInduk must be set before FormInit, because starting calls it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obsalin
{
    public partial class ShopeeCoIdOutbox : UserControl
    {
        internal readonly List<Outbox> LstOutbox = new List<Outbox>();
        internal int CounterNextProcess;
        internal bool IsStopped = true;
        public FrmShopeeCoId FrmInduk { get; set; }

        private AppSettings Cfg => App.Cfg;

        public ShopeeCoIdOutbox()
        {
            InitializeComponent();
        }

        /// <summary>Shows the list and starts the worker.</summary>
        public void FormInit()
        {
            TxtCari_SearchButtonClick(this, EventArgs.Empty);
            StartWorker();
        }

        public void AddOutbox(Outbox outbox)
        {
            LstOutbox.Add(outbox);
            TxtCari_SearchButtonClick(this, EventArgs.Empty);
        }

        private void StartWorker()
        {
            IsStopped = false;
            CounterNextProcess = new RandomGenerator().Next(Cfg.JedaPembuatanLinkMin, Cfg.JedaPembuatanLinkMax);
            TimerNextProcess.Enabled = true;
            FrmInduk.SetIndikator(true);
            CmdOnOff.Active = true;
        }

        private void CmdOnOff_ActiveChanged(object sender, EventArgs e)
        {
            // Setting CmdOnOff.Active inside StartWorker raises this handler again; with IsStopped
            // already false, Active (true) differs from IsStopped and the method returns, so the
            // worker is not started twice.
            if (CmdOnOff.Active != IsStopped) return;
            if (CmdOnOff.Active) StartWorker();
            else StopWorker();
        }

        /// <summary>Sends the first message of the list, then counts down to the next one unless stopped.</summary>
        private async Task ProcessMessage()
        {
            if (LstOutbox.Count > 0)
            {
                var outbox = LstOutbox[0];
                await FrmInduk.sendMessage(outbox.ToId, outbox.ToName, outbox.Message, outbox.IdAgent, outbox.IdPesan, outbox.DariCRM);
                LstOutbox.Remove(outbox);
                TxtCari_SearchButtonClick(this, EventArgs.Empty);
            }
            // The timer restarts only after the send has finished, so two sends never overlap.
            if (!IsStopped) TimerNextProcess.Start();
        }
    }
}
