/*
 * Applies one character style through the HWP automation object. The CharShape parameter set is
 * first filled with its defaults. Then every script category gets the same TrueType face, plus the
 * size, a 100% width ratio, zero spacing, the bold flag and the colour, and the set is executed.
 * Nothing is stored on the form.
 */
using System.Windows.Forms;

namespace hwp_merge
{
    public partial class Form1 : Form
    {
        private void change_text_style(HwpObjectLib.HwpObject hwp, string font_name, double point_size, bool bold, byte[] rgb)
        {
            // GetDefault must run first, so the fields not assigned below keep the values it loads
            // into HSet; the lines after it overwrite only the listed fields.
            hwp.HAction.GetDefault("CharShape", hwp.HParameterSet.HCharShape.HSet);     // 문자모양
            // All seven script categories (user, symbol, other, Japanese, Hanja, Latin, Hangul)
            // get the same face and TTF type, so mixed-script text shares one font.
            hwp.HParameterSet.HCharShape.FaceNameUser = font_name;
            hwp.HParameterSet.HCharShape.FontTypeUser = hwp.FontType("TTF");       // TTF
            hwp.HParameterSet.HCharShape.FaceNameSymbol = font_name;
            hwp.HParameterSet.HCharShape.FontTypeSymbol = hwp.FontType("TTF");     // TTF
            hwp.HParameterSet.HCharShape.FaceNameOther = font_name;
            hwp.HParameterSet.HCharShape.FontTypeOther = hwp.FontType("TTF");      // TTF
            hwp.HParameterSet.HCharShape.FaceNameJapanese = font_name;
            hwp.HParameterSet.HCharShape.FontTypeJapanese = hwp.FontType("TTF");   // TTF
            hwp.HParameterSet.HCharShape.FaceNameHanja = font_name;
            hwp.HParameterSet.HCharShape.FontTypeHanja = hwp.FontType("TTF");      // TTF
            hwp.HParameterSet.HCharShape.FaceNameLatin = font_name;
            hwp.HParameterSet.HCharShape.FontTypeLatin = hwp.FontType("TTF");      // TTF
            hwp.HParameterSet.HCharShape.FaceNameHangul = font_name;
            hwp.HParameterSet.HCharShape.FontTypeHangul = hwp.FontType("TTF");     // TTF
            // Height is in hundredths of a point, so a point_size of 10.5 gives 1050.
            hwp.HParameterSet.HCharShape.Height = point_size * 100;    // 30pt = 3000
            hwp.HParameterSet.HCharShape.RatioUser = 100;                       // 95% = 95
            hwp.HParameterSet.HCharShape.RatioSymbol = 100;                     // 95% = 95
            hwp.HParameterSet.HCharShape.RatioOther = 100;                      // 95% = 95
            hwp.HParameterSet.HCharShape.RatioJapanese = 100;                   // 95% = 95
            hwp.HParameterSet.HCharShape.RatioHanja = 100;                      // 95% = 95
            hwp.HParameterSet.HCharShape.RatioLatin = 100;                      // 95% = 95
            hwp.HParameterSet.HCharShape.RatioHangul = 100;                     // 95% = 95
            // Spacing is zeroed for every category, just as each ratio above is fixed at 100.
            hwp.HParameterSet.HCharShape.SpacingJapanese = 0;
            hwp.HParameterSet.HCharShape.SpacingHanja = 0;
            hwp.HParameterSet.HCharShape.SpacingLatin = 0;
            hwp.HParameterSet.HCharShape.SpacingHangul = 0;
            hwp.HParameterSet.HCharShape.SpacingUser = 0;
            hwp.HParameterSet.HCharShape.SpacingSymbol = 0;
            hwp.HParameterSet.HCharShape.SpacingOther = 0;
            hwp.HParameterSet.HCharShape.Bold = bold;        // 진하게
            // 글자색상
            hwp.HParameterSet.HCharShape.TextColor = System.Drawing.Color.FromArgb(rgb[0], rgb[1], rgb[2]);         // 색상
            // The document changes only here, when the filled set is executed.
            hwp.HAction.Execute("CharShape", hwp.HParameterSet.HCharShape.HSet);
            hwp.Run("Cancel");
        }
    }
}
