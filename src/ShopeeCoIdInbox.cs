/*
 * A user control that lists inbox messages in a read-only grid bound to a BindingList, so each
 * added message adds a row. FormInit must be called to bind the grid; before that, messages are
 * kept but not shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obsalin
{
    /// <summary>The contacts' messages that the bot is given.</summary>
    public class ShopeeCoIdInbox : UserControl
    {
        internal readonly BindingList<InboxMessage> LstInbox = new BindingList<InboxMessage>();
        internal readonly DataGridView Grid1 = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public ShopeeCoIdInbox()
        {
            Controls.Add(Grid1);
        }

        public void FormInit()
        {
            Grid1.DataSource = LstInbox;
        }

        public void AddMessage(string owner, string contactId, string text, string type, bool isRead, bool isReplied)
        {
            LstInbox.Add(new InboxMessage { Created = DateTime.Now, Owner = owner, ContactId = contactId, Text = text, Type = type });
        }
    }
}
