/*
 * Settable data holder for a registration token. MaxUses and ExpirationDate are nullable, so
 * either can be absent.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class RegistrationToken
    {
        public string Token { get; set; }

        public string ConsumptionUrl { get; set; }

        public int? MaxUses { get; set; }

        public DateTime? ExpirationDate { get; set; }
    }
}
