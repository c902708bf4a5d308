/*
 * Developer window that turns typed text into a Blowfish (bcrypt) hash string with a fresh salt
 * and lets the user copy it. The output is in the form DevToolsPassword stores in its key list.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CryptSharp;

namespace Torvalio.Tools.GameUtils
{
    /// <summary>
    /// Interaction logic for GenerateHash.xaml
    /// </summary>
    public partial class GenerateHash : Window
    {
        public GenerateHash()
        {
            InitializeComponent();
        }

        private void btn_generate_Click(object sender, RoutedEventArgs e)
        {
            string Password = this.input.Text;
            byte[] bytes = Encoding.UTF8.GetBytes(Password);
            // The bcrypt cost is a power of two: 6 means 2^6 = 64 key-setup rounds. The cost and
            // salt are embedded in the output string.
            int cost = 6;

            string key = Crypter.Blowfish.Crypt(bytes, Crypter.Blowfish.GenerateSalt(cost));

            this.output.Text = key;
        }

        private void btn_copy_Click(object sender, RoutedEventArgs e)
        {
            string val = this.output.Text;
            // Copying is refused until Generate has filled the output box.
            if (String.IsNullOrEmpty(val))
            {
                MessageBox.Show("You need to generate a value first.");
                return;
            }

            Clipboard.SetText(val);
        }
    }
}
