// Stand-in for the word processor's automation library HwpObjectLib, which exists only where the
// word processor is installed on Windows. It declares just the members this program calls on the
// HwpObject type so that the program builds; it does no document work. Form1 reaches the real
// automation object through its ProgID at run time.
namespace HwpObjectLib
{
    public class HwpObject
    {
        public dynamic HAction { get; set; }

        public dynamic HParameterSet { get; set; }

        public dynamic XHwpWindows { get; set; }

        public int PageCount { get; set; }

        public bool KeyIndicator(out int para, out int pos, out int level, out int time, out int line, out int column, out short focus, out string scan)
        {
            para = pos = level = time = line = column = 0;
            focus = 0;
            scan = string.Empty;
            return false;
        }

        public dynamic CreateAction(string actID)
        {
            return null;
        }

        public bool Run(string actID)
        {
            return false;
        }

        public int FontType(string fontType)
        {
            return 0;
        }

        public bool Open(string filename, object format, object arg)
        {
            return false;
        }
    }
}
