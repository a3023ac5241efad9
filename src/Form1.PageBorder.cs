/*
 * Applies a page border to an HWP document through its automation object. pageLine loads the
 * PageBorder action's defaults into the section-definition parameter set, overwrites the border
 * fields with this form's PageBorder settings, and then runs the action with that set.
 */
using System.Windows.Forms;

namespace hwp_merge
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Because hwp is dynamic, every member below is bound at run time, so a misspelled
        /// property or a wrong argument type fails only when this runs, as a
        /// RuntimeBinderException.
        /// </summary>
        private void pageLine(dynamic hwp)
        {
            // 쪽 테두리 설정
            hwp.HAction.GetDefault("PageBorder", hwp.HParameterSet.HSecDef.HSet);

            // Each side gets the same line type, width and colour, passed through the hwp
            // conversion helpers; only the four offsets differ per side.
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.TextBorder = PageBorder;
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderTypeLeft = hwp.HwpLineType(PageBorderLine_type);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderTypeRight = hwp.HwpLineType(PageBorderLine_type);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderTypeTop = hwp.HwpLineType(PageBorderLine_type);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderTypeBottom = hwp.HwpLineType(PageBorderLine_type);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.OffsetLeft = PageBorderOffset_left;
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.OffsetRight = PageBorderOffset_right;
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.OffsetTop = PageBorderOffset_top;
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.OffsetBottom = PageBorderOffset_bottom;
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderWidthLeft = hwp.HwpLineWidth(PageBorderLine_width);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderWidthRight = hwp.HwpLineWidth(PageBorderLine_width);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderWidthTop = hwp.HwpLineWidth(PageBorderLine_width);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderWidthBottom = hwp.HwpLineWidth(PageBorderLine_width);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderColorLeft = hwp.RGBColor(PageBorderLine_color_r, PageBorderLine_color_g, PageBorderLine_color_b);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderColorRight = hwp.RGBColor(PageBorderLine_color_r, PageBorderLine_color_g, PageBorderLine_color_b);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderColorTop = hwp.RGBColor(PageBorderLine_color_r, PageBorderLine_color_g, PageBorderLine_color_b);
            hwp.HParameterSet.HSecDef.PageBorderFillBoth.BorderColorBottom = hwp.RGBColor(PageBorderLine_color_r, PageBorderLine_color_g, PageBorderLine_color_b);
            hwp.HParameterSet.HSecDef.HSet.SetItem("ApplyToPageBorderFill", 3); //전체적용
            // Execute must come last, because values set after it would not reach this run of the
            // action.
            hwp.HAction.Execute("PageBorder", hwp.HParameterSet.HSecDef.HSet);

        }
    }
}
