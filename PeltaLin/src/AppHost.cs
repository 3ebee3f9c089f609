using PeltaLin.Core;

/// <summary>
/// Holds the main view and the project open in it.
/// </summary>
public sealed class AppHost
{
    static readonly AppHost instance = new AppHost();
    IProject activeProject;
    IMainView mainView;

    public static AppHost GetInstance()
    {
        return instance;
    }

    public IProject GetActiveProject()
    {
        return activeProject;
    }

    public void SetActiveProject(IProject project)
    {
        activeProject = project;
    }

    public IMainView GetMainView()
    {
        return mainView;
    }

    public void SetMainView(IMainView view)
    {
        mainView = view;
    }
}
