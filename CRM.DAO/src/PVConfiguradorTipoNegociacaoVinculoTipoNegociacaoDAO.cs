/*
 * Reads and writes rows of PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO, each tying a
 * configurator record to a negotiation type together with an ERP key, print layouts and extra
 * order text. Salvar chooses between the private Inserir and Atualizar by first looking the row up
 * through GetPorID, so the caller supplies the ID for both new and existing rows. The synchronous
 * list reader and the non-smart branch of the async one share the hand-written builder
 * PreparaSQLgetListaIDPVConfiguradorTipoNegociacao. When Contexto.Instance.ContextoSmart() is
 * true, the async reader uses a query built from entity expressions instead. Each method opens its
 * own ISQLQuery on the DAO's TransactionDB and disposes it before returning.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// The base AbstractDAO holds TransactionDB and the query helpers called unqualified below:
    /// GetCamposConsulta, GetCondicaoConsulta, GetFieldsConsulta, GetJoinsConsulta and
    /// GetFieldsQueryConsulta.
    /// </summary>
    public class PVConfiguradorTipoNegociacaoVinculoTipoNegociacaoDAO : AbstractDAO<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>
    {
        /// <summary>
        /// Both arguments default to null and are handed unchanged to AbstractDAO.
        /// </summary>
        public PVConfiguradorTipoNegociacaoVinculoTipoNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
                                                                      base(TransactionDB, Controller) { }

        /// <summary>
        /// Upsert keyed on IDPVConfiguradorTipoNegociacaoVinculoTipoNegociacao. If a row with that
        /// ID exists, the entity goes to UPDATE; if not, it is INSERTed with that same ID, so the
        /// ID must be set before the call. The bool from Inserir or Atualizar is not passed back to
        /// the caller.
        /// </summary>
        public void Salvar(PVConfiguradorTipoNegociacaoVinculoTipoNegociacao PVConfiguradorTipoNegociacaoVincTipoNegoc)
        {
            // The lookup and the write run as two separate queries, and the row read here is used
            // only for its null check.
            PVConfiguradorTipoNegociacaoVinculoTipoNegociacao PVConfiguradorTipoNegociacaoVincTipoNegocExistente =
              GetPorID(PVConfiguradorTipoNegociacaoVincTipoNegoc.IDPVConfiguradorTipoNegociacaoVinculoTipoNegociacao);

            if (PVConfiguradorTipoNegociacaoVincTipoNegocExistente == null)
                Inserir(PVConfiguradorTipoNegociacaoVincTipoNegoc);
            else
                Atualizar(PVConfiguradorTipoNegociacaoVincTipoNegoc);
        }

        /// <summary>
        /// Reads one row by its primary ID without joins, so the type description and user name
        /// stay unset on the result. The result is null when no row matches.
        /// </summary>
        public PVConfiguradorTipoNegociacaoVinculoTipoNegociacao GetPorID(long IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO,	                                
	                                IDPVCONFIGURADORTIPONEGOCIACAO,
	                                IDPVTIPODENEGOCIACAO,
	                                IDUSUARIOCADASTRO,
	                                DATAHORACADASTRO,
                                    CHAVEERP,
                                    LAYOUTIMPRESSAOPEDIDO,
                                    LAYOUTIMPRESSAOPEDIDOEMPRESA,
                                    INFORMACAOADICIONALPEDIDO
                                FROM
	                                PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO
                                WHERE
	                                IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO"] = IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO;
                return oSQL.OpenFirstOrDefault<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>();
            }
        }
        /// <summary>
        /// Finds a link that ties the given negotiation type to any configurator other than the one
        /// passed in, so a non-null result means the type is linked elsewhere. Example: type 5 is
        /// linked to configurators 1 and 2. Calling with (5, 1) returns the configurator 2 row,
        /// while (5, 3) returns whichever of the two rows comes first, as there is no ORDER BY.
        /// </summary>
        public PVConfiguradorTipoNegociacaoVinculoTipoNegociacao GetParaOutraConfiguracaoPorIDTipoNegociacao(long IDPVTIPODENEGOCIACAO, long IDPVCONFIGURADORTIPONEGOCIACAO)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The inner joins drop links whose type or configurator row is absent. The type's
                // description comes back aliased DESCRICAOTIPODENEGOCIACAO, and neither CHAVEERP
                // nor LAYOUTIMPRESSAOPEDIDOEMPRESA is selected.
                oSQL.SQL = @"SELECT PCTNVTN.IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO,	                                
	                                PCTNVTN.IDPVCONFIGURADORTIPONEGOCIACAO,
	                                PCTNVTN.IDPVTIPODENEGOCIACAO,
                                    PTN.DESCRICAO AS DESCRICAOTIPODENEGOCIACAO,
	                                PCTNVTN.IDUSUARIOCADASTRO,
	                                PCTNVTN.DATAHORACADASTRO,
                                    PCTNVTN.LAYOUTIMPRESSAOPEDIDO,
                                    PCTNVTN.INFORMACAOADICIONALPEDIDO
                                FROM
	                                PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO PCTNVTN
                                INNER JOIN PVTIPODENEGOCIACAO PTN ON PTN.IDPVTIPODENEGOCIACAO = PCTNVTN.IDPVTIPODENEGOCIACAO
                                INNER JOIN PVCONFIGURADORTIPONEGOCIACAO PCTN ON PCTN.IDPVCONFIGURADORTIPONEGOCIACAO = PCTNVTN.IDPVCONFIGURADORTIPONEGOCIACAO
                                WHERE
	                                PTN.IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO AND
                                    PCTN.IDPVCONFIGURADORTIPONEGOCIACAO != @IDPVCONFIGURADORTIPONEGOCIACAO";

                oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTIPODENEGOCIACAO;
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = IDPVCONFIGURADORTIPONEGOCIACAO;
                return oSQL.OpenFirstOrDefault<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>();
            }
        }

        /// <summary>
        /// Synchronous list of the links for one configurator, always built with the hand-written
        /// SQL, whatever the context.
        /// </summary>
        public List<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao> getListaIDPVConfiguradorTipoNegociacao(long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLgetListaIDPVConfiguradorTipoNegociacao(IDPVConfiguradorTipoNegociacao, oSQL);
                return oSQL.Open<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>();
            }
        }
        /// <summary>
        /// Both branches filter on the configurator ID but select different columns. Only the
        /// hand-written SQL returns DATAHORACADASTRO and LAYOUTIMPRESSAOPEDIDOEMPRESA, so rows from
        /// the smart branch lack those values.
        /// </summary>
        public async Task<List<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>> GetListaIDPVConfiguradorTipoNegociacaoAsync(long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                if (Contexto.Instance.ContextoSmart())
                {
                    // The builder is awaited before OpenAsync, because oSQL.SQL is assigned only
                    // once the awaited field and join text is ready.
                    await PreparaSQLgetNewListaIDPVConfiguradorTipoNegociacao(IDPVConfiguradorTipoNegociacao, oSQL);
                    return await oSQL.OpenAsync<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>(true);
                }
                else
                {
                    PreparaSQLgetListaIDPVConfiguradorTipoNegociacao(IDPVConfiguradorTipoNegociacao, oSQL);
                    return await oSQL.OpenAsync<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao>();
                }
            }
        }

        /// <summary>
        /// Builds the SQL from lambdas. The field list includes navigation paths into the
        /// registering user, the configurator and the negotiation type, and whatever
        /// GetJoinsConsulta returns for those fields is placed right after FROM.
        /// </summary>
        private async Task PreparaSQLgetNewListaIDPVConfiguradorTipoNegociacao(long IDPVConfiguradorTipoNegociacao, ISQLQuery oSQL)
        {
            Expression<Func<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao, object>>[] camposConsulta = GetCamposConsulta(
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.IDPVConfiguradorTipoNegociacaoVinculoTipoNegociacao,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.IDPVConfiguradorTipoNegociacao,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.IDPVTipoDeNegociacao,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.IDUsuarioCadastro,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.LayoutImpressaoPedido,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.InformacaoAdicionalPedido,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.UsuarioCadastroEntidade.Nome,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.PVConfiguradorTipoNegociacaoEntidade.IDPVConfiguradorTipoNegociacao,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.PVTipoDeNegociacaoEntidade.Descricao
                );

            // Filters through the PVConfiguradorTipoNegociacaoEntidade navigation path rather than
            // the link's own IDPVConfiguradorTipoNegociacao property. The ID is captured in the
            // lambda, not bound here.
            Expression<Func<PVConfiguradorTipoNegociacaoVinculoTipoNegociacao, object>> condicaoConsulta = GetCondicaoConsulta(
                s => s.PVConfiguradorTipoNegociacaoEntidade.IDPVConfiguradorTipoNegociacao == IDPVConfiguradorTipoNegociacao);

            // GetFieldsQueryConsulta receives oSQL, so any parameter for the captured ID is bound
            // there while the WHERE text is produced.
            oSQL.SQL = $"SELECT {await GetFieldsConsulta(camposConsulta)}\r\n " +
                              $"FROM PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO\r\n " +
                              $" {await GetJoinsConsulta(camposConsulta)} \r\n  " +
                              $" WHERE {GetFieldsQueryConsulta(condicaoConsulta, oSQL)}";

        }


        /// <summary>
        /// Static, and takes the query to fill rather than opening one. The LEFT JOIN to USUARIO
        /// keeps links whose registering user is missing, with NOMEUSUARIO then null. The two INNER
        /// JOINs drop links whose configurator or negotiation type row is absent.
        /// </summary>
        private static void PreparaSQLgetListaIDPVConfiguradorTipoNegociacao(long IDPVConfiguradorTipoNegociacao, ISQLQuery oSQL)
        {
            oSQL.SQL =
              @"SELECT PCTNVTN.IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO,		
		                            PCTNVTN.IDPVCONFIGURADORTIPONEGOCIACAO,
		                            PCTNVTN.IDPVTIPODENEGOCIACAO,
		                            PTN.DESCRICAO AS DESCRICAOTIPONEGOCIACAO,
		                            PCTNVTN.IDUSUARIOCADASTRO,
		                            PCTNVTN.DATAHORACADASTRO, 
		                            U.NOME AS NOMEUSUARIO,
                                    PCTNVTN.LAYOUTIMPRESSAOPEDIDO,
                                    PCTNVTN.INFORMACAOADICIONALPEDIDO,
                                    PCTNVTN.LAYOUTIMPRESSAOPEDIDOEMPRESA
                              FROM PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO PCTNVTN		
                         LEFT JOIN USUARIO U ON U.IDUSUARIO = PCTNVTN.IDUSUARIOCADASTRO		
                        INNER JOIN PVCONFIGURADORTIPONEGOCIACAO PCTN ON PCTN.IDPVCONFIGURADORTIPONEGOCIACAO = PCTNVTN.IDPVCONFIGURADORTIPONEGOCIACAO
                        INNER JOIN PVTIPODENEGOCIACAO PTN ON PTN.IDPVTIPODENEGOCIACAO = PCTNVTN.IDPVTIPODENEGOCIACAO
                             WHERE PCTN.IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO";
            // The parameter is bound here, so callers only have to open the query.
            oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = IDPVConfiguradorTipoNegociacao;
        }
        /// <summary>
        /// Writes a new row with the entity's own ID, since no ID is generated here. The
        /// registering user and timestamp come from Contexto.Instance, not from the entity's
        /// IDUsuarioCadastro and DataHoraCadastro. Returns true only when exactly one row was
        /// inserted.
        /// </summary>
        private bool Inserir(PVConfiguradorTipoNegociacaoVinculoTipoNegociacao PVConfiguradorTipoNegociacaoVincTipoNegoc)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
                        @"INSERT
	                                INTO PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO (IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO,						
															                    	                    IDPVCONFIGURADORTIPONEGOCIACAO,
		                                                                                    IDPVTIPODENEGOCIACAO,
		                                                                                    CHAVEERP,
		                                                                                    IDUSUARIOCADASTRO,
		                                                                                    DATAHORACADASTRO,
                                                                                            LAYOUTIMPRESSAOPEDIDO,
                                                                                            LAYOUTIMPRESSAOPEDIDOEMPRESA,
                                                                                            INFORMACAOADICIONALPEDIDO)
	                              VALUES (@IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO,
	                                      @IDPVCONFIGURADORTIPONEGOCIACAO,
	                                      @IDPVTIPODENEGOCIACAO,	                                                                 
	                                      @CHAVEERP,
	                                      @IDUSUARIOCADASTRO,
                                          @DATAHORACADASTRO,
                                          @LAYOUTIMPRESSAOPEDIDO,
                                          @LAYOUTIMPRESSAOPEDIDOEMPRESA,
                                          @INFORMACAOADICIONALPEDIDO)";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.IDPVConfiguradorTipoNegociacaoVinculoTipoNegociacao;
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.IDPVConfiguradorTipoNegociacao;
                oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.IDPVTipoDeNegociacao;
                oSQL.ParamByName["CHAVEERP"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.ChaveErp;
                oSQL.ParamByName["LAYOUTIMPRESSAOPEDIDO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.LayoutImpressaoPedido;
                oSQL.ParamByName["LAYOUTIMPRESSAOPEDIDOEMPRESA"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.LayoutImpressaoPedidoEmpresa;
                oSQL.ParamByName["INFORMACAOADICIONALPEDIDO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.InformacaoAdicionalPedido;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["DATAHORACADASTRO"] = Contexto.Instance.DataHoraAtual;

                return oSQL.ExecSQL() == 1;
            }
        }
        /// <summary>
        /// Overwrites every column except the primary ID. Unlike Inserir, the registering user and
        /// timestamp come from the entity, so they must already be filled, typically from a prior
        /// read. Returns true only when exactly one row matched the ID.
        /// </summary>
        private bool Atualizar(PVConfiguradorTipoNegociacaoVinculoTipoNegociacao PVConfiguradorTipoNegociacaoVincTipoNegoc)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
                      @"UPDATE PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO
                                     SET IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO,
		                                 IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO,
                                         CHAVEERP = @CHAVEERP,
		                                 IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO,
                                         DATAHORACADASTRO = @DATAHORACADASTRO,
                                         LAYOUTIMPRESSAOPEDIDO = @LAYOUTIMPRESSAOPEDIDO,
                                         LAYOUTIMPRESSAOPEDIDOEMPRESA = @LAYOUTIMPRESSAOPEDIDOEMPRESA,
                                         INFORMACAOADICIONALPEDIDO = @INFORMACAOADICIONALPEDIDO
                                  WHERE IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO";

                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.IDPVConfiguradorTipoNegociacaoVinculoTipoNegociacao;
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.IDPVConfiguradorTipoNegociacao;
                oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.IDPVTipoDeNegociacao;
                oSQL.ParamByName["CHAVEERP"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.ChaveErp;
                oSQL.ParamByName["LAYOUTIMPRESSAOPEDIDO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.LayoutImpressaoPedido;
                oSQL.ParamByName["INFORMACAOADICIONALPEDIDO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.InformacaoAdicionalPedido;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.IDUsuarioCadastro;
                oSQL.ParamByName["DATAHORACADASTRO"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.DataHoraCadastro;
                // Parameters are bound by name, so their order need not follow the SET list.
                oSQL.ParamByName["LAYOUTIMPRESSAOPEDIDOEMPRESA"] = PVConfiguradorTipoNegociacaoVincTipoNegoc.LayoutImpressaoPedidoEmpresa;


                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// The argument is matched against the link's primary ID column, so at most one row is
        /// removed.
        /// </summary>
        public void Excluir(long IDPVTIPODENEGOCIACAO)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"DELETE FROM PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO WHERE IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO";
                oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO"] = IDPVTIPODENEGOCIACAO;

                // The affected row count is discarded, so an ID with no matching row is not
                // signalled by this method.
                oSQL.ExecSQL();
            }
        }
    }
}
