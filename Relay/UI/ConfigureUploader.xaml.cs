/*
 * Pressing the mouse anywhere on the root grid drags the window. The close and OK buttons only
 * hide the window, so the same instance can be shown again.
 */
using System.Windows.Input;

namespace Relay.UI
{
    ///<summary>
    /// Interaction logic for ConfigureUploader.xaml
    ///</summary>
    public partial class ConfigureUploader
    {
        public ConfigureUploader()
        {
            InitializeComponent();
        }

        private void Mouse_Down(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Hide();
        }
    }
}
