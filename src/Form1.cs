/*
 * Main window of a tool that drives the Hangul word processor through COM automation. The
 * constructor builds the UI but leaves the work area disabled. The Shown handler then reads the
 * machine identity and the printer list on a worker thread, applies the saved settings in Init,
 * and attaches to Hangul in ConnectHwp before it enables the controls. The update check shares the
 * same enable switch and status label, and it hands the downloaded package to an external updater
 * before closing. BeginHwpWork and EndHwpWork bracket long automation runs, and ShowWorkingFile
 * keeps the window responsive between files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace hwp_merge
{
    public partial class Form1 : Form
    {
        // 타이틀 바 색상 제어용 API
        [DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        #region 폼 공용변수
        public static int x, y;
        public static string GenuineSN;
        #endregion

        public string app_name = "HWP Merge#";
        /// <summary>
        /// Shown in the window title and in both update messages, so it should match the version
        /// the update server reports.
        /// </summary>
        public string app_ver = "1.3.0";

        private Type hwpType;
        private dynamic hwp;
        /// <summary>
        /// Set only after a successful start-up; the update command does nothing until then.
        /// </summary>
        private bool startupCompleted;
        private bool hwpWorkRunning;
        /// <summary>
        /// Guards against the Shown event running start-up a second time.
        /// </summary>
        private bool startupStarted;
        private bool updateInProgress;
        /// <summary>
        /// The same source is shared by the check and the download, so cancelling it stops
        /// whichever step is running and also blocks the updater launch that follows.
        /// </summary>
        private readonly CancellationTokenSource updateCancellation = new CancellationTokenSource();
        private const string StartupNoticeFile = "hwp_merge.notice";

        private IContainer components;
        private MainView shell;
        private Button button12;
        private ToolTip toolTip1;
        private TextBind textBox1;
        private TextBind textBox2;
        private TextBind textBox4;
        private TextBind textBox5;
        private LabelBind label10;
        private LabelBind label5;
        private LabelBind label11;
        private FileListBind listBox1;
        private ComboBind comboBox2;
        private ProgressBind progressBar1;
        private CheckBind checkBox3;
        private CheckBind checkBox4;
        private CheckBind checkBox5;
        private CheckBind checkBox6;
        private CheckBind check_jopan;
        private CheckBind checkBox7;
        private CheckBind checkBox8;
        private CheckBind checkBox9;
        private CheckBind checkBox10;
        private CheckBind checkBox11;
        private MenuBind 쪽테두리넣기ToolStripMenuItem;
        private MenuBind 각파일끝문장추가AToolStripMenuItem;
        private MenuBind 완료후파일닫기ToolStripMenuItem;
        private MenuBind 작업중화면안보이게ToolStripMenuItem;
        private MenuBind 메모지우기ToolStripMenuItem;
        private MenuBind 시작시안내메시지보기ToolStripMenuItem;

        public Form1()
        {
            InitializeComponent();
            // The window has no handle yet, so the title-bar part of the theme returns early here;
            // Form1_Shown applies the theme again once the window exists.
            shell.ApplyTheme(MainView.ReadSavedDarkTheme(), false);

            시작시안내메시지보기ToolStripMenuItem.Checked = ReadStartupNoticeEnabled();
            this.Text = app_name + " " + app_ver;
            label10.Text = "시작 준비 중...";
            label5.Text = "아래한글: 연결 준비";
            shell.AddHelpAction("업데이트 확인(&U)...", CheckForUpdates_Click);
            // The work area stays blocked until Form1_Shown finishes, so nothing can be merged
            // before Hangul is attached.
            SetStartupControlsEnabled(false);
            Shown += Form1_Shown;
            FormClosing += Form1_FormClosing;
        }

        private void SetStartupControlsEnabled(bool enabled)
        {
            if (shell != null)
            {
                // Only the work area and the run button are switched, so menus and the title bar
                // stay usable while start-up or an update is running.
                shell.WorkArea.IsHitTestVisible = enabled;
            }
            if (button12 != null)
            {
                button12.Enabled = enabled;
            }
        }

        private void BeginHwpWork()
        {
            hwpWorkRunning = true;
            if (shell != null)
            {
                // Unlike start-up, this blocks the whole shell, because KeepWindowMovable pumps
                // messages during the work and clicks must not start a second run.
                shell.IsHitTestVisible = false;
            }
        }

        private void EndHwpWork()
        {
            hwpWorkRunning = false;
            if (shell != null && !IsDisposed)
            {
                shell.IsHitTestVisible = true;
                shell.ClearFileProgress();
            }
        }

        private void ShowWorkingFile(int index, int total)
        {
            if (shell == null || index < 0 || total < 1) return;
            // Turns the zero-based index into a one-based count; for example, index 0 of 5 files
            // is shown as 1 of 5.
            shell.ShowFileProgress(index + 1, total, index);
            KeepWindowMovable();
        }

        private void KeepWindowMovable()
        {
            if (IsDisposed || !IsHandleCreated) return;
            // Automation calls run on the UI thread, so pumping messages here lets the window
            // repaint and be dragged between files.
            Application.DoEvents();
        }

        internal void ApplyTitleBarTheme(bool dark)
        {
            ApplyTitleBarTheme(this, dark);
        }

        private void ApplyTitleBarTheme(Form form, bool dark)
        {
            if (form == null || !form.IsHandleCreated)
            {
                return;
            }
    
            // ==========================================================
            // 다크 모드 설정
            // ==========================================================
            int darkMode = dark ? 1 : 0; 
            
            // 윈도우 10/11 다크 모드 속성 (20, 구버전 19)
            DwmSetWindowAttribute(form.Handle, 20, ref darkMode, sizeof(int));
            DwmSetWindowAttribute(form.Handle, 19, ref darkMode, sizeof(int));
    
            // ==========================================================
            // 윈도우 11 타이틀 바 색상 (COLORREF 0x00BBGGRR)
            // ==========================================================
            int bgColor = dark ? 0x202020 : 0xF8F6F3;         // 타이틀바 배경색
            int textColor = dark ? 0xF3F3F3 : 0x33281C;       // 제목 글자색
            int borderColor = dark ? 0x444444 : 0xF0EAE4;     // 테두리 선색
    
            // The colours are in 0x00BBGGRR order, so the light 0xF8F6F3 means red 243, green 246,
            // blue 248, the same colour the client area gets below.
            DwmSetWindowAttribute(form.Handle, 35, ref bgColor, sizeof(int));
            DwmSetWindowAttribute(form.Handle, 36, ref textColor, sizeof(int));
            DwmSetWindowAttribute(form.Handle, 34, ref borderColor, sizeof(int));
    
            // ==========================================================
            // 폼 클라이언트 바탕색
            // ==========================================================
            if (dark)
            {
                form.BackColor = Color.FromArgb(32, 32, 32);
            }
            else
            {
                // Matches the light caption colour, so the title bar and the client area blend.
                form.BackColor = Color.FromArgb(243, 246, 248);
            }
        }

        private async void Form1_Shown(object sender, EventArgs e)
        {
            if (startupStarted) return;
            startupStarted = true;
            shell.ApplyTheme(MainView.ReadSavedDarkTheme(), false);

            try
            {
                // Reading the network identity and enumerating printers can be slow, so both run
                // off the UI thread; the await then resumes on the UI thread before any control is
                // touched.
                var identity = await Task.Run(() => new
                {
                    Mac = NetworkIdentity.GetMacAddress(),
                    Printers = PrinterSettings.InstalledPrinters.Cast<string>().ToArray()
                });
                // The user may close the window during the await, and touching disposed controls
                // would throw.
                if (IsDisposed || Disposing) return;

                mac_add = identity.Mac;
                Init(identity.Printers);
                // ConnectHwp reports its own errors and returns false rather than throwing, so
                // start-up still completes and the label below shows the failed connection.
                ConnectHwp();
                if (IsDisposed || Disposing) return;
                startupCompleted = true;
                SetStartupControlsEnabled(true);
                label10.Text = hwp != null ? "준비됨" : "한글 연결 실패";
                MaybeShowStartupNotice();
            }
            catch (Exception ex)
            {
                // Exceptions from Init land here too, for example an I/O error while reading the
                // config file.
                if (IsDisposed || Disposing) return;
                label10.Text = "초기화 실패";
                MessageBox.Show(this,
                    "시작 준비 중 오류가 발생했습니다.\n" + ex.Message,
                    "초기화 오류",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private async void CheckForUpdates_Click(object sender, EventArgs e)
        {
            // A second click during a check or download is ignored, as is any click made before
            // start-up has finished.
            if (!startupCompleted || updateInProgress) return;
            updateInProgress = true;
            SetStartupControlsEnabled(false);
            string package = null;
            // Becomes true only once the updater process has started, which tells the finally
            // block to leave the package on disk for it.
            bool handedOff = false;
            try
            {
                label10.Text = "업데이트 확인 중...";
                using (var client = new UpdateClient())
                {
                    var info = await client.CheckAsync(updateCancellation.Token);
                    if (IsDisposed || Disposing) return;
                    // A null result means no newer version is available.
                    if (info == null)
                    {
                        MessageBox.Show(this, "현재 버전이 최신입니다. (" + app_ver + ")", "업데이트 확인");
                        return;
                    }
                    if (!File.Exists(Path.Combine(Application.StartupPath, "update.exe")))
                        throw new FileNotFoundException("update.exe가 없습니다. 홈페이지에서 전체 ZIP을 다시 받아주세요.");
                    var message = "새 버전 " + info.version + "이 있습니다. (현재 " + app_ver + ")\n\n" + info.releaseNotes +
                        "\n\n업데이트하면 프로그램이 종료되고 다시 실행됩니다.\n파일 목록은 저장되지 않습니다. 열려 있는 한글 문서를 먼저 저장해주세요.\n\n지금 업데이트할까요?";
                    if (MessageBox.Show(this, message, "업데이트", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

                    // Created on the UI thread, so each report is posted back to it, and reports
                    // that arrive after the window closes or the update ends are dropped.
                    var progress = new Progress<int>(percent =>
                    {
                        if (!IsDisposed && !Disposing && updateInProgress)
                            label10.Text = "업데이트 다운로드 중... " + percent + "%";
                    });
                    package = await client.DownloadAsync(info, progress, updateCancellation.Token);
                    if (IsDisposed || Disposing) return;
                    // A cancellation that lands after the download has finished still stops the
                    // updater from being launched.
                    updateCancellation.Token.ThrowIfCancellationRequested();
                    // Disposing the Process object only releases its handle; the updater keeps
                    // running and receives this process id, the package and its checksum.
                    using (var updater = Process.Start(UpdateClient.CreateStartInfo(
                        Application.StartupPath, package, info.checksum, Process.GetCurrentProcess().Id)))
                    {
                        if (updater == null) throw new InvalidOperationException("업데이트 프로그램을 실행하지 못했습니다.");
                        handedOff = true;
                    }
                    // Closes the form so the updater can replace the program files.
                    Close();
                }
            }
            catch (OperationCanceledException)
            {
                if (!IsDisposed && !Disposing)
                    MessageBox.Show(this, "업데이트 요청 시간이 초과되었거나 취소되었습니다.", "업데이트 확인");
            }
            catch (Exception ex)
            {
                if (!IsDisposed && !Disposing)
                    MessageBox.Show(this, ex.Message, "업데이트 실패");
            }
            finally
            {
                // The package is removed on every path where the updater did not take it over: a
                // decline, a cancellation, an error, or an early return.
                if (!handedOff) UpdateClient.DeletePackage(package);
                updateInProgress = false;
                if (!IsDisposed && !Disposing)
                {
                    SetStartupControlsEnabled(true);
                    label10.Text = "준비됨";
                }
            }
        }

        private void Init(string[] printer_list)
        {
            this.Text = app_name + " " + app_ver;

            string cfgfilename = "hwp_merge.cfg";
            var conFile = new System.IO.FileInfo(cfgfilename);
            // Computed before the config file is read and used later in the check near the end of
            // this method.
            GenuineSN = GetGenuineCode(mac_add);

            int printerIndex = -1;
            int listIndex = 0;
            foreach (string printer in printer_list)
            {
                comboBox2.Items.Add(printer);
                // The first printer whose name contains the searched text, ignoring case, wins;
                // later matches are skipped because printerIndex is no longer negative. For
                // example, if the match is the second printer, index 1 is selected.
                if (printerIndex < 0 && printer.IndexOf("ezPDF", StringComparison.OrdinalIgnoreCase) >= 0)
                    printerIndex = listIndex;
                listIndex++;
            }
            if (printerIndex >= 0) comboBox2.SelectedIndex = printerIndex;
            else if (comboBox2.Items.Count > 0) comboBox2.SelectedIndex = 0;

            if (conFile.Exists)
            {
                // A file too short for every field, such as one from an older version, is
                // ignored as a whole and the defaults stay, because nothing is applied until
                // all fields are read.
                try
                {
                    // The file name is relative, so it is resolved against the current working
                    // directory. Layout: three skipped strings, the window x and y, six checkbox
                    // flags, the printer name, then four menu flags.
                    using (BinaryReader br = new BinaryReader(System.IO.File.Open(cfgfilename, FileMode.Open)))
                    {
                        br.ReadString(); br.ReadString(); br.ReadString();
                        int win_x = br.ReadInt32(); int win_y = br.ReadInt32();
                        bool check3 = br.ReadBoolean(); bool check4 = br.ReadBoolean();
                        bool check5 = br.ReadBoolean(); bool check6 = br.ReadBoolean(); bool checkJopan = br.ReadBoolean();
                        bool check7 = br.ReadBoolean(); string comboSelect = br.ReadString();
                        bool pageBorder = br.ReadBoolean(); bool closeAfter = br.ReadBoolean(); bool hideWork = br.ReadBoolean(); bool deleteMemo = br.ReadBoolean();

                        쪽테두리넣기ToolStripMenuItem.Checked = pageBorder; 완료후파일닫기ToolStripMenuItem.Checked = closeAfter;
                        작업중화면안보이게ToolStripMenuItem.Checked = hideWork; 메모지우기ToolStripMenuItem.Checked = deleteMemo;

                        checkBox3.Checked = check3; checkBox4.Checked = check4; checkBox5.Checked = check5;
                        checkBox6.Checked = check6; check_jopan.Checked = checkJopan; checkBox7.Checked = check7;

                        // A saved printer choice is used only when no matching printer was found,
                        // so a match always overrides the config.
                        if (printerIndex < 0)
                        {
                            try { comboBox2.SelectedItem = comboSelect; } catch { }
                            if (comboBox2.SelectedIndex < 0 && comboBox2.Items.Count > 0) comboBox2.SelectedIndex = 0;
                        }
                        // Manual placement must be set before the form is first shown, or the
                        // saved location is overridden.
                        this.StartPosition = FormStartPosition.Manual; 
                        this.Location = new Point(win_x, win_y);
                    }
                }
                catch (EndOfStreamException)
                {
                }
            }
            
            if (check_Genuine()) { Genuine = true; }
            else { Genuine = false; }
            textBox4.Text = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\한글합치기" + ".hwp");
            
            // The maximum is the bar's pixel width, so each step moves one pixel; a 300-pixel bar
            // runs from 0 to 300.
            progressBar1.Style = ProgressBarStyle.Continuous; progressBar1.Minimum = 0; progressBar1.Maximum = progressBar1.Size.Width; progressBar1.Step = 1; progressBar1.Value = 0;
        }

        private bool EnsureHwp()
        {
            // Reconnects lazily if an earlier attempt failed or the instance was dropped.
            if (hwp != null) return true;
            return ConnectHwp();
        }

        private bool ConnectHwp()
        {
            if (hwp != null) return true;
            if (IsDisposed || Disposing)
                return false;

            label5.Text = "아래한글: 연결 중...";
            label10.Text = "한글 연결 중...";
            // CreateInstance blocks the UI thread, so the label is repainted now rather than after
            // the call.
            label10.Refresh();
            try
            {
                hwpType = Type.GetTypeFromProgID("HWPFrame.HwpObject.2");
                if (hwpType == null)
                    throw new InvalidOperationException("한컴 한/글 설치 및 자동화 등록 상태를 확인해주세요.");

                hwp = Activator.CreateInstance(hwpType);
                // Only the major part of the version string is used; for example, "10,0,0,..."
                // becomes "10" and is shown as "2018", while an unlisted value is shown as it is.
                string version = ((string)hwp.Version).Split(',')[0];
                Dictionary<string, string> versionmatch = new Dictionary<string, string>()
                { {"8","2010"},{"9","2014"},{"9.6","NEO"},{"10","2018"},{"11","2020"},{"12","2022"},{"13","2024"}};
                label5.Text = "아래한글 버전 : " + (versionmatch.ContainsKey(version) ? versionmatch[version] : version);

                // A major version that isn't a whole number, such as "9.6", throws inside this try
                // and is ignored, so that window keeps its visibility.
                try { if (Convert.ToInt16(version) > 8) hwp.XHwpWindows.Item(0).Visible = false; } catch { }
                automation_filecheck(); 
                return (hwp != null);
            }
            catch (Exception ex) 
            { 
                // Shuts down a half-created instance so that no Hangul process is left behind, and
                // any error while quitting is swallowed.
                try { if (hwp != null) hwp.Quit(); } catch { }
                hwp = null;
                label5.Text = "아래한글: 연결 실패";
                label10.Text = "한글 연결 실패";
                MessageBox.Show(this, "한글에 연결할 수 없습니다.\n" + ex.Message, "한글 연결 오류"); 
                return false; 
            }
        }
    }
}
