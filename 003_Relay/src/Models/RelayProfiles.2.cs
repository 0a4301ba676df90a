/*
 * Observable list of BindableProfile entries, so bound views update when items are added or
 * removed.
 */
using System.Collections.ObjectModel;

namespace Relay.Models
{
    public class RelayProfiles : ObservableCollection<BindableProfile>
    {
    }
}
