/*
 * Prints every file path listed in listBox1 through the hwp automation object to the printer
 * chosen in comboBox2. It first checks that no other hwp job is running, that the list and printer
 * choice are not empty, and that EnsureHwp succeeds. Each file is then opened, printed with a
 * Print action set built from defaults plus checkbox options, and closed. A watermark item is
 * added to the set only when Genuine is false. BeginHwpWork and EndHwpWork bracket the loop in
 * try/finally, so EndHwpWork runs even when Open or Execute throws.
 */
using System;
using System.Windows.Forms;


namespace hwp_merge
{
    public partial class Form1 : Form
    {
        private void button13_Click(object sender, EventArgs e)
        {
            // A click while another hwp job is running is ignored, so two loops never drive the
            // same hwp object at once.
            if (hwpWorkRunning)
            {
                return;
            }

            int count = listBox1.Items.Count;
            // The bar's Maximum is set before the empty check, so with an empty list it is left at
            // 0.
            progressBar1.Maximum = count;
            if (count == 0)
            {
                MessageBox.Show("출력할 파일 목록이 없습니다.");
                return;
            }

            if (comboBox2.SelectedIndex < 0)
            {
                MessageBox.Show(this, "사용할 프린터를 선택해주세요.",
                    "프린터 없음");
                return;
            }

            if (!EnsureHwp())
            {
                return;
            }

            label10.Text = "출력중";
            ResetDocument();
            automation_filecheck();
            // ResetDocument and automation_filecheck run first, and hwp can still be null after
            // them, so the method stops here instead of failing in the loop.
            if (hwp == null) return;

            hwp.XHwpWindows.Item(0).Visible = true;
            // count is reused from here on as the number of files printed, which drives
            // progressBar1.Value.
            count = 0;
            BeginHwpWork();
            try
            {
                int fileCount = listBox1.Items.Count;
                for (int j = 0; j < fileCount; j++)
                {
                    ShowWorkingFile(j, fileCount);

                    string item = listBox1.Items[j].ToString();
                    hwp.Open(item, null, null);
                    hwp.SetMessageBoxMode(0x00000001 | 0x00001000); /////171124 파일형식 무시하도록 / 171125 메세지박스 결과처리함수 호출
                    dynamic printAct = hwp.CreateAction("Print");
                    dynamic printSet = printAct.CreateSet();
                    // GetDefault fills printSet with the action's defaults, so only the items set
                    // below differ from them.
                    printAct.GetDefault(printSet);
                    // SelectedItem cannot be null here because SelectedIndex was checked above.
                    printSet.SetItem("PrinterName", comboBox2.SelectedItem.ToString());
                    printSet.SetItem("Range", 0);
                    printSet.SetItem("NumCopy", 1);
                    printSet.SetItem("Collate", 1);
                    printSet.SetItem("PrintMethod", 0);
                    printSet.SetItem("Pause", 0);
                    printSet.SetItem("PrintImage", 1);
                    printSet.SetItem("PrintDrawObj", 1);
                    printSet.SetItem("PrintClickHere", 0);
                    if (checkBox7.Checked)
                    { printSet.SetItem("PrintFormObj", 1); }
                    else
                    { printSet.SetItem("PrintFormObj", 0); }
                    if (checkBox8.Checked)
                    { printSet.SetItem("PrintMarkPen", 1); }
                    else
                    { printSet.SetItem("PrintMarkPen", 0); }
                    if (checkBox9.Checked)
                    { printSet.SetItem("PrintRevision", 1); }
                    else
                    { printSet.SetItem("PrintRevision", 0); }
                    // PrintMemoContents is 1 only when both checkBox10 and checkBox11 are checked;
                    // with checkBox10 off, checkBox11 is ignored and both items are 0.
                    if (checkBox10.Checked)
                    {
                        printSet.SetItem("PrintMemo", 1);
                        if (checkBox11.Checked) { printSet.SetItem("PrintMemoContents", 1); }
                        else { printSet.SetItem("PrintMemoContents", 0); }
                    }
                    else
                    {
                        printSet.SetItem("PrintMemo", 0);
                        printSet.SetItem("PrintMemoContents", 0);
                    }
                    if (!Genuine)
                    {
                        // The watermark is a sub-set created inside printSet, so its items take
                        // effect through the same Execute call.
                        var watermarkHpara = printSet.CreateItemSet("PrintWatermark", "PrintWatermark");
                        watermarkHpara.SetItem("WatermarkType", hwp.WatermarkBrush("Text"));
                        watermarkHpara.SetItem("PosPage", 0);
                        watermarkHpara.SetItem("TextWrap", 1);
                        watermarkHpara.SetItem("AlphaText", 127);
                        watermarkHpara.SetItem("AlphaImage", 179);
                        watermarkHpara.SetItem("DrawFillImageType", hwp.DrawFillImage("Zoom"));
                        watermarkHpara.SetItem("PicEffect", hwp.PicEffect("RealPic"));
                        watermarkHpara.SetItem("Brightness", 0);
                        watermarkHpara.SetItem("Contrast", 0);
                        watermarkHpara.SetItem("String", "Demo Version");
                        watermarkHpara.SetItem("FontName", "Times New Romans");
                        watermarkHpara.SetItem("FontType", hwp.FontType("TTF"));
                        watermarkHpara.SetItem("FontSize", hwp.PointToHwpUnit(80.0));
                        watermarkHpara.SetItem("FontColor", hwp.RGBColor(0, 0, 0));
                        watermarkHpara.SetItem("RotateAngle", -45);
                        watermarkHpara.SetItem("WaterMarkEff", 1);
                        watermarkHpara.SetItem("ShadowType", hwp.CharShadowType("None"));
                    }

                    printAct.Execute(printSet);

                    
                    count = count + 1;
                    // Value is set from count after each file, so with 3 files it reads 1, 2, then
                    // 3 before PerformStep.
                    progressBar1.Value = count;
                    progressBar1.PerformStep();
                    // The current file is closed before the next pass opens the next path.
                    CloseCurrentFile();
                    KeepWindowMovable();
                }
                label10.Text = "출력완료";
                hwp.SetMessageBoxMode(0x000F0000);
                // The hwp window is made visible again unless the 완료후파일닫기 menu item is checked.
                if (완료후파일닫기ToolStripMenuItem.Checked != true) { hwp.XHwpWindows.Item(0).Visible = true; }
                playsound("");
            }
            finally
            {
                EndHwpWork();
            }
        }
    }
}
