using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obsalin
{
    public partial class ShopeeCoIdOutbox : UserControl
    {
        #region outbox

        /// <summary>
        /// Shuts the worker down by setting the stop flag, disabling the countdown timer, and
        /// turning off both the parent form's indicator and the on/off button.
        /// </summary>
        public void StopWorker()
        {
            IsStopped = true;
            TimerNextProcess.Enabled = false;
            FrmInduk.SetIndikator(false);
            CmdOnOff.Active = false;
        }

        #endregion

        #region manager

        #region proses next

        /// <summary>
        /// Each tick counts down by one. At zero, the timer is stopped before the awaited
        /// ProcessMessage, so ticks cannot pile up while processing runs.
        /// </summary>
        private async void TimerNextProcess_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            CounterNextProcess--;

            if (this.CounterNextProcess <= 0)
            {
                TimerNextProcess.Stop();
                LedNextProcess.Text = "...";
                // The next countdown length is drawn at random from the configured link-creation
                // delay bounds.
                CounterNextProcess = new RandomGenerator().Next(Cfg.JedaPembuatanLinkMin, Cfg.JedaPembuatanLinkMax);
                await ProcessMessage();
            }
            else
            {
                // Integer division truncates before the cast, so 125 becomes 2 minutes and 5
                // seconds, shown as "02:05".
                var _vMenit = Math.Round((decimal)(CounterNextProcess / 60));
                var _vDetik = CounterNextProcess % 60;
                LedNextProcess.Text = $"{_vMenit:00}:{_vDetik:00}";
            }
        }

        #endregion

        #endregion

        #region event control

        private void TxtCari_SearchButtonClick(object sender, EventArgs e)
        {
            var _Cari = TxtCari.Text;
            var _Daftar = LstOutbox.ToList();
            // An empty search text skips filtering, so the full outbox list is shown.
            if (_Daftar.Count > 0 && !string.IsNullOrEmpty(_Cari))
            {
                var _List = new List<Outbox>();
                foreach (var d in _Daftar)
                {
                    // ToId is matched case-sensitively. ToName is matched case-insensitively, and
                    // only when ToId missed, so no item is added twice.
                    if (d.ToId.Contains(_Cari)) _List.Add(d);
                    else
                    {
                        if (!string.IsNullOrEmpty(d.ToName))
                            if (d.ToName.ToUpper().Contains(_Cari.ToUpper())) _List.Add(d);
                    }
                }
                _Daftar = _List;
            }
            if (_Daftar.Count <= 0)
            {
                Paging1.DataSource = null;
                Grid1.DataSource = null;
            }
            else
            {
                Paging1.DataSource = _Daftar;
                // Resets to page one because the previous page may not exist in the filtered list.
                Paging1.ActivePage = 1;
                Grid1.DataSource = Paging1.PageDataSource;
            }
            JmlOutbox.Text = $"票据 / {_Daftar.Count:N0}";
        }

        #endregion
    }
}
