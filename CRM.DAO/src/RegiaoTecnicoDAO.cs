/*
 * Specializes AbstractDAO for Regiaotecnico entities and adds no members of its own.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao {
	public class RegiaoTecnicoDAO : AbstractDAO<Regiaotecnico> {
		/// <summary>
		/// Both arguments default to null and go straight to the base.
		/// </summary>
		public RegiaoTecnicoDAO ( ITransactionDB TransactionDB = null , DralaTraController Controller = null ) : base ( TransactionDB , Controller ) {

		}
	}
}
