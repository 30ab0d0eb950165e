namespace Obsalin
{
    partial class ShopeeCoIdOutbox
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing) TimerNextProcess.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.PanelTop = new System.Windows.Forms.FlowLayoutPanel();
            this.CmdOnOff = new Sunny.UI.UISwitch();
            this.LedNextProcess = new System.Windows.Forms.Label();
            this.TxtCari = new Sunny.UI.UITextBox();
            this.JmlOutbox = new System.Windows.Forms.Label();
            this.Grid1 = new System.Windows.Forms.DataGridView();
            this.Paging1 = new Sunny.UI.UIPagination();
            this.TimerNextProcess = new System.Timers.Timer();
            this.PanelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelTop
            // 
            this.PanelTop.Controls.Add(this.CmdOnOff);
            this.PanelTop.Controls.Add(this.LedNextProcess);
            this.PanelTop.Controls.Add(this.TxtCari);
            this.PanelTop.Controls.Add(this.JmlOutbox);
            this.PanelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelTop.Height = 34;
            // 
            // CmdOnOff
            // 
            this.CmdOnOff.Text = "On";
            this.CmdOnOff.Width = 50;
            this.CmdOnOff.ActiveChanged += new System.EventHandler(this.CmdOnOff_ActiveChanged);
            // 
            // LedNextProcess
            // 
            this.LedNextProcess.Text = "00:00";
            this.LedNextProcess.Width = 60;
            this.LedNextProcess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TxtCari
            // 
            this.TxtCari.Width = 220;
            this.TxtCari.SearchButtonClick += new System.EventHandler(this.TxtCari_SearchButtonClick);
            // 
            // JmlOutbox
            // 
            this.JmlOutbox.AutoSize = true;
            this.JmlOutbox.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            // 
            // Grid1
            // 
            this.Grid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid1.ReadOnly = true;
            this.Grid1.AllowUserToAddRows = false;
            // 
            // Paging1
            // 
            this.Paging1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Paging1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TimerNextProcess
            // 
            this.TimerNextProcess.Interval = 1000;
            this.TimerNextProcess.SynchronizingObject = this;
            this.TimerNextProcess.Elapsed += new System.Timers.ElapsedEventHandler(this.TimerNextProcess_Elapsed);
            // 
            // ShopeeCoIdOutbox
            // 
            this.Controls.Add(this.Grid1);
            this.Controls.Add(this.Paging1);
            this.Controls.Add(this.PanelTop);
            this.PanelTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel PanelTop;
        internal Sunny.UI.UISwitch CmdOnOff;
        internal System.Windows.Forms.Label LedNextProcess;
        internal Sunny.UI.UITextBox TxtCari;
        internal System.Windows.Forms.Label JmlOutbox;
        internal System.Windows.Forms.DataGridView Grid1;
        internal Sunny.UI.UIPagination Paging1;
        internal System.Timers.Timer TimerNextProcess;
    }
}
