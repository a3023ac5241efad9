/*
 * Builds the parts the dialogs share, each placed at fixed pixel positions and added to the form's
 * Controls. Setup turns a form into a fixed-size dialog with no maximize or minimize box and no
 * taskbar entry. The caller passes the top of each row, so rows stack only as far apart as the
 * tops it chooses. AddRow puts a label at x 16 and its control at x 130, 190 wide; AddColorRow
 * builds on AddRow. AddOkCancel wires Enter and Esc to the two buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace hwp_merge
{
    /// <summary>
    /// What the dialogs are built of: the fixed dialog frame, a check box, a label with its
    /// control, a colour swatch with its picker, and the OK and Cancel buttons.
    /// </summary>
    internal static class DialogLayout
    {
        internal static void Setup(Form form, string title, Size clientSize)
        {
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.ClientSize = clientSize;
        }

        internal static void AddCheck(Form form, CheckBox box, string text, bool value, Point location)
        {
            box.Text = text;
            box.AutoSize = true;
            box.Location = location;
            box.Checked = value;
            form.Controls.Add(box);
        }

        internal static void AddRow(Form form, string text, Control control, int top)
        {
            Label label = new Label();
            label.AutoSize = true;
            // The label sits 3 pixels below the control's top, so it is offset from the control
            // placed at the same top.
            label.Location = new Point(16, top + 3);
            label.Text = text;
            control.Location = new Point(130, top);
            control.Width = 190;
            form.Controls.Add(label);
            form.Controls.Add(control);
        }

        internal static void AddColorRow(Form form, Panel swatch, Color color, int top)
        {
            // AddRow places the swatch at x 130 and makes it 190 wide, and the size set below
            // narrows it to 40. It then ends at x 170, so the picker button at x 180 fits beside
            // it.
            AddRow(form, "색", swatch, top);
            swatch.BackColor = color;
            swatch.BorderStyle = BorderStyle.FixedSingle;
            swatch.Size = new Size(40, 23);

            Button pick = new Button();
            pick.Text = "색 선택...";
            pick.Size = new Size(100, 25);
            pick.Location = new Point(180, top - 1);
            pick.Click += delegate
            {
                // The picker starts from the swatch's colour, and a cancelled pick leaves the
                // swatch unchanged. The swatch's BackColor is the only place the chosen colour is
                // kept, and the dialogs' OK handlers read it from there.
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.Color = swatch.BackColor;
                    dialog.FullOpen = true;
                    if (dialog.ShowDialog(form) == DialogResult.OK)
                        swatch.BackColor = dialog.Color;
                }
            };
            form.Controls.Add(pick);
        }

        /// <summary>
        /// The OK button has no DialogResult, so clicking it only runs the handler, which must
        /// close the form itself by setting DialogResult. The Cancel button closes a modal dialog
        /// with Cancel and runs no code, so nothing is stored.
        /// </summary>
        internal static void AddOkCancel(Form form, EventHandler ok, int top)
        {
            Button okButton = new Button();
            okButton.Text = "확인";
            okButton.Size = new Size(88, 28);
            okButton.Location = new Point(136, top);
            okButton.Click += ok;

            Button cancelButton = new Button();
            cancelButton.Text = "취소";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Size = new Size(88, 28);
            cancelButton.Location = new Point(232, top);

            form.Controls.Add(okButton);
            form.Controls.Add(cancelButton);
            form.AcceptButton = okButton;
            form.CancelButton = cancelButton;
        }
    }
}
