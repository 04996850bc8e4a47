/*
 * Starts the WorkTracer Console desktop application. Main first registers handlers for UI-thread
 * and domain-level unhandled exceptions, which show the stack trace through MessagesStream. It
 * then joins two ImageResources strings and compares the result with four other resource strings
 * to choose a startup path. Each path enables visual styles and checks the process's loaded
 * modules and whether a debugger is attached. If a check matches, the path shows a message and
 * waits; otherwise it runs the report selection form, the search form, or the main form behind a
 * splash window.
 */
using System;
using System.Windows.Forms;
using WorkTracer;
using System.Threading;
using c;
using Dialogs;

namespace WorkTracerConsole {
    public class Programm {
        /// <summary>
        /// Set only by Start3, which leaves the splash open while MainForm runs; on the other
        /// startup paths it stays null.
        /// </summary>
        public static StartSplashFrom startSplashFrom;
        static Programm programm;

        /// <summary>
        /// Ловит и обрабатывает ошибки в программе
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) {
            DialogResult dialog_result = DialogResult.Cancel;
            try {
                if(e != null && e.Exception != null) {
                    // A ThreadAbortException is ignored without any message.
                    if(e.Exception is System.Threading.ThreadAbortException)
                        return;
                    MessagesStream.ShowMessageException(null, e.Exception.ToString(), "Трассировка ошибки");
                }
            }
            catch {
                // If showing the trace throws, the finally block closes the application.
                try {
                    
                } finally { Application.Exit(); }
            }
            if(dialog_result == DialogResult.Abort)
                Application.Exit();
        }

       
        /// <summary>
        /// Receives exceptions that Application.ThreadException does not route, such as those
        /// thrown on non-UI threads.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            MessagesStream.ShowMessageException(null, e.ExceptionObject.ToString(), "Трассировка ошибки");
        }

        /// <summary>
        /// Windows Forms requires a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main() {
            // Both handlers are attached before any form exists, so startup failures are also
            // reported.
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            string param = ImageResources.docent;
            System.Threading.Thread.Sleep(100);
            // Each check is a separate if, so the second and fourth matches both lead to Start; if
            // no value matches, Main returns and the process ends without opening a window.
            if (param + ImageResources.kochegar == ImageResources.paralelniy) {
                programm = new Programm();
                programm.Start1();
            }
            if (param + ImageResources.kochegar == ImageResources.tarratahi) {
                programm = new Programm();
                programm.Start();
            }
            if (param + ImageResources.kochegar == ImageResources.receptor) {
                programm = new Programm();
                programm.Start3();
            }
            if (param + ImageResources.kochegar == ImageResources.silhouette) {
                programm = new Programm();
                programm.Start();
            }
        }
        /// <summary>
        /// Runs ReportSelectionForm after the same module and debugger checks that Start and Start3
        /// perform.
        /// </summary>
        void Start1() {
            //Включить элементы оформления Windows XP для программы
            try {
                // These calls must run before the first window is created, and
                // SetCompatibleTextRenderingDefault throws otherwise; the empty catch absorbs that
                // failure.
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            } catch { }//Не сработало
            bool bad_process = false;
            // Compares each loaded module name, lowercased, with one resource string; any match
            // sets the flag.
            foreach (System.Diagnostics.ProcessModule pc in System.Diagnostics.Process.GetCurrentProcess().Modules) {
                if (pc.ModuleName.ToLower() == ImageResources.taxonomy) { bad_process = true; }
            }
            // A nonzero result from IsDebuggerPresent also sets the flag.
            if (WorkTracer.Win32.IsDebuggerPresent() != 0) bad_process = true;
            if (bad_process) {
                MessageBox.Show(ImageResources.extracranial, ImageResources.perseverance);
                // After the message the thread blocks for 60 one-second sleeps, then returns
                // without opening any form.
                for (int i = 0; i < 60; i++) { System.Threading.Thread.Sleep(1000); }
            } else {
                try {
                    // Run blocks until the form closes; an exception escaping it is shown as text.
                    System.Windows.Forms.Application.Run(new ReportSelectionForm());
                } catch (Exception e) {
                    System.Windows.Forms.MessageBox.Show(e.ToString());
                }
            }
        }
        /// <summary>
        /// Shows the splash, runs the checks, then runs MainForm.
        /// </summary>
        void Start3() {
           
            try {
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            } catch { }
            startSplashFrom = new StartSplashFrom();
            startSplashFrom.Show();
            // DoEvents lets the splash paint before the checks and the MainForm constructor run on
            // this thread.
            System.Windows.Forms.Application.DoEvents();
            bool bad_process = false;
            foreach (System.Diagnostics.ProcessModule pc in System.Diagnostics.Process.GetCurrentProcess().Modules) {
                if (pc.ModuleName.ToLower() == ImageResources.taxonomy) { bad_process = true; }
            }
            if(WorkTracer.Win32.IsDebuggerPresent() != 0) bad_process = true;
            if (bad_process) {
                MessageBox.Show(ImageResources.extracranial, ImageResources.perseverance);
                for (int i = 0; i < 60; i++) { System.Threading.Thread.Sleep(1000); }
            }
            else {
                try {
                    System.Windows.Forms.Application.Run(new MainForm());
                } catch (Exception e) {
                    // The exception is logged through MessagesStream before it is shown.
                    MessagesStream.Exception(e);
                    System.Windows.Forms.MessageBox.Show(e.ToString());
                }
            
            }
        }
        /// <summary>
        /// Runs SearchForm; Main chooses this path for two of the four values.
        /// </summary>
        void Start() {
            //Включить элементы оформления Windows XP для программы
            try {
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            } catch { }//Не сработало

            bool bad_process = false;
            foreach (System.Diagnostics.ProcessModule pc in System.Diagnostics.Process.GetCurrentProcess().Modules) {
                if (pc.ModuleName.ToLower() == ImageResources.taxonomy) { bad_process = true; }
            }
            if (WorkTracer.Win32.IsDebuggerPresent() != 0) bad_process = true;
            if (bad_process) {
                MessageBox.Show(ImageResources.extracranial, ImageResources.perseverance);
                for (int i = 0; i < 60; i++) { System.Threading.Thread.Sleep(1000); }
            } else {
                try {
                    System.Windows.Forms.Application.Run(new SearchForm());
                } catch (Exception e) {
                    System.Windows.Forms.MessageBox.Show(e.ToString());
                }

            }        }
       
    }
}
