/*
 * Edits the page border settings kept in Form1's static fields. The constructor loads each field
 * into a control, turning offsets from HWPUNIT into millimetres. Ok_Click is the only code that
 * writes back: it turns millimetres into HWPUNIT again and rounds them. Cancel therefore leaves
 * every field as it was. The Form1 fields must hold their current values before the form is built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace hwp_merge
{
    /// <summary>
    /// Page border settings. Opens with Form1's current PageBorder fields; OK stores them all in the
    /// form pageLine reads, Cancel leaves them as they were.
    /// </summary>
    public class Form3 : Form
    {
        /// <summary>The names HwpLineType takes, the default "Solid" first.</summary>
        private static readonly string[] LineTypes =
        {
            "Solid", "Dash", "Dot", "DashDot", "DashDotDot", "LongDash", "Circle",
            "DoubleSlim", "SlimThick", "ThickSlim", "SlimThickSlim"
        };

        /// <summary>The names HwpLineWidth takes; index 1 is the default "0.15mm".</summary>
        private static readonly string[] LineWidths =
        {
            "0.1mm", "0.15mm", "0.2mm", "0.25mm", "0.3mm", "0.4mm", "0.5mm", "0.6mm",
            "0.7mm", "1.0mm", "1.5mm", "2.0mm", "3.0mm", "4.0mm", "5.0mm"
        };

        /// <summary>HWPUNIT, the word processor's length unit: 7200 per inch.</summary>
        private const double HwpUnitsPerMm = 7200 / 25.4;

        /// <summary>
        /// The controls are fields because Ok_Click reads them after the user has edited them.
        /// </summary>
        private readonly CheckBox applyBox = new CheckBox();
        private readonly ComboBox typeBox = new ComboBox();
        private readonly ComboBox widthBox = new ComboBox();
        private readonly ComboBox basisBox = new ComboBox();
        private readonly NumericUpDown topBox = new NumericUpDown();
        private readonly NumericUpDown bottomBox = new NumericUpDown();
        private readonly NumericUpDown leftBox = new NumericUpDown();
        private readonly NumericUpDown rightBox = new NumericUpDown();
        private readonly Panel swatch = new Panel();

        public Form3()
        {
            DialogLayout.Setup(this, "쪽 테두리", new Size(340, 350));
            DialogLayout.AddCheck(this, applyBox, "합칠 때 쪽 테두리 넣기", Form1.PageBorder_apply, new Point(16, 14));

            typeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            typeBox.Items.AddRange(LineTypes);
            // A stored type that is not in LineTypes gives IndexOf -1, which Math.Max turns into
            // 0, so "Solid" is shown.
            typeBox.SelectedIndex = Math.Max(0, Array.IndexOf(LineTypes, Form1.PageBorderLine_type));
            DialogLayout.AddRow(this, "선 종류", typeBox, 46);

            widthBox.DropDownStyle = ComboBoxStyle.DropDownList;
            widthBox.Items.AddRange(LineWidths);
            // The stored index selects the width directly, so it must lie in 0 to 14. Unlike the
            // type it is not matched by name; Ok_Click stores the index and the name together.
            widthBox.SelectedIndex = Form1.PageBorderLine_comboBox_index;
            DialogLayout.AddRow(this, "선 굵기", widthBox, 78);

            basisBox.DropDownStyle = ComboBoxStyle.DropDownList;
            basisBox.Items.AddRange(new object[] { "종이", "본문" });
            // PageBorder 0 shows 종이 and any other value shows 본문. Ok_Click writes the index back,
            // so after OK the field holds 0 or 1.
            basisBox.SelectedIndex = Form1.PageBorder == 0 ? 0 : 1;
            DialogLayout.AddRow(this, "위치 기준", basisBox, 110);

            AddOffset("위 간격(mm)", topBox, Form1.PageBorderOffset_top, 142);
            AddOffset("아래 간격(mm)", bottomBox, Form1.PageBorderOffset_bottom, 174);
            AddOffset("왼쪽 간격(mm)", leftBox, Form1.PageBorderOffset_left, 206);
            AddOffset("오른쪽 간격(mm)", rightBox, Form1.PageBorderOffset_right, 238);

            DialogLayout.AddColorRow(this, swatch, Color.FromArgb(Form1.PageBorderLine_color_r, Form1.PageBorderLine_color_g, Form1.PageBorderLine_color_b), 270);
            DialogLayout.AddOkCancel(this, Ok_Click, 310);
        }

        /// <summary>
        /// Maximum is set before Value, because NumericUpDown throws on a Value outside its range.
        /// Its default Minimum of 0 is the lower bound. For example, 1417 HWPUNIT / 283.46 gives
        /// 4.999, which rounds to 5.0 mm. A negative offset shows as 0 and one above 100 mm shows
        /// as 100.
        /// </summary>
        private void AddOffset(string label, NumericUpDown box, double hwpUnits, int top)
        {
            box.DecimalPlaces = 1;
            box.Increment = 0.5m;
            box.Maximum = 100;
            box.Value = Math.Min(box.Maximum, Math.Max(0, (decimal)Math.Round(hwpUnits / HwpUnitsPerMm, 1)));
            DialogLayout.AddRow(this, label, box, top);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            Form1.PageBorder_apply = applyBox.Checked;
            Form1.PageBorderLine_type = (string)typeBox.SelectedItem;
            Form1.PageBorderLine_width = (string)widthBox.SelectedItem;
            Form1.PageBorderLine_comboBox_index = widthBox.SelectedIndex;
            Form1.PageBorder = basisBox.SelectedIndex;
            // For example, 10.0 mm × 283.46 gives 2834.6, which is stored as 2835 HWPUNIT. When
            // the dialog opens again, that reads back as 10.0 mm, so repeated OKs do not drift.
            Form1.PageBorderOffset_top = Math.Round((double)topBox.Value * HwpUnitsPerMm);
            Form1.PageBorderOffset_bottom = Math.Round((double)bottomBox.Value * HwpUnitsPerMm);
            Form1.PageBorderOffset_left = Math.Round((double)leftBox.Value * HwpUnitsPerMm);
            Form1.PageBorderOffset_right = Math.Round((double)rightBox.Value * HwpUnitsPerMm);
            // Only the red, green and blue parts are stored; the swatch's alpha is dropped.
            Form1.PageBorderLine_color_r = swatch.BackColor.R;
            Form1.PageBorderLine_color_g = swatch.BackColor.G;
            Form1.PageBorderLine_color_b = swatch.BackColor.B;
            DialogResult = DialogResult.OK;
        }
    }
}
