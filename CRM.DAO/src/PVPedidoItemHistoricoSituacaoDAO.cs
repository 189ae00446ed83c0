/*
 * Saves, deletes and queries the status-history records of sales order items. Saving and deleting
 * go straight to the inherited SaveChanges, SaveChangesAsync and Remove. Both readers build SQL
 * whose table is the upper-cased result of GetEntityName and whose column list comes from the
 * entity's persistable attributes. GetUnico finds one record by matching its content rather than
 * its key.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoItemHistoricoSituacaoDAO : AbstractDAO<PVPedidoItemHistoricoSituacao>
    {
        #region Construtor
        public PVPedidoItemHistoricoSituacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) {}
        #endregion

        #region Metodos Públicos
        public void Salvar(PVPedidoItemHistoricoSituacao PVPedidoItemHistoricoSituacao)
        {
            SaveChanges(PVPedidoItemHistoricoSituacao);
        }

        public async Task SalvarAsync(PVPedidoItemHistoricoSituacao PVPedidoItemHistoricoSituacao)
        {
            await SaveChangesAsync(PVPedidoItemHistoricoSituacao);
        }

        /// <summary>
        /// Deletion works by key alone, so the caller needs only the ID, not a loaded record.
        /// </summary>
        public void Excluir(long IDPVPedidoItemHistoricoSituacao)
        {
            Remove(IDPVPedidoItemHistoricoSituacao);
        }

        /// <summary>
        /// Lists all status-history rows for one item, with no ordering applied. The table name is
        /// whatever GetEntityName returns, upper-cased, so the query follows the entity mapping
        /// instead of a fixed table name.
        /// </summary>
        public async Task<List<PVPedidoItemHistoricoSituacao>> GetListByPedidoItemAsync(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"  SELECT 
                                    {GetStringPersistableAttributes()}
                                FROM 
                                    {GetEntityName().ToUpper()}
                                WHERE 
                                    IDPVPEDIDOITEM = @IDPVPEDIDOITEM";
            
                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;                

                return await oSQL.OpenAsync<PVPedidoItemHistoricoSituacao>();


            }
        }

        /// <summary>
        /// Looks up a stored row equal to the given record on five fields: item, situation, ERP
        /// situation, movement timestamp and user. The timestamp must match exactly, and the
        /// record's own key is ignored. When several rows share all five values, only the first one
        /// returned by OpenFirstOrDefault comes back.
        /// </summary>
        public PVPedidoItemHistoricoSituacao GetUnico(PVPedidoItemHistoricoSituacao PVPedidoItemHistoricoSituacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"  SELECT 
                                    {GetStringPersistableAttributes()}
                                FROM 
                                    {GetEntityName().ToUpper()}
                                WHERE 
                                    IDPVPEDIDOITEM = @IDPVPEDIDOITEM
                                    AND SITUACAO = @SITUACAO
                                    AND SITUACAOERP = @SITUACAOERP
                                    AND DATAHORAMOVIMENTO = @DATAHORAMOVIMENTO
                                    AND IDUSUARIO = @IDUSUARIO ";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = PVPedidoItemHistoricoSituacao.IDPVPedidoItem;
                oSQL.ParamByName["SITUACAO"] = PVPedidoItemHistoricoSituacao.Situacao;
                oSQL.ParamByName["SITUACAOERP"] = PVPedidoItemHistoricoSituacao.SituacaoERP;
                oSQL.ParamByName["DATAHORAMOVIMENTO"] = PVPedidoItemHistoricoSituacao.DataHoraMovimento;
                oSQL.ParamByName["IDUSUARIO"] = PVPedidoItemHistoricoSituacao.IDUsuario;

                return oSQL.OpenFirstOrDefault<PVPedidoItemHistoricoSituacao>();

            }
        }
        #endregion
    }
}
