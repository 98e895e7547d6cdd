using System;
using System.Windows.Forms;
using CpuWin;
using UDESimulator;

namespace CpuWinExample
{
    /// <summary>
    /// Does the debugger's part and no more: opens the register window on a simulated core.
    /// Usage: CpuWinExample [FAMILY [TYPE]], TRICORE TC-1-8 by default.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] Arguments)
        {
            string family = (Arguments.Length > 0) ? Arguments[0] : "TRICORE";
            string type = (Arguments.Length > 1) ? Arguments[1] : "TC-1-8";

            Application.EnableVisualStyles();
            var target = new SimulatedTarget("Core0", type, family);
            var view = new CpuWinViewSrv() { Dock = DockStyle.Fill };
            // As the debugger does: the view, then the function server, then its saved settings.
            view.init_view();
            view.set_function_server(target);
            view.restore_settings();

            var form = new Form() { Text = view.CurrentTitle, Width = 800, Height = 500 };
            view.CurrentTitleChanged += (sender, e) => form.Text = view.CurrentTitle;
            form.FormClosing += (sender, e) =>
            {
                view.store_settings();
                view.cleanup();
            };
            form.Controls.Add(view);
            Application.Run(form);
        }
    }
}
