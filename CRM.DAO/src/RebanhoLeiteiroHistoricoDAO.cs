/*
 * Persists REBANHOLEITEIROHISTORICO history records, each tied to an inspection through
 * IDVISTORIAREBANHOLEITEIRO. Lookup by key and deletion go through the AbstractDAO helpers, while
 * saving and listing use hand-written SQL with bound parameters. The listing joins RACA,
 * CATEGORIAANIMAL and TALHAOFISICO so each history entry comes back with its descriptions, newest
 * first. It exists in blocking and async forms that carry the same query text. Saving either
 * inserts a full row or updates only the animal count and plot, and reports success when exactly
 * one row changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    public class RebanhoLeiteiroHistoricoDAO : AbstractDAO<RebanhoLeiteiroHistorico>
    {
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO.
        /// </summary>
        public RebanhoLeiteiroHistoricoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Delegates to the base class's keyed lookup.
        /// </summary>
        public RebanhoLeiteiroHistorico GetRebanhoLeiteiroHistorico(long IdRebanhoLeiteiroHistorico)
        {
            return GetGeneric(IdRebanhoLeiteiroHistorico);
        }

        /// <summary>
        /// Loads every history row of one inspection. The inner joins to RACA and CATEGORIAANIMAL
        /// drop any row whose race or category has no matching record. The left join to
        /// TALHAOFISICO keeps rows without a plot and leaves DESCRICAO_TALHAO null for them. Rows
        /// are ordered by DATAHISTORICO descending, so the latest comes first.
        /// </summary>
        public List<RebanhoLeiteiroHistorico> GetHistoricosPorVistoria(long IdVistoria)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The lookup columns are aliased (DESCRICAO_RACA, DESCRICAO_CATEGORIAANIMAL,
                // DESCRICAO_TALHAO) so the two DESCRICAO columns and NOME come back under distinct
                // names on the entity.
                oSQL.SQL = $@"
                                   SELECT RL.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO,  
                                   RL.IDREBANHOLEITEIROHISTORICO AS IDREBANHOLEITEIROHISTORICO, 
                                   RL.SITUACAO,
                                   RL.DATAHISTORICO,
                                   R.IDRACA AS IDRACA, 
                                   R.DESCRICAO AS DESCRICAO_RACA,
                                   CA.IDCATEGORIAANIMAL AS IDCATEGORIAANIMAL, 
                                   CA.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL, 
                                   RL.NUMEROANIMAIS AS NUMEROANIMAIS, 
                                   RL.DATALEVANTAMENTO,
                                   RL.IDTALHAOFISICO,
                                   TF.NOME AS DESCRICAO_TALHAO
                              FROM REBANHOLEITEIROHISTORICO RL 
                             INNER JOIN RACA R ON R.IDRACA = RL.IDRACA
                             INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = RL.IDCATEGORIAANIMAL 
                              LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = RL.IDTALHAOFISICO
                             WHERE RL.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA   ORDER BY DATAHISTORICO DESC";
                oSQL.ParamByName["IDVISTORIA"] = IdVistoria;
                return oSQL.Open<RebanhoLeiteiroHistorico>();
            }
        }

        /// <summary>
        /// Async twin of GetHistoricosPorVistoria with the same SQL. A change to either query has
        /// to be copied to the other for both to return the same rows.
        /// </summary>
        public async Task<List<RebanhoLeiteiroHistorico>> GetHistoricosPorVistoriaAsync(long IdVistoria)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"
                                   SELECT RL.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO,  
                                   RL.IDREBANHOLEITEIROHISTORICO AS IDREBANHOLEITEIROHISTORICO, 
                                   RL.SITUACAO,
                                   RL.DATAHISTORICO AS DATAHISTORICO,
                                   R.IDRACA AS IDRACA, 
                                   R.DESCRICAO AS DESCRICAO_RACA,
                                   CA.IDCATEGORIAANIMAL AS IDCATEGORIAANIMAL,  
                                   CA.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL, 
                                   RL.NUMEROANIMAIS AS NUMEROANIMAIS, 
                                   RL.DATALEVANTAMENTO,
                                   RL.IDTALHAOFISICO,
                                   TF.NOME AS DESCRICAO_TALHAO
                              FROM REBANHOLEITEIROHISTORICO RL 
                             INNER JOIN RACA R ON R.IDRACA = RL.IDRACA
                             INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = RL.IDCATEGORIAANIMAL 
                              LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = RL.IDTALHAOFISICO
                             WHERE RL.IDVISTORIAREBANHOLEITEIRO = @IDVISTORIA   ORDER BY DATAHISTORICO DESC";
                oSQL.ParamByName["IDVISTORIA"] = IdVistoria;
                return await oSQL.OpenAsync<RebanhoLeiteiroHistorico>(false);
            }
        }

        /// <summary>
        /// Operacao picks the statement. INSERT writes all nine columns. UPDATE changes only
        /// NUMEROANIMAIS and IDTALHAOFISICO of the row with the given key, leaving race, category,
        /// situation and dates as they were.
        /// </summary>
        public bool Salvar(RebanhoLeiteiroHistorico RebanhoLeiteiroHistorico, DCOperacao Operacao = DCOperacao.INSERT)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                switch (Operacao)
                {
                    case DCOperacao.INSERT:
                        oSQL.SQL = @"INSERT 
                                      INTO REBANHOLEITEIROHISTORICO (IDREBANHOLEITEIROHISTORICO, 
                                                            IDCATEGORIAANIMAL, 
                                                            IDRACA, 
                                                            NUMEROANIMAIS, 
                                                            IDVISTORIAREBANHOLEITEIRO,
                                                            SITUACAO,
                                                            IDTALHAOFISICO,
                                                            DATALEVANTAMENTO,
                                                            DATAHISTORICO) 
                                    VALUES (
                                            @IDREBANHOLEITEIROHISTORICO,
                                            @IDCATEGORIAANIMAL,
                                            @IDRACA,
                                            @NUMEROANIMAIS,
                                            @IDVISTORIAREBANHOLEITEIRO,
                                            @SITUACAO,
                                            @IDTALHAOFISICO,
                                            @DATALEVANTAMENTO,
                                            @DATAHISTORICO)";
                        break;
                    case DCOperacao.UPDATE:
                        oSQL.SQL = @"UPDATE REBANHOLEITEIROHISTORICO
                                        SET NUMEROANIMAIS = @NUMEROANIMAIS,
                                            IDTALHAOFISICO = @IDTALHAOFISICO
                                      WHERE IDREBANHOLEITEIROHISTORICO = @IDREBANHOLEITEIROHISTORICO";
                        break;
                }

                // All nine parameters are filled for either operation, while the UPDATE text uses
                // only three of them.
                oSQL.ParamByName["IDREBANHOLEITEIROHISTORICO"] = RebanhoLeiteiroHistorico.IdRebanhoLeiteiroHistorico;
                oSQL.ParamByName["IDCATEGORIAANIMAL"] = RebanhoLeiteiroHistorico.IdCategoriaAnimal;
                oSQL.ParamByName["IDRACA"] = RebanhoLeiteiroHistorico.IdRaca;
                oSQL.ParamByName["NUMEROANIMAIS"] = RebanhoLeiteiroHistorico.NumeroAnimais;
                oSQL.ParamByName["IDVISTORIAREBANHOLEITEIRO"] = RebanhoLeiteiroHistorico.IdVistoriaRebanhoLeiteiro;
                // The enum is stored as its integer value.
                oSQL.ParamByName["SITUACAO"] = (int)RebanhoLeiteiroHistorico.Situacao;
                oSQL.ParamByName["IDTALHAOFISICO"] = RebanhoLeiteiroHistorico.idTalhaoFisico;
                oSQL.ParamByName["DATALEVANTAMENTO"] = RebanhoLeiteiroHistorico.DataLevantamento;
                oSQL.ParamByName["DATAHISTORICO"] = RebanhoLeiteiroHistorico.DataHistorico;
                // Success means exactly one affected row. An UPDATE for a key that does not exist
                // affects 0 rows and returns false.
                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Any exception from the base Remove is caught and reported only as false, so callers get
        /// no detail about why the delete failed.
        /// </summary>
        public bool Excluir(long IdRebanhoLeiteiroHistorico)
        {
            try
            {
                Remove(IdRebanhoLeiteiroHistorico);
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
