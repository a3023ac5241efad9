using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace hwp_merge
{
    /// <summary>
    /// Licence registration: shows this PC's network address for the user to quote and registers
    /// a serial only when it is the code that belongs to that address (Form1.GenuineSN).
    /// </summary>
    public class Form2 : Form
    {
        private readonly TextBox serialBox = new TextBox();
        private readonly Label stateLabel = new Label();

        public Form2()
        {
            DialogLayout.Setup(this, "라이선스", new Size(380, 160));

            Label addressLabel = new Label();
            addressLabel.AutoSize = true;
            addressLabel.Location = new Point(16, 16);
            addressLabel.Text = "이 PC의 주소 : " + (string.IsNullOrEmpty(Form1.mac_add) ? "(찾을 수 없음)" : Form1.mac_add);

            stateLabel.AutoSize = true;
            stateLabel.Location = new Point(16, 44);
            stateLabel.Text = Form1.Genuine ? "정품 등록되어 있습니다." : "등록되지 않은 데모 버전입니다.";

            Label serialLabel = new Label();
            serialLabel.AutoSize = true;
            serialLabel.Location = new Point(16, 79);
            serialLabel.Text = "시리얼 번호";

            serialBox.Location = new Point(100, 76);
            serialBox.Size = new Size(264, 23);

            Button register = new Button();
            register.Text = "등록";
            register.Size = new Size(88, 28);
            register.Location = new Point(180, 116);
            register.Click += Register_Click;

            Button close = new Button();
            close.Text = "닫기";
            close.DialogResult = DialogResult.Cancel;
            close.Size = new Size(88, 28);
            close.Location = new Point(276, 116);

            Controls.Add(addressLabel);
            Controls.Add(stateLabel);
            Controls.Add(serialLabel);
            Controls.Add(serialBox);
            Controls.Add(register);
            Controls.Add(close);
            AcceptButton = register;
            CancelButton = close;
        }

        /// <summary>
        /// An empty entry, or an empty GenuineSN (no valid address), is always refused, and a
        /// refused serial leaves the dialog open for another try.
        /// </summary>
        private void Register_Click(object sender, EventArgs e)
        {
            string serial = serialBox.Text.Trim();
            if (serial.Length == 0 || string.IsNullOrEmpty(Form1.GenuineSN) || serial != Form1.GenuineSN)
            {
                MessageBox.Show(this, "시리얼 번호가 올바르지 않습니다.", "라이선스");
                return;
            }

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Dalrofen\HwpMerge"))
            {
                key.SetValue("SerialNumber", serial);
            }
            Form1.user_password = serial;
            Form1.Genuine = true;
            MessageBox.Show(this, "정품 등록이 완료되었습니다.", "라이선스");
            DialogResult = DialogResult.OK;
        }
    }
}
