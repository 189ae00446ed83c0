/*
 * Data access for order replacement records (table PVPEDIDOSUBSTITUICAO), each linking an origin
 * order to a destination order. Loading by id, saving and deleting go through the generic
 * AbstractDAO base members. Lookups by destination order and listing by origin order run
 * hand-written SQL. That SQL goes through queries built from Contexto.Util on the same
 * TransactionDB passed to the constructor.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoSubstituicaoDAO : AbstractDAO<PVPedidoSubstituicao>
    {
        public PVPedidoSubstituicaoDAO(ITransactionDB TransactionDB = null,
                        DralaTraController Controller = null)
                        : base(TransactionDB, Controller)
        {
            // Sets the base-class flag for using the transaction in queries; what it changes is
            // decided in AbstractDAO.
            this.UsarTransacaoEmQueries = true;
        }

        public async Task<PVPedidoSubstituicao> GetPVPedidoSubstituicaoAsync(long IDPVPedidoSubstituicao)
        {
            return await GetGenericAsync(IDPVPedidoSubstituicao);
        }

        public PVPedidoSubstituicao GetPVPedidoSubstituicao(long IDPVPedidoSubstituicao)
        {
            return GetGeneric(IDPVPedidoSubstituicao);
        }

        public async Task SalvarAsync(PVPedidoSubstituicao PVPedidoSubstituicao)
        {
            await SaveChangesAsync(PVPedidoSubstituicao);
        }

        public async Task<bool> PVPedidoIsSubstituicaoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT COUNT(1) AS COUNT
                               FROM PVPEDIDOSUBSTITUICAO P
                               WHERE P.IDPVPEDIDODESTINO = @IDPVPEDIDODESTINO";

                oSQL.ParamByName["IDPVPEDIDODESTINO"] = IDPVPedido;

                // COUNT(1) always yields one row, so a result is expected here; the column aliased
                // COUNT is read back through the entity's Count property rather than as a plain
                // int as in the sync version.
                var oPVPedidoSubstituicao = await oSQL.OpenFirstOrDefaultAsync<PVPedidoSubstituicao>();
                return oPVPedidoSubstituicao.Count > 0;
            }
        }

        public async Task<PVPedidoSubstituicao> GetPVPedidoSubstituicaoPorDestinoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Selects the entity's persistable columns unqualified; if several records share
                // this destination order, only the first row returned is used.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM PVPEDIDOSUBSTITUICAO 
                               WHERE IDPVPEDIDODESTINO = @IDPVPEDIDODESTINO";
                oSQL.ParamByName["IDPVPEDIDODESTINO"] = IDPVPedido;
                return await oSQL.OpenFirstOrDefaultAsync<PVPedidoSubstituicao>();
            }
        }

        public bool PVPedidoIsSubstituicao(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT COUNT(1)
                               FROM PVPEDIDOSUBSTITUICAO P
                               WHERE P.IDPVPEDIDODESTINO = @IDPVPEDIDODESTINO";

                oSQL.ParamByName["IDPVPEDIDODESTINO"] = IDPVPedido;

                return oSQL.OpenFirstOrDefault<int>() > 0;
            }
        }

        /// <summary>
        /// Deletes by primary key through the base Remove.
        /// </summary>
        public void Excluir(long IDPVPedidoSubstituicao)
        {
            Remove(IDPVPedidoSubstituicao);
        }
        
        public async Task<List<PVPedidoSubstituicao>> GetListByPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Columns are prefixed with S because the join also brings in PVPEDIDO columns;
                // the join keeps only records whose origin is the given order, newest first.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("S")}
                                FROM PVPEDIDOSUBSTITUICAO S
                               INNER JOIN PVPEDIDO P ON P.IDPVPEDIDO = S.IDPVPEDIDOORIGEM 
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                               ORDER BY DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenAsync<PVPedidoSubstituicao>();
            }
        }

    }
}
