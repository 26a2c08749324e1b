/*
 * Fetches app data by HTTP POST and deserializes the replies. Contacts, alerts, images and setting
 * lookups post to Constants.MOBILE_SERVICES_URL with a body from GenerateEncryption. Payment
 * locations and outages post to URLs that are looked up as settings on first use and then cached
 * in fields. Every request goes through SendPostRequest, which hands the response stream to
 * DeserializeFromStream.
 */
using MELRATOR.Exceptions;
using MELRATOR.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace MELRATOR.Services
{
    public class WebApi : IWebApi
    {
        private const string XML_CONTENT_TYPE = @"application/xml";
        private const string JSON_CONTENT_TYPE = @"application/json";
        private const string FORM_CONTENT_TYPE = @"application/x-www-form-urlencoded";

        /// <summary>
        /// Settings cached per instance; each stays null until its getter first runs and is never
        /// cleared afterwards.
        /// </summary>
        private MobileConstants paymentLocationsEndpoint;
        private MobileConstants paymentLocationsRadius;
        private MobileConstants outagesEndpoint;
        private MobileConstants outagesRefreshTimer;

        public WebApi() {}

        /// <summary>
        /// Tries the remote contacts first; any exception, including a timeout, a failed status or
        /// a parse failure, switches to the embedded ContactNumbers.json.
        /// </summary>
        public async Task<IList<Contact>> GetContactsAsync()
        {
            IList<Contact> contacts = null;
            Assembly assembly = typeof(ContactsResponse).GetTypeInfo().Assembly;

            try
            {
                string requestBody = GenerateEncryption("contacts");
                return await SendPostRequest<IList<Contact>>(
                    Constants.MOBILE_SERVICES_URL,
                    requestBody,
                    JSON_CONTENT_TYPE,
                    FORM_CONTENT_TYPE
                );
            } catch(Exception) // return from local file
            {
                // GetManifestResourceStream returns null for an unknown resource name, and
                // StreamReader then throws, so the fallback itself fails if the resource is
                // renamed.
                using (var reader = new System.IO.StreamReader(assembly.GetManifestResourceStream("MELRATOR.Static.ContactNumbers.json")))
                {
                    contacts = JsonConvert.DeserializeObject<IList<Contact>>(reader.ReadToEnd());
                }

                return await Task.FromResult(contacts);
            }
        }

        /// <summary>
        /// Reads office locations only from the embedded OfficeLocations.json, with no network
        /// call; a missing resource gives a null stream, which DeserializeFromStream turns into a
        /// null list.
        /// </summary>
        public async Task<IList<OfficeDetail>> GetOfficeLocationsAsync()
        {
            IList<OfficeDetail> list = null;
            using (Stream stream = typeof(OfficeDetail).GetTypeInfo().Assembly.GetManifestResourceStream("MELRATOR.Static.OfficeLocations.json"))
            {
                list = DeserializeFromStream<IList<OfficeDetail>>(stream, JSON_CONTENT_TYPE);
            }
            return await Task.FromResult(list);
        }

        /// <summary>
        /// Resolves the locator URL once, then posts the zip code and radius as JSON with Basic
        /// auth and expects JSON back; failures reach the caller.
        /// </summary>
        public async Task<IList<PlaceDetail>> GetNearbyPaymentLocationsAsync(string zipCode, int radius)
        {
            if (paymentLocationsEndpoint == null)
            {
                paymentLocationsEndpoint = await GetMobileConstant("GET_PAYMENT_LOCATIONS_ENDPOINT", "https://payment-locator.example/PaymentAgentLocator/Lookup/JSON/FindLocations");
            }

            // Both values are written as quoted strings: zipCode "12345" and radius 5 give
            // {"radius":"5","postalCode":"12345"}.
            string requestBody = $"{{\"radius\":\"{radius}\",\"postalCode\":\"{zipCode}\"}}";
            return await SendPostRequest<List<PlaceDetail>>(
                paymentLocationsEndpoint.Value,
                requestBody,
                JSON_CONTENT_TYPE,
                JSON_CONTENT_TYPE,
                true
            );
        }

        /// <summary>
        /// Looks up OUTAGE_TIMER once; if the lookup fails, the default "5" is cached, so later
        /// calls do not ask the server again.
        /// </summary>
        public async Task<MobileConstants> GetOutageRefreshTimerAsync()
        {
            if (outagesRefreshTimer == null)
            {
                outagesRefreshTimer = await GetMobileConstant(
                    "OUTAGE_TIMER",
                     5.ToString()
                );
            }
            return outagesRefreshTimer;
        }

        public async Task<MobileConstants> GetPaymentLocationsRadiusAsync()
        {
            if (paymentLocationsRadius == null)
            {
                paymentLocationsRadius = await GetMobileConstant(
                    "GET_PAYMENT_LOCATIONS_DEFAULT_RADIUS",
                    50.ToString()
                );
            }
            return paymentLocationsRadius;
        }

        /// <summary>
        /// Resolves the outage URL once, posts a single form-encoded name=value field and parses
        /// the XML reply into OutageDetailsResponse; errors propagate.
        /// </summary>
        public async Task<OutageDetailsResponse> GetOutagesAsync()
        {
            if (outagesEndpoint == null)
            {
                outagesEndpoint = await GetMobileConstant("GET_OUTAGES_ENDPOINT", "https://outage-map.example/OutageMobileXML.php");
            }
            
            string requestBody = "bartSimpson=YOUR_OUTAGE_API_KEY";
            return await SendPostRequest<OutageDetailsResponse>(
                outagesEndpoint.Value,
                requestBody,
                XML_CONTENT_TYPE,
                FORM_CONTENT_TYPE
            );
        }

        /// <summary>
        /// Returns null instead of throwing when the alerts request fails for any reason, so
        /// callers must check for null.
        /// </summary>
        public async Task<AlertInfo[]> GetAlertInfoAsync()
        {
            AlertInfo[] info = null;
            try
            {
                info = await SendPostRequest<AlertInfo[]>(
                    Constants.MOBILE_SERVICES_URL,
                    GenerateEncryption("messages"),
                    JSON_CONTENT_TYPE,
                    FORM_CONTENT_TYPE
                );
            } catch(Exception) { }

            return info;
        }

        /// <summary>
        /// Unlike contacts and alerts, any failure here reaches the caller as an exception.
        /// </summary>
        public async Task<IList<string>> GetImagesAsync()
        {
            return await SendPostRequest<IList<string>>(
                Constants.MOBILE_SERVICES_URL,
                GenerateEncryption("images"),
                JSON_CONTENT_TYPE,
                FORM_CONTENT_TYPE
            );
        }

        /// <summary>
        /// Requests the constant named constantName. Whether the call throws or returns null, it
        /// substitutes a MobileConstants built from defaultValue, so it never returns null.
        /// </summary>
        private async Task<MobileConstants> GetMobileConstant(string constantName, string defaultValue)
        {
            MobileConstants mobileConstant = null;
            try
            {
                string requestBody = GenerateEncryption("constant", constantName);
                mobileConstant = await SendPostRequest<MobileConstants>(
                    Constants.MOBILE_SERVICES_URL,
                    requestBody,
                    JSON_CONTENT_TYPE,
                    FORM_CONTENT_TYPE
                );
            } catch(Exception) { }

            if (mobileConstant == null)
            {
                mobileConstant = new MobileConstants { Value = defaultValue, VariableName = constantName };
            }
            return mobileConstant;
        }

        /// <summary>
        /// Posts with a fresh HttpClient and a ten-second timeout. Only a success status with a
        /// parse that doesn't throw returns a value. A failed status or a parse exception ends in a
        /// WebApiException that carries the endpoint, the status code and the response text.
        /// Network and timeout errors are rethrown as they are.
        /// </summary>
        private async Task<T> SendPostRequest<T>(
            string endpoint, 
            string body,
            string expectedContentType,
            string requestContentType = "application/x-www-form-urlencoded",
            bool useAuth = false
        )
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    if (useAuth)
                    {
                        client.DefaultRequestHeaders.Authorization = 
                            new AuthenticationHeaderValue("Basic", "YOUR_BASE64_CREDENTIALS");
                    }
                    client.Timeout = TimeSpan.FromSeconds(10);
                    using (var response = await client.PostAsync(endpoint, new StringContent(body, Encoding.UTF8, requestContentType)))
                    {
                        Stream stream = await response.Content.ReadAsStreamAsync();
                        if (response.IsSuccessStatusCode == true)
                        {
                            // A parse exception is swallowed here, so control falls through to the
                            // WebApiException below.
                            try
                            {
                                return await Task.FromResult(DeserializeFromStream<T>(stream, expectedContentType));
                            }
                            catch (Exception)
                            {
                                //We have a parse error! Be nice.
                            }
                        }
                        // Reached on a non-success status or after a parse exception; the response
                        // text is read to include in the error message.
                        string responseResult = await response.Content.ReadAsStringAsync();
                        throw new WebApiException($"Error from API call to endpoint: {endpoint}, status code: {response.StatusCode}, content: {responseResult}");
                    }
                }
            }
            catch (WebApiException we)
            {
                throw we;
            }
            catch (Exception)
            {
                //Any other unexpected problem!
                throw;
            }
        }

        private T DeserializeFromStream<T>(Stream stream, string contentType)
        {
            // A null or unreadable stream, or a content type other than the XML and JSON
            // constants, yields default(T), which is null for the list and class types used here.
            if (stream == null || !stream.CanRead) return default(T);

            T result = default(T);
            if (contentType == XML_CONTENT_TYPE)
            {
                var serializer = new XmlSerializer(typeof(T));
                result = (T)serializer.Deserialize(stream);
            }
            else if (contentType == JSON_CONTENT_TYPE)
            {
                using (var sr = new StreamReader(stream))
                using (var jr = new JsonTextReader(sr))
                {
                    var ser = new JsonSerializer();
                    // Unknown JSON properties are skipped rather than raising an error.
                    ser.MissingMemberHandling = MissingMemberHandling.Ignore;
                    result = ser.Deserialize<T>(jr);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the JSON request body: a SHA-1 of Constants.MOBILE_HASH, a dash and the current
        /// local time. The time string itself, the request type and an optional constant name go
        /// alongside; the constant name stays empty unless given.
        /// </summary>
        private string GenerateEncryption(string request_type, string constant = "")
        {
            SHA1 sha1 = new SHA1Managed();

            string timestamp = DateTime.Now.ToString();
            byte[] hash = sha1.ComputeHash(Encoding.ASCII.GetBytes(Constants.MOBILE_HASH + "-" + timestamp));
            String hashString = "";
            foreach (var hashByte in hash)
            {
                // Each byte becomes two lowercase hex digits, e.g. 10 gives "0a", so the 20-byte
                // SHA-1 yields 40 characters.
                hashString += string.Format("{0:x2}", hashByte);
            }

            return "{\"homerSimpson\":\"" + hashString +
                "\",\"margeSimpson\":\"" + timestamp + 
                "\",\"request_type\":\"" + request_type + 
                "\",\"constant_name\":\"" + constant + "\"}";
        }
    }
}
