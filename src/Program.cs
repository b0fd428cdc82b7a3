using System;
using System.Windows.Forms;

namespace JohtoMap
{
    static class Program
    {
        /// <summary>
        /// Starts the editor, opening the ROM whose path is given first on the command line.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form1 form = new Form1();
            if (args.Length > 0)
                form.openRom(args[0]);
            Application.Run(form);
        }
    }
}
