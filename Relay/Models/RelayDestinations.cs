/*
 * Observable destination list that merges entries by NormalizedUrl instead of holding duplicates.
 * Change notifications fire only on add or remove, not when a matched entry is edited in place.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Relay.Models
{
    public class RelayDestinations : ObservableCollection<RelayDestination>
    {
        public void AddUnique(RelayDestination newDestination, bool fromDestinationApi)
        {
            // A match is updated in place, keeping its object identity. Its description changes
            // only when the new one does not start with http, which also skips a description that
            // is merely the URL fallback. A new entry is copied, so later edits to the argument
            // stay out of the list.
            var matchingDestination = (Items.Count > 0) ? Items.FirstOrDefault(x => x.NormalizedUrl == newDestination.NormalizedUrl) : null;
            if (matchingDestination != null)
            {
                // existing destination
                if (!newDestination.Description.ToLower().StartsWith("http"))
                {
                    matchingDestination.Description = newDestination.Description;
                }

                matchingDestination.Url = newDestination.Url;
                matchingDestination.TeamId = newDestination.TeamId;
                matchingDestination.IgnoreSsl = newDestination.IgnoreSsl;
                matchingDestination.FromDestinationApi = fromDestinationApi;
            }
            else
            {
                // new destination
                var addedDestination = new RelayDestination(newDestination) { FromDestinationApi = fromDestinationApi };
                Add(addedDestination);
            }
        }

        public void AddUnique(RelayDestinations destinationsToAdd, bool fromDestinationApi)
        {
            foreach (var destination in destinationsToAdd)
            {
                AddUnique(destination, fromDestinationApi);
            }
        }

        public void Delete(RelayDestination destinationToDelete)
        {
            if (destinationToDelete != null)
                Remove(destinationToDelete);
        }
    }
}
