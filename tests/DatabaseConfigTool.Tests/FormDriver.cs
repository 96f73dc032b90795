// Drives the real DatabaseSet form as a user does: its own UI thread, the Login dialog answered, buttons clicked, message boxes read and closed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DatabaseConfigTool.Tests
{
    public sealed class FormDriver : IDisposable
    {
        public static readonly string Server = Environment.GetEnvironmentVariable("DBCONFIG_SERVER") ?? "127.0.0.1,1433";
        public const string Login = "sa", Password = "Passw0rd";
        /// <summary>The repository's root: the program runs from there, as the README starts it (it reads bls\ there).</summary>
        public static readonly string Root = FindRoot();
        public DatabaseSet Form;                // null while the first Login dialog is still up
        public string LoginTitle;               // caption of the Login dialog that was answered last
        readonly Thread ui;
        Control invoker;                        // made on the UI thread: Invoke/BeginInvoke go through it
        /// <summary>
        /// It starts set, so a Settle before any Do returns at once.
        /// </summary>
        ManualResetEventSlim done = new ManualResetEventSlim(true);

        /// <summary>Starts the program; the Login dialog is answered with server/login/password, or Cancel when login is null.
        /// Returns when the main window is up, or a message box is (a refused login leaves the dialog open).</summary>
        public static FormDriver Start(string login = Login, string password = Password, string server = null)
        {
            return new FormDriver(login, password, server ?? Server);
        }

        FormDriver(string login, string password, string server)
        {
            Exception failure = null;
            var shown = new ManualResetEventSlim();
            var ready = new ManualResetEventSlim();
            ui = new Thread(() =>
            {
                try
                {
                    // Invoke needs a created handle. Forcing Handle here ties the invoker to this
                    // thread before anyone calls through it.
                    invoker = new Control();
                    invoker.Handle.ToString();
                    // Set before the login, so Box() works while the Login dialog is up.
                    ready.Set();
                    // This is process-wide. Tests do not run in parallel, so runs cannot clash.
                    Directory.SetCurrentDirectory(Root);
                    // Armed before new DatabaseSet. The Login dialog comes up while that
                    // constructor runs (Form stays null until then), and the timer ticks inside
                    // the dialog's loop.
                    AnswerLogin(login, password, server);
                    Form = new DatabaseSet();
                    Form.Shown += (s, e) => shown.Set();
                    Application.Run(Form);
                }
                catch (Exception ex) { failure = ex; shown.Set(); }
                finally { invoker.Dispose(); }
            });
            // Windows Forms needs an STA thread.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.Wait();
            var until = DateTime.Now.AddMinutes(2);
            // Returns on Shown, on a failure, or on a box (a refused login). It gives up after 2
            // minutes.
            while (!shown.Wait(50) && failure == null && Box() == null)
                if (DateTime.Now > until) throw new TimeoutException("the form did not come up");
            if (failure != null) throw new InvalidOperationException("the form did not come up", failure);
        }

        /// <summary>Answers the next Login dialog that opens (call on the UI thread, or before File > Open Database).</summary>
        public void AnswerLogin(string login, string password, string server = null)
        {
            // A Forms timer only ticks on a thread that pumps messages. It polls every 100 ms for
            // a visible Login dialog.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<DatabaseConfigTool.Login>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                // Disposed at the first find, so one call answers exactly one dialog.
                timer.Dispose();
                LoginTitle = dialog.Text;
                dialog.BeginInvoke(new Action(() =>
                {
                    if (login == null) { Field<Button>(dialog, "b_Cancel").PerformClick(); return; }
                    Field<TextBox>(dialog, "t_Server").Text = server ?? Server;
                    Field<TextBox>(dialog, "t_Login").Text = login;
                    Field<TextBox>(dialog, "t_Password").Text = password;
                    Field<Button>(dialog, "b_Connect").PerformClick();
                }));
            };
            timer.Start();
        }

        public static T Field<T>(object owner, string name)
        {
            // The designer's fields are private, hence NonPublic. A wrong name gives a null
            // FieldInfo and throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>A control (or other field) of the main form by its field name.</summary>
        public T Get<T>(string name) { return Field<T>(Form, name); }

        /// <summary>
        /// Invoke blocks until f returns. An action that opens a message box would block it, which
        /// is why Do uses BeginInvoke.
        /// </summary>
        public T Invoke<T>(Func<T> f) { return (T)invoker.Invoke(f); }
        public void Invoke(Action a) { invoker.Invoke(a); }

        /// <summary>Runs a on the UI thread; returns when it has finished or a message box is up (see Box, CloseBox).</summary>
        public void Do(Action a)
        {
            // A fresh event per call, so an earlier action's Set cannot end this wait.
            done = new ManualResetEventSlim();
            var d = done;
            invoker.BeginInvoke(new Action(() => { try { a(); } finally { d.Set(); } }));
            Settle();
        }

        void Settle()
        {
            var until = DateTime.Now.AddMinutes(5);
            // A box that is up ends the wait early, since the action is then stuck in that box's
            // modal loop. The limit is 5 minutes.
            while (!done.Wait(50) && Box() == null)
                if (DateTime.Now > until) throw new TimeoutException("the UI did not finish");
        }

        /// <summary>Clicks a button or menu item of the main form, showing the tab pages it sits on first.</summary>
        public void Click(string name)
        {
            object item = Get<object>(name);
            Do(() =>
            {
                var c = item as Control;
                // Menu items are ToolStripItems, not Controls.
                if (c == null) { ((ToolStripItem)item).PerformClick(); return; }
                // Any control other than a Button makes the cast below throw.
                Show(c);
                ((Button)c).PerformClick();
            });
        }

        /// <summary>Selects the tab pages that hold c (UI thread).</summary>
        public static void Show(Control c)
        {
            // It walks up to the top, so every tab page on the way gets selected, nested ones too.
            for (; c != null; c = c.Parent)
                if (c is TabPage) ((TabControl)c.Parent).SelectedTab = (TabPage)c;
        }

        static Form[] Boxes()
        {
            // Message boxes are found by the form's type name and must be visible.
            return Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray();
        }

        /// <summary>Text of the message box that is up, or null.</summary>
        public string Box()
        {
            // The last open box is taken as the one on top.
            return Invoke(() => { var b = Boxes().LastOrDefault(); return b == null ? null : Field<string>(b, "msgbox_text"); });
        }

        /// <summary>Closes the message box that is up and returns its text; then waits for the UI as Do does.</summary>
        public string CloseBox()
        {
            Form box = null;
            string text = Invoke(() => { box = Boxes().LastOrDefault(); return box == null ? null : Field<string>(box, "msgbox_text"); });
            if (text == null) throw new InvalidOperationException("no message box is up");
            // the window under the box takes no click until the box has gone (a slow machine can take longer than a moment);
            // Mono at times drops a Close and the box stays up, so it is asked again each second
            for (int i = 0; i < 600 && Invoke(() => box.Visible); i++)
            {
                // Close is asked again every 20 × 50 ms = 1 s. The loop gives up after 600 × 50 ms
                // = 30 s.
                if (i % 20 == 0) Invoke(() => box.BeginInvoke(new Action(() => box.Close())));
                Thread.Sleep(50);
            }
            Settle();
            return text;
        }

        public void Dispose()
        {
            try
            {
                // At most 20 boxes are closed, so one that keeps coming back cannot hang Dispose.
                for (int i = 0; i < 20 && Box() != null; i++) CloseBox();
                Invoke(() => { foreach (var l in Application.OpenForms.OfType<DatabaseConfigTool.Login>().ToArray()) l.Close(); });
                // Give a just-closed Login up to 5 s to let Form be set, so it can be closed.
                for (int i = 0; i < 100 && Form == null; i++) Thread.Sleep(50);
                // BeginInvoke, so Dispose is not held by whatever closing the form brings up.
                invoker.BeginInvoke(new Action(() => { if (Form != null) Form.Close(); }));
            }
            catch (InvalidOperationException) { }
            // Waits at most 30 s. The thread is a background one, so a stuck one does not keep the
            // test process alive.
            ui.Join(30000);
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "src", "DatabaseConfigTool.csproj"))) dir = dir.Parent;
            // With no src/DatabaseConfigTool.csproj above the base directory, the current
            // directory is used.
            return dir == null ? Directory.GetCurrentDirectory() : dir.FullName;
        }
    }
}
