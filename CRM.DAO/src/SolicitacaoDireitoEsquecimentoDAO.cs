/*
 * Gives data access for right-to-be-forgotten requests, using status 1 as pending, as the PENDENTE
 * parameter shows. Plain lookup, saving and removal go through AbstractDAO. Handwritten queries
 * list requests, check for a pending request on a CPF, list the users who filed pending requests,
 * and build the approval listing. Both the approval listing and the single-request loader join to
 * LGPDBLOQUEIOETAPA and REGRAETAPA to expose the step order as ETAPA. All queries run on query
 * objects bound to the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SolicitacaoDireitoEsquecimentoDAO : AbstractDAO<SolicitacaoDireitoEsquecimento>
    {
        public SolicitacaoDireitoEsquecimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public SolicitacaoDireitoEsquecimento Get(long IDSolicitacaoDireitoEsquecimento)
        {
            return this.GetGeneric(IDSolicitacaoDireitoEsquecimento);
        }

        public async Task<SolicitacaoDireitoEsquecimento> GetAsync(long IDSolicitacaoDireitoEsquecimento)
        {
            return await this.GetGenericAsync(IDSolicitacaoDireitoEsquecimento);
        }

        public void Salvar(SolicitacaoDireitoEsquecimento SolicitacaoDireitoEsquecimento)
        {
            this.SaveChanges(SolicitacaoDireitoEsquecimento);
        }

        public async Task SalvarAsync(SolicitacaoDireitoEsquecimento SolicitacaoDireitoEsquecimento)
        {
            await this.SaveChangesAsync(SolicitacaoDireitoEsquecimento);
        }

        public void Remover(long IDSolicitacaoDireitoEsquecimento)
        {
            this.Remove(IDSolicitacaoDireitoEsquecimento);
        }

        /// <summary>
        /// Returns requests with STATUS 1 or 3, with all persistable columns.
        /// </summary>
        public List<SolicitacaoDireitoEsquecimento> GetList()
        {
            using (var PSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM SOLICITACAODIREITOESQUECIMENTO
                              WHERE STATUS IN (1, 3)";
                return PSQL.Open<SolicitacaoDireitoEsquecimento>();
            }
        }

        /// <summary>
        /// True when at least one pending request exists for exactly this CPF string. It loads the
        /// matching rows and counts them rather than running a COUNT.
        /// </summary>
        public bool SolicitacaoCPFPendente(string CPF)
        {
            using (var PSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM SOLICITACAODIREITOESQUECIMENTO
                                WHERE CPF = @CPF AND STATUS = 1";
                PSQL.ParamByName["CPF"] = CPF;
                return PSQL.Open<SolicitacaoDireitoEsquecimento>().Count>0;
            }
        }

        /// <summary>
        /// Lists users who filed at least one pending request, labelled as name (login). DISTINCT
        /// keeps a user with several pending requests to one row. Filtro must not be null, since
        /// Trim is called on it.
        /// </summary>
        public List<ContainerUsuarioDireitoEsquecimento> GetConsultores(string Filtro="")
        {
            using (var PSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO, 
                                U.NOME || ' (' ||  U.LOGIN || ')'  AS DESCRICAOUSUARIO
                            FROM USUARIO U
                            INNER JOIN SOLICITACAODIREITOESQUECIMENTO 
                                ON (U.IDUSUARIO = SOLICITACAODIREITOESQUECIMENTO.IDUSUARIOSOLICITACAO)
                            WHERE (UPPER(U.NOME) LIKE @FILTRO OR UPPER(U.LOGIN) LIKE @FILTRO)
                            AND SOLICITACAODIREITOESQUECIMENTO.STATUS = @PENDENTE                         
                            ORDER BY DESCRICAOUSUARIO";
                // The filter is trimmed, uppercased and wrapped in wildcards: " ana " becomes
                // "%ANA%". The default empty filter becomes "%%", which matches every non-null
                // name or login.
                PSQL.ParamByName["FILTRO"] = "%" + Filtro.Trim().ToUpper() + "%";
                PSQL.ParamByName["PENDENTE"] = 1;                
                return PSQL.Open<ContainerUsuarioDireitoEsquecimento>();
            }
        }

        /// <summary>
        /// Lists pending requests for approval, one row per step link in LGPDBLOQUEIOETAPA. A
        /// request with no step row is omitted; one with several steps appears several times. Both
        /// filters are optional, but FiltroCPF must not be null because it is trimmed.
        /// </summary>
        public List<ContainerListagemAprovacaoSolicitacaoDireitoEsquecimento> GetListagemAprovacaoSolicitacaoDireitoEsquecimento(long? FiltroIDConsultor, string FiltroCPF)
        {
            using (var PSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PSQL.SQL = @"SELECT SDE.IDSOLICITACAODIREITOESQUECIMENTO,
                                SDE.CODIGO,
                                U.NOME || ' (' ||  U.LOGIN || ')' AS CONSULTOR,
                                SDE.CPF,
                                SDE.DATAHORASOLICITACAO,
                                RE.ORDEM AS ETAPA
                            FROM SOLICITACAODIREITOESQUECIMENTO SDE
			                    INNER JOIN USUARIO U ON (SDE.IDUSUARIOSOLICITACAO = U.IDUSUARIO)
                                INNER JOIN LGPDBLOQUEIOETAPA LBE ON LBE.IDSOLICITACAODIREITOESQUECIMENTO = SDE.IDSOLICITACAODIREITOESQUECIMENTO
                                INNER JOIN REGRAETAPA RE ON RE.IDREGRAETAPA = LBE.IDREGRAETAPA
                            WHERE SDE.STATUS = @PENDENTE";
                PSQL.ParamByName["PENDENTE"] = 1;
                // A null consultant id leaves the list unfiltered by user; otherwise only requests
                // filed by that user remain.
                if (FiltroIDConsultor!=null)
                {
                    PSQL.SQL += " AND U.IDUSUARIO = @FILTROIDCONSULTOR";
                    PSQL.ParamByName["FILTROIDCONSULTOR"] = FiltroIDConsultor;
                }

                // An empty or whitespace-only CPF adds no filter; otherwise the trimmed value must
                // match SDE.CPF exactly.
                if (!string.IsNullOrEmpty(FiltroCPF.Trim()))
                {
                    PSQL.SQL += " AND SDE.CPF = @FILTROCPF";
                    PSQL.ParamByName["FILTROCPF"] = FiltroCPF.Trim();
                }
                return PSQL.Open<ContainerListagemAprovacaoSolicitacaoDireitoEsquecimento>();
            }
        }

        /// <summary>
        /// Loads one request with ETAPA taken from REGRAETAPA.ORDEM. A request with no step link
        /// returns null because of the inner joins. If it has several, only the first row is
        /// returned.
        /// </summary>
        public SolicitacaoDireitoEsquecimento GetSolicitacaoDireitoComEtapa(long IDSolicitacao)
        {
            using (var PSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PSQL.SQL = @"SELECT SDE.IDSOLICITACAODIREITOESQUECIMENTO,
                                     SDE.CODIGO,
                                     SDE.CPF,
                                     SDE.STATUS,
                                     SDE.IDUSUARIOSOLICITACAO,
                                     RE.ORDEM AS ETAPA
                            FROM SOLICITACAODIREITOESQUECIMENTO SDE
                                INNER JOIN LGPDBLOQUEIOETAPA LBE ON LBE.IDSOLICITACAODIREITOESQUECIMENTO = SDE.IDSOLICITACAODIREITOESQUECIMENTO
                                INNER JOIN REGRAETAPA RE ON RE.IDREGRAETAPA = LBE.IDREGRAETAPA
                            WHERE SDE.IDSOLICITACAODIREITOESQUECIMENTO = @IDSOLICITACAO";
                PSQL.ParamByName["IDSOLICITACAO"] = IDSolicitacao;
                return PSQL.OpenFirstOrDefault<SolicitacaoDireitoEsquecimento>();
            }
        }
    }
}
