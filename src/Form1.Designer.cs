using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace hwp_merge
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The designer controls are thin wrappers over elements of the hosted WPF view, so the
        /// view must be created before any wrapper; the menu items and buttons only act through the
        /// Click handlers attached here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            shell = new MainView(this);
            ShowIcon = true;
            System.Drawing.Icon programIcon = LoadProgramIcon();
            if (programIcon != null)
            {
                Icon = programIcon;
            }
            var host = new System.Windows.Forms.Integration.ElementHost();
            host.Dock = DockStyle.Fill;
            host.Child = shell;
            Controls.Add(host);

            this.button12 = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.textBox1 = new TextBind(shell.SlipFile);
            this.textBox2 = new TextBind(shell.SourceFolder);
            this.textBox4 = new TextBind(shell.SavePath);
            this.textBox5 = new TextBind(shell.PageCount);
            this.label10 = new LabelBind(shell.StatusLabel);
            this.label5 = new LabelBind(shell.HwpLabel);
            this.label11 = new LabelBind(shell.CountLabel);
            this.listBox1 = new FileListBind(shell.Files);
            this.comboBox2 = new ComboBind(shell.Printers);
            this.progressBar1 = new ProgressBind(shell.Progress);
            this.checkBox3 = new CheckBind(shell.KeepChar);
            this.checkBox4 = new CheckBind(shell.KeepPara);
            this.checkBox5 = new CheckBind(shell.KeepStyle);
            this.checkBox6 = new CheckBind(shell.KeepPage);
            this.check_jopan = new CheckBind(shell.ClearCodes);
            this.checkBox7 = new CheckBind(shell.PrintForm);
            this.checkBox8 = new CheckBind(shell.PrintPen);
            this.checkBox9 = new CheckBind(shell.PrintRevision);
            this.checkBox10 = new CheckBind(shell.PrintMemo);
            this.checkBox11 = new CheckBind(shell.PrintMemoBody);
            this.쪽테두리넣기ToolStripMenuItem = new MenuBind(shell.MenuBorder);
            this.각파일끝문장추가AToolStripMenuItem = new MenuBind(shell.MenuEndText);
            this.완료후파일닫기ToolStripMenuItem = new MenuBind(shell.MenuCloseFile);
            this.작업중화면안보이게ToolStripMenuItem = new MenuBind(shell.MenuHide);
            this.메모지우기ToolStripMenuItem = new MenuBind(shell.MenuMemo);
            this.시작시안내메시지보기ToolStripMenuItem = new MenuBind(shell.MenuStartupNotice);
            shell.SlipPickButton.Click += button1_Click;
            shell.FolderPickButton.Click += button2_Click;
            shell.LoadFolderButton.Click += button3_Click;
            shell.SlipBeforeButton.Click += button4_Click;
            shell.SlipAllButton.Click += button5_Click;
            shell.UpButton.Click += button6_Click;
            shell.DownButton.Click += button7_Click;
            shell.DeleteButton.Click += button8_Click;
            shell.ClearButton.Click += button9_Click;
            shell.SaveFolderButton.Click += button11_Click;
            shell.MergeButton.Click += button12_Click;
            shell.PrintButton.Click += button13_Click;
            shell.SortButton.Click += button14_Click;
            shell.ReverseButton.Click += button15_Click;
            shell.SplitButton.Click += button16_Click_1;
            shell.PrintMemo.Checked += checkBox10_CheckedChanged;
            shell.PrintMemo.Unchecked += checkBox10_CheckedChanged;
            shell.MenuMerge.Click += button12_Click;
            shell.MenuPrint.Click += button13_Click;
            shell.MenuSplit.Click += button16_Click_1;
            shell.MenuExit.Click += 끝내기xToolStripMenuItem_Click;
            shell.MenuBorder.Click += 쪽테두리넣기ToolStripMenuItem_Click;
            shell.MenuEndText.Click += 각파일끝문장추가AToolStripMenuItem_Click;
            shell.MenuCloseFile.Click += 완료후파일닫기ToolStripMenuItem_Click;
            shell.MenuHide.Click += 작업중화면안보이게ToolStripMenuItem_Click;
            shell.MenuMemo.Click += 메모지우기ToolStripMenuItem_Click;
            shell.MenuStartupNotice.Click += 시작시안내메시지보기ToolStripMenuItem_Click;
            shell.MenuGuide.Click += MenuGuide_Click;
            shell.MenuAbout.Click += aboutToolStripMenuItem_Click;
            shell.MenuLicense.Click += 정품인증ToolStripMenuItem1_Click_1;
            shell.MenuHwpHelp.Click += 한글버전선택방법ToolStripMenuItem_Click;
            shell.MenuRestore.Click += 창위치및크기복원F12ToolStripMenuItem_Click;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1080, 760);
            MinimumSize = new Size(980, 680);
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "HWP Merge#";
            FormClosed += Form1_FormClosed;
        }

        private static System.Drawing.Icon LoadProgramIcon()
        {
            // A failure to read the executable's icon is swallowed so the window still opens; the
            // resource icon is tried next.
            try
            {
                System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                if (icon != null)
                {
                    return icon;
                }
            }
            catch
            {
            }

            try
            {
                // Returns null when the resource is absent or not an Icon, and the caller then
                // keeps the default icon.
                return new System.ComponentModel.ComponentResourceManager(typeof(Form1)).GetObject("$this.Icon") as System.Drawing.Icon;
            }
            catch
            {
                return null;
            }
        }
        public static bool Genuine = false;
        public static string user_password = "";
        public static String mac_add = string.Empty;
        public static string temp_folder = "";
        public static List<string> filelist = new List<string> { };
        public static bool PageBorder_apply = false;
        public static string PageBorderLine_type = "Solid";
        public static int PageBorder = 1;
        public static string PageBorderLine_width = "0.15mm";
        public static int PageBorderLine_comboBox_index = 1;
        public static double PageBorderOffset_top = 0;
        public static double PageBorderOffset_bottom = 0;
        public static double PageBorderOffset_left = 0;
        public static double PageBorderOffset_right = 0;
        public static byte PageBorderLine_color_r = 255;
        public static byte PageBorderLine_color_g = 0;
        public static byte PageBorderLine_color_b = 0;
        public static bool AddText_apply = false;
        public static string add_text = "[ -- 파일 끝 -- ]";
        public static string add_text_fontname = "굴림";
        public static int add_text_font_index = -1;
        public static double add_text_point = 14;
        public static bool add_text_bold = false;
        /// <summary>
        /// Colour bytes in red, green, blue order, matching the separate page border colour fields.
        /// </summary>
        public static byte[] add_text_rgb = new byte[] { 255, 0, 0 };
    }
}
