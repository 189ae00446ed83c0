/*
 * Reads the images attached to one attendance service, either as full entities or as a count.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ServicoAtendimentoImagemDAO : AbstractDAO<Servicoatendimentoimagem>
    {
        public ServicoAtendimentoImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        public List<Servicoatendimentoimagem> GetServicoAtendimentoImagemPorServico(long IDServicoAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Returns an empty list when the service has no images.
                oSQL.SQL = string.Format(@"SELECT {0} FROM SERVICOATENDIMENTOIMAGEM SAI WHERE SAI.IDSERVICOATENDIMENTO = {1}", GetStringPersistableAttributes("SAI"), IDServicoAtendimento);
                return oSQL.Open<Servicoatendimentoimagem>();
            }
        }

        /// <summary>
        /// Loads every matching row into SSServicoImagem objects and returns the list size, so the
        /// count takes a full read and is 0 when no image exists.
        /// </summary>
        public int GetListCountByIDServicoAtendimento(long IDServicoAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT {0} FROM SERVICOATENDIMENTOIMAGEM SAI WHERE SAI.IDSERVICOATENDIMENTO = {1}", GetStringPersistableAttributes("SAI"), IDServicoAtendimento);
                return oSQL.Open<SSServicoImagem>().Count;
            }
        }
    }
}
