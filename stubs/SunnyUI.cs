// Stand-in for Sunny.UI, the WinForms UI kit (not served by the package registry here).
// Only the members this project calls, each doing its plain work with standard WinForms controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UIStyle { Orange }

    /// <summary>A page form with the kit's message dialogs.</summary>
    public class UIPage : Form
    {
        public void ShowWarningDialog(string msg, bool showMask) => ShowWarningDialog("", msg, UIStyle.Orange, showMask);

        /// <summary>
        /// The style and showMask arguments are ignored here and the dialog is a plain form;
        /// Sunny.UI colours its dialog by the style and, with showMask, dims the owner behind it.
        /// </summary>
        public void ShowWarningDialog(string title, string msg, UIStyle style, bool showMask) => ShowMessage(title, msg, false);

        public bool ShowAskDialog(string title, string msg, UIStyle style, bool showMask) => ShowMessage(title, msg, true);

        public void ShowWarningNotifier(string msg, bool isDialog, int delay)
        {
            var frm = new UIMessageForm("", msg, false, delay);
            if (isDialog) frm.ShowDialog(this);
            else frm.Show(this);
        }

        private bool ShowMessage(string title, string msg, bool ask)
        {
            using (var frm = new UIMessageForm(title, msg, ask, 0))
                return frm.ShowDialog(this) == DialogResult.OK;
        }
    }

    /// <summary>The dialog behind every message: OK (and Cancel when it asks); closes itself after delay ms when delay &gt; 0.</summary>
    public class UIMessageForm : Form
    {
        public UIMessageForm(string title, string msg, bool ask, int delay)
        {
            Text = title;
            Size = new Size(420, 180);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = msg, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            AcceptButton = AddButton(buttons, "OK", DialogResult.OK);
            if (ask) CancelButton = AddButton(buttons, "Cancel", DialogResult.Cancel);
            Controls.Add(buttons);
            if (delay > 0)
            {
                var timer = new Timer { Interval = delay };
                timer.Tick += (s, e) => { timer.Dispose(); Close(); };
                timer.Start();
            }
        }

        private static Button AddButton(Control buttons, string text, DialogResult result)
        {
            var button = new Button { Text = text, DialogResult = result };
            buttons.Controls.Add(button);
            return button;
        }
    }

    public static class UIMessageTip
    {
        /// <summary>Shows text in a small tip that closes itself after delay ms (1 s when delay is not positive).</summary>
        public static void ShowOk(string text, int delay, Form owner, Control target, bool floating)
        {
            new UIMessageForm("", text, false, delay > 0 ? delay : 1000).Show(owner);
        }
    }

    /// <summary>Settings class with one shared instance.</summary>
    public class BaseConfig<T> where T : BaseConfig<T>, new()
    {
        public static T Current { get; } = new T();
    }

    public class NavMenuItem
    {
        public int PageIndex { get; set; }
    }

    public delegate void OnMenuItemClick(TreeNode node, NavMenuItem item, int pageIndex);

    /// <summary>Side menu: a tree whose nodes carry a page index, raising MenuItemClick when a node is clicked.</summary>
    public class UINavMenu : TreeView
    {
        private readonly Dictionary<TreeNode, NavMenuItem> items = new Dictionary<TreeNode, NavMenuItem>();

        public event OnMenuItemClick MenuItemClick;

        public UINavMenu()
        {
            ShowNodeToolTips = true;
        }

        public TreeNode CreateNode(string text, int pageIndex) => Add(Nodes, text, pageIndex);

        public TreeNode CreateChildNode(TreeNode parent, string text, int pageIndex) => Add(parent.Nodes, text, pageIndex);

        private TreeNode Add(TreeNodeCollection nodes, string text, int pageIndex)
        {
            var node = nodes.Add(text);
            items[node] = new NavMenuItem { PageIndex = pageIndex };
            return node;
        }

        public void SetNodeTipsText(TreeNode node, string text) => node.ToolTipText = text;

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            var item = items[e.Node];
            MenuItemClick?.Invoke(e.Node, item, item.PageIndex);
        }
    }

    public class UISwitch : CheckBox
    {
        public event EventHandler ActiveChanged;

        public bool Active { get => Checked; set => Checked = value; }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ActiveChanged?.Invoke(this, e);
        }
    }

    /// <summary>Text box with a search button; Enter searches too.</summary>
    public class UITextBox : TextBox
    {
        public event EventHandler SearchButtonClick;

        public UITextBox()
        {
            var button = new Button { Text = "...", Dock = DockStyle.Right, Width = 24, Cursor = Cursors.Default };
            button.Click += (s, e) => SearchButtonClick?.Invoke(this, e);
            Controls.Add(button);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter) SearchButtonClick?.Invoke(this, e);
        }
    }

    /// <summary>Splits DataSource into pages of PageSize rows; shows "page / pages".</summary>
    public class UIPagination : Label
    {
        private IList dataSource;
        private int activePage = 1;

        public int PageSize { get; set; } = 20;

        public object DataSource
        {
            get => dataSource;
            set { dataSource = value as IList; ActivePage = 1; }
        }

        public int ActivePage
        {
            get => activePage;
            set
            {
                activePage = value;
                Text = $"{activePage} / {(dataSource == null ? 0 : (dataSource.Count + PageSize - 1) / PageSize)}";
            }
        }

        public IList PageDataSource
        {
            get
            {
                if (dataSource == null) return null;
                var page = (IList)Activator.CreateInstance(dataSource.GetType());
                foreach (var row in dataSource.Cast<object>().Skip((ActivePage - 1) * PageSize).Take(PageSize)) page.Add(row);
                return page;
            }
        }
    }
}
