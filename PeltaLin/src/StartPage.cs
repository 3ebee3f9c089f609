using System;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// The first document: shows the manual.
/// </summary>
public sealed class StartPage : DockContent
{
    readonly RichTextBox manualView = new RichTextBox();

    public StartPage()
    {
        manualView.Dock = DockStyle.Fill;
        manualView.ReadOnly = true;
        Controls.Add(manualView);
        ShowPreview(AppPaths.GetManualPath(), null);
    }

    /// <summary>
    /// Loads the help file and scrolls to the topic, when it is found in the text.
    /// </summary>
    public void ShowPreview(string helpFilePath, string topic)
    {
        if (!File.Exists(helpFilePath))
        {
            return;
        }
        manualView.LoadFile(helpFilePath, RichTextBoxStreamType.RichText);
        int index = string.IsNullOrEmpty(topic) ? -1 : manualView.Text.IndexOf(topic, StringComparison.OrdinalIgnoreCase);
        if (index >= 0)
        {
            manualView.Select(index, topic.Length);
            manualView.ScrollToCaret();
        }
    }
}
