/*
 * Starts Garsator and EvdeVex as child processes and checks their round trips: a served config
 * replacing the local one, a written file posted then deleted, a renamed download put, and the
 * answers of AskAuth.
 */
using System.Net;
using APILib;
using Xunit;

/// <summary>
/// Jobs 3, 6, 7 and 8: EvdeVex and APILib against the Garsator stand-in
/// </summary>
public class GarsatorTests
{
    [Fact]
    public async Task Job3_PutAuthsLoadsTheConfigOfGarsator()
    {
        string folder = Service.Folder();
        // Garsator serves configs/EvdeVex.json for the service EvdeVex; its listener id "served"
        // tells it apart from the local "files".
        Service.Config(folder, "configs/EvdeVex.json", "unused", id: "served");
        using var garsator = Service.Garsator(folder);
        // The local login nobody differs from the evdevex login PUT below.
        using var service = Service.EvdeVex(Service.Config(folder, "Config.json", garsator.Address, login: "nobody"));

        await service.Send("PUT", "auths", new { login = "evdevex", apiKey = "local-key" });

        // Polls until the served listener exists; "files" then gives 500, so the served config
        // replaced the local listeners.
        Assert.True(await Service.Eventually(() => service.Send("PATCH", "filelistener", new { _id = "served" }).Result.Item1 == HttpStatusCode.Created));
        Assert.Equal(HttpStatusCode.InternalServerError, (await service.Send("PATCH", "filelistener", new { _id = "files" })).Item1);
    }

    [Fact]
    public async Task Job6_WrittenFileIsPostedThenDeleted_KeptWhenGarsatorIsDown()
    {
        string folder = Service.Folder();
        string sent = Path.Combine(folder, "watched", "sent.txt"), kept = Path.Combine(folder, "watched", "kept.txt");
        using var garsator = Service.Garsator(folder);
        using var service = Service.EvdeVex(Service.Config(folder, "Config.json", garsator.Address));

        // FileShare.None held for 700 ms keeps the file locked past delayFirstRead (100 ms), so
        // the read succeeds only through the retries of RobustReader.
        using (var writer = new StreamWriter(new FileStream(sent, FileMode.Create, FileAccess.Write, FileShare.None)))
        {
            writer.Write("hello");
            Thread.Sleep(700);
        }

        string received = Path.Combine(folder, "received", "files", "sent.txt");
        Assert.True(await Service.Eventually(() => File.Exists(received)));
        Assert.Equal("hello", File.ReadAllText(received));
        Assert.True(await Service.Eventually(() => !File.Exists(sent)));

        // With Garsator stopped, the test expects no deletion: kept.txt must still exist well
        // after delayFirstRead plus suppressAfter, 200 ms.
        garsator.Dispose();
        File.WriteAllText(kept, "kept");
        await Task.Delay(1500);
        Assert.True(File.Exists(kept));
    }

    [Fact]
    public async Task Job7_DownloadRenamedFromItsTemporaryNameIsPut()
    {
        string folder = Service.Folder();
        using var garsator = Service.Garsator(folder);
        using var service = Service.EvdeVex(Service.Config(folder, "Config.json", garsator.Address));

        File.WriteAllText(Path.Combine(folder, "downloads", "report.pdf.part"), "pdf");
        // The .part name doesn't match *.pdf; only the rename to report.pdf brings the file, which
        // is then PUT to the downloads route.
        File.Move(Path.Combine(folder, "downloads", "report.pdf.part"), Path.Combine(folder, "downloads", "report.pdf"));

        string received = Path.Combine(folder, "received", "downloads", "report.pdf");
        Assert.True(await Service.Eventually(() => File.Exists(received)));
        Assert.Equal("pdf", File.ReadAllText(received));
    }

    [Fact]
    public async Task Job8_AskAuthIsTrueOnlyOnA200()
    {
        string folder = Service.Folder();
        Service.Config(folder, "configs/EvdeVex.json", "unused");
        using var garsator = Service.Garsator(folder);
        // APIInit is set directly, and SetHeaders follows each key change because the headers
        // carry the credentials.
        APIInit.apiAddress = garsator.Address;
        APIInit.login = "evdevex";
        APIInit.client = "tests";

        APIInit.apiKey = "local-key";
        APIVerbs.SetHeaders();
        Assert.True(await APIInit.AskAuth("EvdeVex"));

        APIInit.apiKey = "wrong";
        APIVerbs.SetHeaders();
        Assert.False(await APIInit.AskAuth("EvdeVex"));

        APIInit.apiKey = "local-key";
        APIVerbs.SetHeaders();
        garsator.Dispose();
        Assert.False(await APIInit.AskAuth("EvdeVex"));
    }
}
