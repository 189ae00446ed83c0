/*
 * Reads and writes the order status-history records through a generic base class, which supplies
 * saving, removal, the list of persisted columns and the table name. The save and delete methods
 * pass straight to the base. Both queries build a SELECT from that column list and the upper-cased
 * entity name, bind values by name, then open the query. Each query object is created on the DAO's
 * transaction and disposed by its using block.
 */
using System;
using System.Threading.Tasks;

using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PVPedidoHistoricoSituacaoDAO : AbstractDAO<PVPedidoHistoricoSituacao>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base constructor.
        /// </summary>
        public PVPedidoHistoricoSituacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(PVPedidoHistoricoSituacao PVPedidoHistoricoSituacao)
        {
            SaveChanges(PVPedidoHistoricoSituacao);
        }

        public async Task SalvarAsync(PVPedidoHistoricoSituacao PVPedidoHistoricoSituacao)
        {
            await SaveChangesAsync(PVPedidoHistoricoSituacao);
        }

        public void Excluir(long IDPVPedidoHistoricoSituacao)
        {
            Remove(IDPVPedidoHistoricoSituacao);
        }

        public async Task<List<PVPedidoHistoricoSituacao>> GetListByPedidoAsync(long IDPVPedido)
        {
            // Returns every row whose IDPVPEDIDO equals the given id, which is bound as a
            // parameter.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"  SELECT 
                                    " + GetStringPersistableAttributes() + @"
                                FROM 
                                    " + GetEntityName().ToUpper() + @"
                                WHERE 
                                    IDPVPEDIDO = @IDPVPEDIDO";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                return await oSQL.OpenAsync<PVPedidoHistoricoSituacao>(false);
            }
        }

        public PVPedidoHistoricoSituacao GetUnico(PVPedidoHistoricoSituacao PVPedidoHistoricoSituacao)
        {
            // Finds the stored row that matches all listed fields of the given record. Numeric
            // ids, the Situacao enum as its int value and the EnviarEmail flag go straight into
            // the SQL text, while strings and dates are bound as parameters.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // A null DataEntrega switches the clause to IS NULL, because under SQL comparison
                // rules "= NULL" matches no row; EnviarEmail true yields ENVIAREMAIL = 1.
                oSQL.SQL = $@"  SELECT 
                                    {GetStringPersistableAttributes()}
                                FROM 
                                    {GetEntityName().ToUpper()}
                                WHERE 
                                    IDPVPEDIDO = {PVPedidoHistoricoSituacao.IDPVPedido}
                                    AND SITUACAO = {(int)PVPedidoHistoricoSituacao.Situacao}
                                    AND SITUACAOERP = @SITUACAOERP
                                    AND DATAHORAMOVIMENTO = @DATAHORAMOVIMENTO
                                    AND IDUSUARIO = {PVPedidoHistoricoSituacao.IDUsuario} 
                                    AND SETOR = @SETOR
                                    AND OBSERVACAO = @OBSERVACAO 
                                    {(PVPedidoHistoricoSituacao.DataEntrega != null ? "AND DATAENTREGA = @DATAENTREGA" : "AND DATAENTREGA IS NULL")}
                                    AND ENVIAREMAIL = {((PVPedidoHistoricoSituacao.EnviarEmail) ? 1 : 0)}
                                    ";
                // The interpolation turns a null value into an empty string, so a null
                // SituacaoERP, Setor or Observacao is compared against '' and not against NULL.
                oSQL.ParamByName["SITUACAOERP"] = $"{PVPedidoHistoricoSituacao.SituacaoERP}";
                oSQL.ParamByName["DATAHORAMOVIMENTO"] = PVPedidoHistoricoSituacao.DataHoraMovimento;
                oSQL.ParamByName["SETOR"] = $"{PVPedidoHistoricoSituacao.Setor}";
                oSQL.ParamByName["OBSERVACAO"] = $"{PVPedidoHistoricoSituacao.Observacao}";
                // This parameter is set only when the clause that uses it was added to the SQL.
                if (PVPedidoHistoricoSituacao.DataEntrega != null)
                    oSQL.ParamByName["DATAENTREGA"] = PVPedidoHistoricoSituacao.DataEntrega;
                return oSQL.OpenFirstOrDefault<PVPedidoHistoricoSituacao>();
            }
        }
    }
}
