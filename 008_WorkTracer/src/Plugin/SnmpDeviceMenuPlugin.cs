/*
 * Wraps a device feature as a plugin: it supplies translated text for its name and description,
 * builds its menu entry and device list on first use, and lets other code subscribe to progress,
 * completion and error notifications. Derived code raises those notifications through the
 * protected methods, which do nothing while no one is subscribed. Disposal only marks the object
 * as disposed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WorkTracer.Data;

namespace WorkTracer.Plugin {
    public class SnmpDeviceMenuPlugin : IPlugin, IDisposable {
        private ToolStripMenuItem menuItem;
        private Control parent;
        private ArrayList snmpDeviceList;
        private ProgressHandle progress;
        private CompletedHandle completed;
        private ErrorHandle error;
        private bool disposed;

        public virtual string DisplayName {
            get { return Tools.Translate("Snmp Device"); }
        }

        public virtual Image Image {
            get { return null; }
        }

        public virtual string Description {
            get { return Tools.Translate("Snmp Device Plugin."); }
        }

        public virtual PluginCategory Category {
            get { return PluginCategory.Unknown; }
        }

        public virtual ToolStripMenuItem MenuItem {
            get {
                // Built once, on first read, from the DisplayName and Image values at that moment;
                // later reads return the same item.
                if (menuItem == null) {
                    menuItem = new ToolStripMenuItem();
                    menuItem.Text = DisplayName;
                    menuItem.Image = Image;
                }

                return menuItem;
            }
        }

        public Control Parent { get => parent; set => parent = value; }

        public ArrayList SnmpDeviceList {
            get {
                // Created on first read, so callers always get a list and never null.
                if (snmpDeviceList == null) {
                    snmpDeviceList = new ArrayList();
                }

                return snmpDeviceList;
            }
        }

        public event ProgressHandle Progress {
            // Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe
            // calls cannot drop each other's handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { progress += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { progress -= value; }
        }

        protected void OnProgress(ISnmpDevice device, float current, float total, out bool cancel) {
            // Set first so callers get false when nobody is subscribed; with several handlers, the
            // value left by the last handler invoked is the one returned.
            cancel = false;

            if (progress == null) {
                return;
            }

            progress(this, device, current, total, out cancel);
        }

        public event CompletedHandle Completed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { completed += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { completed -= value; }
        }

        protected void OnCompleted() {
            if (completed == null) {
                return;
            }

            completed(this);
        }

        public event ErrorHandle Error {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { error += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { error -= value; }
        }

        protected void OnError(ISnmpDevice device, string message) {
            if (error == null) {
                return;
            }

            // Unlike the other two notifications, no sender is passed, only the device and
            // message.
            error(device, message);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            // The flag makes a second call a no-op.
            if (!disposed) {
                try {
                } catch {
                } finally {
                    disposed = true;
                }
            }
        }

        /// <summary>
        /// Subscribers set cancel to true to ask the caller to stop.
        /// </summary>
        public delegate void ProgressHandle(Object sender, ISnmpDevice device, float current, float total, out bool cancel);
        public delegate void CompletedHandle(object sender);
        public delegate void ErrorHandle(ISnmpDevice device, string message);
    }
}
