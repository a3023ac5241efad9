/*
 * Reorders the entries of listBox1 and toggles the page-border menu check. The sort and reverse
 * handlers copy the items out, reorder the copy, then clear and refill the list box. The menu
 * handler shows Form3 modally, then sets its check mark from PageBorder_apply.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace hwp_merge
{
    public partial class Form1 : Form
    {
        void button14_Click(object sender, EventArgs e)
        {
            string[] s = new string[listBox1.Items.Count];
            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                s[i] = listBox1.Items[i].ToString();
            }
            // Items were turned into strings by ToString, so after the refill the list holds
            // strings, not the original item objects.
            Array.Sort(s, new StringAsNumericComparer());

            //새로 정렬한 배열로 리스트박스 다시 갱신
            listBox1.Items.Clear();
            foreach (var item in s)
            {
                listBox1.Items.Add(item);
            }
        }

        private void button15_Click(object sender, EventArgs e)
        {
            ArrayList items = new ArrayList();
            foreach (var item in listBox1.Items)
            {
                items.Add(item);
            }
            // This flips the current order rather than sorting it, and the original item objects
            // are kept.
            items.Reverse();

            //새로 정렬한 배열로 리스트박스 다시 갱신
            listBox1.Items.Clear();

            foreach (var item in items)
            {
                listBox1.Items.Add(item);
            }
        }

        private void 쪽테두리넣기ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Form form3 = new Form3();
            form3.StartPosition = FormStartPosition.CenterParent;
            form3.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            form3.Dispose();

            // PageBorder_apply is read only after the dialog has closed.
            if (PageBorder_apply)
            {
                쪽테두리넣기ToolStripMenuItem.Checked = true;
            }
            else
            {
                쪽테두리넣기ToolStripMenuItem.Checked = false;
            }
        }
    }
}
