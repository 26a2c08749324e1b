/*
 * Implements the IWebApi calls with fixed sample data instead of network requests. Each method
 * builds its data in memory and then awaits DELAY before returning, so every call takes at least
 * two seconds. Outages are the one set of data parsed rather than built: an embedded XML string
 * goes through XmlSerializer, so it uses the model attribute mappings. No state is kept between
 * calls, and inputs such as the zip code and radius are ignored.
 */
using MELRATOR.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MELRATOR.Services
{
    class MockWebApi : IWebApi
    {
        /// <summary>
        /// Simulated latency in milliseconds, applied by every method; 2000 means each call takes
        /// at least two seconds.
        /// </summary>
        private const int DELAY = 2000;

        /// <summary>
        /// Ignores zipCode and radius and always returns the same four places. The first and third
        /// carry coordinates, while the second and fourth leave Latitude and Longitude unset, so
        /// callers also get places with no position.
        /// </summary>
        public async Task<IList<PlaceDetail>> GetNearbyPaymentLocationsAsync(string zipCode, int radius)
        {
            List<PlaceDetail> sampleLocations = new List<PlaceDetail>();
            sampleLocations.Add(new PlaceDetail() { Name = "Kroger #402", Address = "1761 Union Ave", Latitude=35.135091, Longitude=-90.002717 });
            sampleLocations.Add(new PlaceDetail() { Name = "Cash Saveer #11", Address = "1620 Madison Ave"});
            sampleLocations.Add(new PlaceDetail() { Name = "Kroger #339", Address = "6660 Poplar Ave", Latitude = 35.100613, Longitude = -89.841059 });
            sampleLocations.Add(new PlaceDetail() { Name = "ACE Cash Express #2144", Address = "32 S. Second" });

            await Task.Delay(DELAY);
            // The list is already a finished result, so wrapping it in Task.FromResult and
            // awaiting only hands it back as IList.
            return await Task.FromResult(sampleLocations);
        }

        /// <summary>
        /// Parses a fixed XML document rather than building objects, so the XmlElement, XmlArray
        /// and XmlArrayItem mappings on the models are exercised.
        /// </summary>
        public async Task<OutageDetailsResponse> GetOutagesAsync()
        {
            // Sample data: ten Sections, each with a custcount, one or more Outage entries, and
            // five coords. The last coord repeats the first, closing a box about 0.0417 degrees on
            // a side. The summary agrees with the sections: custcounts 1+1+191+1+1+41+5+4+98+342
            // sum to 685, and the twelve Outage elements carry eleven distinct outagenum values.
            // In this sample etor is filled only where a crew is working and is left empty
            // otherwise.
            string xml = @"<?xml version=""1.0"" encoding=""UTF-8""?><OutageDetailsResponse>   <ColorRanges>     <Range><custmin>1</custmin><custmax>10</custmax><hexcode>#00ff00</hexcode></Range>     <Range><custmin>11</custmin><custmax>100</custmax><hexcode>#ffff00</hexcode></Range>     <Range><custmin>101</custmin><custmax>1000</custmax><hexcode>#ff7700</hexcode></Range>     <Range><custmin>1000</custmin><custmax>9999999</custmax><hexcode>#ff0000</hexcode></Range>   </ColorRanges>   <OutageSummary>     <TotalNoOutages>11</TotalNoOutages>     <NoCustomersAffected>685</NoCustomersAffected>   </OutageSummary>   <Section><custcount>1</custcount><location><coords>35.20844,-90.08342</coords><coords>35.25010,-90.08342</coords><coords>35.25010,-90.04175</coords><coords>35.20844,-90.04175</coords><coords>35.20844,-90.08342</coords></location>     <Outage><outagenum>1024037</outagenum><timestamp>05/06/2019 06:12 AM</timestamp><duration>3 Hrs 27 Mins</duration><impact>Single Customer</impact><status>Trouble Shooter is determining repairs required</status><etor></etor></Outage>   </Section>   <Section><custcount>1</custcount><location><coords>35.20844,-90.04175</coords><coords>35.25010,-90.04175</coords><coords>35.25010,-90.00009</coords><coords>35.20844,-90.00008</coords><coords>35.20844,-90.04175</coords></location>     <Outage><outagenum>1024049</outagenum><timestamp>05/06/2019 08:45 AM</timestamp><duration>54 Mins</duration><impact>Single Customer</impact><status>A crew is currently working on the problem</status><etor>05/06/2019 11:30 AM</etor></Outage>   </Section>   <Section><custcount>191</custcount><location><coords>35.20844,-89.95842</coords><coords>35.25010,-89.95842</coords><coords>35.25010,-89.91675</coords><coords>35.20844,-89.91675</coords><coords>35.20844,-89.95842</coords></location>     <Outage><outagenum>1024041</outagenum><timestamp>05/06/2019 06:26 AM</timestamp><duration>3 Hrs 14 Mins</duration><impact>A Neighborhood</impact><status>A crew is currently working on the problem</status><etor>05/06/2019 01:00 PM</etor></Outage>     <Outage><outagenum>1024045</outagenum><timestamp>05/06/2019 07:19 AM</timestamp><duration>2 Hrs 21 Mins</duration><impact>Single Customer</impact><status>Trouble Shooter is determining repairs required</status><etor></etor></Outage>     <Outage><outagenum>1024050</outagenum><timestamp>05/06/2019 08:48 AM</timestamp><duration>51 Mins</duration><impact>Single Customer</impact><status>Trouble Shooter is determining repairs required</status><etor></etor></Outage>   </Section>   <Section><custcount>1</custcount><location><coords>35.16677,-90.08342</coords><coords>35.20844,-90.08342</coords><coords>35.20844,-90.04175</coords><coords>35.16677,-90.04175</coords><coords>35.16677,-90.08342</coords></location>     <Outage><outagenum>1024047</outagenum><timestamp>05/06/2019 07:42 AM</timestamp><duration>1 Hr 58 Mins</duration><impact>Single Customer</impact><status>Trouble Shooter is determining repairs required</status><etor></etor></Outage>   </Section>   <Section><custcount>1</custcount><location><coords>35.12511,-90.00009</coords><coords>35.16677,-90.00008</coords><coords>35.16677,-89.95842</coords><coords>35.12510,-89.95842</coords><coords>35.12511,-90.00009</coords></location>     <Outage><outagenum>1024052</outagenum><timestamp>05/06/2019 09:10 AM</timestamp><duration>29 Mins</duration><impact>Single Customer</impact><status>Customer Svc is working this single customer outage</status><etor></etor></Outage>   </Section>   <Section><custcount>41</custcount><location><coords>35.08344,-90.04175</coords><coords>35.12511,-90.04175</coords><coords>35.12511,-90.00009</coords><coords>35.08344,-90.00009</coords><coords>35.08344,-90.04175</coords></location>     <Outage><outagenum>1024054</outagenum><timestamp>05/06/2019 09:12 AM</timestamp><duration>27 Mins</duration><impact>A Few Blocks</impact><status>A crew is currently working on the problem</status><etor>05/06/2019 01:30 PM</etor></Outage>   </Section>   <Section><custcount>5</custcount><location><coords>35.08344,-89.95842</coords><coords>35.12510,-89.95842</coords><coords>35.12511,-89.91675</coords><coords>35.08344,-89.91675</coords><coords>35.08344,-89.95842</coords></location>     <Outage><outagenum>1024053</outagenum><timestamp>05/06/2019 09:12 AM</timestamp><duration>27 Mins</duration><impact>One Block</impact><status>A crew is currently working on the problem</status><etor>05/06/2019 12:30 PM</etor></Outage>   </Section>   <Section><custcount>4</custcount><location><coords>35.00011,-90.00008</coords><coords>35.04177,-90.00008</coords><coords>35.04177,-89.95842</coords><coords>35.00011,-89.95842</coords><coords>35.00011,-90.00008</coords></location>     <Outage><outagenum>1024051</outagenum><timestamp>05/06/2019 08:59 AM</timestamp><duration>40 Mins</duration><impact>Half a Block</impact><status>A crew is currently working on the problem</status><etor>05/06/2019 11:30 AM</etor></Outage>   </Section>   <Section><custcount>98</custcount><location><coords>35.00011,-89.70841</coords><coords>35.04177,-89.70841</coords><coords>35.04177,-89.66674</coords><coords>35.00011,-89.66674</coords><coords>35.00011,-89.70841</coords></location>     <Outage><outagenum>1024055</outagenum><timestamp>05/06/2019 09:14 AM</timestamp><duration>26 Mins</duration><impact>A Couple of Neighborhoods</impact><status>A crew is currently working on the problem</status><etor>05/06/2019 11:30 AM</etor></Outage>   </Section>   <Section><custcount>342</custcount><location><coords>35.00011,-89.66674</coords><coords>35.04178,-89.66675</coords><coords>35.04178,-89.62516</coords><coords>35.00011,-89.62517</coords><coords>35.00011,-89.66674</coords></location>     <Outage><outagenum>1024055</outagenum><timestamp>05/06/2019 09:14 AM</timestamp><duration>26 Mins</duration><impact>A Couple of Neighborhoods</impact><status>A crew is currently working on the problem</status><etor>05/06/2019 11:30 AM</etor></Outage>   </Section> </OutageDetailsResponse>";
            // The serializer is built for the root type, so ColorRanges parse into four Range
            // items spanning 1-10, 11-100, 101-1000 and 1000-9999999; a Section with custcount 191
            // lies within the third span.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(OutageDetailsResponse));
            OutageDetailsResponse response;
            // StringReader feeds the string to Deserialize and is disposed once parsing finishes;
            // a parse error here would throw before the delay.
            using (System.IO.StringReader reader = new System.IO.StringReader(xml))
            {
                response = (OutageDetailsResponse)serializer.Deserialize(reader);
            }

            // The delay follows parsing, so the two-second wait is added on top of the
            // deserialization time.
            await Task.Delay(DELAY);
            return await Task.FromResult(response);
        }

        /// <summary>
        /// Returns two fixed contacts whose Email is an empty string, so callers get contacts that
        /// have a phone number and hours but no email.
        /// </summary>
        public async Task<IList<Contact>> GetContactsAsync()
        {
            List<Contact> sampleOffices = new List<Contact>();
            sampleOffices.Add(new Contact()
            {
                Name = "Helpdesk",
                Number = "555-555-0142",
                Email = "",
                Hours = "8:00am to 4:30pm, Monday through Friday unless otherwise noted."
            });
            sampleOffices.Add(new Contact()
            {
                Name = "E-Business",
                Number = "555-555-0173",
                Email = "",
                Hours = "8:30am to 5pm, Monday through Thursday, and until 6pm on Friday unless otherwise noted."
            });

            // The List is returned directly as IList; unlike the payment locations call, it is not
            // rewrapped in Task.FromResult.
            await Task.Delay(DELAY);
            return sampleOffices;
        }

        /// <summary>
        /// Returns two fixed offices. Only the first sets coordinates, so the second is an office
        /// with no position, and both carry Hours from the OfficeDetail subclass.
        /// </summary>
        public async Task<IList<OfficeDetail>> GetOfficeLocationsAsync()
        {
            List<OfficeDetail> sampleOffices = new List<OfficeDetail>();
            sampleOffices.Add(new OfficeDetail()
            {
                Name = "Millington Community Office",
                Address = "100 Example Road Springfield, ST 00001",
                Latitude = 35.135091,
                Longitude = -90.002717,
                Hours = "8:00am to 4:30pm, Monday through Friday unless otherwise noted."
            });
            sampleOffices.Add(new OfficeDetail()
            {
                Name = "North Community Office",
                Address = "200 Sample Avenue Springfield, ST 00002",
                Hours = "8:30am to 5pm, Monday through Thursday, and until 6pm on Friday unless otherwise noted."
            });

            await Task.Delay(DELAY);
            return sampleOffices;
        }

        /// <summary>
        /// Returns three fixed image URLs that differ only in their last two path numbers.
        /// </summary>
        public async Task<IList<string>> GetImagesAsync()
        {
            List<string> samples = new List<string>();
            samples.Add("https://placekitten.com/300/400");
            samples.Add("https://placekitten.com/301/401");
            samples.Add("https://placekitten.com/301/402");

            await Task.Delay(DELAY);
            return samples;
        }

        /// <summary>
        /// Builds one alert per view name, each with its own MessageId and a title naming its page,
        /// and returns them as an array.
        /// </summary>
        public async Task<AlertInfo[]> GetAlertInfoAsync()
        {
            // Order matters: index i becomes the MessageId suffix, so Home gets 100-0, Contact Us
            // 100-1 and My Account 100-2.
            var viewNames = new[] { "Home", "Contact Us", "My Account" };
            List<AlertInfo> messages = new List<AlertInfo>();
            for(int i=0; i<viewNames.Length; i++)
            {
                // All alerts share the same content, link and button labels; only PageId,
                // MessageId and Title vary with i, and Active is always "Y".
                var alert = new AlertInfo
                {
                    PageId = viewNames[i],
                    MessageId = $"100-{i}",
                    Title = "Test Alert for page " + viewNames[i],
                    Content = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Proin condimentum sagittis dolor non ornare. Vestibulum ante ipsum primis in faucibus orci luctus et ultrices posuere cubilia Curae; Cras gravida maximus augue. Nulla facilisi. Donec sed enim convallis, posuere mi vel, facilisis nisl. Nulla a nisi a lectus cursus feugiat eleifend.",
                    Url = "https://www.google.com",
                    PrimaryButtonText = "More Info",
                    SecondaryButtonText = "Don't Show Again",
                    Active = "Y"
                };
                messages.Add(alert);
            }

            await Task.Delay(DELAY);
            // ToArray copies the list into the array type that the interface method returns.
            return messages.ToArray();
        }

        /// <summary>
        /// Returns the outagetimer constant with value "1", which is lower than the "5" default
        /// that WebApi falls back to when its own lookup fails.
        /// </summary>
        public async Task<MobileConstants> GetOutageRefreshTimerAsync()
        {
            MobileConstants mc = new MobileConstants();
            mc.Value = "1";
            mc.VariableName = "outagetimer";

            await Task.Delay(DELAY);
            return mc;
        }

        /// <summary>
        /// Returns the paymentlocationsradius constant as the string "5"; Value is text, so any
        /// numeric use needs parsing. WebApi's fallback for this setting is "50".
        /// </summary>
        public async Task<MobileConstants> GetPaymentLocationsRadiusAsync()
        {
            MobileConstants mc = new MobileConstants();
            mc.Value = "5";
            mc.VariableName = "paymentlocationsradius";

            await Task.Delay(DELAY);
            return mc;
        }
    }
}
