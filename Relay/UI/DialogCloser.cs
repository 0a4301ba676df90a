/*
 * Provides an attached property that closes a dialog from a binding or from SetDialogResult.
 * Whenever the value changes, the handler copies it onto the owning Window's DialogResult.
 */
using System.Windows;
using System.Windows.Controls;

namespace Relay.UI
{

    public static class DialogCloser
    {
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached(
                "DialogResult",
                typeof (bool?),
                typeof (DialogCloser),
                new PropertyMetadata(DialogResultChanged));

        private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;
            // Targets that are not windows are ignored. WPF throws if DialogResult is set on a
            // window that was not opened with ShowDialog.
            if (window != null)
                window.DialogResult = e.NewValue as bool?;
        }
        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }
}
