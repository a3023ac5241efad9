/*
 * Event handlers of the main form: keyboard editing of the file list through the static filelist
 * buffer, dropping a folder onto the output path box, a window reset, HWP automation that copies
 * each listed document page by page into a new tab, and shutdown. Closing is refused while
 * hwpWorkRunning is set; otherwise the HWP instance is quit. FormClosed then cancels
 * updateCancellation and, only when startup completed, writes the settings file.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Media;
using System.Drawing;
using System.Windows.Forms;
using HwpObjectLib;

namespace hwp_merge
{
	public partial class Form1 : Form
	{
		private void button16_Click_1(object sender, EventArgs e)
		{
			page_split();
		}

		private void checkBox10_CheckedChanged(object sender, EventArgs e)
		{
			// checkBox11 can only be changed while checkBox10 is checked.
			if (checkBox10.Checked)
			{
				checkBox11.Enabled = true;
			}
			else
			{
				checkBox11.Enabled = false;
			}
		}

		private void listBox1_KeyDown(object sender, KeyEventArgs e)
		{
			HandleFileListKey(e.Control, e.KeyCode);
		}

		/// <summary>
		/// Handles Ctrl+A, Ctrl+X, Ctrl+V, Ctrl+C and Delete. filelist is static, so the copied or
		/// cut paths stay in it between key presses and are shared by every Form1 instance.
		/// </summary>
		internal void HandleFileListKey(bool control, Keys key)
		{
			if (key == Keys.A && control)
			{
				for (int i = 0; i < this.listBox1.Items.Count; i++)
				{
					this.listBox1.SetSelected(i, true);
				}
			}
			else
			{
				if (key == Keys.X && control)
				{
					// Cut needs at least one selected item; with none, the buffer keeps its
					// previous contents.
					if (this.listBox1.SelectedItem != null)
					{
						Form1.filelist.Clear();
						foreach (object item in this.listBox1.SelectedItems)
						{
							Form1.filelist.Add((string)item);
						}
						// Items are removed from the last index down, so RemoveAt never shifts an
						// index that is still to be checked.
						for (int j = this.listBox1.Items.Count - 1; j >= 0; j--)
						{
							if (this.listBox1.GetSelected(j))
							{
								this.listBox1.Items.RemoveAt(j);
							}
						}
						this.label11.Text = string.Format("파일 갯수 : {0}", this.listBox1.Items.Count);
					}
				}
				else
				{
					if (key == Keys.V && control)
					{
						if (Form1.filelist.Count != 0)
						{
							int selectedIndex = this.listBox1.SelectedIndex;
							// With nothing selected, paths are appended. Otherwise they go after
							// the selected item in buffer order: if the selection is at 2 and the
							// buffer is [a, b], a lands at 3 and b at 4.
							if (selectedIndex == -1)
							{
								foreach (string path in Form1.filelist)
								{
									this.listBox1.Items.Add(path);
								}
							}
							else
							{
								foreach (string path in Form1.filelist)
								{
									this.listBox1.Items.Insert(selectedIndex + 1, path);
									selectedIndex++;
								}
							}
							this.label11.Text = string.Format("파일 갯수 : {0}", this.listBox1.Items.Count);
						}
					}
					else
					{
						if (key == Keys.C && control)
						{
							Form1.filelist.Clear();
							foreach (object item in this.listBox1.SelectedItems)
							{
								Form1.filelist.Add((string)item);
							}
							// BeginInvoke defers clearing the selection until the current key
							// message has been handled.
							this.listBox1.BeginInvoke(new Action(delegate {
								this.listBox1.SelectedIndex = -1;
							}));
						}
						else
						{
							if (key == Keys.Delete)
							{
								// Delete also empties the buffer, so a later Ctrl+V pastes
								// nothing.
								Form1.filelist.Clear();
								for (int k = this.listBox1.Items.Count - 1; k >= 0; k--)
								{
									if (this.listBox1.GetSelected(k))
									{
										this.listBox1.Items.RemoveAt(k);
									}
								}
								this.label11.Text = string.Format("파일 갯수 : {0}", this.listBox1.Items.Count);
							}
						}
					}
				}
			}
		}
		private void playsound(string filename)
		{
			// An empty name falls back to complete.wav, resolved against the current directory.
			// PlaySync blocks the calling thread until playback ends.
			if (filename == "")
			{
				filename = "complete.wav";
			}
			SoundPlayer player = new SoundPlayer(filename);
			player.PlaySync();
		}

		private void listBox1_MouseDown(object sender, MouseEventArgs e)
		{
			// A press below the last item turns selection off, so clicking blank space keeps the
			// current selection; MouseUp turns it back on. With 5 items of height 15, any Y above
			// 75 counts as blank.
			if (listBox1.ItemHeight * listBox1.Items.Count < e.Y)
			{
				listBox1.SelectionMode = SelectionMode.None;
			}
			else
			{
				listBox1.SelectionMode = SelectionMode.MultiExtended;
			}
		}

		private void listBox1_MouseUp(object sender, MouseEventArgs e)
		{
			listBox1.SelectionMode = SelectionMode.MultiExtended;
		}

		private void textBox4_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = (DragDropEffects.Copy | DragDropEffects.Scroll);
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void textBox4_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
				// Only the first dropped path is used, and only if it is an existing folder. The
				// file name already in the box is kept, or a default name is used, and joined to
				// that folder.
				DirectoryInfo directoryInfo = new DirectoryInfo(paths[0]);
				if (directoryInfo.Exists)
				{
					string fileName;
					if (!string.IsNullOrEmpty(textBox4.Text))
					{
						fileName = Path.GetFileName(textBox4.Text);
					}
					else
					{
						fileName = "한글합치기.hwp";
					}
					textBox4.Text = Path.Combine(paths[0], fileName);
				}
			}
		}

		private void label5_MouseHover(object sender, EventArgs e)
		{
			this.toolTip1.ToolTipTitle = "아래한글 버전";
			this.toolTip1.IsBalloon = true;
			// The tooltip is attached to the form itself, not to label5.
			this.toolTip1.SetToolTip(this, "자동화 할 아래한글 버전이 표시됩니다.");
		}

		private void 페이지나누기sToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// F12 does the same reset as the window-restore menu item and still passes the key on
			// to the base class.
			if (keyData == Keys.F12)
			{
				Location = new Point(0, 0);
				base.Size = new Size(789, 625);
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		
		private void gotoPage(HwpObjectLib.HwpObject hwp, int pageNo)
		{
			// Loads the default Goto parameters, puts the page number in DialogResult, then runs
			// the action.
			hwp.HAction.GetDefault("Goto", hwp.HParameterSet.HGotoE.HSet);
			hwp.HParameterSet.HGotoE.HSet.SetItem("DialogResult", pageNo);
			hwp.HParameterSet.HGotoE.SetSelectionIndex = 1;
			hwp.HAction.Execute("Goto", hwp.HParameterSet.HGotoE.HSet);
		}
		
		private void button17_Click(object sender, EventArgs e)
		{
			// Creates the HWP automation object from its COM class id.
			HwpObject hwp = (HwpObject)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("2291CF00-64A1-4877-A9B4-68CFE89612D6")));

			automation_filecheck(hwp);

			hwp.XHwpWindows.Item(0).Visible = true;
			foreach (string path in listBox1.Items)
			{
				hwp.Open(path, null, 1);
				hwp.Run("MoveDocBegin");
				// For each listed file, the page count is read, a new tab is opened, and each page
				// is copied from the source tab and pasted into the new tab.
				int pageCount = hwp.PageCount;
				hwp.Run("FileNewTab");
				hwp.Run("WindowPrevTab");
				for (int i = 1; i <= pageCount; i++)
				{
					hwp.Run("CopyPage");
					hwp.Run("MovePageDown");
					hwp.Run("WindowNextTab");
					hwp.Run("PastePage");
					hwp.Run("WindowPrevTab");
				}
				hwp.Run("WindowNextTab");
				hwp.Run("MoveDocBegin");
				// After switching to the new tab, the page at the start of the document is
				// deleted.
				hwp.Run("DeletePage");
				this.gotoPage(hwp, 6);
			}
		}

		private void 창위치및크기복원F12ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Location = new Point(0, 0);
			base.Size = new Size(789, 625);
		}

		private void 각파일끝문장추가AToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Form f = new Form4()
			{
				StartPosition = FormStartPosition.CenterParent
			};
			f.ShowDialog();
			// After the dialog closes, the menu check mark follows the static AddText_apply flag.
			if (Form1.AddText_apply == true)
			{
				this.각파일끝문장추가AToolStripMenuItem.Checked = true;
			}
			else
			{
				this.각파일끝문장추가AToolStripMenuItem.Checked = false;
			}
		}

		private void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.hwpWorkRunning)
			{
				e.Cancel = true;
			}
			else
			{
				try
				{
					if (this.hwp != null)
					{
						this.UseWaitCursor = true;
						this.label10.Text = "한글을 종료하는 중...";
						this.label10.Refresh();
						this.hwp.Quit();
					}
				}
				catch
				{}
				this.hwp = null;
			}
		}

		private void Form1_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Cancellation happens even when the settings are not saved.
			this.updateCancellation.Cancel();
			if (!this.startupCompleted)
			{
				return;
			}
			// The write order is the file format: a reader must read the same fields in this exact
			// sequence.
			using (BinaryWriter binaryWriter = new BinaryWriter(File.Open("hwp_merge.cfg", FileMode.Create)))
			{
				// BinaryWriter writes strings with a length prefix, bools as one byte and ints as
				// four bytes.
				binaryWriter.Write("HWP_Merge#");
				binaryWriter.Write(Form1.mac_add);
				binaryWriter.Write(Form1.user_password);
				binaryWriter.Write(this.Location.X);
				binaryWriter.Write(this.Location.Y);
				binaryWriter.Write(this.checkBox3.Checked);
				binaryWriter.Write(this.checkBox4.Checked);
				binaryWriter.Write(this.checkBox5.Checked);
				binaryWriter.Write(this.checkBox6.Checked);
				binaryWriter.Write(this.check_jopan.Checked);
				binaryWriter.Write(this.checkBox7.Checked);
				binaryWriter.Write(this.comboBox2.Text);
				binaryWriter.Write(this.쪽테두리넣기ToolStripMenuItem.Checked);
				binaryWriter.Write(this.완료후파일닫기ToolStripMenuItem.Checked);
				binaryWriter.Write(this.작업중화면안보이게ToolStripMenuItem.Checked);
				binaryWriter.Write(this.메모지우기ToolStripMenuItem.Checked);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit Dispose and not during finalization.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
