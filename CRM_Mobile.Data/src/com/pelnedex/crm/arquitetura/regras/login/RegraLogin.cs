/*
 * Holds process-wide login state: an access-profile flag and a session id created on first read
 * and then reused.
 */
using System;

namespace com.pelnedex.crm.arquitetura.regras.login
{
	public class RegraLogin
	{
		public static bool possuiPerfilAcesso = true;

		private static string _sessionID;

		public static string sessionID
		{
			get
			{
				if (string.IsNullOrEmpty(_sessionID))
				{
					_sessionID = Guid.NewGuid().ToString();
				}
				return _sessionID;
			}
		}
	}
}
