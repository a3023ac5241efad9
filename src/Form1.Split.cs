/*
 * Splits each file listed in listBox1 into pieces of n pages through the hwp automation object.
 * For every document the page count is read from CursorInfo at the document end. Blocks of up to n
 * pages are then selected from the cursor and saved with FileSaveBlock_S into a folder beside the
 * path in textBox4. BeginHwpWork and EndHwpWork bracket the run.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;


namespace hwp_merge
{
    partial class Form1
    {
        /// <summary>
        /// After BeginHwpWork every exit, including answering No to the prompt, passes through
        /// finally to EndHwpWork.
        /// </summary>
        void page_split()
        {
            if (hwpWorkRunning)
                return;

            label10.Text = "분할중";

            int j = 0, i, size;
            int n;
            // The page count must be a whole number of at least 1: 0 would divide by zero and a
            // negative count would never move past the first page.
            if (!int.TryParse(textBox5.Text, out n) || n < 1)
            {
                MessageBox.Show("나눌 쪽 수를 1 이상의 숫자로 입력해주세요.");
                return;
            }

            size = listBox1.Items.Count;
            if (size == 0)
            {
                MessageBox.Show("파일 목록이 없습니다.");
                return;
            }
            if (!EnsureHwp())
                return;
            label10.Text = "분할중";

            automation_filecheck();
            if (hwp == null) return;

            if (작업중화면안보이게ToolStripMenuItem.Checked)
                hwp.XHwpWindows.Item(0).Visible = false;
            else
                hwp.XHwpWindows.Item(0).Visible = true;

            hwp.SetMessageBoxMode(0x00010001);
            ResetDocument();

            // The output folder is a subfolder of the directory that holds the path in textBox4,
            // so C:\docs\a.hwp gives C:\docs\페이지 나누기.
            String path = System.IO.Path.GetDirectoryName(textBox4.Text);
            path += @"\페이지 나누기";
            DirectoryInfo di = new DirectoryInfo(path);

            if (di.Exists == false)
            {
                MessageBox.Show(path + " 폴더를 만듭니다.");
                di.Create();
                System.Threading.Thread.Sleep(1000);
            }

            BeginHwpWork();
            try
            {
                for (i = 0; i < listBox1.Items.Count; i++)
                {
                    ShowWorkingFile(i, size);
                    string file_path = listBox1.Items[i].ToString();
                    if (System.IO.Path.GetExtension(file_path).ToLower() == ".hwp")
                    {
                        hwp.Open(file_path, "HWP", "forceopen:true");
                    }
                    else if (System.IO.Path.GetExtension(file_path).ToLower() == ".hwpx")
                    {
                        hwp.Open(file_path, "HWPX", "forceopen:true");
                    }
                    hwp.Run("MoveDocEnd");
                    // Index 2 of CursorInfo is used as the cursor's page number, so right after
                    // MoveDocEnd it gives the page count.
                    int total_page = CursorInfo(hwp)[2];
                    // This is an integer quotient: with 95 pages and n = 3 the test sees 31 and
                    // asks, and answering No returns while finally still calls EndHwpWork.
                    if ((total_page / n) > 30)
                    {

                        if (MessageBox.Show("나누어 저장할 파일이 30개가 넘습니다. 계속 진행할까요?", "YesOrNo", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        { MessageBox.Show("예 클릭"); }
                        else { return; }
                        //변환 파일수를 검토한다.
                    }
                    hwp.Run("MoveDocBegin");

                    int page = CursorInfo(hwp)[2];
                    progressBar1.Maximum = 0;
                    progressBar1.Maximum = total_page;

                    j = 0;
                    while (true)
                    { //원본문서를 다나누기 할때까지 반복한다.

                        hwp.Run("MovePageBegin");//현재 페이지의 처음으로 커서이동
                        hwp.Run("Select");//선택한다.

                        // With 7 pages and n = 3, page is read before each MovePageDown, so the
                        // first pass ends with page = 3 and the cursor on page 4, MoveLeft steps
                        // back, and pages 1 to 3 are saved. The next block is pages 4 to 6, and
                        // the last pass finds page 7 at k = 0 and saves it alone.
                        for (int k = 0; k < n; k++)//n페이지 만큼 페이지를 늘린다.
                        {
                            page = CursorInfo(hwp)[2];
                            if (page == total_page)
                            {
                                hwp.Run("MoveDocEnd");
                                break;
                            }
                            hwp.Run("MovePageDown");
                        }
                        if (page != total_page)
                        {
                            hwp.Run("MoveLeft");
                            //한번 Left를 하지 않으면 위치가 PageDown을 한 위치에 그대로있게 되어
                            //다음 실행시 동일한 페이지가 반복될 수도 있다.문서 끝일때를 대비한다.
                        }

                        j++;
                        // Pieces are numbered per source file with four digits, as name_0001.hwp,
                        // and are saved in HWP format even for .hwpx sources.
                        string output_path = GetUniqueSavePath(System.IO.Path.Combine(path, System.IO.Path.GetFileNameWithoutExtension(file_path) + "_" + string.Format("{0:0000}", j) + ".hwp"));
                        hwp.HAction.GetDefault("FileSaveBlock_S", hwp.HParameterSet.HFileOpenSave.HSet);
                        hwp.HParameterSet.HFileOpenSave.FileName = output_path;
                        hwp.HParameterSet.HFileOpenSave.Format = "HWP";
                        hwp.HParameterSet.HFileOpenSave.Attributes = 1;
                        hwp.HAction.Execute("FileSaveBlock_S", hwp.HParameterSet.HFileOpenSave.HSet);
                        // Cancel drops the block selection so the following MoveRight only moves
                        // the cursor, onto the start of the next page.
                        hwp.Run("Cancel");

                        hwp.Run("MoveRight");
                        progressBar1.Value = page;
                        progressBar1.PerformStep();
                        KeepWindowMovable();

                        // page holds the last page read for the block, so the loop ends only after
                        // the block that reaches total_page has been saved.
                        if (page >= total_page)
                            break;


                    }


                }//외부 for(i ); i는  listBox1.Items.Count만큼 반복한다.

                label10.Text = "분할완료";

                CloseCurrentFile();
                hwp.SetMessageBoxMode(0x000F0000);
                playsound("");

                // Opens the output folder in the shell after all files are processed.
                Process.Start(path);
            }
            finally
            {
                EndHwpWork();
            }
        }




    }
}
