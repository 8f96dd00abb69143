using System;
using System.Threading;
namespace PWBaseAddin.BaseClasses
{
	/// <summary>
	/// Basic class helps to build .net objects that supports Microsoft Component Object Model (COM)
	/// Contains methodes to dispose your object. Please overwtite methode -> Dispose() !
	/// </summary>
	public abstract class clsBaseClass : System.IDisposable
	{
		private int	m_Disposed = 0;
		
		// Use C# destructor syntax for finalization code.
		// This destructor will run only if the Dispose method does not get called.
		// It gives your base class the opportunity to finalize.
		// Do not provide destructors in types derived from this class.
		~clsBaseClass()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}
		
		/// <summary>
		/// Dispose();  Implementation of Dispose according to the Dispose Pattern.
		/// </summary>
		public void Dispose()
		{
			// Exchange makes sure only the first call, even across threads, reaches Dispose(true).
			// Later calls do nothing.
			if (Interlocked.Exchange(ref m_Disposed, 1) == 0)
			{
				// When Dispose(true) returns false the finalizer stays registered and later runs
				// Dispose(false). IsDisposed is already true, so Dispose() cannot run again.
				if (Dispose(true))
				{
					// take yourself off of the finalization queue
					// to prevent finalization code for this object
					// from executing a second time.
					GC.SuppressFinalize(this);
				}
			}
		}
		
		/// <summary>
		/// Overwrite Dispose to implement your own 'Dispose' methode
		/// </summary>
		/// <param name="disposing">true: Free own memory allocation and Managed memory</param>
		/// <returns></returns>
		protected virtual bool Dispose(bool disposing)
		{
			return true;
		}
				
		/// <summary>
		/// Tests if the class has called the Dispose() methode
		/// </summary>
		public bool IsDisposed
		{
			get { return (m_Disposed != 0); }
		}
	}
}
