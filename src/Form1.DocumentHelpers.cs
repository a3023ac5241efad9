/*
 * Helpers for Hangul document handling. One builds a DeleteCtrls parameter set on the dynamic
 * automation object, runs it, then calls delete_masterpage. One checks a path for a .hwp or .hwpx
 * extension, ignoring case. One picks a save path that does not exist yet by adding or raising a
 * numbered suffix.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace hwp_merge
{
    public partial class Form1 : Form
    {
        private void delete_jopan(dynamic hwp)
        {
            // Steps run in this order: create the action, create its set, load defaults into the
            // set, then override the control-type array before Execute.
            dynamic action = hwp.CreateAction("DeleteCtrls");
            dynamic setInit = action.CreateSet();
            action.GetDefault(setInit);
            int[] values = new int[] { 24, 14, 26, 45, 46, 49, 25 };
            // When this menu item is unchecked, the last entry of the list is dropped, so six
            // types are deleted instead of seven.
            if (!메모지우기ToolStripMenuItem.Checked)
            {
                Array.Resize(ref values, values.Length - 1);
            }
            dynamic setCrtType = setInit.CreateItemArray("DeleteCtrlType", values.Length);

            for (int i = 0; i < values.Length; i++)
            {
                setCrtType.SetItem(i, values[i]);
            }
            action.Execute(setInit);

            /***********[ 바탕 쪽 제거 ] ***********/
            delete_masterpage(hwp);
        }

        internal static bool IsHangulDocument(string path)
        {
            string ext = Path.GetExtension(path);
            return ext.Equals(".hwp", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".hwpx", StringComparison.OrdinalIgnoreCase);
        }

        private static string GetUniqueSavePath(string desiredPath)
        {
            // Null or whitespace input is returned unchanged. Otherwise the trimmed path is
            // returned if no file exists there.
            if (string.IsNullOrWhiteSpace(desiredPath))
                return desiredPath;

            desiredPath = desiredPath.Trim();
            if (!File.Exists(desiredPath))
                return desiredPath;

            string dir = Path.GetDirectoryName(desiredPath);
            string baseName = Path.GetFileNameWithoutExtension(desiredPath);
            string ext = Path.GetExtension(desiredPath);

            // An existing trailing "(n)" is continued. For "report(3).hwp" the next try is
            // "report(4).hwp", while "report.hwp" goes to "report(1).hwp".
            Match match = Regex.Match(baseName, @"^(.*)\((\d+)\)$");
            string root;
            int index;
            if (match.Success)
            {
                root = match.Groups[1].Value;
                // For a name that is only "(2)", the root is empty, so the whole name is kept and
                // "(2)(3)" is tried next.
                if (string.IsNullOrEmpty(root))
                    root = baseName;
                index = int.Parse(match.Groups[2].Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture) + 1;
            }
            else
            {
                root = baseName;
                index = 1;
            }

            for (; index < 100000; index++)
            {
                string next = root + "(" + index.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")" + ext;
                string candidate = string.IsNullOrEmpty(dir)
                    ? next
                    : Path.Combine(dir, next);
                if (!File.Exists(candidate))
                    return candidate;
            }

            // If every index up to 99999 is taken, the trimmed desired path is returned even
            // though a file exists there.
            return desiredPath;
        }
    }
}
