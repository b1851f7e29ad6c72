using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.Shared
{
    /// <summary>
    /// Runs every test body on one long-lived UI thread: the editor's named mutex belongs to the
    /// thread that took it first, and WinForms wants one thread for its windows.
    /// </summary>
    static class Ui
    {
        static readonly System.Collections.Concurrent.BlockingCollection<Action> Work = new System.Collections.Concurrent.BlockingCollection<Action>();
        static Ui()
        {
            Thread t = new Thread(() => { foreach (Action a in Work.GetConsumingEnumerable()) a(); }) { IsBackground = true };
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }
        public static void Run(Action body)
        {
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                Work.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.WaitOne();
            }
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>Lets queued window messages run.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 5; i++) { Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>
        /// Answers the modal dialogs that a call opens: each step recognises a dialog and returns
        /// what to do with it, which runs from the dialog's own message loop (a timer does not tick
        /// again while its handler waits in a nested dialog).
        /// </summary>
        public static void WithDialogs(Action call, params Func<Form, Action>[] steps)
        {
            int next = 0;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (next >= steps.Length) return;
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    Action act = f.Visible && f.Modal ? steps[next](f) : null;
                    if (act != null) { next++; f.BeginInvoke(act); break; }
                }
            };
            timer.Start();
            try { call(); } finally { timer.Stop(); timer.Dispose(); }
            Assert.Equal(steps.Length, next);
        }

        /// <summary>The click on the button with that text, when the form has one.</summary>
        public static Action Click(Form f, string text)
        {
            Button b = All(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == text);
            return b == null ? (Action)null : () => b.PerformClick();
        }

        public static IEnumerable<Control> All(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (Control y in All(x)) yield return y;
            }
        }
    }

}
