using DocumentsTagger.BL;
using DocumentsTagger.DAL;
using System.Windows;

namespace DocumentsTagger.UI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The program's one TaggerBL, over the XML store, for the windows and view models.
        /// </summary>
        public static TaggerBL TaggerBL { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            TaggerBL = new TaggerBL(TaggerXMLDal.GetInstance());
            TaggerBL.StartScanning();
            new MainWindow().Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            TaggerBL.StopScanning();
            base.OnExit(e);
        }
    }
}
