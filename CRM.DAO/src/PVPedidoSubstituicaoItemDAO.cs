/*
 * Reads and writes rows of PVPEDIDOSUBSTITUICAOITEM. Single-row load, save and delete go through
 * the generic AbstractDAO methods, while the list queries build SQL from the entity's persistable
 * columns and run it on this DAO's TransactionDB. Most operations come as sync and async pairs,
 * but delete has only a sync form and the query by order has only an async form.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

using System.Threading.Tasks;
using System.Collections.Generic;

using Microsoft.CSharp;

namespace CRM.DAO.dao
{
    public class PVPedidoSubstituicaoItemDAO : AbstractDAO<PVPedidoSubstituicaoItem>
    {
        public PVPedidoSubstituicaoItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
            // The flag is set once at construction, so every call on this instance shares it.
            UsarTransacaoEmQueries = true;
        }

        public async Task<PVPedidoSubstituicaoItem> GetPVPedidoSubstituicaoItemAsync(long IDPVPedidoSubstituicaoItem)
        {
            return await GetGenericAsync(IDPVPedidoSubstituicaoItem);
        }

        public PVPedidoSubstituicaoItem GetPVPedidoSubstituicaoItem(long IDPVPedidoSubstituicaoItem)
        {
            return GetGeneric(IDPVPedidoSubstituicaoItem);
        }

        public async Task SalvarAsync(PVPedidoSubstituicaoItem PVPedidoSubstituicaoItem)
        {
            await SaveChangesAsync(PVPedidoSubstituicaoItem);
        }

        public void Salvar(PVPedidoSubstituicaoItem PVPedidoSubstituicaoItem)
        {
            SaveChanges(PVPedidoSubstituicaoItem);
        }

        public void Excluir(long IDPVPedidoSubstituicaoItem)
        {
            Remove(IDPVPedidoSubstituicaoItem);
        }

        public async Task<List<PVPedidoSubstituicaoItem>> GetListaPVPedidoSubstituicaoItemPorIDSubstituicaoAsync(long IDPVPedidoSubstituicao)
        {
            // The query object uses this DAO's TransactionDB, which is null when none was passed
            // to the constructor, and the using block disposes it after the rows are read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from the entity's persistable attributes, so the selected
                // columns track the mapped properties, and the ID is bound as a parameter.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM PVPEDIDOSUBSTITUICAOITEM 
                               WHERE IDPVPEDIDOSUBSTITUICAO = @IDPVPEDIDOSUBSTITUICAO";

                // nameof yields "IDPVPEDIDOSUBSTITUICAO", which must match the @ parameter in the
                // SQL, so renaming the property breaks the binding.
                oSQL.ParamByName[nameof(PVPedidoSubstituicaoItem.IDPVPEDIDOSUBSTITUICAO)] = IDPVPedidoSubstituicao;

                return await oSQL.OpenAsync<PVPedidoSubstituicaoItem>();
            }
        }

        /// <summary>
        /// This is the blocking twin of the async query above, and its SQL must be kept identical
        /// to it.
        /// </summary>
        public List<PVPedidoSubstituicaoItem> GetListaPVPedidoSubstituicaoItemPorIDSubstituicao(long IDPVPedidoSubstituicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM PVPEDIDOSUBSTITUICAOITEM 
                               WHERE IDPVPEDIDOSUBSTITUICAO = @IDPVPEDIDOSUBSTITUICAO";

                oSQL.ParamByName[nameof(PVPedidoSubstituicaoItem.IDPVPEDIDOSUBSTITUICAO)] = IDPVPedidoSubstituicao;

                return oSQL.Open<PVPedidoSubstituicaoItem>();
            }
        }

        public async Task<List<PVPedidoSubstituicaoItem>> GetListByPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The "SI" alias qualifies the columns against the joined tables. The USING inner
                // joins drop items without a matching order item or order, and the newest order
                // items come first.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("SI")}
                                FROM PVPEDIDOSUBSTITUICAOITEM SI
                               INNER JOIN PVPEDIDOITEM I USING (IDPVPEDIDOITEM)
                               INNER JOIN PVPEDIDO P USING (IDPVPEDIDO)
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                               ORDER BY I.DATAHORACADASTRO DESC";

                // nameof yields "IDPVPEDIDO", which matches @IDPVPEDIDO.
                oSQL.ParamByName[nameof(PVPedido.IDPVPEDIDO)] = IDPVPedido;

                return await oSQL.OpenAsync<PVPedidoSubstituicaoItem>();
            }
        }
    }
}
