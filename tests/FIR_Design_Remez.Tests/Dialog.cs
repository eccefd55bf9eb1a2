/*
 * Lets a test answer a modal window that the code under test is about to open, and records that
 * window's caption. Parallel tests are turned off because the caption is one shared static field.
 */
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FIR_Design_Remez.Tests
{
    /// <summary> 次に出るメッセージボックスへ答えるタイマー </summary>
    public static class Dialog
    {
        /// <summary> 答えたメッセージボックスの表題 </summary>
        public static string Caption;

        public static void Answer(DialogResult answer)
        {
            Caption = null;
            // Call this before the code that opens the window. The timer ticks through the message
            // loop that the modal window keeps running, every 50 ms, until it finds a modal form;
            // if none appears, it keeps ticking.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal)
                    {
                        // Disposing at the first hit keeps a later window from being answered too;
                        // setting DialogResult closes the modal form.
                        timer.Dispose();
                        Caption = f.Text;
                        f.DialogResult = answer;
                        return;
                    }
            };
            timer.Start();
        }
    }
}
