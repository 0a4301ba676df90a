/*
 * The submit window uses one RelayDestinationViewModel as its data context and passes the work to
 * it. The view model loads the destinations once the window has loaded, and double-clicking a
 * destination accepts it.
 */
using System.Windows;
using System.Windows.Input;
using Relay.ViewModels;

namespace Relay.UI
{
    /// <summary>
    /// Interaction logic for Submit.xaml
    /// </summary>
    public partial class Submit
    {
        private readonly RelayDestinationViewModel _relayDestinationViewModel;

        public Submit(RelayDestinationViewModel relayDestinationViewModel)
        {
            InitializeComponent();
            _relayDestinationViewModel = relayDestinationViewModel;
            DataContext = relayDestinationViewModel;
            Loaded += (sender, args) => relayDestinationViewModel.GetDestinationsOnInitialLoad();
            // Initial focus follows the view model's ActiveView at construction time. The main
            // view focuses the title box and the change-destination view focuses the destination
            // list. Any other state sets no focus.
            if (relayDestinationViewModel.ActiveView == RelayDestinationViewModel.RelayStateGroup.SubmitState)
            {
                PresentationTitle.Focus();
            }
            else if (relayDestinationViewModel.ActiveView == RelayDestinationViewModel.RelayStateGroup.ChangeDestinationState)
            {
                DestinationListBox.Focus();
            }
        }

        private void DestinationListBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _relayDestinationViewModel.AcceptDestination();
        }

    }
}
