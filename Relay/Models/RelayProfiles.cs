/*
 * Observable list of BindableProfile that adds nothing to the base collection.
 */
using System.Collections.ObjectModel;

namespace Relay.Models
{
    public class RelayProfiles : ObservableCollection<BindableProfile>
    {
    }
}
