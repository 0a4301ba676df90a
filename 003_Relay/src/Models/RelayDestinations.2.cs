/*
 * Keeps an observable list of upload destinations with at most one entry per NormalizedUrl.
 * AddUnique either refreshes a matching entry in place or appends a new RelayDestination built
 * from the input, and in both cases records whether it came from the destination API. The
 * collection overload applies the single-item rule to each entry in order.
 */
using System.Collections.ObjectModel;
using System.Linq;


namespace Relay.Models
{
    public class RelayDestinations : ObservableCollection<RelayDestination>
    {
        public void AddUnique(RelayDestination newDestination, bool fromDestinationApi)
        {
            var destinationInList = Items.Count > 0
                                        ? Items.FirstOrDefault(x => x.NormalizedUrl == newDestination.NormalizedUrl)
                                        : null;

            if (destinationInList != null)
            {// found in the list
                if (!newDestination.Description.ToLower().StartsWith("http"))
                    destinationInList.Description = newDestination.Description;
                destinationInList.Url = newDestination.Url;
                destinationInList.TeamId = newDestination.TeamId;
                destinationInList.IgnoreSsl = newDestination.IgnoreSsl;
                destinationInList.FromDestinationApi = fromDestinationApi;

                return;
            }

            var relayDestination = new RelayDestination(newDestination) { FromDestinationApi = fromDestinationApi };

            //add to list
            Add(relayDestination);
        }
        public void AddUnique(RelayDestinations destinationsToAdd, bool fromDestinationApi)
        {
            foreach(var newDest in destinationsToAdd)
                AddUnique(newDest, fromDestinationApi);
        }
        public void Delete(RelayDestination destinationToDelete)
        {
            if (destinationToDelete != null)
                Remove(destinationToDelete);
        }
    }
}
