using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace ManagedInterfaces
{
	/// <summary>
	/// Base of the view models: raises PropertyChanged only for values that really change, and calls
	/// AfterPropertyChanged after each raise.
	/// </summary>
	public class BindableObject : INotifyPropertyChanged
	{
		/// <summary>
		/// The dispatcher of the thread that first uses the class; Main creates the first instance on
		/// the UI thread, so the delayed notifications run there.
		/// </summary>
		private static readonly Dispatcher uiDispatcher;

		private bool inAfterPropertyChanged = false;

		static BindableObject()
		{
			uiDispatcher = Dispatcher.CurrentDispatcher;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for the name, then AfterPropertyChanged unless this raise comes from
		/// within that hook.
		/// </summary>
		public void Notify(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
			if (!inAfterPropertyChanged)
			{
				inAfterPropertyChanged = true;
				try
				{
					AfterPropertyChanged(propertyName);
				}
				finally
				{
					inAfterPropertyChanged = false;
				}
			}
		}

		/// <summary>
		/// Stores the value and notifies the calling property, only when the value changed.
		/// </summary>
		public bool SetAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			return SetAndNotify(ref field, value, new string[] { propertyName });
		}

		/// <summary>
		/// Stores the value and notifies every named property, only when the value changed.
		/// </summary>
		public bool SetAndNotify<T>(ref T field, T value, params string[] propertyNames)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			foreach (string propertyName in propertyNames)
			{
				Notify(propertyName);
			}
			return true;
		}

		/// <summary>
		/// Raises the notification later on the UI thread; for setters that run on other threads.
		/// </summary>
		public void UIDelayedNotify(string propertyName)
		{
			uiDispatcher.BeginInvoke(new Action(() => Notify(propertyName)));
		}

		/// <summary>
		/// Raises the notification after the current UI work, e.g. so a bound view re-reads a refused value.
		/// </summary>
		public void DelayedNotify(string propertyName)
		{
			UIDelayedNotify(propertyName);
		}

		/// <summary>
		/// Called after each notification; raises made from here do not call it again.
		/// </summary>
		protected virtual void AfterPropertyChanged(string propertyName)
		{
		}
	}
}
