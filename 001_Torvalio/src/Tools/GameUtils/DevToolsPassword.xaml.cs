/*
 * Dialog that checks a typed key against stored Blowfish (bcrypt) hash strings. On a match it
 * notifies its owner through ToolsUnlocked and closes; a wrong key shows an error and leaves the
 * dialog open.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CryptSharp;

namespace Torvalio.Tools.GameUtils
{
    /// <summary>
    /// Interaction logic for DevToolsPassword.xaml
    /// </summary>
    public partial class DevToolsPassword : Window
    {
        /// <summary>
        /// Each entry serves as both the salt and the expected result, in the string form
        /// GenerateHash produces.
        /// </summary>
        private List<string> ValidKeys = new List<string>(){
           "<DEV_TOOLS_KEY_HASH_1>",
           "<DEV_TOOLS_KEY_HASH_2>"
        };

        public delegate void ToolsUnlockedEventHandler(object sender);
        public ToolsUnlockedEventHandler ToolsUnlocked;

        public DevToolsPassword()
        {
            InitializeComponent();
        }

        private void btn_unlock_Click(object sender, RoutedEventArgs e)
        {
            string Password = this.input_key.Text;
            bool success = false;

            foreach (string key in this.ValidKeys)
            {
                // Hashing the input with a stored hash as its salt reproduces that same string
                // only when the key matches.
                string generatedHash = Crypter.Blowfish.Crypt(Encoding.UTF8.GetBytes(Password), key);
                success = Crypter.SafeEquals(key, generatedHash);

                if (success) break;
            }

            if (!success)
            {
                MessageBox.Show("Specified key is incorrect", "Invalid Key", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Runs before Close, so the owner reacts while the dialog is still open.
            this.ToolsUnlocked?.Invoke(this);
            this.Close();
        }
    }
}
