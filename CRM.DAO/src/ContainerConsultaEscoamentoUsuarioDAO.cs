/*
 * Data access object for ContainerConsultaEscoamentoUsuario; it only passes the transaction and
 * controller to the AbstractDAO constructor.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerConsultaEscoamentoUsuarioDAO : AbstractDAO<ContainerConsultaEscoamentoUsuario>
    {
        public ContainerConsultaEscoamentoUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }
    }
}
