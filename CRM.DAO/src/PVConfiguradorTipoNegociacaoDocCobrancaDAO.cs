/*
 * Reads and writes rows of PVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA. Each row ties a
 * PVCONFIGURADORTIPONEGOCIACAO row, a billing reference type and an IDPVTIPODOCUMENTOCOBRANCA
 * together. Salvar is the write entry point: it looks the row up by key with GetPorID and then
 * calls the private Inserir or Atualizar, so the entity's key must be set before the call. The two
 * list methods share one SQL builder, so the sync and async forms always run the same statement.
 * Every method opens its own ISQLQuery over the TransactionDB held by the base class and disposes
 * it before returning.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.enums;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVConfiguradorTipoNegociacaoDocCobrancaDAO : AbstractDAO<PVConfiguradorTipoNegociacaoDocCobranca>
    {
        #region Constructor
        /// <summary>
        /// Both arguments default to null and are only forwarded to AbstractDAO. The TransactionDB
        /// kept there is the one every query in this class is created with.
        /// </summary>
        public PVConfiguradorTipoNegociacaoDocCobrancaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : 
            base(TransactionDB, Controller)
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// Works as an upsert keyed by IDPVConfiguradorTipoNegociacaoDocCobranca. The lookup and
        /// the write are two separate statements, so the choice between them reflects the table as
        /// it was at lookup time. For example, an entity with ID 42 and no stored row 42 is
        /// inserted as 42, and a second call with the same ID then updates that row. The bool from
        /// Inserir or Atualizar is not passed back to the caller.
        /// </summary>
        public void Salvar(PVConfiguradorTipoNegociacaoDocCobranca PVConfiguradorTipoNegociacaoDocCobranca)
        {
            if (GetPorID(PVConfiguradorTipoNegociacaoDocCobranca.IDPVConfiguradorTipoNegociacaoDocCobranca) == null)
            {
                Inserir(PVConfiguradorTipoNegociacaoDocCobranca);
            }
            else
            {
                Atualizar(PVConfiguradorTipoNegociacaoDocCobranca);
            }
        }

        /// <summary>
        /// Returns the one row carrying this key, or null when OpenFirstOrDefault finds none;
        /// Salvar relies on that null to choose the insert path. The key is bound as a parameter
        /// rather than written into the SQL text.
        /// </summary>
        public PVConfiguradorTipoNegociacaoDocCobranca GetPorID(long IDPVConfiguradorTipoNegociacaoDocCobranca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PCTNC.IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA,	                                
	                                PCTNC.IDPVCONFIGURADORTIPONEGOCIACAO,
	                                PCTNC.TIPOREFERENCIACOBRANCA,
                                    PCTNC.IDPVTIPODOCUMENTOCOBRANCA,
                                    PCTNC.TIPOAPLICACAODOCCOBRANCA,
                                    PCTNC.CHAVEERP,
	                                PCTNC.IDUSUARIOCADASTRO,
	                                PCTNC.DATAHORACADASTRO
                                FROM
	                                PVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA PCTNC                                
                                WHERE
	                                PCTNC.IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA = @IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA"] = IDPVConfiguradorTipoNegociacaoDocCobranca;
                return oSQL.OpenFirstOrDefault<PVConfiguradorTipoNegociacaoDocCobranca>();
            }
        }

        /// <summary>
        /// Returns the rows for one configurator and one billing reference type. It goes through
        /// the shared builder so its filter stays identical to the async overload.
        /// </summary>
        public List<PVConfiguradorTipoNegociacaoDocCobranca> GetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacao(PVTipoReferenciaCobranca TipoReferenciaCobranca, long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacao(TipoReferenciaCobranca, IDPVConfiguradorTipoNegociacao, oSQL);
                return oSQL.Open<PVConfiguradorTipoNegociacaoDocCobranca>();
            }
        }
        public async Task<List<PVConfiguradorTipoNegociacaoDocCobranca>> GetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacaoAsync(PVTipoReferenciaCobranca TipoReferenciaCobranca, long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacao(TipoReferenciaCobranca, IDPVConfiguradorTipoNegociacao, oSQL);
                // The using block disposes the query only after the awaited OpenAsync completes,
                // so the query object lives for the whole read.
                return await oSQL.OpenAsync<PVConfiguradorTipoNegociacaoDocCobranca>();
            }
        }

        /// <summary>
        /// Only fills oSQL with the statement and its two parameters; it never executes, which
        /// leaves the caller to pick Open or OpenAsync. Because of the inner JOIN to
        /// PVCONFIGURADORTIPONEGOCIACAO, rows whose configurator row does not exist are left out
        /// even when their IDPVCONFIGURADORTIPONEGOCIACAO matches.
        /// </summary>
        private static void PreparaSQLGetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacao(PVTipoReferenciaCobranca TipoReferenciaCobranca, long IDPVConfiguradorTipoNegociacao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT PCTNDC.IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA,
	                                PCTNDC.IDPVCONFIGURADORTIPONEGOCIACAO,
	                                PCTNDC.TIPOREFERENCIACOBRANCA,
	                                PCTNDC.IDPVTIPODOCUMENTOCOBRANCA,
	                                PCTNDC.TIPOAPLICACAODOCCOBRANCA,
	                                PCTNDC.CHAVEERP,
	                                PCTNDC.IDUSUARIOCADASTRO,
	                                PCTNDC.DATAHORACADASTRO
                               FROM PVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA PCTNDC	                                
                               JOIN PVCONFIGURADORTIPONEGOCIACAO PCTN ON PCTN.IDPVCONFIGURADORTIPONEGOCIACAO = PCTNDC.IDPVCONFIGURADORTIPONEGOCIACAO
                              WHERE PCTN.IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO
                                AND PCTNDC.TIPOREFERENCIACOBRANCA = @TIPOREFERENCIACOBRANCA";

            oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = IDPVConfiguradorTipoNegociacao;
            // The enum is bound as its underlying int, so the column is compared with the numeric
            // value. For example, an enum member whose value is 2 matches rows holding 2.
            oSQL.ParamByName["TIPOREFERENCIACOBRANCA"] = (int)TipoReferenciaCobranca;
        }

        /// <summary>
        /// Writes a new row using the key already present on the entity; no key is generated here.
        /// Returns true only when ExecSQL reports exactly one affected row.
        /// </summary>
        private bool Inserir(PVConfiguradorTipoNegociacaoDocCobranca PVConfiguradorTipoNegociacaoDocCobranca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"INSERT
	                                INTO PVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA (IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA,		
									                                	          IDPVCONFIGURADORTIPONEGOCIACAO,
		                                                                          TIPOREFERENCIACOBRANCA,
                                                                                  IDPVTIPODOCUMENTOCOBRANCA,
                                                                                  TIPOAPLICACAODOCCOBRANCA,
		                                                                          CHAVEERP,
		                                                                          IDUSUARIOCADASTRO,
		                                                                          DATAHORACADASTRO)
	                              VALUES (@IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA,
	                                      @IDPVCONFIGURADORTIPONEGOCIACAO,
	                                      @TIPOREFERENCIACOBRANCA,	
                                          @IDPVTIPODOCUMENTOCOBRANCA,
                                          @TIPOAPLICACAODOCCOBRANCA,
	                                      @CHAVEERP,
	                                      @IDUSUARIOCADASTRO,
                                          @DATAHORACADASTRO)";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA"] = PVConfiguradorTipoNegociacaoDocCobranca.IDPVConfiguradorTipoNegociacaoDocCobranca;
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = PVConfiguradorTipoNegociacaoDocCobranca.IDPVConfiguradorTipoNegociacao;
                oSQL.ParamByName["TIPOREFERENCIACOBRANCA"] = PVConfiguradorTipoNegociacaoDocCobranca.TipoReferenciaCobranca;
                oSQL.ParamByName["IDPVTIPODOCUMENTOCOBRANCA"] = PVConfiguradorTipoNegociacaoDocCobranca.IDPVTipoDocumentoCobranca;
                oSQL.ParamByName["TIPOAPLICACAODOCCOBRANCA"] = (int)PVConfiguradorTipoNegociacaoDocCobranca.TipoAplicacaoDocCobranca;
                oSQL.ParamByName["CHAVEERP"] = PVConfiguradorTipoNegociacaoDocCobranca.ChaveErp;
                // The creation audit columns take the current user and time from
                // Contexto.Instance, not from the entity. Any IDUsuarioCadastro or
                // DataHoraCadastro the caller set is therefore not stored on insert.
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["DATAHORACADASTRO"] = Contexto.Instance.DataHoraAtual;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Overwrites every non-key column of the row matching the entity's key. Returns true only
        /// when exactly one row was affected, so a key that matches nothing gives false.
        /// </summary>
        private bool Atualizar(PVConfiguradorTipoNegociacaoDocCobranca PVConfiguradorTipoNegociacaoDocCobranca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"UPDATE PVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA
                                     SET IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO,	                                                                                                	 
		                                 TIPOREFERENCIACOBRANCA = @TIPOREFERENCIACOBRANCA,                        		                                
                                         IDPVTIPODOCUMENTOCOBRANCA = @IDPVTIPODOCUMENTOCOBRANCA,
                                         TIPOAPLICACAODOCCOBRANCA = @TIPOAPLICACAODOCCOBRANCA,
                                         CHAVEERP = @CHAVEERP,
		                                 IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO,
                                         DATAHORACADASTRO = @DATAHORACADASTRO
                                  WHERE IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA = @IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA"] = PVConfiguradorTipoNegociacaoDocCobranca.IDPVConfiguradorTipoNegociacaoDocCobranca;
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = PVConfiguradorTipoNegociacaoDocCobranca.IDPVConfiguradorTipoNegociacao;
                oSQL.ParamByName["TIPOREFERENCIACOBRANCA"] = PVConfiguradorTipoNegociacaoDocCobranca.TipoReferenciaCobranca;
                oSQL.ParamByName["IDPVTIPODOCUMENTOCOBRANCA"] = PVConfiguradorTipoNegociacaoDocCobranca.IDPVTipoDocumentoCobranca;
                oSQL.ParamByName["TIPOAPLICACAODOCCOBRANCA"] = (int)PVConfiguradorTipoNegociacaoDocCobranca.TipoAplicacaoDocCobranca;
                oSQL.ParamByName["CHAVEERP"] = PVConfiguradorTipoNegociacaoDocCobranca.ChaveErp;
                // Unlike Inserir, the audit columns here are written from the entity. An entity
                // loaded through GetPorID keeps its original creator and time. One built from
                // scratch overwrites them with whatever those properties hold.
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = PVConfiguradorTipoNegociacaoDocCobranca.IDUsuarioCadastro;
                oSQL.ParamByName["DATAHORACADASTRO"] = PVConfiguradorTipoNegociacaoDocCobranca.DataHoraCadastro;

                return oSQL.ExecSQL() == 1;
            }
        }
        /// <summary>
        /// Deletes by key. The row count from ExecSQL is discarded, so this method gives the caller
        /// no indication of whether a row existed.
        /// </summary>
        public void Excluir(long IDPVConfiguradorTipoNegociacaoDocCobranca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"DELETE FROM PVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA WHERE IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA = @IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA"] = IDPVConfiguradorTipoNegociacaoDocCobranca;
                oSQL.ExecSQL();
            }
        }
        #endregion
    }
}
