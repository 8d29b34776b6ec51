/*
 * Writes a plan and a preferences file into a fresh temporary folder through Studio.Write and
 * reads both back with ReadXml. It checks that the plan fields derived from edition 2021 match and
 * that the copied choices survive the round trip.
 */
using System.IO;
using Xunit;

namespace Selrenex.OfficeStudio.Tests {
/// <summary>What Save plan writes, and the next start reads.</summary>
public class PlanTests
{
    [Fact]
    public void SavedPlanCarriesTheChoices()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string preferencesPath = Path.Combine(folder, "preferences.xml");
        Preferences preferences = new Preferences { Edition = 2021, Language = "de-de", Architecture = "32",
            Components = new[] { "Word", "Excel" }, Folder = folder };

        Plan plan = Studio.ReadXml<Plan>(Studio.Write(preferences, preferencesPath));

        // Write returns the plan path, and the download path is the temporary folder that held
        // both files.
        Assert.Equal(("ProPlus2021Volume", "PerpetualVL2021", "PerpetualVL2021", "de-de", "32", folder),
            (plan.PlanId, plan.Channel, plan.Branch, plan.Language, plan.Architecture, plan.DownloadPath));
        Assert.Equal(preferences.Components, plan.Components);
        Assert.Equal(folder, Studio.ReadXml<Preferences>(preferencesPath).Folder);
    }
}
}
