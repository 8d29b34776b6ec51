namespace Selrenex.OfficeStudio {
/// <summary>One deployment plan: channel, components, architecture, language and download location.</summary>
public sealed class Plan
{
    public string PlanId { get; set; }
    public string Branch { get; set; }
    public string Channel { get; set; }
    /// <summary>
    /// One entry per component to deploy.
    /// </summary>
    public string[] Components { get; set; }
    public string Architecture { get; set; }
    public string Language { get; set; }
    /// <summary>
    /// Folder where the suite is downloaded before deployment.
    /// </summary>
    public string DownloadPath { get; set; }
}

/// <summary>What the user chose: edition, folder, language, architecture and components.</summary>
public sealed class Preferences
{
    /// <summary>
    /// Edition is held as a number, not a label.
    /// </summary>
    public int Edition { get; set; }
    public string Folder { get; set; }
    public string Language { get; set; }
    public string Architecture { get; set; }
    public string[] Components { get; set; }
}

/// <summary>A labelled value shown in a list.</summary>
public sealed class Choice
{
    public string Label { get; set; }
    public string Value { get; set; }
    /// <summary>
    /// Lists display the label; Value is what the selection carries.
    /// </summary>
    public override string ToString() { return Label; }
}
}
