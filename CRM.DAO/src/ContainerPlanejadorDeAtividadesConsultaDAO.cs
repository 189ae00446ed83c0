/*
 * Runs SQL text supplied by the caller and maps each returned row to
 * ContainerPlanejadorDeAtividadesConsulta, on the transaction given to this DAO.
 */
using System.Collections.Generic;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container.PlanejadorDeAtividades;

namespace CRM.DAO.dao
{
    public class ContainerPlanejadorDeAtividadesConsultaDAO : AbstractDAO<ContainerPlanejadorDeAtividadesConsulta>
    {
        public ContainerPlanejadorDeAtividadesConsultaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<ContainerPlanejadorDeAtividadesConsulta> Consulta(string SQL)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // No parameters are bound, so the text must be complete and is executed exactly as
                // received; its columns must match the container for mapping.
                oSQL.SQL = SQL;

                return oSQL.Open<ContainerPlanejadorDeAtividadesConsulta>();
            }
        }
    }
}
