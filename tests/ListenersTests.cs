/*
 * Runs EvdeVex alone against an address where no Garsator is started, and checks its api/ routes
 * by status code and reply text: which listeners the config file loads, resetting options, and
 * adding, patching and deleting both listener kinds.
 */
using System.Net;
using Xunit;

/// <summary>
/// Jobs 1, 2, 4 and 5: the config file at start, and api/ without Garsator
/// </summary>
public class ListenersTests
{
    /// <summary>
    /// Loopback port 1, where the tests start no server, so EvdeVex has no Garsator to reach.
    /// </summary>
    static readonly string NoGarsator = "http://127.0.0.1:1/";

    [Fact]
    public async Task Job1_StartLoadsTheListenersOfTheConfigFile_NoneWithoutGlobalOptions()
    {
        string folder = Service.Folder();

        using (var service = Service.EvdeVex(Service.Config(folder, "Config.json", NoGarsator)))
        {
            Assert.Equal(HttpStatusCode.Created, (await service.Send("PATCH", "filelistener", new { _id = "files" })).Item1);
        }
        // GlobalOptions is written as null here; PATCH of "files" then gives 500, so such a config
        // loads not even the listener of its file.
        using (var service = Service.EvdeVex(Service.Config(folder, "NoOptions.json", NoGarsator, globalOptions: false)))
        {
            Assert.Equal(HttpStatusCode.InternalServerError, (await service.Send("PATCH", "filelistener", new { _id = "files" })).Item1);
        }
    }

    [Fact]
    public async Task Job2_PutOptions()
    {
        using var service = Service.EvdeVex(Service.Config(Service.Folder(), "Config.json", NoGarsator));

        Assert.Equal((HttpStatusCode.OK, "Options resetted"),
            await service.Send("PUT", "options", new { delayFirstRead = 10, suppressFiles = false, suppressAfter = 10 }));
    }

    /// <summary>
    /// The two listener kinds answer differently: the PUT texts differ, and a PATCH gives Created
    /// for file listeners but OK for download listeners.
    /// </summary>
    [Theory]
    [InlineData("filelistener", "FileListenerSet-up added", HttpStatusCode.Created)]
    [InlineData("downloadlistener", "Download Listener set up True", HttpStatusCode.OK)]
    public async Task Jobs4And5_PutPatchDeleteListeners(string route, string created, HttpStatusCode patched)
    {
        string folder = Service.Folder();
        using var service = Service.EvdeVex(Service.Config(folder, "Config.json", NoGarsator));

        Assert.Equal((HttpStatusCode.Created, created),
            await service.Send("PUT", route, new { _id = "added", path = folder, filter = "*", route = "r" }));
        // A PUT on a folder that doesn't exist gives 500.
        Assert.Equal(HttpStatusCode.InternalServerError,
            (await service.Send("PUT", route, new { _id = "missing", path = Path.Combine(folder, "missing"), filter = "*", route = "r" })).Item1);

        Assert.Equal(patched, (await service.Send("PATCH", route, new { _id = "added", filter = "*.csv" })).Item1);
        Assert.Equal(HttpStatusCode.InternalServerError, (await service.Send("PATCH", route, new { _id = "unknown" })).Item1);

        Assert.Equal(HttpStatusCode.OK, (await service.Send("DELETE", route, new { _id = "added" })).Item1);
        // After DELETE the same id can no longer be patched.
        Assert.Equal(HttpStatusCode.InternalServerError, (await service.Send("PATCH", route, new { _id = "added" })).Item1);
    }
}
