/*
 * Yes/no dialog that shows a message; isAllow tells which button closed it and stays false when
 * the window is closed any other way.
 */
using System.Windows;
using System.Windows.Controls;

namespace OffLineStation.Views
{
    /// <summary>
    /// WndQuestion.xaml 的交互逻辑
    /// </summary>
    public partial class WndQuestion : Window
    {
        public WndQuestion()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The message is set after InitializeComponent because that call creates txtMessage.
        /// </summary>
        public WndQuestion(string msg)
        {
            InitializeComponent();
            txtMessage.Text = msg;
        }
        public bool isAllow = false;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            isAllow = false;
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            isAllow = true;
            this.Close();
        }
    }
}
