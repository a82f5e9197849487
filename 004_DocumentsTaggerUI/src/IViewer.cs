namespace DocumentsTagger.UI
{
    public delegate void ControlLoadedHandler();

    /// <summary>
    /// A control that loads a file's content in the background and raises ControlLoaded when it
    /// is shown.
    /// </summary>
    public interface IViewer
    {
        event ControlLoadedHandler ControlLoaded;

        void LoadData(string fileName);
    }
}
