/*
 * Persists and queries PVCONFIGURADORTIPONEGOCIACAO, a negotiation-type configuration scoped to
 * the current business group. Saving fills the group, user and timestamp from Contexto only for
 * records that do not exist yet, then hands the entity to the base class's SaveChanges. Three
 * lookups find a configuration at different levels of specificity, using the link tables for
 * negotiation types and branches: type plus branch, type with no branch, and neither. The
 * single-record and list reads join the currency and user tables for display columns. GetNewAsync
 * builds its field list and joins from expressions instead.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Informações e operações acessível pelo sistema para a tabela PVCONFIGURADORTIPONEGOCIACAO.
    /// </summary>
    public class PVConfiguradorTipoNegociacaoDAO : AbstractDAO<PVConfiguradorTipoNegociacao>
    {
        /// <summary>
        /// Construtor da classe PVConfiguradorTipoNegociacaoDAO.
        /// </summary>
        /// <param name="TransactionDB">Transação de acesso ao banco de dados.</param>
        public PVConfiguradorTipoNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Método que salva os dados de um PVConfiguradorTipoNegociacao.
        /// </summary>
        /// <param name="PVConfiguradorTipoNegociacao"></param>
        public void Salvar(PVConfiguradorTipoNegociacao PVConfiguradorTipoNegociacao)
        {
            // Audit fields are stamped only when GetGenericExists reports the record as new.
            // Updates keep their original group, user and registration time.
            if (!GetGenericExists(PVConfiguradorTipoNegociacao))
            {
                PVConfiguradorTipoNegociacao.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                PVConfiguradorTipoNegociacao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                PVConfiguradorTipoNegociacao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(PVConfiguradorTipoNegociacao);
        }

        /// <summary>
        /// Método que salva os dados de um PVConfiguradorTipoNegociacao.
        /// </summary>
        /// <param name="PVConfiguradorTipoNegociacao"></param>
        public async Task SalvarAsync(PVConfiguradorTipoNegociacao PVConfiguradorTipoNegociacao)
        {
            // Same rule as Salvar. Only the final save is awaited, and the existence check still
            // runs synchronously.
            if (!GetGenericExists(PVConfiguradorTipoNegociacao))
            {
                PVConfiguradorTipoNegociacao.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                PVConfiguradorTipoNegociacao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                PVConfiguradorTipoNegociacao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(PVConfiguradorTipoNegociacao);
        }

        /// <summary>
        /// Método que retorna um PVConfiguradorTipoNegociacao de acordo com o ID informado.
        /// </summary>
        /// <param name="IDPVConfiguradorTipoNegociacao">ID do PVConfiguradorTipoNegociacao que será buscado.</param>
        /// <returns></returns>
        public PVConfiguradorTipoNegociacao Get(long IDPVConfiguradorTipoNegociacao)
        {
            // Returns the first matching row. The SQL comes from PreparaSQLGet, which is shared
            // with GetAsync.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDPVConfiguradorTipoNegociacao, oSQL);
                return oSQL.OpenFirstOrDefault<PVConfiguradorTipoNegociacao>();
            }
        }

        /// <summary>
        /// Método que retorna um PVConfiguradorTipoNegociacao de acordo com o ID informado de forma assíncrona.
        /// </summary>
        /// <param name="IDPVConfiguradorTipoNegociacao"></param>
        /// <returns></returns>
        public async Task<PVConfiguradorTipoNegociacao> GetAsync(long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDPVConfiguradorTipoNegociacao, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<PVConfiguradorTipoNegociacao>(false);
            }
        }

        /// <summary>
        /// Método que retorna um PVConfiguradorTipoNegociacao de acordo com o ID informado de forma assíncrona.
        /// </summary>
        /// <param name="IDPVConfiguradorTipoNegociacao"></param>
        /// <returns></returns>
        public async Task<PVConfiguradorTipoNegociacao> GetNewAsync(long IDPVConfiguradorTipoNegociacao)
        {
            // PreparaSQLGetNew must be awaited before opening the query, because it assembles the
            // SQL text asynchronously.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                await PreparaSQLGetNew(IDPVConfiguradorTipoNegociacao, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<PVConfiguradorTipoNegociacao>(false);
            }
        }

        /// <summary>
        /// Carrega o script de execução para retorno assíncrono e sincrono do método "Get".
        /// </summary>
        /// <param name="IDPVConfiguradorTipoNegociacao"></param>
        /// <param name="oSQL"></param>
        private void PreparaSQLGet(long IDPVConfiguradorTipoNegociacao, ISQLQuery oSQL)
        {
            // The inner JOIN on PVMOEDA leaves out a configuration whose currency has no match, so
            // Get returns no row for it. The LEFT JOIN on USUARIO keeps the row even when the
            // registering user is missing, with NOMEUSUARIO left empty.
            oSQL.SQL = @"SELECT 
                                PM.DESCRICAO AS DESCRICAOMOEDA,
                                U.NOME AS NOMEUSUARIO,
                                " + GetStringPersistableAttributes("PCTN") + @"
                               FROM PVCONFIGURADORTIPONEGOCIACAO PCTN	
                          LEFT JOIN USUARIO U ON U.IDUSUARIO = PCTN.IDUSUARIOCADASTRO
                               JOIN PVMOEDA PM ON PM.IDPVMOEDA = PCTN.IDPVMOEDA 
                              WHERE PCTN.IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO";
            oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = IDPVConfiguradorTipoNegociacao;
        }

        /// <summary>
        /// Carrega o script de execução do método "GetNewAsync".
        /// </summary>
        /// <param name="IDPVConfiguradorTipoNegociacao"></param>
        /// <param name="oSQL"></param>
        private async Task PreparaSQLGetNew(long IDPVConfiguradorTipoNegociacao, ISQLQuery oSQL)
        {
            // These four expressions name the entity itself, its RegraEntidade, the currency
            // description and the user name. The same array drives both the field list and the
            // joins, so the two stay consistent.
            Expression<System.Func<PVConfiguradorTipoNegociacao, object>>[] camposConsulta = GetCamposConsulta(
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.RegraEntidade,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.PVMoedaEntidade.Descricao,
                PVConfiguradorTipoNegociacaoVinculoTipoNegociacao => PVConfiguradorTipoNegociacaoVinculoTipoNegociacao.UsuarioEntidade.Nome
                );

            // GetFieldsConsulta is awaited before GetJoinsConsulta, following C#'s left-to-right
            // evaluation of the concatenation.
            oSQL.SQL = @"SELECT 
                              " + await GetFieldsConsulta(camposConsulta) + @"
                                FROM PVCONFIGURADORTIPONEGOCIACAO	
                              " + await GetJoinsConsulta(camposConsulta) + @"
                              WHERE IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPONEGOCIACAO";
            oSQL.ParamByName["IDPVCONFIGURADORTIPONEGOCIACAO"] = IDPVConfiguradorTipoNegociacao;
        }

        /// <summary>
        /// Método responsável em retornar a Configuração Tipo negocicação
        /// </summary>
        public async Task<PVConfiguradorTipoNegociacao> GetEspecificoTipoNegociacaoFilialAsync(long IDPVTipoNegociacao, long IDFilial)
        {
            // Finds the configuration linked to both the given negotiation type and the given
            // branch within the current business group. If several rows match, the first is
            // returned.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Both link tables use inner joins, so a row exists only when the configuration
                // has a vinculo row for the type and a branch row for the branch.
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes("PCTN") + @"
                            FROM 
	                            PVCONFIGURADORTIPONEGOCIACAO PCTN
	                            JOIN PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO TNTN
		                            ON TNTN.IDPVCONFIGURADORTIPONEGOCIACAO = PCTN.IDPVCONFIGURADORTIPONEGOCIACAO
	                            JOIN PVCONFIGURADORTIPONEGOCIACAOFILIAL TNFIL
		                            ON TNFIL.IDPVCONFIGURADORTIPONEGOCIACAO = PCTN.IDPVCONFIGURADORTIPONEGOCIACAO
                            WHERE
                                PCTN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                            AND TNTN.IDPVTIPODENEGOCIACAO = @IDPVTIPONEGOCIACAO
	                            AND TNFIL.IDFILIAL = @IDFILIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDPVTIPONEGOCIACAO"] = IDPVTipoNegociacao;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return await oSQL.OpenFirstOrDefaultAsync<PVConfiguradorTipoNegociacao>(false);
            }
        }

        /// <summary>
        /// Método responsável em retornar a Configuração Tipo negocicação
        /// </summary>
        public async Task<PVConfiguradorTipoNegociacao> GetEspecificoTipoNegociacaoSemFilialAsync(long IDPVTipoNegociacao)
        {
            // Finds a configuration linked to the negotiation type that has no branch rows at all,
            // within the current group.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The LEFT JOIN with "TNFIL.IDFILIAL IS NULL" keeps only configurations that have
                // no row in the branch link table.
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes("PCTN") + @"
                            FROM 
	                            PVCONFIGURADORTIPONEGOCIACAO PCTN
	                            JOIN PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO TNTN
		                            ON TNTN.IDPVCONFIGURADORTIPONEGOCIACAO = PCTN.IDPVCONFIGURADORTIPONEGOCIACAO
	                            LEFT JOIN PVCONFIGURADORTIPONEGOCIACAOFILIAL TNFIL
		                            ON TNFIL.IDPVCONFIGURADORTIPONEGOCIACAO = PCTN.IDPVCONFIGURADORTIPONEGOCIACAO
                            WHERE
                                PCTN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                            AND TNTN.IDPVTIPODENEGOCIACAO = @IDPVTIPONEGOCIACAO
	                            AND TNFIL.IDFILIAL IS NULL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDPVTIPONEGOCIACAO"] = IDPVTipoNegociacao;
                return await oSQL.OpenFirstOrDefaultAsync<PVConfiguradorTipoNegociacao>(false);
            }
        }

        /// <summary>
        /// Método responsável em retornar a Configuração Tipo negocicação
        /// </summary>
        public async Task<PVConfiguradorTipoNegociacao> GetEspecificoSemTipoNegociacaoSemFilialAsync()
        {
            // Finds the group's configuration that has neither a negotiation-type link nor a
            // branch link.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Both LEFT JOINs are paired with IS NULL checks, so only configurations absent
                // from both link tables pass.
                oSQL.SQL = @"SELECT 
	                            " + GetStringPersistableAttributes("PCTN") + @"
                            FROM 
	                            PVCONFIGURADORTIPONEGOCIACAO PCTN
	                            LEFT JOIN PVCONFIGURADORTIPONEGOCIACAOVINCULOTIPONEGOCIACAO TNTN
		                            ON TNTN.IDPVCONFIGURADORTIPONEGOCIACAO = PCTN.IDPVCONFIGURADORTIPONEGOCIACAO
	                            LEFT JOIN PVCONFIGURADORTIPONEGOCIACAOFILIAL TNFIL
		                            ON TNFIL.IDPVCONFIGURADORTIPONEGOCIACAO = PCTN.IDPVCONFIGURADORTIPONEGOCIACAO
                            WHERE
                                PCTN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                            AND TNTN.IDPVTIPODENEGOCIACAO IS NULL
	                            AND TNFIL.IDFILIAL IS NULL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return await oSQL.OpenFirstOrDefaultAsync<PVConfiguradorTipoNegociacao>(false);
            }
        }

        /// <summary>
        /// Método que retorna a lista de PVConfiguradorTipoNegociacao.
        /// </summary>
        /// <returns>Lista de PVConfiguradorTipoNegociacao.</returns>
        public List<PVConfiguradorTipoNegociacao> GetListaPVConfiguradorTipoNegociacao(long? IDGrupoEmpresarial = null)
        {
            // The sync and async list methods share
            // PreparaSQLGetListaPVConfiguradorTipoNegociacao, so they filter the same way.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListaPVConfiguradorTipoNegociacao(oSQL, IDGrupoEmpresarial);
                return oSQL.Open<PVConfiguradorTipoNegociacao>();
            }
        }
        /// <summary>
        /// Método que retorna a lista de PVConfiguradorTipoNegociacao de forma assíncrona.
        /// </summary>
        /// <returns>Lista de PVConfiguradorTipoNegociacao assíncrona.</returns>
        public async Task<List<PVConfiguradorTipoNegociacao>> GetListaPVConfiguradorTipoNegociacaoAsync(long? IDGrupoEmpresarial = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListaPVConfiguradorTipoNegociacao(oSQL, IDGrupoEmpresarial);
                return await oSQL.OpenAsync<PVConfiguradorTipoNegociacao>(false);
            }
        }

        /// <summary>
        /// Carrega o script de execução para retorno assíncrono e sincrono do método "GetListaPVConfiguradorTipoNegociacao".
        /// </summary>
        /// <param name="oSQL"></param>
        private void PreparaSQLGetListaPVConfiguradorTipoNegociacao(ISQLQuery oSQL, long? IDGrupoEmpresarial = null)
        {
            // As in PreparaSQLGet, the inner currency join drops configurations without a matching
            // PVMOEDA row. The user join is optional.
            oSQL.SQL = @"SELECT
                                PM.DESCRICAO AS DESCRICAOMOEDA,
                                U.NOME AS NOMEUSUARIO,
                                " + GetStringPersistableAttributes("PCTN") + @"
                               FROM PVCONFIGURADORTIPONEGOCIACAO PCTN	
                          LEFT JOIN USUARIO U ON U.IDUSUARIO = PCTN.IDUSUARIOCADASTRO
                               JOIN PVMOEDA PM ON PM.IDPVMOEDA = PCTN.IDPVMOEDA
                            WHERE PCTN.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

            // An explicit group ID overrides the context's group. For example, passing 3 lists
            // group 3, while passing null lists Contexto.Instance.IDGrupoEmpresarial.
            if (IDGrupoEmpresarial.HasValue)
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial.Value;
            else
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        /// <summary>
        /// Método que remove um PVConfiguradorTipoNegociacao da base de dados.
        /// </summary>
        /// <param name="IDPVConfiguradorTipoNegociacao">ID do PVConfiguradorTipoNegociacao que será removido.</param>
        public void Excluir(long IDPVConfiguradorTipoNegociacao)
        {
            // Deletion is delegated entirely to the base class's Remove.
            Remove(IDPVConfiguradorTipoNegociacao);
        }
    }
}
