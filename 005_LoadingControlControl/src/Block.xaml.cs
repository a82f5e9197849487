/*
 * WPF user control code-behind; its constructor loads the XAML-defined content and adds no logic.
 */
namespace LoadingControl.Control {
    
    
    /// <summary>
    /// Block
    /// </summary>
    public partial class Block : System.Windows.Controls.UserControl {
        
        public Block() {
            this.InitializeComponent();
        }
    }
}
