/*
 * Builds a WPF window whose edition, language, architecture and component lists are filled from
 * label/value pairs, and turns the selected values into a Preferences object when Save plan is
 * clicked. Save first requires a download folder. It then writes plan.xml, built by BuildPlan,
 * into that folder and writes the preferences file under local application data, showing the saved
 * path or the error in the notice text. The constructor reloads saved preferences, so a later
 * start shows the last choices. Four public check methods drive the same window, record passed or
 * failed in the output folder, and shut the application down with a matching exit code.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;

namespace Selrenex.OfficeStudio {
/// <summary>The window that turns the user's choices into a deployment plan.</summary>
public sealed class Studio
{
    public Window Window { get; }
    public int ExitCode { get; private set; }
    private readonly string preferencesPath;
    private readonly ComboBox editions = new ComboBox(), languages = new ComboBox(), architectures = new ComboBox();
    private readonly ListBox components = new ListBox { SelectionMode = SelectionMode.Multiple };
    private readonly TextBox folder = new TextBox();
    private readonly TextBlock notice = new TextBlock();

    public Studio(bool testMode, bool startupTest)
    {
        // Test mode uses a separate OfficeStudio.Test folder, so check runs read and write a
        // different preferences file from normal runs.
        preferencesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Selrenex", testMode ? "OfficeStudio.Test" : "OfficeStudio", "preferences.xml");
        Fill(editions, "2024", "2024", "2021", "2021");
        Fill(languages, "English", "en-us", "German", "de-de");
        Fill(architectures, "64-bit", "64", "32-bit", "32");
        Fill(components, "Word", "Word", "Excel", "Excel", "PowerPoint", "PowerPoint", "Outlook", "Outlook");
        // Index 0 makes 2024, English and 64-bit the defaults, so Save never reads a null
        // SelectedValue from these lists; no components start selected.
        editions.SelectedIndex = languages.SelectedIndex = architectures.SelectedIndex = 0;
        Button save = new Button { Content = "Save plan" };
        save.Click += async (sender, eventArgs) => await Save();
        StackPanel panel = new StackPanel { Margin = new Thickness(12) };
        // Each caption goes above the field that follows it.
        foreach (object item in new object[] { "Edition", editions, "Language", languages, "Architecture", architectures,
            "Components", components, "Download folder", folder, save, notice })
            panel.Children.Add(item as UIElement ?? new TextBlock { Text = (string)item });
        Window = new Window { Title = "Office Studio", Content = panel, Width = 400, SizeToContent = SizeToContent.Height };

        // Checks other than startup begin from the defaults.
        if ((!testMode || startupTest) && File.Exists(preferencesPath))
        {
            Preferences saved = ReadXml<Preferences>(preferencesPath);
            // Edition is stored as an int, so it is turned back into the string the edition list
            // holds as its Value.
            editions.SelectedValue = saved.Edition.ToString();
            languages.SelectedValue = saved.Language;
            architectures.SelectedValue = saved.Architecture;
            // Only components that are both listed and saved become selected; saved names with no
            // matching item are ignored.
            foreach (Choice component in components.Items)
                if (saved.Components.Contains(component.Value))
                    components.SelectedItems.Add(component);
            folder.Text = saved.Folder;
        }
    }

    /// <summary>
    /// Reads the arguments in pairs, so ("64-bit", "64") adds a Choice with Label 64-bit and Value
    /// 64; SelectedValuePath makes SelectedValue return that Value.
    /// </summary>
    private static void Fill(Selector list, params string[] labelsAndValues)
    {
        list.SelectedValuePath = "Value";
        for (int index = 0; index < labelsAndValues.Length; index += 2)
            list.Items.Add(new Choice { Label = labelsAndValues[index], Value = labelsAndValues[index + 1] });
    }

    private async Task Save()
    {
        // The edition value is parsed back to a number, so "2021" becomes 2021.
        Preferences preferences = new Preferences
        {
            Edition = int.Parse((string)editions.SelectedValue),
            Language = (string)languages.SelectedValue,
            Architecture = (string)architectures.SelectedValue,
            Components = components.SelectedItems.Cast<Choice>().Select(choice => choice.Value).ToArray(),
            Folder = folder.Text
        };
        // Returns before any file is written when the folder is empty or whitespace.
        if (string.IsNullOrWhiteSpace(preferences.Folder))
        {
            notice.Text = "Choose a download folder.";
            return;
        }
        try
        {
            // Write runs on a worker thread, and the await resumes on the UI thread so the notice
            // can be set; an exception from either file write is caught below.
            string planPath = await Task.Run(() => Write(preferences, preferencesPath));
            notice.Text = "Plan saved to " + planPath;
        }
        catch (Exception error)
        {
            notice.Text = error.Message;
        }
    }

    /// <summary>
    /// Example: Edition 2021 gives PlanId ProPlus2021Volume and PerpetualVL2021 for both Channel
    /// and Branch; the other fields are passed through.
    /// </summary>
    internal static Plan BuildPlan(Preferences preferences)
    {
        return new Plan
        {
            PlanId = "ProPlus" + preferences.Edition + "Volume",
            Channel = "PerpetualVL" + preferences.Edition,
            Branch = "PerpetualVL" + preferences.Edition,
            Components = preferences.Components,
            Architecture = preferences.Architecture,
            Language = preferences.Language,
            DownloadPath = preferences.Folder
        };
    }

    /// <summary>
    /// The plan is written before the preferences, so a failed plan write leaves the earlier
    /// preferences file unchanged.
    /// </summary>
    internal static string Write(Preferences preferences, string preferencesPath)
    {
        string planPath = Path.Combine(preferences.Folder, "plan.xml");
        WriteXml(planPath, BuildPlan(preferences));
        WriteXml(preferencesPath, preferences);
        return planPath;
    }

    internal static void WriteXml<T>(string path, T value)
    {
        // Creates any missing parent folders first; File.Create replaces an existing file.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (FileStream stream = File.Create(path))
            new XmlSerializer(typeof(T)).Serialize(stream, value);
    }

    internal static T ReadXml<T>(string path)
    {
        using (FileStream stream = File.OpenRead(path))
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
    }

    public void SelfTest(string output)
    {
        // Passes when each of the three dropdowns has a selection.
        Finish(output, "self-test", new[] { editions, languages, architectures }.All(list => list.SelectedItem != null));
    }

    public async Task InventoryTest(string output)
    {
        // With all four components selected, the check passes only if plan.xml lists four.
        components.SelectAll();
        folder.Text = output;
        await Save();
        Finish(output, "inventory-test",
            ReadXml<Plan>(Path.Combine(output, "plan.xml")).Components.Length == components.Items.Count);
    }

    public async Task StartupTest(string output)
    {
        editions.SelectedIndex = 1;
        folder.Text = output;
        await Save();
        // The second instance is built with both test flags set, so it reads the test preferences
        // file that the Save above just wrote.
        Studio second = new Studio(true, true);
        Finish(output, "startup-test", second.editions.SelectedIndex == 1 && second.folder.Text == output);
    }

    public async Task NotificationTest(string output)
    {
        // An empty folder must give the prompt without writing anything, and then a real folder
        // must give the saved message.
        folder.Text = "";
        await Save();
        bool asked = notice.Text == "Choose a download folder.";
        folder.Text = output;
        await Save();
        Finish(output, "notification-test", asked && notice.Text == "Plan saved to " + Path.Combine(output, "plan.xml"));
    }

    private void Finish(string output, string check, bool passed)
    {
        // For example, a passing self-test writes "passed" to self-test.txt and exits with 0; a
        // failing check exits with 1.
        File.WriteAllText(Path.Combine(output, check + ".txt"), passed ? "passed" : "failed");
        ExitCode = passed ? 0 : 1;
        Application.Current.Shutdown(ExitCode);
    }
}
}
