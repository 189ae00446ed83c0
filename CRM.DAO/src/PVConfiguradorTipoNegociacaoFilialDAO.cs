/*
 * Reads and writes rows of PVCONFIGURADORTIPONEGOCIACAOFILIAL, each tying an IDFILIAL to a
 * PVCONFIGURADORTIPONEGOCIACAO row. Salvar looks the row up by key through GetPorID, then inserts
 * or updates it with the private Inserir or Atualizar, so the entity's key must be set first. The
 * read queries also bring the registering user's name through a LEFT JOIN on USUARIO.
 * GetParaOutraConfiguracaoPorIDFilial reports whether a filial is already linked to a different
 * configurator. Each method opens and disposes its own ISQLQuery over the TransactionDB kept by
 * the base class.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using CRM.Entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVConfiguradorTipoNegociacaoFilialDAO : AbstractDAO<PVConfiguradorTipoNegociacaoFilial>
    {
        #region Constructor
        /// <summary>
        /// Both arguments default to null and are only handed to AbstractDAO, which holds the
        /// TransactionDB used by every query below.
        /// </summary>
        public PVConfiguradorTipoNegociacaoFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : 
            base(TransactionDB, Controller)
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// Works as an upsert keyed by IDPVConfiguradorTipoNegociacaoFilial. A null from GetPorID
        /// selects Inserir and anything else selects Atualizar. The lookup and the write are
        /// separate statements, and the bool returned by the write is not passed back to the
        /// caller.
        /// </summary>
        public void Salvar(PVConfiguradorTipoNegociacaoFilial PVConfiguradorTipoNegociacaoFilial)
        {
            if (GetPorID(PVConfiguradorTipoNegociacaoFilial.IDPVConfiguradorTipoNegociacaoFilial) == null)
            {
                Inserir(PVConfiguradorTipoNegociacaoFilial);
            }
            else
            {
                Atualizar(PVConfiguradorTipoNegociacaoFilial);
            }
        }

        /// <summary>
        /// Returns the row with this key, or null when none is found. The LEFT JOIN keeps the row
        /// when IDUSUARIOCADASTRO has no USUARIO match, leaving NOMEUSUARIO null. The inner JOIN on
        /// PVCONFIGURADORTIPONEGOCIACAO drops the row when its parent row is absent. NOMEFILIAL is
        /// not selected here, unlike in GetParaOutraConfiguracaoPorIDFilial.
        /// </summary>
        public PVConfiguradorTipoNegociacaoFilial GetPorID(long IDPVConfiguradorTipoNegociacaoFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PCTNF.IDPVCONFIGURADORTIPONEGOCIACAOFILIAL,		                            
		                            PCTNF.IDFILIAL,		                            
		                            PCTNF.IDPVCONFIGURADORTIPONEGOCIACAO,
		                            PCTNF.CHAVEERP,
		                            PCTNF.IDUSUARIOCADASTRO,
		                            PCTNF.DATAHORACADASTRO,
		                            U.NOME AS NOMEUSUARIO
                               FROM PVCONFIGURADORTIPONEGOCIACAOFILIAL PCTNF		                            
                          LEFT JOIN USUARIO U ON U.IDUSUARIO = PCTNF.IDUSUARIOCADASTRO
                               JOIN PVCONFIGURADORTIPONEGOCIACAO PCTN ON PCTN.IDPVCONFIGURADORTIPONEGOCIACAO =  PCTNF.IDPVCONFIGURADORTIPONEGOCIACAO                               
                              WHERE PCTNF.IDPVCONFIGURADORTIPONEGOCIACAOFILIAL = @IDPVCONFIGURADORTIPONEGOCIACAOFILIAL";
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAOFILIAL"] = IDPVConfiguradorTipoNegociacaoFilial;
                return oSQL.OpenFirstOrDefault<PVConfiguradorTipoNegociacaoFilial>();
            }
        }

        /// <summary>
        /// Lists the filial links of one configurator. It shares its SQL with the async overload
        /// through PreparaSQLgetListaIDPVConfiguradorTipoNegociacao, so both return the same rows.
        /// </summary>
        public List<PVConfiguradorTipoNegociacaoFilial> getListaIDPVConfiguradorTipoNegociacao(long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLgetListaIDPVConfiguradorTipoNegociacao(IDPVConfiguradorTipoNegociacao, oSQL);
                return oSQL.Open<PVConfiguradorTipoNegociacaoFilial>();
            }
        }
        public async Task<List<PVConfiguradorTipoNegociacaoFilial>> getListaIDPVConfiguradorTipoNegociacaoAsync(long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLgetListaIDPVConfiguradorTipoNegociacao(IDPVConfiguradorTipoNegociacao, oSQL);
                // The query is disposed only after the awaited OpenAsync completes, because the
                // await sits inside the using block.
                return await oSQL.OpenAsync<PVConfiguradorTipoNegociacaoFilial>();
            }
        }

        /// <summary>
        /// Only sets the SQL text and its parameter; execution is left to the caller. Filtering on
        /// PCTN's key through the join picks the same rows as filtering PCTNF directly, except that
        /// links whose parent configurator row is missing are excluded.
        /// </summary>
        private static void PreparaSQLgetListaIDPVConfiguradorTipoNegociacao(long IDPVConfiguradorTipoNegociacao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT PCTNF.IDPVCONFIGURADORTIPONEGOCIACAOFILIAL,
		                            PCTNF.IDFILIAL,
		                            PCTNF.IDPVCONFIGURADORTIPONEGOCIACAO,
		                            PCTNF.CHAVEERP,
		                            PCTNF.IDUSUARIOCADASTRO,
		                            PCTNF.DATAHORACADASTRO,
		                            U.NOME AS NOMEUSUARIO
                               FROM PVCONFIGURADORTIPONEGOCIACAOFILIAL PCTNF
                          LEFT JOIN USUARIO U ON U.IDUSUARIO = PCTNF.IDUSUARIOCADASTRO
                               JOIN PVCONFIGURADORTIPONEGOCIACAO PCTN ON PCTN.IDPVCONFIGURADORTIPONEGOCIACAO =  PCTNF.IDPVCONFIGURADORTIPONEGOCIACAO
                              WHERE PCTN.IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO";

            oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = IDPVConfiguradorTipoNegociacao;
        }


        /// <summary>
        /// Inserts with the key the caller put on the entity; nothing here generates it. Returns
        /// true only when exactly one row was affected.
        /// </summary>
        private bool Inserir(PVConfiguradorTipoNegociacaoFilial PVConfiguradorTipoNegociacaoFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"INSERT
	                                INTO PVCONFIGURADORTIPONEGOCIACAOFILIAL (IDPVCONFIGURADORTIPONEGOCIACAOFILIAL,		
									                                	     IDFILIAL,
		                                                                     IDPVCONFIGURADORTIPONEGOCIACAO,
		                                                                     CHAVEERP,
		                                                                     IDUSUARIOCADASTRO,
		                                                                     DATAHORACADASTRO)
	                              VALUES (@IDPVCONFIGURADORTIPONEGOCIACAOFILIAL,
	                                      @IDFILIAL,
	                                      @IDPVCONFIGURADORTIPONEGOCIACAO,	                                                                 
	                                      @CHAVEERP,
	                                      @IDUSUARIOCADASTRO,
                                          @DATAHORACADASTRO)";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAOFILIAL"] = PVConfiguradorTipoNegociacaoFilial.IDPVConfiguradorTipoNegociacaoFilial;
                oSQL.ParamByName["IDFILIAL"] = PVConfiguradorTipoNegociacaoFilial.IDFilial;
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = PVConfiguradorTipoNegociacaoFilial.IDPVConfiguradorTipoNegociacao;
                oSQL.ParamByName["CHAVEERP"] = PVConfiguradorTipoNegociacaoFilial.ChaveErp;
                // The audit columns come from Contexto.Instance (current user and time), so values
                // set on the entity for them are ignored on insert.
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["DATAHORACADASTRO"] = Contexto.Instance.DataHoraAtual;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Rewrites every non-key column of the row with the entity's key. Returns true only when
        /// exactly one row changed.
        /// </summary>
        private bool Atualizar(PVConfiguradorTipoNegociacaoFilial PVConfiguradorTipoNegociacaoFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"UPDATE PVCONFIGURADORTIPONEGOCIACAOFILIAL
                                     SET IDFILIAL = @IDFILIAL,	                                                                                                	 
		                                 IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO,                        		                                
                                         CHAVEERP = @CHAVEERP,
		                                 IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO,
                                         DATAHORACADASTRO = @DATAHORACADASTRO
                                  WHERE IDPVCONFIGURADORTIPONEGOCIACAOFILIAL = @IDPVCONFIGURADORTIPONEGOCIACAOFILIAL";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAOFILIAL"] = PVConfiguradorTipoNegociacaoFilial.IDPVConfiguradorTipoNegociacaoFilial;
                oSQL.ParamByName["IDFILIAL"] = PVConfiguradorTipoNegociacaoFilial.IDFilial;
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = PVConfiguradorTipoNegociacaoFilial.IDPVConfiguradorTipoNegociacao;
                oSQL.ParamByName["CHAVEERP"] = PVConfiguradorTipoNegociacaoFilial.ChaveErp;
                // Here the audit columns come from the entity, not Contexto. An entity read with
                // GetPorID keeps its original creator and time, while a newly built one overwrites
                // them with whatever it holds.
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = PVConfiguradorTipoNegociacaoFilial.IDUsuarioCadastro;
                oSQL.ParamByName["DATAHORACADASTRO"] = PVConfiguradorTipoNegociacaoFilial.DataHoraCadastro;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Finds a link of IDFILIAL that belongs to any configurator other than
        /// IDPVCONFIGURADORTIPONEGOCIACAO, or null when no other configurator uses that filial.
        /// Example: filial 7 is linked to configurators 3 and 5. Called with (3, 7) it returns
        /// configurator 5's row; called with (3, 8) it returns null. With several other
        /// configurators only one row comes back, and with no ORDER BY which one is not fixed.
        /// </summary>
        public PVConfiguradorTipoNegociacaoFilial GetParaOutraConfiguracaoPorIDFilial(long IDPVCONFIGURADORTIPONEGOCIACAO, long IDFILIAL)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // NOMEFILIAL is LOCAL.DESCRICAO reached through FILIAL.IDLOCAL. These inner joins
                // skip links whose FILIAL or LOCAL row is missing.
                oSQL.SQL = @"SELECT PCTNF.IDPVCONFIGURADORTIPONEGOCIACAOFILIAL,		                            
		                            PCTNF.IDFILIAL,
		                            LO.DESCRICAO AS NOMEFILIAL,
		                            PCTNF.IDPVCONFIGURADORTIPONEGOCIACAO,
		                            PCTNF.CHAVEERP,
		                            PCTNF.IDUSUARIOCADASTRO,
		                            PCTNF.DATAHORACADASTRO,
		                            U.NOME AS NOMEUSUARIO
                               FROM PVCONFIGURADORTIPONEGOCIACAOFILIAL PCTNF		                            
                          LEFT JOIN USUARIO U ON U.IDUSUARIO = PCTNF.IDUSUARIOCADASTRO                               
                               JOIN PVCONFIGURADORTIPONEGOCIACAO PCTN ON PCTN.IDPVCONFIGURADORTIPONEGOCIACAO =  PCTNF.IDPVCONFIGURADORTIPONEGOCIACAO
                               JOIN FILIAL FI ON FI.IDFILIAL = PCTNF.IDFILIAL
                               JOIN LOCAL LO ON LO.IDLOCAL = FI.IDLOCAL
                              WHERE PCTNF.IDFILIAL = @IDFILIAL AND
                                    PCTN.IDPVCONFIGURADORTIPONEGOCIACAO != @IDPVCONFIGURADORTIPONEGOCIACAO";
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = IDPVCONFIGURADORTIPONEGOCIACAO;
                oSQL.ParamByName["IDFILIAL"] = IDFILIAL;
                return oSQL.OpenFirstOrDefault<PVConfiguradorTipoNegociacaoFilial>();
            }
        }

        /// <summary>
        /// Deletes by key and discards the row count from ExecSQL, so the caller learns nothing
        /// about whether a row existed.
        /// </summary>
        public void Excluir(long IDPVConfiguradorTipoNegociacaoFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"DELETE FROM PVCONFIGURADORTIPONEGOCIACAOFILIAL WHERE IDPVCONFIGURADORTIPONEGOCIACAOFILIAL = @IDPVCONFIGURADORTIPONEGOCIACAOFILIAL";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAOFILIAL"] = IDPVConfiguradorTipoNegociacaoFilial;
                oSQL.ExecSQL();
            }
        }
        #endregion
    }
}
