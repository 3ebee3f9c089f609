using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using PeltaLin;

/// <summary>
/// Drives the forms as a user would: handles the modal dialog an action opens, and reaches the
/// controls and handlers of a form.
/// </summary>
static class Ui
{
    static MainForm mainView;

    public static MainForm MainView
    {
        get { return mainView ?? (mainView = new MainForm()); }
    }

    /// <summary>
    /// Makes a new project the active one, in the main window.
    /// </summary>
    public static T Open<T>() where T : Project, new()
    {
        T project = new T();
        AppHost.GetInstance().SetActiveProject(project);
        AppHost.GetInstance().SetMainView(MainView);
        return project;
    }

    public static void WithDialog(Action action, Action<Form> handle)
    {
        Timer timer = new Timer();
        timer.Interval = 100;
        timer.Tick += delegate
        {
            foreach (Form form in new ArrayList(Application.OpenForms))
            {
                if (form.Modal && form.Visible)
                {
                    timer.Stop();
                    handle(form);
                }
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Dispose();
        }
    }

    public static void Click(object target, string handler)
    {
        target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }
}
