/*
 * Specializes AbstractDAO for Regimetributario entities and adds no members of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao {
	public class RegimeTributarioDAO : AbstractDAO<Regimetributario> {
		/// <summary>
		/// Optional transaction and controller pass unchanged to the base constructor.
		/// </summary>
		public RegimeTributarioDAO ( ITransactionDB TransactionDB = null , DralaTraController Controller = null ) : base ( TransactionDB , Controller ) {
		}
	}
}
