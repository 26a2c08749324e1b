// Stand-in for the utility's servers that MELRATOR's WebApi calls: the mobile services (contacts,
// alerts, images and settings behind a SHA-1 digest of a shared secret), the outage map's XML and
// the payment-place locator. It answers on 127.0.0.1 only, from the data files beside it.
// Usage: MobileServices PORT [--MobileHash=SECRET] [--OutageKey=KEY] [--PaymentCredentials=BASE64]
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 5080;
var builder = WebApplication.CreateBuilder(args.Skip(1).ToArray());
builder.Logging.ClearProviders();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
var app = builder.Build();

// The secrets default to the app's own placeholders, so an unchanged app is answered.
var mobileHash = app.Configuration["MobileHash"] ?? "YOUR_MOBILE_HASH";
var outageKey = app.Configuration["OutageKey"] ?? "YOUR_OUTAGE_API_KEY";
var paymentCredentials = app.Configuration["PaymentCredentials"] ?? "YOUR_BASE64_CREDENTIALS";
var data = Path.Combine(AppContext.BaseDirectory, "data");
string Data(string file) => File.ReadAllText(Path.Combine(data, file));

app.MapPost("/mobile/account_lookup/get_mobile_info.php", async (HttpContext context) =>
{
    // The app sends JSON under a form content type, so the body is read as it is.
    var body = JsonNode.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
    var timestamp = (string)body?["margeSimpson"] ?? "";
    var digest = Convert.ToHexString(SHA1.HashData(Encoding.ASCII.GetBytes(mobileHash + "-" + timestamp))).ToLowerInvariant();
    if ((string)body?["homerSimpson"] != digest)
    {
        return Results.StatusCode(403);
    }

    var root = $"http://127.0.0.1:{port}";
    switch ((string)body["request_type"])
    {
        case "contacts": return Results.Content(Data("contacts.json"), "application/json");
        case "messages": return Results.Content(Data("messages.json"), "application/json");
        case "images": return Results.Content(Data("images.json"), "application/json");
        case "constant":
            var name = (string)body["constant_name"];
            var value = name switch
            {
                "OUTAGE_TIMER" => "2",
                "GET_PAYMENT_LOCATIONS_DEFAULT_RADIUS" => "50",
                "GET_OUTAGES_ENDPOINT" => root + "/OutageMobileXML.php",
                "GET_PAYMENT_LOCATIONS_ENDPOINT" => root + "/PaymentAgentLocator/Lookup/JSON/FindLocations",
                _ => null,
            };
            return value == null ? Results.NotFound() : Results.Json(new Dictionary<string, string> { ["constant_name"] = name, ["constant_value"] = value });
        default: return Results.BadRequest();
    }
});

app.MapPost("/OutageMobileXML.php", async (HttpContext context) =>
{
    var form = await context.Request.ReadFormAsync();
    return form["bartSimpson"] == outageKey ? Results.Content(Data("outages.xml"), "application/xml") : Results.StatusCode(403);
});

app.MapPost("/PaymentAgentLocator/Lookup/JSON/FindLocations", async (HttpContext context) =>
{
    if (context.Request.Headers.Authorization != "Basic " + paymentCredentials)
    {
        return Results.StatusCode(401);
    }
    var body = JsonNode.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
    var postalCode = (string)body?["postalCode"];
    var radius = double.TryParse((string)body?["radius"], out var r) ? r : 0;
    var postalCodes = JsonNode.Parse(Data("postalcodes.json")).AsObject();
    var places = new JsonArray();
    if (postalCode != null && postalCodes[postalCode] is JsonArray origin)
    {
        foreach (var place in JsonNode.Parse(Data("places.json")).AsArray())
        {
            if (place["Latitude"] == null || place["Longitude"] == null)
            {
                // Without coordinates a place can only be matched by its postal code.
                if ((string)place["PostalCode"] == postalCode) places.Add(place.DeepClone());
                continue;
            }
            var miles = Miles((double)origin[0], (double)origin[1], (double)place["Latitude"], (double)place["Longitude"]);
            if (miles <= radius)
            {
                var found = place.DeepClone();
                found["Distance"] = miles.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
                places.Add(found);
            }
        }
    }
    return Results.Content(places.ToJsonString(), "application/json");
});

app.Run();

// Great-circle distance in miles.
static double Miles(double latitude1, double longitude1, double latitude2, double longitude2)
{
    static double Radians(double degrees) => degrees * Math.PI / 180;
    var a = Math.Pow(Math.Sin(Radians(latitude2 - latitude1) / 2), 2) +
            Math.Cos(Radians(latitude1)) * Math.Cos(Radians(latitude2)) * Math.Pow(Math.Sin(Radians(longitude2 - longitude1) / 2), 2);
    return 3958.8 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
}
