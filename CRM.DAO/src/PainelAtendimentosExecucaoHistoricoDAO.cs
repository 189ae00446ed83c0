/*
 * Binds PainelAtendimentosExecucaoHistorico to AbstractDAO without adding queries; the constructor
 * passes its optional, null-defaulted transaction and controller to the base class.
 */
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PainelAtendimentosExecucaoHistoricoDAO : AbstractDAO<PainelAtendimentosExecucaoHistorico>
    {
        public PainelAtendimentosExecucaoHistoricoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
    }
}
