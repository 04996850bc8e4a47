/*
 * Base plugin that adds one menu item and reports work on IWorkstation items through progress,
 * completion and error events. Subclasses override the virtual DisplayName, Image, Description and
 * Category properties, fill WorkstationList, and raise the events through OnProgress, OnCompleted
 * and OnError. The menu item and the list are both built lazily on first access, and the handler
 * delegates are typed on IWorkstation rather than object.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using WorkTracer.Data;
namespace WorkTracer.Plugin
{
	public class WorkstationMenuPlugin : IPlugin, IDisposable
	{
		/// <summary>
		/// Whatever a handler writes to cancel is handed back to the subclass through OnProgress.
		/// </summary>
		public delegate void ProgressHandle( object sender, IWorkstation workstation, float current, float total, out bool cancel );
		public delegate void CompletedHandle( object sender );
		public delegate void ErrorHandle( IWorkstation workstation, string message );

		private WorkTracer.Windows.Forms.MenuItem _menuItem = null;
		private System.Windows.Forms.Control _parent = null;
		private System.Collections.ArrayList _workstationList = null;
		private ProgressHandle _progressHandle = null;
		private CompletedHandle _completedHandle = null;
		private ErrorHandle _errorHandle = null;
		private bool _disposed = false;
		
		public virtual string			DisplayName	{ get{ return ""; } }
		public virtual System.Drawing.Image		Image		{ get{ return null; } }
		public virtual string			Description	{ get{ return ""; } }
		public virtual PluginCategory	Category	{ get{ return PluginCategory.Unknown; } }
		public virtual WorkTracer.Windows.Forms.MenuItem	MenuItem	{
			get{
				// Text and Image are copied from DisplayName and Image only when the item is first
				// built, so overrides must return their final values before the first read; later
				// changes are not picked up.
				if( _menuItem == null )
				{
					_menuItem = new WorkTracer.Windows.Forms.MenuItem();
					_menuItem.Text  = DisplayName;
					_menuItem.Image = Image;
				}
				return _menuItem;
			}
		}
	    public		System.Windows.Forms.Control		Parent	{
			get{ return _parent; }
			set{ _parent = value; }
		}
		public System.Collections.ArrayList	WorkstationList	{
			get{
				// Created empty on first read and the same instance is returned afterwards, so
				// callers add to it in place and never get null.
				if( _workstationList == null ) _workstationList = new ArrayList();
				return _workstationList;
			}
		}


		public event ProgressHandle Progress
		{
			add{
				// Combine builds a new delegate list, so the lock keeps two concurrent subscribers
				// from overwriting each other's assignment.
				lock( this )
				{
					_progressHandle = (ProgressHandle)System.Delegate.Combine( _progressHandle, value );
				}
			}

			remove{
				lock( this )
				{
					_progressHandle = (ProgressHandle)System.Delegate.Remove( _progressHandle, value );
				}
			}
		}

		protected void OnProgress( IWorkstation workstation, float current, float total, out bool cancel )
		{
			// The out value must be set before the early return, so with no subscribers the caller
			// sees false; with several handlers it sees the value written by the last one invoked.
			cancel = false;
			if( _progressHandle == null ) return ;
			_progressHandle( this, workstation, current, total, out cancel );
		}
		
		public event CompletedHandle Completed
		{
			add{
				lock( this )
				{
					_completedHandle = (CompletedHandle)System.Delegate.Combine( _completedHandle, value );
				}
			}

			remove{
				lock( this )
				{
					_completedHandle = (CompletedHandle)System.Delegate.Remove( _completedHandle, value );
				}
			}
		}

		protected void OnCompleted()
		{
			if( _completedHandle == null ) return ;
			_completedHandle( this );
		}
		
		public event ErrorHandle Error
		{
			add{
				lock( this )
				{
					_errorHandle = (ErrorHandle)System.Delegate.Combine( _errorHandle, value );
				}
			}

			remove{
				lock( this )
				{
					_errorHandle = (ErrorHandle)System.Delegate.Remove( _errorHandle, value );
				}
			}
		}

		
		/// <summary>
		/// Unlike the other two events, handlers receive the workstation as their first argument
		/// rather than the plugin.
		/// </summary>
		protected void OnError( IWorkstation workstation, string message )
		{
			if( _errorHandle == null ) return ;
			_errorHandle( workstation, message );
		}


		public void Dispose()
		{
			// Repeated calls do nothing further, because the flag stays true after the first.
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
			if( ! this._disposed )
			{
				try
				{
				}
				catch
				{
				}
				finally
				{
					// Set in finally so the plugin counts as disposed even if cleanup in the try
					// block throws.
					_disposed = true;
				}
			}
		}
	}

}
