/*
 * String-keyed parameter map that RelayRestClient signs and posts as form fields.
 */
using System.Collections.Generic;

namespace Relay.Services
{
    public class RelayRestParameters : Dictionary<string, string>
    {
        public RelayRestParameters()
            : base()
        {
        }
    }
}
