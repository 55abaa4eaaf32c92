// DevExpress stand-in: the bar and ribbon items that ePen's views use, as plain WPF buttons,
// toggle buttons, labelled editors and panels. Not DevExpress code.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Bars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    /// <summary>A button that raises ItemClick when clicked.</summary>
    public class BarButtonItem : Button
    {
        public event ItemClickEventHandler ItemClick;

        public new bool IsVisible { get { return Visibility == Visibility.Visible; } set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }

        protected override void OnClick()
        {
            base.OnClick();
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    /// <summary>A toggle button that raises ItemClick when clicked and CheckedChanged when its state changes.</summary>
    public class BarCheckItem : ToggleButton
    {
        public event ItemClickEventHandler ItemClick;
        public event ItemClickEventHandler CheckedChanged;

        public new bool IsVisible { get { return Visibility == Visibility.Visible; } set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }

        protected override void OnClick()
        {
            base.OnClick();
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            CheckedChanged?.Invoke(this, new ItemClickEventArgs(this));
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            CheckedChanged?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    public class BarItemSeparator : Separator
    {
        public new bool IsVisible { get { return Visibility == Visibility.Visible; } set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }
    }

    public class BarStaticItem : Label
    {
    }

    public class StatusBarControl : StatusBar
    {
    }

    /// <summary>
    /// A caption followed by an editor for EditValue: a combo box for ComboBoxEditSettings, a date
    /// picker for DateEditSettings, a text box otherwise. EditValueChanged follows every change.
    /// </summary>
    public class BarEditItem : ContentControl
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(BarEditItem),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BarEditItem)d).EditValueChanged?.Invoke(d, new RoutedEventArgs())));

        public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }
        public BaseEditSettings EditSettings { get; set; }
        public double EditWidth { get; set; } = double.NaN;

        public new bool IsVisible { get { return Visibility == Visibility.Visible; } set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }

        public event RoutedEventHandler EditValueChanged;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Control editor;
            var binding = new Binding(nameof(EditValue)) { Source = this, Mode = BindingMode.TwoWay };
            if (EditSettings is ComboBoxEditSettings comboSettings)
            {
                var comboBox = new ComboBox();
                // The settings' members may change after this, so the combo box follows each new
                // items source.
                void Bind()
                {
                    BindingOperations.ClearAllBindings(comboBox);
                    comboBox.DisplayMemberPath = comboSettings.DisplayMember;
                    comboBox.SelectedValuePath = comboSettings.ValueMember;
                    comboBox.ItemsSource = comboSettings.ItemsSource;
                    comboBox.SetBinding(string.IsNullOrEmpty(comboSettings.ValueMember) ? Selector.SelectedItemProperty : Selector.SelectedValueProperty, binding);
                }
                Bind();
                comboSettings.ItemsSourceChanged += (s, args) => Bind();
                editor = comboBox;
            }
            else if (EditSettings is DateEditSettings)
            {
                editor = new DatePicker();
                editor.SetBinding(DatePicker.SelectedDateProperty, binding);
            }
            else
            {
                editor = new TextBox();
                editor.SetBinding(TextBox.TextProperty, binding);
            }
            editor.Width = EditWidth;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new Label { Content = Content });
            panel.Children.Add(editor);
            Content = panel;
        }
    }

    /// <summary>Holds the element to insert into a named bar container.</summary>
    [ContentProperty(nameof(Element))]
    public class InsertAction : DependencyObject
    {
        public string ContainerName { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// In this stub the action only holds its container name, index and element, and nothing
        /// inserts them. In DevExpress, an insert action adds the element to the named bar
        /// container.
        /// </summary>
        public object Element { get; set; }
    }
}

namespace DevExpress.Xpf.Ribbon
{
    /// <summary>A panel of ribbon pages.</summary>
    public class RibbonControl : ItemsControl
    {
    }

    /// <summary>A captioned row of groups.</summary>
    public class RibbonPage : ItemsControl
    {
        public RibbonPage()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
        }

        /// <summary>
        /// Stored but never shown in this stub, whereas a DevExpress ribbon shows a page's caption
        /// as its tab header.
        /// </summary>
        public string Caption { get; set; }
    }

    /// <summary>A captioned row of bar items.</summary>
    public class RibbonPageGroup : ItemsControl
    {
        public RibbonPageGroup()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
        }

        /// <summary>
        /// Stored but never shown in this stub, whereas DevExpress shows a group's caption with the
        /// group.
        /// </summary>
        public string Caption { get; set; }
        public new bool IsVisible { get { return Visibility == Visibility.Visible; } set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }
    }

    /// <summary>A row of bar items shown or hidden together.</summary>
    public class BarButtonGroup : ItemsControl
    {
        public BarButtonGroup()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
        }

        public new bool IsVisible { get { return Visibility == Visibility.Visible; } set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }
    }
}
