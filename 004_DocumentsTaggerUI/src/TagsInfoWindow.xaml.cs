/*
 * Opens the tags information window with a new TagsViewModel as its data context, so its bindings
 * resolve against that model.
 */
using DocumentsTagger.UI.ViewModel;
using System.Windows;

namespace DocumentsTagger.UI
{
    /// <summary>
    /// Interaction logic for TagsInfoWindow.xaml
    /// </summary>
    public partial class TagsInfoWindow : Window
    {
        public TagsInfoWindow()
        {
            this.InitializeComponent();

            TagsViewModel viewModel = new TagsViewModel();
            this.DataContext = viewModel;
        }
    }
}
