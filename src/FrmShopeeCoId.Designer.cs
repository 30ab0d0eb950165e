namespace Obsalin
{
    partial class FrmShopeeCoId
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            if (disposing) _connection?.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Aside = new Sunny.UI.UINavMenu();
            this.PanelTop = new System.Windows.Forms.FlowLayoutPanel();
            this.btnLogin = new System.Windows.Forms.Button();
            this.Indikator = new System.Windows.Forms.Label();
            this.MainContainer = new System.Windows.Forms.TabControl();
            this.TabPageShopee = new System.Windows.Forms.TabPage();
            this.Browser = new Obsalin.Browser();
            this.TabPageOutbox = new System.Windows.Forms.TabPage();
            this.Outbox = new Obsalin.ShopeeCoIdOutbox();
            this.TabPageInbox = new System.Windows.Forms.TabPage();
            this.Inbox = new Obsalin.ShopeeCoIdInbox();
            this.LstLog = new System.Windows.Forms.ListBox();
            this.TimerSendMessage = new System.Windows.Forms.Timer(this.components);
            this.PanelTop.SuspendLayout();
            this.MainContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // Aside
            // 
            this.Aside.Dock = System.Windows.Forms.DockStyle.Left;
            this.Aside.Width = 180;
            this.Aside.MenuItemClick += new Sunny.UI.OnMenuItemClick(this.AsideOnMenuItemClick);
            // 
            // PanelTop
            // 
            this.PanelTop.Controls.Add(this.btnLogin);
            this.PanelTop.Controls.Add(this.Indikator);
            this.PanelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelTop.Height = 34;
            // 
            // btnLogin
            // 
            this.btnLogin.Text = "Login";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_ClickAsync);
            // 
            // Indikator
            // 
            this.Indikator.Size = new System.Drawing.Size(22, 22);
            this.Indikator.Margin = new System.Windows.Forms.Padding(6);
            this.Indikator.BackColor = System.Drawing.Color.Red;
            // 
            // MainContainer
            // 
            this.MainContainer.Controls.Add(this.TabPageShopee);
            this.MainContainer.Controls.Add(this.TabPageOutbox);
            this.MainContainer.Controls.Add(this.TabPageInbox);
            this.MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // TabPageShopee
            // 
            this.TabPageShopee.Controls.Add(this.Browser);
            this.TabPageShopee.Name = "TabPageShopee";
            this.TabPageShopee.Text = "Shopee";
            this.Browser.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // TabPageOutbox
            // 
            this.TabPageOutbox.Controls.Add(this.Outbox);
            this.TabPageOutbox.Name = "TabPageOutbox";
            this.TabPageOutbox.Text = "Outbox";
            this.Outbox.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // TabPageInbox
            // 
            this.TabPageInbox.Controls.Add(this.Inbox);
            this.TabPageInbox.Name = "TabPageInbox";
            this.TabPageInbox.Text = "Inbox";
            this.Inbox.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // LstLog
            // 
            this.LstLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.LstLog.Height = 140;
            // 
            // TimerSendMessage
            // 
            this.TimerSendMessage.Interval = 3000;
            this.TimerSendMessage.Tick += new System.EventHandler(this.TimerSendMessage_Tick);
            // 
            // FrmShopeeCoId
            // 
            this.ClientSize = new System.Drawing.Size(1100, 720);
            this.Controls.Add(this.MainContainer);
            this.Controls.Add(this.PanelTop);
            this.Controls.Add(this.LstLog);
            this.Controls.Add(this.Aside);
            this.Text = "ShopeeCoId";
            this.Load += new System.EventHandler(this.FrmShopeeCoId_Load);
            this.PanelTop.ResumeLayout(false);
            this.MainContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        internal Sunny.UI.UINavMenu Aside;
        private System.Windows.Forms.FlowLayoutPanel PanelTop;
        internal System.Windows.Forms.Button btnLogin;
        internal System.Windows.Forms.Label Indikator;
        internal System.Windows.Forms.TabControl MainContainer;
        private System.Windows.Forms.TabPage TabPageShopee;
        internal Obsalin.Browser Browser;
        private System.Windows.Forms.TabPage TabPageOutbox;
        internal Obsalin.ShopeeCoIdOutbox Outbox;
        private System.Windows.Forms.TabPage TabPageInbox;
        internal Obsalin.ShopeeCoIdInbox Inbox;
        internal System.Windows.Forms.ListBox LstLog;
        internal System.Windows.Forms.Timer TimerSendMessage;
    }
}
