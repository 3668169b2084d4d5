using System;
using System.Windows.Forms;

namespace IsolineSegmentation
{
    static class Program
    {
        private static FormMain formMain;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            formMain = new FormMain();
            Application.Run(formMain);
        }

        /// <summary>
        /// Writes to the main form's output text; without a main form there is nowhere to write.
        /// </summary>
        public static void OutputText(string s, bool newLine)
        {
            if (formMain != null)
                formMain.OutputText(s, newLine);
        }
    }
}
