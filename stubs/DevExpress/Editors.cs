// DevExpress stand-in: the editors and edit settings that ePen's views use, as plain WPF
// controls. Not DevExpress code.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Editors
{
    /// <summary>A TextBox whose EditValue is its text.</summary>
    public class TextEdit : TextBox
    {
        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : value.ToString(); }
        }
    }

    /// <summary>A PasswordBox whose Text is the password.</summary>
    public class PasswordBoxEdit : ContentControl
    {
        private readonly PasswordBox _passwordBox = new PasswordBox();

        public PasswordBoxEdit()
        {
            Content = _passwordBox;
        }

        public string Text
        {
            get { return _passwordBox.Password; }
            set { _passwordBox.Password = value; }
        }
    }

    /// <summary>A plain CheckBox.</summary>
    public class CheckEdit : CheckBox
    {
    }

    /// <summary>A ComboBox whose EditValue is the ValueMember of the selected item.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public string DisplayMember { get { return DisplayMemberPath; } set { DisplayMemberPath = value; } }
        public string ValueMember { get { return SelectedValuePath; } set { SelectedValuePath = value; } }
        public bool IsTextEditable { get { return IsEditable; } set { IsEditable = value; } }
        public object EditValue { get { return SelectedValue; } set { SelectedValue = value; } }
    }

    /// <summary>Lists an enum's members as EnumMemberInfo items.</summary>
    public class EnumItemsSource : MarkupExtension
    {
        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Enum.GetValues(EnumType).Cast<object>().Select(value => new EnumMemberInfo(value.ToString(), value)).ToList();
        }
    }

    /// <summary>The base of the in-place cell editors.</summary>
    public class InplaceBaseEdit : ContentControl
    {
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    /// <summary>Describes the editor that a bar item shows for its value.</summary>
    public abstract class BaseEditSettings : DependencyObject
    {
    }

    public class ComboBoxEditSettings : BaseEditSettings
    {
        private IEnumerable _itemsSource;

        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool IsTextEditable { get; set; }
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        /// <summary>The items to choose from: ItemsSource when set, else Items.</summary>
        public IEnumerable ItemsSource
        {
            get { return _itemsSource ?? Items; }
            set { _itemsSource = value; ItemsSourceChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler ItemsSourceChanged;
    }

    public class SpinEditSettings : BaseEditSettings
    {
    }

    public class DateEditSettings : BaseEditSettings
    {
    }
}
