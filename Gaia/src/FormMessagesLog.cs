/*
 * Read-only window that shows the messages log as it is when the form is built, one message per
 * line in index order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DraneVio;

namespace Gaia
{
    /// <summary>
    /// Shows the messages of the messages log.
    /// </summary>
    internal class FormMessagesLog : Form
    {
        public FormMessagesLog()
        {
            TextBox textBoxMessages = new TextBox();
            textBoxMessages.Dock = DockStyle.Fill;
            textBoxMessages.Multiline = true;
            textBoxMessages.ReadOnly = true;
            textBoxMessages.ScrollBars = ScrollBars.Both;
            textBoxMessages.WordWrap = false;
            // The count is read once, so messages added after construction do not show here; a
            // newly built form picks them up.
            string[] messages = new string[MessagesLog.Count];
            for (int i = 0; i < messages.Length; i++)
                messages[i] = MessagesLog.GetMessage(i);
            textBoxMessages.Text = string.Join(Environment.NewLine, messages);
            this.Controls.Add(textBoxMessages);
            this.ClientSize = new Size(600, 400);
            this.ShowInTaskbar = false;
            this.Text = "Gaia - Messages Log";
        }
    }
}
