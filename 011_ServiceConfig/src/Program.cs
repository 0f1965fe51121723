using System;
using System.Windows.Forms;

namespace ServiceConfig
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new ServiceConfigForm(args));
        }
    }
}
