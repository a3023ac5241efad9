using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Forms = System.Windows.Forms;

namespace hwp_merge
{
    /// <summary>
    /// Form1's controls are elements of the hosted WPF view. These wrappers give each element the
    /// Windows Forms members Form1's handlers use, with the Windows Forms meaning.
    /// </summary>
    internal sealed class TextBind
    {
        private readonly TextBox box;

        public TextBind(TextBox box) { this.box = box; }

        public string Text { get { return box.Text; } set { box.Text = value; } }
    }

    internal sealed class LabelBind
    {
        private readonly TextBlock label;

        public LabelBind(TextBlock label) { this.label = label; }

        public string Text { get { return label.Text; } set { label.Text = value; } }

        /// <summary>
        /// Lets the dispatcher run everything down to rendering, so the new text is on screen
        /// before the caller goes on to blocking work.
        /// </summary>
        public void Refresh()
        {
            label.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate { }));
        }
    }

    internal sealed class CheckBind
    {
        private readonly CheckBox box;

        public CheckBind(CheckBox box) { this.box = box; }

        public bool Checked { get { return box.IsChecked == true; } set { box.IsChecked = value; } }

        public bool Enabled { get { return box.IsEnabled; } set { box.IsEnabled = value; } }
    }

    internal sealed class MenuBind
    {
        private readonly MenuItem item;

        public MenuBind(MenuItem item) { this.item = item; }

        public bool Checked { get { return item.IsChecked; } set { item.IsChecked = value; } }
    }

    internal sealed class ComboBind
    {
        private readonly ComboBox box;

        public ComboBind(ComboBox box) { this.box = box; }

        public ItemCollection Items { get { return box.Items; } }

        public int SelectedIndex { get { return box.SelectedIndex; } set { box.SelectedIndex = value; } }

        public object SelectedItem { get { return box.SelectedItem; } set { box.SelectedItem = value; } }

        /// <summary>The chosen item's text, or an empty string when nothing is chosen.</summary>
        public string Text { get { return Convert.ToString(box.SelectedItem); } }
    }

    internal sealed class ProgressBind
    {
        private readonly ProgressBar bar;
        private Forms.ProgressBarStyle style = Forms.ProgressBarStyle.Blocks;

        public ProgressBind(ProgressBar bar) { this.bar = bar; }

        public Forms.ProgressBarStyle Style
        {
            get { return style; }
            set { style = value; bar.IsIndeterminate = value == Forms.ProgressBarStyle.Marquee; }
        }

        public int Minimum { get { return (int)bar.Minimum; } set { bar.Minimum = value; } }

        /// <summary>
        /// WPF only coerces Value into the new range and would restore it if the range grew again;
        /// writing the coerced value back makes a lowered Maximum bring Value down for good.
        /// </summary>
        public int Maximum
        {
            get { return (int)bar.Maximum; }
            set { bar.Maximum = value; bar.Value = bar.Value; }
        }

        public int Value { get { return (int)bar.Value; } set { bar.Value = value; } }

        public int Step { get; set; }

        public System.Drawing.Size Size
        {
            get { return new System.Drawing.Size((int)bar.ActualWidth, (int)bar.ActualHeight); }
        }

        public void PerformStep()
        {
            Value = Math.Min(Value + Step, Maximum);
        }
    }

    /// <summary>
    /// The list holds plain path strings and may hold the same path more than once, so items are
    /// selected and tested through their containers by index, never by value. Virtualization is
    /// turned off so every item has a container, as every Windows Forms list item has a row.
    /// </summary>
    internal sealed class FileListBind
    {
        private readonly ListBox list;
        private Forms.SelectionMode mode = Forms.SelectionMode.MultiExtended;

        public FileListBind(ListBox list)
        {
            this.list = list;
            VirtualizingPanel.SetIsVirtualizing(list, false);
            list.SelectionChanged += delegate
            {
                if (mode == Forms.SelectionMode.None && list.SelectedItems.Count > 0)
                    list.UnselectAll();
            };
        }

        public ItemCollection Items { get { return list.Items; } }

        public int SelectedIndex { get { return list.SelectedIndex; } set { list.SelectedIndex = value; } }

        public object SelectedItem { get { return list.SelectedItem; } }

        /// <summary>The selected items in list order, as Windows Forms gives them.</summary>
        public object[] SelectedItems
        {
            get
            {
                var selected = new System.Collections.Generic.List<object>();
                for (int i = 0; i < list.Items.Count; i++)
                {
                    if (GetSelected(i))
                        selected.Add(list.Items[i]);
                }
                return selected.ToArray();
            }
        }

        public void SetSelected(int index, bool value)
        {
            ListBoxItem row = Row(index);
            if (row != null)
                row.IsSelected = value;
        }

        public bool GetSelected(int index)
        {
            ListBoxItem row = Row(index);
            return row != null && row.IsSelected;
        }

        public int ItemHeight
        {
            get
            {
                ListBoxItem row = list.Items.Count > 0 ? Row(0) : null;
                return row == null ? 0 : (int)Math.Ceiling(row.ActualHeight);
            }
        }

        public Forms.SelectionMode SelectionMode
        {
            get { return mode; }
            set
            {
                mode = value;
                if (value == Forms.SelectionMode.None)
                    list.UnselectAll();
                else
                    list.SelectionMode = value == Forms.SelectionMode.One ? System.Windows.Controls.SelectionMode.Single
                        : value == Forms.SelectionMode.MultiSimple ? System.Windows.Controls.SelectionMode.Multiple
                        : System.Windows.Controls.SelectionMode.Extended;
            }
        }

        public void BeginInvoke(Delegate method)
        {
            list.Dispatcher.BeginInvoke(method);
        }

        /// <summary>Rows of items added since the last layout pass are made on demand.</summary>
        private ListBoxItem Row(int index)
        {
            ListBoxItem row = list.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            if (row == null)
            {
                list.UpdateLayout();
                row = list.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            }
            return row;
        }
    }
}
