/*
 * Enables visual styles, then runs the Shopee chat form on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace Obsalin
{
    internal static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmShopeeCoId());
        }
    }
}
