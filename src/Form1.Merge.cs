/*
 * Merges every file listed in listBox1 into one word-processor document through automation and
 * saves the result under a path that does not clash with an existing file. Each file is inserted
 * in list order, using the format-keeping options from checkBox3 to checkBox6. When Genuine is
 * false, demo text is added after each file, and a closing sentence is added when that menu option
 * is on. Optional clean-up, the save and window visibility follow. BeginHwpWork runs before the
 * loop, and the finally block always pairs it with EndHwpWork.
 */
using System;
using System.Windows.Forms;


namespace hwp_merge
{
    public partial class Form1 : Form
    {

        private void button12_Click(object sender, EventArgs e)
        {
            // Ignores the click while an earlier run is still flagged as running.
            if (hwpWorkRunning) return;
            int totalCount = listBox1.Items.Count;
            progressBar1.Maximum = totalCount;
            if (totalCount == 0) { MessageBox.Show("결합할 파일 목록이 없습니다."); return; }
            if (!EnsureHwp()) return;
            label10.Text = "결합중";
            ResetDocument();
            automation_filecheck();
            // A failed restart inside automation_filecheck leaves no word processor to work with.
            if (hwp == null) return;
            // Takes the major version from the comma-separated version string, so "9,1,1" gives 9;
            // window visibility is only changed above 8.
            int majorVersion = Convert.ToInt16(hwp.Version.Split(',')[0]);
            if (작업중화면안보이게ToolStripMenuItem.Checked) { if (majorVersion > 8) hwp.XHwpWindows.Item(0).Visible = false; }
            else { if (majorVersion > 8) hwp.XHwpWindows.Item(0).Visible = true; }
            // Everything after BeginHwpWork runs inside the try, so EndHwpWork runs even if an
            // automation call throws; the early returns above skip both.
            hwp.SetMessageBoxMode(0x00010001); BeginHwpWork();
            try
            {
                int insertedCount = 0;
                int fcount = listBox1.Items.Count;
                for (int i = 0; i < fcount; i++)
                {
                    ShowWorkingFile(i, fcount);
                    string item = listBox1.Items[i].ToString();
                    // GetDefault resets the InsertFile parameters on each pass, so the four Keep
                    // flags below must be set every time.
                    hwp.HAction.GetDefault("InsertFile", hwp.HParameterSet.HInsertFile.HSet);
                    hwp.HParameterSet.HInsertFile.Filename = item;
                    if (checkBox3.Checked) { hwp.HParameterSet.HInsertFile.KeepCharshape = 1; }
                    else { hwp.HParameterSet.HInsertFile.KeepCharshape = 0; }
                    if (checkBox4.Checked) { hwp.HParameterSet.HInsertFile.KeepParashape = 1; }
                    else { hwp.HParameterSet.HInsertFile.KeepParashape = 0; }
                    if (checkBox5.Checked) { hwp.HParameterSet.HInsertFile.KeepStyle = 1; }
                    else { hwp.HParameterSet.HInsertFile.KeepStyle = 0; }
                    if (checkBox6.Checked) { hwp.HParameterSet.HInsertFile.KeepSection = 1; }
                    else { hwp.HParameterSet.HInsertFile.KeepSection = 0; }
                    hwp.HAction.Execute("InsertFile", hwp.HParameterSet.HInsertFile.HSet);
                    // insertedCount counts the files placed so far and drives the progress bar,
                    // whose maximum is the list count.
                    hwp.MovePos(3, 0, 0); insertedCount = insertedCount + 1;

                    if (!Genuine)
                    {
                        hwp.HAction.GetDefault("BreakPage", hwp.HParameterSet.HInsertFile.HSet);
                        hwp.HAction.Execute("BreakPage", hwp.HParameterSet.HInsertFile.HSet);

                        change_text_style(hwp, add_text_fontname, add_text_point, add_text_bold, add_text_rgb);
                        // Three demo lines, each on a new paragraph, in the same text style as the
                        // added sentence.
                        for (int k = 0; k < 3; k++)
                        {
                            hwp.Run("BreakPara");
                            typing(hwp, "[ Demo 데모 버전입니다.. Demo ]");
                        }
                    }
                    if (각파일끝문장추가AToolStripMenuItem.Checked)
                    {
                        hwp.Run("BreakPara");
                        change_text_style(hwp, add_text_fontname, add_text_point, add_text_bold, add_text_rgb);
                        typing(hwp, add_text);
                    }
                    progressBar1.Value = insertedCount;
                    progressBar1.PerformStep();
                    KeepWindowMovable();
                }
                // Runs only when sections were kept for the inserted files.
                if (checkBox6.Checked)
                {
                    hwp.Run("MoveDocBegin"); hwp.Run("Delete");
                }
                if (check_jopan.Checked)
                {
                    delete_jopan(hwp);
                }
                if (쪽테두리넣기ToolStripMenuItem.Checked)
                {
                    pageLine(hwp);
                }
                hwp.HAction.GetDefault("FileSaveAs", hwp.HParameterSet.HFileOpenSave.HSet);
                hwp.HParameterSet.HFileOpenSave.Attributes = 0;
                // The unique path is written back to textBox4 so the box shows the name actually
                // saved.
                string savePath = GetUniqueSavePath(textBox4.Text); textBox4.Text = savePath;
                hwp.HParameterSet.HFileOpenSave.Filename = savePath;
                hwp.HParameterSet.HFileOpenSave.Format = "HWP";
                hwp.HAction.Execute("FileSaveAs", hwp.HParameterSet.HFileOpenSave.HSet);
                if (완료후파일닫기ToolStripMenuItem.Checked) CloseCurrentFile();
                hwp.SetMessageBoxMode(0x000F0000);
                label10.Text = "결합완료";
                // The window is shown again only if the document stays open, under the same
                // version check used before the loop.
                if (!완료후파일닫기ToolStripMenuItem.Checked && majorVersion > 8)
                    hwp.XHwpWindows.Item(0).Visible = true;
                playsound("");
            }
            finally
            {
                EndHwpWork();
            }
        }

    }
}
