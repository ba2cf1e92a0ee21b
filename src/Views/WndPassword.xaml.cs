/*
 * Password prompt: Confirm stores the entered password and sets isAllow, while the other button
 * clears both and closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace OffLineStation.Views
{
    /// <summary>
    /// WndPassword.xaml 的交互逻辑
    /// </summary>
    public partial class WndPassword : Window
    {
        public WndPassword()
        {
            InitializeComponent();
        }
        public string Password { get; set; }
        public bool isAllow = false;

        private void Button_Click(object sender, RoutedEventArgs e)
        { 
            Password = null;
            isAllow = false;
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog; if the window was
            // opened any other way, this line throws.
            DialogResult = true;
            Password = inputPassword.Password;
            isAllow = true;
        }
    }
}
