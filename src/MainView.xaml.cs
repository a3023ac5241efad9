/*
 * A WPF control that runs a light or dark theme, handles file and folder drops on its fields and
 * file list, and shows merge progress. The theme is applied by recolouring named brushes and
 * overriding system colour brushes in this control's own resources, and the choice is kept in a
 * small text file. Title bar colouring and file list key commands are passed on to the Form1 given
 * to the constructor. Drops fill the slip file, source folder and save path fields, or add
 * documents to the list.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace hwp_merge
{
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Receives title bar theme changes and file list key commands.
        /// </summary>
        private readonly Form1 owner;
        /// <summary>
        /// The theme currently applied; the theme button flips it.
        /// </summary>
        private bool darkTheme;

        /// <summary>
        /// A relative path, so it resolves against the process's current directory. Its content is
        /// either "dark" or "light".
        /// </summary>
        private const string ThemeFile = "hwp_merge.theme";

        public MainView(Form1 owner)
        {
            this.owner = owner;
            InitializeComponent();

            // Preview events tunnel down before the text boxes handle the drag themselves, so
            // AllowFileDrop gets to choose the drop effect.
            SlipFile.PreviewDragOver += AllowFileDrop;
            SlipFile.Drop += SlipFileDrop;
            SourceFolder.PreviewDragOver += AllowFileDrop;
            SourceFolder.Drop += SourceFolderDrop;
            SavePath.PreviewDragOver += AllowFileDrop;
            SavePath.Drop += SavePathDrop;
            // The list must allow drops to receive files, and it must be focusable to get the
            // KeyDown events that FilesKeyDown forwards.
            Files.AllowDrop = true;
            Files.PreviewDragOver += AllowFileDrop;
            Files.Drop += FilesDrop;
            Files.KeyDown += FilesKeyDown;
            Files.Focusable = true;
        }

        public bool IsDarkTheme { get { return darkTheme; } }

        private void ThemeButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes persist as true, so a click also saves the new choice.
            ApplyTheme(!darkTheme, true);
        }

        public void ApplyTheme(bool dark, bool persist)
        {
            darkTheme = dark;

            // Update the resource brushes themselves, so every control using
            // them changes at once without rebuilding the screen.
            SetBrush("AppBg", dark ? "#202020" : "#F3F6F8");
            SetBrush("CardBg", dark ? "#2D2D2D" : "#FFFFFF");
            SetBrush("CardBorder", dark ? "#444444" : "#E4EAF0");
            SetBrush("InputBg", dark ? "#383838" : "#FFFFFF");
            SetBrush("FieldBorder", dark ? "#555555" : "#D5DEE6");
            SetBrush("Text", dark ? "#F3F3F3" : "#1C2833");
            SetBrush("Muted", dark ? "#C8C8C8" : "#5C6B7A");
            SetBrush("Placeholder", dark ? "#8A939C" : "#9AA8B5");
            SetBrush("StatusOk", dark ? "#3DDC97" : "#1F7A4D");
            SetBrush("IconStroke", dark ? "#D0D7DE" : "#334155");
            SetBrush("ButtonBg", dark ? "#333333" : "#FFFFFF");
            SetBrush("ButtonShade", dark ? "#28FFFFFF" : "#14000000");
            SetBrush("ButtonPressed", dark ? "#40FFFFFF" : "#24000000");
            SetBrush("SkyButtonBg", dark ? "#1A3C4C" : "#D7F1FB");
            SetBrush("SkyButtonBorder", dark ? "#2E6278" : "#A9D7EE");
            SetBrush("YellowButtonBg", dark ? "#3C381C" : "#FFF3C2");
            SetBrush("YellowButtonBorder", dark ? "#645828" : "#E4D08A");
            SetBrush("OrangeButtonBg", dark ? "#3C2C22" : "#FFE6CC");
            SetBrush("OrangeButtonBorder", dark ? "#644432" : "#F0C49A");
            SetBrush("OrderIcon", dark ? "#F0E4D8" : "#334155");
            SetBrush("MenuHover", dark ? "#3A4654" : "#E7F0F8");
            SetBrush("Danger", dark ? "#FF8A5C" : "#C2410C");

            // Show the icon for the theme you can switch to.
            ThemeToDark.Visibility = dark ? Visibility.Collapsed : Visibility.Visible;
            ThemeToLight.Visibility = dark ? Visibility.Visible : Visibility.Collapsed;
            ThemeButton.ToolTip = dark ? "화이트 테마로 바꿉니다" : "다크 테마로 바꿉니다";

            // Standard controls read the SystemColors resources, so repoint those too.
            ApplySystemColors(dark);

            // Checked before use, so the view can still be themed without an owner.
            if (owner != null)
            {
                owner.ApplyTitleBarTheme(dark);
            }

            if (persist)
            {
                // A failed write is ignored; the theme still applies for this session but will not
                // be restored next time.
                try { File.WriteAllText(ThemeFile, dark ? "dark" : "light"); } catch { }
            }
        }

        /// <summary>
        /// Falls back to light when the file is missing, cannot be read, or holds anything else.
        /// For example, "dark\n" trims to "dark" and gives true, but "Dark" gives false because the
        /// comparison is case-sensitive.
        /// </summary>
        internal static bool ReadSavedDarkTheme()
        {
            try
            {
                if (!File.Exists(ThemeFile))
                {
                    return false;
                }
                return File.ReadAllText(ThemeFile).Trim() == "dark";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Changing an unfrozen brush in place recolours every element that already holds it. A
        /// missing or frozen brush cannot be changed, so a new brush replaces the entry, and only
        /// elements that look it up dynamically will see it.
        /// </summary>
        private void SetBrush(string key, string hex)
        {
            // Eight-digit values carry alpha first, so "#28FFFFFF" is a partly transparent white.
            Color colour = (Color)ColorConverter.ConvertFromString(hex);
            SolidColorBrush existing = Resources[key] as SolidColorBrush;
            if (existing != null && !existing.IsFrozen)
            {
                existing.Color = colour;
            }
            else
            {
                Resources[key] = new SolidColorBrush(colour);
            }
        }

        private void ApplySystemColors(bool dark)
        {
            string background = dark ? "#333333" : "#FFFFFF";
            string secondBackground = dark ? "#3A3A3A" : "#F3F6F8";
            string foreground = dark ? "#F3F3F3" : "#1C2833";
            string field = dark ? "#383838" : "#FFFFFF";
            string menu = dark ? "#2D2D2D" : "#FFFFFF";
            string highlight = dark ? "#0E64C8" : "#D6E8F8";
            string highlightText = dark ? "#FFFFFF" : "#1C2833";
            string disabled = dark ? "#8A939C" : "#5C6B7A";

            // Placing these system keys in this control's resources overrides the system colours
            // for its descendants that look them up. New brushes are created on every call instead
            // of recoloured.
            Resources[SystemColors.ControlBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(background));
            Resources[SystemColors.ControlLightBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(secondBackground));
            Resources[SystemColors.ControlTextBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(foreground));
            Resources[SystemColors.WindowBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(field));
            Resources[SystemColors.WindowTextBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(foreground));
            Resources[SystemColors.MenuBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(menu));
            Resources[SystemColors.MenuBarBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(menu));
            Resources[SystemColors.MenuTextBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(foreground));
            Resources[SystemColors.HighlightBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(highlight));
            Resources[SystemColors.HighlightTextBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(highlightText));
            Resources[SystemColors.GrayTextBrushKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(disabled));
        }

        public void AddHelpAction(string header, EventHandler handler)
        {
            // Every call adds two entries: a separator, then the item.
            HelpMenu.Items.Add(new Separator());

            // WPF marks access keys with an underscore where Windows Forms uses an ampersand, so
            // "&Help" becomes "_Help". Every ampersand in the header is replaced.
            MenuItem item = new MenuItem { Header = header.Replace("&", "_") };
            // Adapts the routed click to a plain EventHandler, passing the menu item as the
            // sender.
            item.Click += (s, e) => handler(item, EventArgs.Empty);
            HelpMenu.Items.Add(item);
        }

        private static void AllowFileDrop(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; the Copy effect shows the copy cursor.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private static string[] DroppedFiles(DragEventArgs e)
        {
            // Gives null when the dragged data is not a file list.
            return e.Data.GetData(DataFormats.FileDrop) as string[];
        }

        private void SlipFileDrop(object sender, DragEventArgs e)
        {
            string[] paths = DroppedFiles(e);
            if (paths != null && paths.Length > 0)
            {
                // When several paths are dropped, only the first one is used.
                SlipFile.Text = paths[0];
            }
        }

        private void SourceFolderDrop(object sender, DragEventArgs e)
        {
            string[] paths = DroppedFiles(e);
            if (paths == null || paths.Length == 0)
            {
                return;
            }
            SourceFolder.Text = paths[0];
            // The text is set even for a file, but the count only updates when the path is an
            // existing folder.
            ShowHangulFileCount(paths[0]);
        }

        public void ShowHangulFileCount(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
            {
                return;
            }

            CountLabel.Text = "한/글 파일 : " + CountHangulFiles(path);
        }

        /// <summary>
        /// Counts, recursively, the files that Form1.IsHangulDocument accepts in this folder and
        /// all its subfolders. An exception ends this folder's walk, but the count gathered so far
        /// is still returned.
        /// </summary>
        private static int CountHangulFiles(string folder)
        {
            int count = 0;
            try
            {
                foreach (string file in Directory.EnumerateFiles(folder))
                {
                    if (Form1.IsHangulDocument(file))
                    {
                        count++;
                    }
                }

                foreach (string child in Directory.EnumerateDirectories(folder))
                {
                    count += CountHangulFiles(child);
                }
            }
            catch
            {
                // A locked or inaccessible folder is skipped.
            }

            return count;
        }

        private void SavePathDrop(object sender, DragEventArgs e)
        {
            string[] paths = DroppedFiles(e);
            if (paths == null || paths.Length == 0)
            {
                return;
            }

            // Only a folder is accepted here; a dropped file leaves the field unchanged.
            DirectoryInfo folder = new DirectoryInfo(paths[0]);
            if (!folder.Exists)
            {
                return;
            }

            // Keeps the current file name. For example, with "C:\a\out.hwp" in the field, dropping
            // "D:\docs" gives "D:\docs\out.hwp". An empty field uses the default name.
            string fileName = string.IsNullOrEmpty(SavePath.Text) ? "한글합치기.hwp" : Path.GetFileName(SavePath.Text);
            SavePath.Text = Path.Combine(paths[0], fileName);
        }

        private void FilesDrop(object sender, DragEventArgs e)
        {
            string[] paths = DroppedFiles(e);
            if (paths == null)
            {
                return;
            }

            // Every dropped path that passes the document check is added to the list as a full
            // path, in drop order.
            foreach (string path in paths)
            {
                if (Form1.IsHangulDocument(path))
                {
                    Files.Items.Add(path);
                }
            }
            // The label now shows the list's size instead of a folder count.
            CountLabel.Text = "파일 갯수 : " + Files.Items.Count;
        }

        private void FilesKeyDown(object sender, KeyEventArgs e)
        {
            // Reads the modifier state at the moment the key arrives, not from the event
            // arguments.
            bool control = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            System.Windows.Forms.Keys key;
            // Converts the keys the owner understands into Windows Forms keys. Any other key
            // returns without marking the event handled, so the list's normal key handling stays
            // in place.
            switch (e.Key)
            {
                case Key.A: key = System.Windows.Forms.Keys.A; break;
                case Key.C: key = System.Windows.Forms.Keys.C; break;
                case Key.X: key = System.Windows.Forms.Keys.X; break;
                case Key.V: key = System.Windows.Forms.Keys.V; break;
                case Key.Delete: key = System.Windows.Forms.Keys.Delete; break;
                default: return;
            }

            owner.HandleFileListKey(control, key);
            // Marked handled so the list does not also act on the keys that were forwarded.
            e.Handled = true;
        }

        /// <summary>
        /// Only the display changes: the items stay full paths for every handler that reads them.
        /// </summary>
        private void FileNameOnly_Changed(object sender, RoutedEventArgs e)
        {
            // With a null template the list falls back to showing each item's full path.
            Files.ItemTemplate = FileNameOnly.IsChecked == true ? (DataTemplate)Resources["FileNameOnlyTemplate"] : null;
        }

        /// <summary>
        /// Shows the progress as text such as "3/10". When listIndex falls outside the list, only
        /// the text is updated and no item is selected.
        /// </summary>
        public void ShowFileProgress(int current, int total, int listIndex)
        {
            ProgressCount.Text = current + "/" + total;
            ProgressCount.Visibility = Visibility.Visible;
            if (listIndex >= 0 && listIndex < Files.Items.Count)
            {
                Files.SelectedIndex = listIndex;
                Files.ScrollIntoView(Files.Items[listIndex]);
                // Forces layout to run now instead of waiting for the next layout pass.
                Files.UpdateLayout();
            }
        }

        public void ClearFileProgress()
        {
            ProgressCount.Visibility = Visibility.Collapsed;
            ProgressCount.Text = "";
            // An index of -1 removes the selection left by ShowFileProgress.
            Files.SelectedIndex = -1;
        }
    }

    /// <summary>Shows a listed path by its file name.</summary>
    public sealed class FileNameConverter : IValueConverter
    {
        /// <summary>
        /// Non-string values become null, and Path.GetFileName returns null for a null path.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Path.GetFileName(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Works one way only, since a file name cannot be turned back into a full path.
            throw new NotSupportedException();
        }
    }
}
