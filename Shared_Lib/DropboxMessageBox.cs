/*
 * Shows the add-in's dialogs, with the caption and texts taken from the sectionMessageBox section
 * of the current language file. One is a plain information box. The other is a hand-built dialog
 * for a presentation that another user holds, whose three buttons each close it with their own
 * DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Shared_Lib
{
    public static class DropboxMessageBox
    {
        static string Text(string key)
        {
            // Localization is resolved anew on each call, and a missing key gives an empty caption
            // or label.
            return config.Localization.getString("sectionMessageBox", key);
        }

        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text, Text("caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // Open read-only returns Yes, Close returns No and Edit anyway returns Ignore.
        public static DialogResult ShowInUse(string lockText)
        {
            using (Form form = new Form())
            {
                form.Text = Text("caption");
                form.ClientSize = new Size(420, 130);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MaximizeBox = form.MinimizeBox = false;
                form.Controls.Add(new Label { Text = Text("msgInUse") + "\n" + lockText, Location = new Point(12, 12), Size = new Size(396, 66) });

                string[] buttons = { "btnReadOnly", "btnClose", "btnEditAnyway" };
                DialogResult[] results = { DialogResult.Yes, DialogResult.No, DialogResult.Ignore };
                for (int i = 0; i < buttons.Length; i++)
                    form.Controls.Add(new Button { Text = Text(buttons[i]), DialogResult = results[i], Location = new Point(12 + 136 * i, 92), Size = new Size(124, 26) });
                // Closing the dialog with the title bar's close button returns Cancel, a fourth
                // result besides the three buttons.
                return form.ShowDialog();
            }
        }
    }
}
