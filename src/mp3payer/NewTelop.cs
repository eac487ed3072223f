/*
 * Holds a component container field and a constructor that does nothing.
 */
using System.Windows.Forms;

namespace mp3payer
{
    internal class NewTelop
    {
        private System.ComponentModel.IContainer components;

        public NewTelop()
        {
        }
    }
}
