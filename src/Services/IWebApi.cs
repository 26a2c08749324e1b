/*
 * Asynchronous contract for the app's remote data: payment locations within a radius of a zip
 * code, outage details, contacts, office locations, image strings, alerts, and the mobile
 * constants for the outage refresh timer and payment search radius.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MELRATOR.Models;

namespace MELRATOR.Services
{
    public interface IWebApi
    {
        Task<IList<PlaceDetail>> GetNearbyPaymentLocationsAsync(string zipCode, int radius);

        Task<OutageDetailsResponse> GetOutagesAsync();

        Task<IList<Contact>> GetContactsAsync();

        Task<IList<OfficeDetail>> GetOfficeLocationsAsync();

        Task<IList<string>> GetImagesAsync();

        Task<AlertInfo[]> GetAlertInfoAsync();

        Task<MobileConstants> GetOutageRefreshTimerAsync();

        Task<MobileConstants> GetPaymentLocationsRadiusAsync();
    }
}
