/*
 * Sets up and saves the Settings menu options, shows the startup notice dialog, and registers the
 * file-path checker module with the automation object in hwp. Most option items only flip their
 * own check mark. The startup-notice option is also stored in the file at StartupNoticeFile, where
 * the text "hide" turns it off. automation_filecheck writes the module path to the current user's
 * registry and then registers it. If that fails on the shared instance, restartHwp replaces hwp
 * with a new hidden instance and registers the module once more.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace hwp_merge
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Only flips the item's check mark; it writes nothing to disk.
        /// </summary>
        private void 완료후파일닫기ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (완료후파일닫기ToolStripMenuItem.Checked)
            {
                완료후파일닫기ToolStripMenuItem.Checked = false;
            }
            else
            {
                완료후파일닫기ToolStripMenuItem.Checked = true;
            }
        }

        private void 작업중화면안보이게ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (작업중화면안보이게ToolStripMenuItem.Checked)
            {
                작업중화면안보이게ToolStripMenuItem.Checked = false;
            }
            else
            {
                작업중화면안보이게ToolStripMenuItem.Checked = true;
            }
        }

        private void 시작시안내메시지보기ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The new state is the opposite of the current check mark; it is saved at once so the
            // next launch uses it.
            bool show = !시작시안내메시지보기ToolStripMenuItem.Checked;
            시작시안내메시지보기ToolStripMenuItem.Checked = show;
            SaveStartupNoticeEnabled(show);
            // Turning the option on shows the notice straight away, so the user sees what they
            // enabled.
            if (show)
            {
                ShowStartupNotice();
            }
        }

        /// <summary>
        /// Reports true unless the file holds exactly "hide" once whitespace is trimmed: a missing
        /// file, "show", any other text or a read error all mean show. For example "hide\r\n" trims
        /// to "hide" and returns false.
        /// </summary>
        private static bool ReadStartupNoticeEnabled()
        {
            try
            {
                if (!File.Exists(StartupNoticeFile))
                {
                    return true;
                }

                return File.ReadAllText(StartupNoticeFile).Trim() != "hide";
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Write errors are swallowed, so the menu state can change for this session without being
        /// saved.
        /// </summary>
        private static void SaveStartupNoticeEnabled(bool show)
        {
            try
            {
                File.WriteAllText(StartupNoticeFile, show ? "show" : "hide");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Skips the notice when the option is off, or when the form is hidden (zero opacity or no
        /// taskbar entry) or is being torn down.
        /// </summary>
        private void MaybeShowStartupNotice()
        {
            if (시작시안내메시지보기ToolStripMenuItem == null || !시작시안내메시지보기ToolStripMenuItem.Checked)
            {
                return;
            }

            if (Opacity <= 0 || !ShowInTaskbar || this.IsDisposed || this.Disposing)
            {
                return;
            }

            ShowStartupNotice();
        }

        private void ShowStartupNotice()
        {
            // The notice is modal and later touches the menu item, so a disposed form must not
            // reach it.
            if (this.IsDisposed || this.Disposing)
            {
                return;
            }

            // The dialog is built in code and disposed when the using block ends.
            using (Form dialog = new Form())
            {
                dialog.Text = "안내";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.TopMost = true;
                dialog.StartPosition = FormStartPosition.Manual;
                dialog.ClientSize = new Size(440, 156);
                dialog.Font = this.Font;
                if (this.Icon != null)
                {
                    dialog.Icon = this.Icon;
                }

                // With no shell object the light colours are used.
                bool dark = shell != null && shell.IsDarkTheme;
                dialog.BackColor = dark ? Color.FromArgb(32, 32, 32) : Color.FromArgb(243, 246, 248);
                dialog.ForeColor = dark ? Color.FromArgb(243, 243, 243) : Color.FromArgb(28, 40, 28);

                Label label = new Label();
                label.AutoSize = false;
                label.Location = new Point(16, 16);
                label.Size = new Size(408, 84);
                label.Text = "F12는 창 위치 초기화 단축키입니다.\r\n\r\n프로그램 실행 후 창이 보이지 않으면 F12를 눌러 창을 왼쪽 위로 되돌릴 수 있습니다. 되돌린 뒤 프로그램을 닫을 수 있습니다.";
                label.ForeColor = dialog.ForeColor;
                label.BackColor = dialog.BackColor;

                CheckBox dontShow = new CheckBox();
                dontShow.AutoSize = true;
                dontShow.Location = new Point(16, 116);
                dontShow.Text = "다음부터 보지 않기";
                dontShow.ForeColor = dialog.ForeColor;
                dontShow.BackColor = dialog.BackColor;

                Button confirm = new Button();
                confirm.Text = "확인";
                // One button serves as both accept and cancel, so Enter and Esc both close the
                // dialog.
                confirm.DialogResult = DialogResult.OK;
                confirm.Size = new Size(88, 28);
                confirm.Location = new Point(336, 112);

                dialog.Controls.Add(label);
                dialog.Controls.Add(dontShow);
                dialog.Controls.Add(confirm);
                dialog.AcceptButton = confirm;
                dialog.CancelButton = confirm;

                // Centres the dialog on the primary screen's working area. For example, a working
                // area 1920 wide and a dialog 460 wide gives a left offset of 730. Math.Max keeps
                // the offset at zero or more when the dialog is larger than the screen.
                Rectangle screen = Screen.PrimaryScreen.WorkingArea;
                dialog.Location = new Point(
                    screen.Left + Math.Max(0, (screen.Width - dialog.Width) / 2),
                    screen.Top + Math.Max(0, (screen.Height - dialog.Height) / 2));

                // The title bar theme is applied on Load, once the window handle exists.
                dialog.Load += (s, e) => ApplyTitleBarTheme(dialog, dark);

                dialog.ShowDialog();
                // While the modal loop runs, the form may have started closing, so the menu is not
                // touched after that.
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }

                // The checkbox can only turn the notice off. Leaving it unchecked keeps the
                // current setting.
                if (dontShow.Checked)
                {
                    시작시안내메시지보기ToolStripMenuItem.Checked = false;
                    SaveStartupNoticeEnabled(false);
                }
            }
        }

        private void 메모지우기ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (메모지우기ToolStripMenuItem.Checked)
            {
                메모지우기ToolStripMenuItem.Checked = false;
            }
            else
            {
                메모지우기ToolStripMenuItem.Checked = true;
            }
        }

        private void 정품인증ToolStripMenuItem1_Click_1(object sender, EventArgs e)
        {
            Form2 a = new Form2();
            a.StartPosition = FormStartPosition.CenterParent;
            a.ShowDialog();
        }

        private void 한글버전선택방법ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHelp("한글 버전 선택");
        }

        private void check_jopan_MouseHover(object sender, EventArgs e)
        {
            // The tooltip is set on the form itself, not on the control that raised the hover.
            toolTip1.ToolTipTitle = "조판부호 지우기";
            toolTip1.IsBalloon = true;
            toolTip1.SetToolTip(this, "메모는 메뉴-설정에서 체크할 수 있습니다.");
        }

        /// <summary>
        /// A target passed in gets the module registered in place of hwp and is never restarted.
        /// The registry value is written for both cases.
        /// </summary>
        private void automation_filecheck(dynamic target = null)
        {
            // The value points to the DLL in the application's startup folder.
            string filecheck = Application.StartupPath + "\\FilePathCheckerModuleExample.dll";
            // The key is opened writable. A missing key is created, and an existing value is
            // deleted before it is written again.
            RegistryKey HncReg = Registry.CurrentUser.OpenSubKey("SOFTWARE\\HNC\\HwpAutomation\\Modules", true);
            if (HncReg == null)
            {
                HncReg = Registry.CurrentUser.CreateSubKey("SOFTWARE\\HNC\\HwpAutomation\\Modules");
            }
            else
            {
                HncReg.DeleteValue("FilePathCheckerModuleExample", false);
            }

            HncReg.SetValue("FilePathCheckerModuleExample", filecheck);
            HncReg.Close();

            try
            {
                // The result is ignored; only an exception from RegisterModule on the shared
                // instance triggers a restart. A target passed in is registered in its place.
                (target ?? hwp).RegisterModule("FilePathCheckDLL", "FilePathCheckerModuleExample");
            }
            catch
            {
                // Only a failure on the shared hwp instance leads to a restart; a failure with a
                // passed target is ignored.
                if (target == null) restartHwp();
            }
        }

        /// <summary>
        /// Quits the current instance, ignoring any error, then creates a new one from hwpType and
        /// hides its first window before registering the module.
        /// </summary>
        void restartHwp()
        {
            try
            {
                try
                {
                    if (hwp != null)
                    {
                        hwp.Quit();
                    }
                }
                catch
                {
                }

                hwp = null;
                hwp = Activator.CreateInstance(hwpType);
                hwp.XHwpWindows.Item(0).Visible = false;
                // Registered directly, not through automation_filecheck, so a second failure ends
                // in the catch below instead of another restart.
                hwp.RegisterModule("FilePathCheckDLL", "FilePathCheckerModuleExample");
            }
            catch
            {
                // On failure the new instance is quit if it exists and hwp is left null, so
                // callers must check for null before using it.
                try { if (hwp != null) hwp.Quit(); } catch { }
                hwp = null;
                MessageBox.Show("아래한글을 시작할 수 없습니다. 프로그램 종료 후 다시 시작해보세요", "에러");
            }
        }
    }
}
