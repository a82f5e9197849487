/*
 * WPF user control code-behind; the constructor loads the XAML markup that defines its look.
 */
namespace LoadingControl.Control {
    
    
    /// <summary>
    /// LoadingAnimation
    /// </summary>
    public partial class LoadingAnimation : System.Windows.Controls.UserControl {
        
        public LoadingAnimation() {
            // Without this call, the control has no visual content from its markup.
            this.InitializeComponent();
        }
    }
}
