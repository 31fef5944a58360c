// Stand-in for Garsator, the central API server that APILib calls, which can't be had here.
// It serves only the calls the code makes: apiAuths, apiConfig, and the files that listeners
// POST or PUT on any other route. Login, apiKey and folders come from its own settings.

var app = WebApplication.CreateBuilder(args).Build();
string login = app.Configuration["Login"];
string apiKey = app.Configuration["ApiKey"];
string configFolder = Path.GetFullPath(app.Configuration["ConfigFolder"]);
string receivedFolder = Path.GetFullPath(app.Configuration["ReceivedFolder"]);

bool Authorised(HttpRequest request) => request.Headers["username"] == login && request.Headers["apikey"] == apiKey;
string ConfigFile(string service) => Path.Combine(configFolder, Path.GetFileName(service ?? "") + ".json");

app.MapGet("/apiAuths", (HttpRequest request, string service) =>
    Authorised(request) && File.Exists(ConfigFile(service)) ? Results.Ok() : Results.Unauthorized());

app.MapGet("/apiConfig", (HttpRequest request, string service) =>
    !Authorised(request) ? Results.Unauthorized()
    : File.Exists(ConfigFile(service)) ? Results.Text(File.ReadAllText(ConfigFile(service)), "application/json")
    : Results.NotFound());

app.MapMethods("/{**route}", new[] { "POST", "PUT" }, async (HttpRequest request, string route) =>
{
    if (!Authorised(request))
    {
        return Results.Unauthorized();
    }

    var form = await request.ReadFormAsync();
    string folder = Path.Combine(receivedFolder, route);
    string file = Path.Combine(folder, Path.GetFileName(form["fileName"].ToString()));
    byte[] content = Convert.FromBase64String(form["content"]);

    Directory.CreateDirectory(folder);
    await File.WriteAllBytesAsync(file, content);
    Console.WriteLine("Garsator - " + request.Method + " " + route + " saved " + file);

    return Results.Text(Path.GetFileName(file) + " " + content.Length + " bytes");
});

app.Run();
