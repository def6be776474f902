/*
 * Carries the outcome of a database call in these classes: a success flag, a message and, when a
 * SqlException was caught, that exception.
 */
using System;

namespace priraTia
{
	public class ResultInfo
	{
		private bool m_blnSuccess;
		private string m_strMessage;
		private Exception m_objException;

		public bool Success { get { return m_blnSuccess; } }
		public string Message { get { return m_strMessage; } }
		public Exception Exception { get { return m_objException; } }

		/// <summary>
		/// Exception stays null with this constructor and the two-argument one.
		/// </summary>
		public ResultInfo(bool Success)
		{
			this.m_blnSuccess=Success;
			this.m_strMessage="";
		}//end of ResultInfo()

		public ResultInfo(bool Success,string Message)
		{
			this.m_blnSuccess=Success;
			this.m_strMessage=Message;
		}//end of ResultInfo()

		public ResultInfo(bool Success,string Message,Exception Exception)
		{
			this.m_blnSuccess=Success;
			this.m_strMessage=Message;
			this.m_objException=Exception;
		}//end of ResultInfo()
	}
}
