/*
 * Handles the main form's file-list side and a few helpers for the shared hwp editor object.
 * Drag-drop and dialog handlers fill textBox1 with one file path, textBox2 with a source folder
 * and listBox1 with the ordered list of documents. Button handlers then insert, interleave, move,
 * remove or clear listBox1 entries while keeping the selection on the moved or neighbouring item.
 * The remaining methods clear or close the hwp document, read the caret, type text, check the
 * registry, and open the help window, about box and output-folder picker.
 */
using Microsoft.Win32;
using HwpObjectLib;
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Integration;

namespace hwp_merge
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Empties the current hwp document and does nothing when no hwp object exists. If Clear
        /// fails it runs FileNew instead, and any error from that fallback is swallowed, so callers
        /// never see an exception.
        /// </summary>
        private void ResetDocument()
        {
            if (hwp == null)
                return;

            try
            {
                hwp.Clear(1);
            }
            catch
            {
                try { hwp.Run("FileNew"); } catch { }
            }
        }

        /// <summary>
        /// Closes the open file through the FileClose action. On failure it falls back to Clear(1),
        /// with any error swallowed, so the editor is at least emptied.
        /// </summary>
        private void CloseCurrentFile()
        {
            if (hwp == null)
                return;

            try
            {
                hwp.Run("FileClose");
            }
            catch
            {
                try { hwp.Clear(1); } catch { }
            }
        }

        /// <summary>
        /// Returns false when the key is missing under the current user. Otherwise it copies the
        /// SerialNumber value into user_password and returns true without comparing that value to
        /// anything.
        /// </summary>
        private bool check_Genuine()
        {
            RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Dalrofen\HwpMerge", true);
            if (registryKey == null)
            {
                return false;
            }
            user_password = registryKey.GetValue("SerialNumber").ToString();

            return true; // 인증 완료
            
        }
        /// <summary>
        /// Builds "HM-" followed by five characters taken from mac_add at positions 6, 5, 7, 1 and
        /// 2, in that order. An address that NetworkIdentity.IsValidMacAddress rejects yields an
        /// empty string. Each char is cast to byte and back, so only its low eight bits survive.
        /// </summary>
        public string GetGenuineCode(string mac_add)
        {
            if (!NetworkIdentity.IsValidMacAddress(mac_add))
            {
                return string.Empty;
            }

            return "HM-" +
                Convert.ToChar((byte)mac_add[6]) +
                Convert.ToChar((byte)mac_add[5]) +
                Convert.ToChar((byte)mac_add[7]) +
                Convert.ToChar((byte)mac_add[1]) +
                Convert.ToChar((byte)mac_add[2]);
        }
        /// <summary>
        /// Reads the caret state through KeyIndicator and returns six values in the order
        /// paragraph, position, level, time, line, column. The focus and scan outputs are read but
        /// not returned.
        /// </summary>
        private int[] CursorInfo(HwpObject hwp)
        {
            int nPara = 0;
            int nPos = 0;
            int nLevel = 0;
            int nTime = 0;
            int nLine = 0;
            int nColumn = 0;

            short nFocus = 0;
            string nScan = null;

            hwp.KeyIndicator(out nPara, out nPos, out nLevel, out nTime, out nLine, out nColumn, out nFocus, out nScan);

            return new int[] {nPara,nPos,nLevel,nTime,nLine,nColumn};
            
        }
        /// <summary>
        /// Writes every installed font family name to the console; the hwp parameter is not used.
        /// </summary>
        private void Get_font_list(HwpObject hwp)
        {
            foreach (FontFamily font in FontFamily.Families)
            {
                Console.WriteLine(font.Name);
            }
        }
        /// <summary>
        /// BreakPara runs before the insert, so each call puts its text in a new paragraph after
        /// the caret rather than appending to the current one. The parameter set must have its Text
        /// item filled before Execute.
        /// </summary>
        private void typing (HwpObject hwp,string text)
        {
            dynamic textAction = hwp.CreateAction("InsertText");

            dynamic stringSet = textAction.CreateSet();

            hwp.Run("BreakPara");
            stringSet.SetItem("Text", text);
            textAction.Execute(stringSet);

        }
        private void 정품인증ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Form2 second = new Form2();
            second.StartPosition = FormStartPosition.CenterParent;
            second.ShowDialog();
        }
        private void 끝내기xToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void MenuGuide_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowHelp(null);
        }

        private void ShowHelp(string topic)
        {
            // dark is false when shell is null, so the help window falls back to the light
            // colours.
            bool dark = shell != null && shell.IsDarkTheme;

            // The using block disposes the help form once the modal ShowDialog returns.
            using (Form helpForm = new Form())
            {
                helpForm.Text = "사용방법";
                helpForm.StartPosition = FormStartPosition.CenterParent;
                helpForm.ClientSize = new Size(960, 640);
                helpForm.MinimumSize = new Size(760, 520);
                helpForm.ShowIcon = true;
                helpForm.Icon = this.Icon;
                helpForm.BackColor = dark
                    ? Color.FromArgb(32, 32, 32)
                    : Color.FromArgb(243, 246, 248);

                // HelpView is a WPF control, so it is hosted in an ElementHost that fills the
                // form.
                ElementHost host = new ElementHost();
                host.Dock = DockStyle.Fill;
                host.Child = new HelpView(dark, topic);
                helpForm.Controls.Add(host);

                // The title bar theme is applied on Load, when the window handle already exists.
                helpForm.Load += delegate
                {
                    ApplyTitleBarTheme(helpForm, dark);
                };

                helpForm.ShowDialog(this);
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("이 프로그램은 여러개의 아래한글 파일을 나열한 순서대로 자동으로 합쳐주는 프로그램입니다.\n\n" +
                            "간지파일을 지정하면 특정 파일의 앞에 지정한 간지 파일을 삽입할 수\n" +
                            "있으며, 모든 파일들의 앞에 지정한 간지 파일을 각각 삽입할 수도 있습니다.\n\n" +
                            "원고 폴더를 설정하면 원고폴더와 그 하위 폴더 내의 모든 아래한글 파일 목록들을 한번에 가져올수 있습니다.\n\n" +
                            "각 파일 끝에 원하는 글꼴/크기/색상 등을 지정하여 특정한 문구를 추가할 수 있으며 글자모양, 문단모양, 스타일, 쪽 모양등을 유지를 설정/해제 할 수 있습니다.\n\n" +
                            "나열된 한글파일을 합친 후 기본적으로 지워야 할 조판부호를 자동으로 삭제할 수 있습니다. \n\n" +
                            "메뉴의 설정에서 쪽 테두리 넣기를 이용하면 합쳐진 문서 전체에 쪽 테두리가 적용됩니다.\n\n\n" +
                            "         Program by Min-Jae, Seo.  (마지막 업데이트 2024. 3.)", "about...");
        }

        private void button1_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd1 = new System.Windows.Forms.OpenFileDialog();

            if (ofd1.ShowDialog() == DialogResult.OK)
            {
                textBox1.Text = ofd1.FileName;
            }
        }

        private void textBox1_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped path is kept; any further dropped files are ignored.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                String[] s = (String[])e.Data.GetData(DataFormats.FileDrop, false);
                textBox1.Text = s[0];
            }
        }
        private void textBox1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        private void textBox2_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                String[] s = (String[])e.Data.GetData(DataFormats.FileDrop, false);
                textBox2.Text = s[0];
            }
        }
        private void textBox2_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        private void listBox1_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Each dropped path is appended only if IsHangulDocument accepts it; others are
                // skipped silently, and duplicates are allowed. The count label is refreshed once,
                // after the whole drop.
                String[] s = e.Data.GetData(DataFormats.FileDrop, true) as string[];

                foreach (string fileName in s)
                {
                    if (IsHangulDocument(fileName))
                    {
                        listBox1.Items.Add(fileName);
                    }
                }
                label11.Text = String.Format("파일 갯수 : {0}", listBox1.Items.Count);



            }
        }
        private void listBox1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        private void button2_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog openFolderDialog = new FolderBrowserDialog();

            if (openFolderDialog.ShowDialog() == DialogResult.OK)
            {

                textBox2.Text = openFolderDialog.SelectedPath;
                // The chosen folder is passed to shell so it can show how many documents the
                // folder holds.
                shell.ShowHangulFileCount(openFolderDialog.SelectedPath);

            }

        }
        private void button3_Click(object sender, System.EventArgs e)
        {
            string[] list;
            try
            {
                list = System.IO.Directory.GetFileSystemEntries(textBox2.Text, "*", SearchOption.AllDirectories);
            }
            catch (Exception ex)
            {
                // An empty or missing folder, or a subfolder that cannot be read, lists nothing.
                MessageBox.Show(ex.Message, "폴더 읽기 오류");
                return;
            }

            // Every entry, file or folder, from the recursive listing goes through
            // IsHangulDocument. Accepted entries are appended after any items already in the list.
            foreach (string strItem in list)
            {
                if (IsHangulDocument(strItem))
                {
                    listBox1.Items.Add(strItem);
                }

            }
        }

        private void button4_Click(object sender, EventArgs e) // 파일추가
        {

            // Nothing is added unless the path exists and an item is selected. The new path goes
            // in before the selected item, and exceptions from FileInfo on a malformed path are
            // swallowed.
            string file_path = textBox1.Text.TrimStart();
            if (textBox1.Text == "")
                return;

            try
            {
                // 해당 파일 존재여부 확인(삭제등으로 인해 없는 파일 목록 추가방지)
                FileInfo file = new FileInfo(textBox1.Text);
                if (file.Exists)
                {
                    int Index = this.listBox1.SelectedIndex;
                    if (Index == -1)
                        return;
                    this.listBox1.Items.Insert(Index, textBox1.Text);
                }
            }
            catch
            {

            }


        }

        private void button5_Click(object sender, EventArgs e) // 간지 넣기
        {
            string file_path = textBox1.Text.TrimStart();
            if (textBox1.Text == "")
                return;

            try
            {
                // 해당 파일 존재여부 확인(삭제등으로 인해 없는 파일 목록 추가방지)
                FileInfo file = new FileInfo(file_path);
                if (file.Exists)
                {
                    // A selection is required, but it does not affect where the copies go.
                    if (listBox1.SelectedIndex == -1)
                        return;
                    // list_count is captured before the loop, so items inserted during the loop do
                    // not extend it. Inserting at i*2 puts the separator file before each original
                    // item. For example, [A,B] becomes [S,A,B] at i=0 and then [S,A,S,B] at i=1.
                    int list_count = listBox1.Items.Count;
                    for (int i = 0; i < list_count; i++)
                    {
                        this.listBox1.Items.Insert(i * 2, textBox1.Text);
                    }

                }
            }
            catch
            {

            }
        }

        private void button6_Click(object sender, EventArgs e)  //파일 위로 옮기기
        {
            int select_index = this.listBox1.SelectedIndex;

            if (select_index > 0)
            {
                // A copy is inserted one slot above, which shifts the original to select_index+1,
                // where it is removed. For example, with [A,B,C] and index 2 selected, the list
                // becomes [A,C,B,C] and then [A,C,B].
                this.listBox1.Items.Insert(select_index - 1, this.listBox1.Items[select_index]);
                this.listBox1.Items.RemoveAt(select_index + 1);
                this.listBox1.SelectedIndex = select_index - 1;
            }

        }

        private void button7_Click(object sender, EventArgs e)  // 파일 아래로 옮기기
        {
            int select_index = this.listBox1.SelectedIndex;
            int end_index = this.listBox1.Items.Count;

            // With no selection, select_index is -1 and nothing moves.
            if (select_index >= 0 && select_index < end_index - 1)
            {
                // The copy goes in at select_index+2 so that it lands after the next item.
                // Removing the original then pulls the copy back to select_index+1. For example,
                // [A,B,C] with index 0 selected becomes [A,B,A,C], then [B,A,C], and index 1 is
                // selected.
                this.listBox1.Items.Insert(select_index + 2, this.listBox1.Items[select_index]);
                this.listBox1.Items.RemoveAt(select_index);
                this.listBox1.SelectedIndex = select_index + 1;

            }
        }


        private void button8_Click(object sender, EventArgs e)
        {
            int select_index = this.listBox1.SelectedIndex;
            int end_index = this.listBox1.Items.Count;

            if (select_index < 0)
                return;
            try
            {
                this.listBox1.Items.RemoveAt(select_index);
                // end_index is the count before the removal. Removing a middle item keeps the same
                // index selected, which is now the following item. Removing the last item selects
                // the previous one, or -1 for a one-item list, which clears the selection.
                if (select_index < end_index - 1)
                {
                    this.listBox1.SelectedIndex = select_index;
                }
                else if (select_index == end_index - 1)
                {
                    this.listBox1.SelectedIndex = select_index - 1;
                }
            }
            catch
            {

            }
        }
        private void button9_Click(object sender, EventArgs e)
        {
            this.listBox1.Items.Clear();
        }

        private void button11_Click(object sender, EventArgs e)
        {
            // The output path is always 한글합치기.hwp inside the chosen folder. Cancelling the dialog
            // leaves textBox4 unchanged.
            FolderBrowserDialog openFolderDialog = new FolderBrowserDialog();

            if (openFolderDialog.ShowDialog() == DialogResult.OK)
                textBox4.Text = Path.Combine(openFolderDialog.SelectedPath, "한글합치기.hwp");
        }

    }
}
