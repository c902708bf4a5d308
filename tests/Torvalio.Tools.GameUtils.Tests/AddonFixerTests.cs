using System.Dynamic;
using Torvalio.Tools.GameUtils;
using Torvalio.Tools.GameUtils.js;
using Torvalio.Tools.GameUtils.models;

namespace Torvalio.Tools.GameUtils.Tests;

public sealed class AddonFixerTests
{
    [Fact]
    public async Task Start_deletes_the_chosen_addon_folders_and_reports_each_one()
    {
        string workshop = Directory.CreateTempSubdirectory("workshop-").FullName;
        // The tool builds Windows paths (workshop\id): on Windows a subfolder, elsewhere a folder
        // of that name beside it. Either way these are the folders the tool looks for.
        string Folder(string id) => $"{workshop}\\{id}";
        foreach (string id in new[] { "111", "222", "333" })
        {
            Directory.CreateDirectory(Path.Combine(Folder(id), "lua"));
        }

        AddonFixer fixer = new AddonFixer();
        // As the page sends them: workshop id to name; 444 has no folder.
        fixer.Init(new Dictionary<string, string> { { "111", "Maps" }, { "333", "Models" }, { "444", "Gone" } }, workshop);
        List<string> reports = new List<string>();
        fixer.StatusUpdated += (sender, percent, name, cur, total) => reports.Add($"{percent} {name} {cur}/{total}");

        await fixer.Start();

        Assert.False(Directory.Exists(Folder("111")));
        Assert.True(Directory.Exists(Folder("222")));
        Assert.False(Directory.Exists(Folder("333")));
        Assert.Equal(new[] { "33 Maps 1/3", "67 Models 2/3", "100 Gone 3/3" }, reports);
    }

    [Fact]
    public void deleteAddons_answers_an_error_when_the_game_is_not_found()
    {
        torvalio bridge = new torvalio();
        // Steam is not installed here, so there is no workshop folder to delete from.
        Assert.Null(bridge.getWorkshopPath());
        IDictionary<string, object> chosen = new ExpandoObject();
        chosen["111"] = "Maps";

        StandardResponse response = bridge.deleteAddons((ExpandoObject)chosen);

        Assert.Equal(500, response.Code);
        Assert.Equal("Garry's Mod cannot be found", response.Message);
    }
}
