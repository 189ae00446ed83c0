/*
 * Reads attendance types (TIPODEATENDIMENTO) for the data layer. Key lookups go through the base
 * class's generic getters. The other queries each open a query object on the shared TransactionDB,
 * set the SQL text and parameters, and map the rows to TipoDeAtendimento. Lookups through a
 * related record join ATENDIMENTO, SSSOLICITACAO or TIPOSDESOLICITACAODESERVICO back to the type's
 * key, and the active lists take their columns from GetSQLSelectTabelaTipoAtendimento.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TipoDeAtendimentoDAO : AbstractDAO<TipoDeAtendimento>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to AbstractDAO; every query here runs on
        /// the TransactionDB kept there.
        /// </summary>
        public TipoDeAtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) 
        {
            
        }

        public TipoDeAtendimento Get(long IDTipoDeAtendimento)
        {
            return this.GetGeneric(IDTipoDeAtendimento);
        }

        public async Task<TipoDeAtendimento> GetAsync(long IDTipoDeAtendimento)
        {
            return await this.GetGenericAsync(IDTipoDeAtendimento);
        }

        /// <summary>
        /// Finds the type of one attendance by joining on IDTIPODEATENDIMENTO; when the join finds
        /// no row, the OrDefault call yields the default instead of a record.
        /// </summary>
        public async Task<TipoDeAtendimento> GetByAtendimentoAsync(long IDAtendimento)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB); 

            oSQL.SQL = @"  SELECT 
	                                " + this.GetStringPersistableAttributes("T") + @"
                                FROM
	                                TIPODEATENDIMENTO T
	                                JOIN ATENDIMENTO AT
		                                ON AT.IDTIPODEATENDIMENTO = T.IDTIPODEATENDIMENTO
                                WHERE
	                                AT.IDATENDIMENTO = @IDATENDIMENTO";

            oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;

            return await oSQL.OpenFirstOrDefaultAsync<TipoDeAtendimento>();
        }

        /// <summary>
        /// A type counts as active when ATIVO is 1 or NULL, since COALESCE turns NULL into 1.
        /// GetListAtivosAsync runs the same SQL, so a change to the filter belongs in both.
        /// </summary>
        public List<TipoDeAtendimento> GetListAtivos()
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            oSQL.SQL = " SELECT " + this.GetSQLSelectTabelaTipoAtendimento() + @"
                                FROM TIPODEATENDIMENTO 
                                WHERE COALESCE(TIPODEATENDIMENTO.ATIVO, 1) = 1
                                ORDER BY DESCRICAO ";

            return oSQL.Open<TipoDeAtendimento>();
        }

        /// <summary>
        /// Returns each type referenced by at least one SSSOLICITACAO row; DISTINCT collapses a
        /// type used by many requests to one row, with no ordering or active filter.
        /// </summary>
        public async Task<List<TipoDeAtendimento>> GetByListTipoAtendimentoSSSolicitacaoAsync()
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB); 
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("T") + (@"
	                            FROM SSSOLICITACAO S
	                            INNER JOIN TIPODEATENDIMENTO T ON S.IDTIPODEATENDIMENTO = T.IDTIPODEATENDIMENTO");
            return await oSQL.OpenAsync<TipoDeAtendimento>();
        }


        public async Task<List<TipoDeAtendimento>> GetListAtivosAsync()
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            oSQL.SQL = " SELECT " + this.GetSQLSelectTabelaTipoAtendimento() + @"
                                FROM TIPODEATENDIMENTO 
                                WHERE COALESCE(TIPODEATENDIMENTO.ATIVO, 1) = 1
                                ORDER BY DESCRICAO ";

            return await oSQL.OpenAsync<TipoDeAtendimento>();
        }

        /// <summary>
        /// With no alias the columns are qualified by the table name, matching the unaliased FROM
        /// in the active lists. A NULL VINCULOVIAGEM comes back as 0, and the list ends without a
        /// comma so FROM can follow.
        /// </summary>
        private string GetSQLSelectTabelaTipoAtendimento(string Alias = null)
        {
            if (Alias == null)
                Alias = "TIPODEATENDIMENTO";

            return  "  " + Alias + ".IDGRUPOEMPRESARIAL, " +
                    "  " + Alias + ".IDTIPODEATENDIMENTO, " +
                    "  " + Alias + ".CODIGO, " +
                    "  " + Alias + ".DESCRICAO, " +
                    "  " + Alias + ".ATIVO, " +
                    "  " + Alias + ".CHAVEERP, " +
                    "  " + Alias + ".DISTANCIAATENDIMENTO, " +
                    "  " + Alias + ".BLOQUEIOCADASTRODISTANCIA, " +
                    "  COALESCE(" + Alias + ".VINCULOVIAGEM, 0) AS VINCULOVIAGEM, " +
                    "  " + Alias + ".TIPOBLOQUEIODISTANCIA ";
        }

        
        /// <summary>
        /// Follows the service-request type's IDTIPODEATENDIMENTO to its attendance type; a key
        /// with no match yields the default.
        /// </summary>
        public TipoDeAtendimento GetByTipoDeSolicitacaoServico(long IDTipoDeSolicitacaoServico)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);
             
            oSQL.SQL = @" SELECT " + this.GetStringPersistableAttributes("TA") + @"
                                FROM TIPOSDESOLICITACAODESERVICO TSS
                                INNER JOIN TIPODEATENDIMENTO TA ON TA.IDTIPODEATENDIMENTO = TSS.IDTIPODEATENDIMENTO 
                                WHERE TSS.IDTIPOSDESOLICITACAODESERVICO = @IDTIPOSDESOLICITACAODESERVICO";

            oSQL.ParamByName["IDTIPOSDESOLICITACAODESERVICO"] = IDTipoDeSolicitacaoServico;
            return oSQL.OpenFirstOrDefault<TipoDeAtendimento>();
        }
    }
}
