using System;

namespace TeldaRo.Classes.General
{
	#region event args

	/// <summary>
	/// Generic event class for a single parameter event
	/// </summary>
	/// <typeparam name="T">TYpe of parameter</typeparam>
	public class clsEventArgs<T> : EventArgs
	{
		private T m_Parameter;

		public clsEventArgs(T input)
		{
			Parameter = input;
		}

		public T Parameter
		{
			get { return m_Parameter; }
			set { m_Parameter = value; }
		}
	}

	/// <summary>
	/// Generic event class for two parameters
	/// </summary>
	/// <typeparam name="T1">Parameter1 type</typeparam>
	/// <typeparam name="T2">Parameter2 type</typeparam>
	public class clsEventArgs<T1, T2> : EventArgs
	{
		private T1 m_Parameter1;
		private T2 m_Parameter2;

		public clsEventArgs(T1 input1, T2 input2)
		{
			Parameter1 = input1;
			Parameter2 = input2;
		}

		public T1 Parameter1
		{
			get { return m_Parameter1; }
			set { m_Parameter1 = value; }
		}
		public T2 Parameter2
		{
			get { return m_Parameter2; }
			set { m_Parameter2 = value; }
		}
	}

	#endregion
}
