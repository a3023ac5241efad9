using System;
using System.Drawing;
using System.Windows.Forms;

namespace hwp_merge
{
    /// <summary>
    /// The text typed at the end of every merged file. Opens with Form1's current add_text fields;
    /// OK stores them all as merge reads them, Cancel leaves them as they were.
    /// </summary>
    public class Form4 : Form
    {
        private readonly CheckBox applyBox = new CheckBox();
        private readonly TextBox textBox = new TextBox();
        private readonly ComboBox fontBox = new ComboBox();
        private readonly NumericUpDown pointBox = new NumericUpDown();
        private readonly CheckBox boldBox = new CheckBox();
        private readonly Panel swatch = new Panel();

        public Form4()
        {
            DialogLayout.Setup(this, "각 파일 끝 문장", new Size(340, 254));
            DialogLayout.AddCheck(this, applyBox, "합칠 때 각 파일 끝에 문장 넣기", Form1.AddText_apply, new Point(16, 14));

            textBox.Text = Form1.add_text;
            DialogLayout.AddRow(this, "문장", textBox, 46);

            // The installed families, in the order Form1.Get_font_list walks them.
            fontBox.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (FontFamily family in FontFamily.Families)
                fontBox.Items.Add(family.Name);
            fontBox.SelectedIndex = Form1.add_text_font_index >= 0 && Form1.add_text_font_index < fontBox.Items.Count
                ? Form1.add_text_font_index
                : fontBox.FindStringExact(Form1.add_text_fontname);
            DialogLayout.AddRow(this, "글꼴", fontBox, 78);

            pointBox.DecimalPlaces = 1;
            pointBox.Increment = 0.5m;
            pointBox.Minimum = 1;
            pointBox.Maximum = 4096;
            pointBox.Value = Math.Min(pointBox.Maximum, Math.Max(pointBox.Minimum, (decimal)Form1.add_text_point));
            DialogLayout.AddRow(this, "크기(pt)", pointBox, 110);

            DialogLayout.AddCheck(this, boldBox, "진하게", Form1.add_text_bold, new Point(130, 142));

            DialogLayout.AddColorRow(this, swatch, Color.FromArgb(Form1.add_text_rgb[0], Form1.add_text_rgb[1], Form1.add_text_rgb[2]), 174);
            DialogLayout.AddOkCancel(this, Ok_Click, 214);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            Form1.AddText_apply = applyBox.Checked;
            Form1.add_text = textBox.Text;
            // With no family chosen (the named one is not installed) the stored font stays.
            if (fontBox.SelectedIndex >= 0)
            {
                Form1.add_text_font_index = fontBox.SelectedIndex;
                Form1.add_text_fontname = (string)fontBox.SelectedItem;
            }
            Form1.add_text_point = (double)pointBox.Value;
            Form1.add_text_bold = boldBox.Checked;
            Form1.add_text_rgb = new byte[] { swatch.BackColor.R, swatch.BackColor.G, swatch.BackColor.B };
            DialogResult = DialogResult.OK;
        }
    }
}
