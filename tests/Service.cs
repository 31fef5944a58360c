/*
 * Runs a built program with dotnet as a child process on a free loopback port, waits until it
 * answers HTTP, and kills it with its children on Dispose. Static helpers make a temp folder,
 * write a config as JSON in the shape of LoadConfig, and poll for a condition.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;

/// <summary>
/// A built program of the project, EvdeVex or the Garsator stand-in, run on a free loopback port
/// </summary>
sealed class Service : IDisposable
{
    readonly Process process;
    public readonly string Address;

    Service(string program, params string[] args)
    {
        // Binding port 0 makes the OS pick a free port, which is read, released and passed to the
        // child through URLS.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        Address = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();

        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
        start.ArgumentList.Add(program + ".dll");
        foreach (string arg in args)
        {
            start.ArgumentList.Add(arg);
        }
        start.Environment["URLS"] = Address;
        process = Process.Start(start);
        // Reading the redirected output keeps the child from blocking on a full pipe.
        process.BeginOutputReadLine();

        using var client = new HttpClient();
        // Any HTTP answer, even an error status, ends the wait; a refused connection throws
        // AggregateException from Wait and is retried every 200 ms, about 30 s, while the child
        // still runs.
        for (int tries = 0; ; tries++)
        {
            try
            {
                client.GetAsync(Address).Wait();
                return;
            }
            catch (AggregateException) when (tries < 150 && !process.HasExited)
            {
                Thread.Sleep(200);
            }
        }
    }

    public static Service EvdeVex(string config) => new Service("EvdeVex", config);

    /// <summary>
    /// These switches set the ConfigFolder and ReceivedFolder values that Garsator reads from its
    /// configuration.
    /// </summary>
    public static Service Garsator(string folder) => new Service("Garsator",
        "--ConfigFolder", Path.Combine(folder, "configs"), "--ReceivedFolder", Path.Combine(folder, "received"));

    /// <summary>
    /// Send a JSON body to api/route, as the REST clients of EvdeVex do
    /// </summary>
    public async Task<(HttpStatusCode, string)> Send(string method, string route, object body)
    {
        using var client = new HttpClient();
        var request = new HttpRequestMessage(new HttpMethod(method), Address + "api/" + route) { Content = JsonContent.Create(body) };
        var response = await client.SendAsync(request);
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, and waiting lets a test count on the server
        // being gone.
        process.Kill(true);
        process.WaitForExit();
    }

    /// <summary>
    /// A new folder holding watched/ and downloads/
    /// </summary>
    public static string Folder()
    {
        string folder = Directory.CreateTempSubdirectory("evdevex").FullName;
        Directory.CreateDirectory(Path.Combine(folder, "watched"));
        Directory.CreateDirectory(Path.Combine(folder, "downloads"));
        return folder;
    }

    /// <summary>
    /// Write a LoadConfig file whose listeners, id "files" and "downloads", watch the folders of Folder()
    /// </summary>
    public static string Config(string folder, string file, string apiAddress, string login = "evdevex", bool globalOptions = true, string id = "files")
    {
        // Property names match those EvdeVex binds a config to; with globalOptions false the
        // section is written as null.
        var config = new
        {
            GlobalOptions = globalOptions ? new { delayFirstRead = 100, suppressFiles = true, suppressAfter = 100, apiAddress, login, apiKey = "local-key" } : null,
            FileListenerList = new[] { new { _id = id, path = Path.Combine(folder, "watched"), filter = "*.txt", route = "files" } },
            DownloadListenerClassList = new[] { new { _id = "downloads", path = Path.Combine(folder, "downloads"), filter = "*.pdf", route = "downloads" } }
        };
        string path = Path.Combine(folder, file);
        // Creates the subfolders in the name, such as configs/ for the files Garsator serves.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonSerializer.Serialize(config));
        return path;
    }

    /// <summary>
    /// Wait up to 10 s for the condition
    /// </summary>
    public static async Task<bool> Eventually(Func<bool> condition)
    {
        // The condition is checked before any wait, up to 101 times, 100 ms apart.
        for (int tries = 0; !condition(); tries++)
        {
            if (tries == 100)
            {
                return false;
            }
            await Task.Delay(100);
        }
        return true;
    }
}
