using System;

namespace TeldaRo.Classes.General
{
	/// <summary>
	/// <see cref="clsBaseClass"/> should be derived by all classes that need to be disposed. 
	/// In order to ensure secure programming, the entire resource management mechanism is implemented here.
	/// The implementation of the destructor can not be changed by the derived classes for validation purposes
	/// </summary>
	/// <remarks>
	/// Based on dotnet Framework documentation for class layout
	/// http://msdn.microsoft.com/en-us/library/ms244737
	/// 
	/// </remarks>
	public abstract class clsBaseClass : IDisposable
	{
		/// <summary>
		/// Disposed flag
		/// </summary>
		private int m_Disposed;

		
		
		/// <summary>
		/// Accessor function whether the class is in a disposed context (resource managagement)
		/// </summary>
		internal bool IsDisposed
		{
			// Any nonzero value counts as disposed, and Dispose only ever sets the flag to 1.
			get { return m_Disposed != 0; }
		}


		/// <summary>
		/// Constructor of clsObject classes
		/// </summary>
		public clsBaseClass()
		{
		}

		/// <summary>
		/// Destructor of the clsObject classes (will be implicitly called to destroy an object or by the GC)
		/// </summary>
		~clsBaseClass()
		{
			// The finalizer calls the override with false, so the override must not touch other
			// managed objects on this path.
			DoDispose(false);
		}


		/// <summary>
		/// Dispose of the object
		/// </summary>
		public void Dispose()
		{
			// The atomic exchange lets only the first caller run the disposal, even when several
			// threads call Dispose at once.
			if (System.Threading.Interlocked.Exchange(ref m_Disposed, 1) == 0)
			{
				// Sicherstellen, dass während des Disposings das Objekt nicht finalisiert wird.
				if (DoDispose(true))
				{
					GC.SuppressFinalize(this);
				}
			}
		}


		/// <summary>
		/// This function must be overridden by a derived class for the concrete disposing implementation.
		/// If no extra disposal tasks have to be done, base.Dispose(disposing) must be called.
		/// The derived class implementation can be canceled by returning <c>false</c> (otherwise <c>true</c> is expected).
		/// </summary>
		/// <param name="disposing"><c>true</c>: explicit Dispose , <c>false</c>: impliciteme Dispose</param>
		/// <returns>flag whether Disposing was successful (in doubt <c>true</c> must be returned)</returns>
		protected virtual bool Dispose(bool disposing)
		{
			// The default reports success, so classes without resources are never finalized after
			// an explicit Dispose.
			return true;
		}


		/// <summary>
		/// Disposing of a class
		/// </summary>
		/// <param name="flag">explicit Dispose flag</param>
		/// <returns>flag whether Disposing was successful</returns>
		private bool DoDispose(bool flag)
		{
			bool isok = false;

			if (Dispose(flag))
			{
				isok = true;
			}

			return isok;
		}
	}
}
