using Torvalio.Tools.GameUtils;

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
}
