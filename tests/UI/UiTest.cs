using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Xunit;

namespace Dravidor.Cooperative.Tests
{
    /// <summary>
    /// Base of the tests that drive the real windows under Xvfb: the test thread gets the WinForms
    /// synchronization context (awaits in the forms continue while the test pumps messages),
    /// errors that FormMessage would show are collected in Errors, and modal dialogs are answered
    /// from a timer.
    /// </summary>
    [Collection(DatabaseCollection.Name)]
    public abstract class UiTest : IDisposable
    {
        readonly StringWriter m_errors = new StringWriter();
        readonly TextWriter m_oldError = Console.Error;

        protected UiTest(TestDatabase database)
        {
            Database = database;
            Environment.SetEnvironmentVariable("DRAVIDOR_NO_MODAL_ERRORS", "1");
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Console.SetError(m_errors);
        }

        protected TestDatabase Database { get; }

        /// <summary>What FormMessage reported so far.</summary>
        protected string Errors => m_errors.ToString();

        /// <summary>Processes window messages for the given time.</summary>
        protected static void Pump(int milliseconds = 100)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>Processes window messages until the condition holds; fails after the timeout.</summary>
        protected static void WaitFor(Func<bool> condition, int timeoutMilliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMilliseconds)
                    throw new TimeoutException("The condition was not met in time.");
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>Shows the form non-modally and lets it load.</summary>
        protected static T Show<T>(T form, int milliseconds = 300) where T : Form
        {
            form.Show();
            Pump(milliseconds);
            return form;
        }

        /// <summary>
        /// Answers the next modal dialog of type T that opens (after an action that calls
        /// ShowDialog): a timer finds it in Application.OpenForms and runs the answer on it.
        /// </summary>
        protected static void AnswerDialog<T>(Action<T> answer) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
                if (form == null)
                    return;
                timer.Stop();
                timer.Dispose();
                Pump(200);
                answer(form);
            };
            timer.Start();
        }

        /// <summary>The main window (not shown) with the project as its current one.</summary>
        protected static FormMain MainOf(Guid projectId)
        {
            FormMain main = new FormMain();
            var bound = main.BindProjectAsync(CoProjectInfo.GetCoProjectInfoAsync(projectId).Result);
            WaitFor(() => bound.IsCompleted);
            return main;
        }

        /// <summary>Finds a control of the form by name, at any depth.</summary>
        protected static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>The controls below parent, at any depth.</summary>
        protected static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>The button below parent with that caption (ignoring the mnemonic '&amp;').</summary>
        protected static Button Button(Control parent, string text) => All(parent).OfType<Button>().First(b => b.Text.Replace("&", "") == text.Replace("&", ""));

        /// <summary>Clicks the visible button below parent with that caption.</summary>
        protected static void Click(Control parent, string text) =>
            All(parent).OfType<Button>().First(b => b.Visible && b.Text.Replace("&", "") == text.Replace("&", "")).PerformClick();

        public virtual void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Dispose();
            Console.SetError(m_oldError);
        }
    }
}
