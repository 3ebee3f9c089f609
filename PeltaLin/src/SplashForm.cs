/*
 * A single splash window held in a static field. ShowSplash creates and shows it, StatusText
 * updates its label, and CloseSplashAsync clears the field and closes the window. Once the field
 * is cleared, StatusText reads give empty and writes are ignored, so late status updates do
 * nothing.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shown while the main window loads, with the step under way.
/// </summary>
public sealed class SplashForm : Form
{
    static SplashForm instance;
    readonly Label statusLabel = new Label();

    SplashForm()
    {
        FormBorderStyle = FormBorderStyle.FixedSingle;
        ControlBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        ShowInTaskbar = false;
        ClientSize = new Size(360, 120);
        Text = StringTable.Get(468043704);
        statusLabel.Dock = DockStyle.Bottom;
        statusLabel.Height = 24;
        Controls.Add(statusLabel);
    }

    public static string StatusText
    {
        get { return instance != null ? instance.statusLabel.Text : string.Empty; }
        set
        {
            if (instance != null && !instance.IsDisposed)
            {
                instance.statusLabel.Text = value;
                // Refresh paints the new text at once, since the splash is shown before
                // Application.Run starts a message loop that would paint it.
                instance.Refresh();
            }
        }
    }

    public static void ShowSplash()
    {
        instance = new SplashForm();
        instance.Show();
        instance.Refresh();
    }

    public static void CloseSplashAsync()
    {
        SplashForm splash = instance;
        instance = null;
        if (splash != null && !splash.IsDisposed)
        {
            splash.Close();
        }
    }
}
