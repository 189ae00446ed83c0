/*
 * Reads and writes key/value settings in the local CONFIGURACOES table, and turns some of those
 * settings into SQL WHERE fragments that restrict listings by partner, location or user.
 * GetConfiguracao and GetConfiguracaoAsync are the base lookups, and the value, boolean,
 * insert/update and filter methods all go through them. The filter builders read a visualization
 * setting, pick a template for it, splice in procedure text taken from DCEnums attributes, and
 * replace the column-alias tokens with the aliases the caller passes. The same singleton also
 * reads logos, per-branch settings and currencies, and probes whether the sync table can be
 * queried. Shared state is the static MobileConnection and the current user id from MobileContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.configuracao;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.configuracaofilial;
using com.pelnedex.crm.domain.dctablename;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.moeda;
using SQLite;

namespace com.pelnedex.crm.arquitetura.repository.configuracao
{
    /// <summary>
    /// Select, SelectAsync and Execute are called throughout with SQL that uses positional ?
    /// placeholders, filled in order from the argument array.
    /// </summary>
    public class ConfiguracaoRepository : Repository<Configuracao>, IConfiguracaoRepository
    {
        /// <summary>
        /// Procedure text read from the "Descricao" key of the SP_LOCALPORUSUARIO attribute when
        /// the instance is built. It is pasted inside IN (...) in the location-based filters.
        /// </summary>
        private string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

        private static ConfiguracaoRepository _Instance;

        /// <summary>
        /// A single repository instance is created on the first read of this property and returned
        /// on every later read.
        /// </summary>
        public static ConfiguracaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ConfiguracaoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Turns a setting into a bool by string equality with ValorCondicao. With the defaults,
        /// the result is true only when the newest matching row holds exactly "1".
        /// </summary>
        public bool GetConfiguracaoBool(string Chave, string ValorCondicao = "1", long? IDUsuario = null,
            string ValorSeConfiguracaoNaoExistir = null)
        {
            var configuracao = this.GetConfiguracao(Chave, IDUsuario);
            // When a row exists, its stored value is compared directly, so a row whose VALOR is
            // null gives false. When no row exists, the fallback is compared instead. For example,
            // with the fallback left null the result is false, and with the fallback set to "1"
            // and the condition "1" it is true.
            if (configuracao != null)
                return ValorCondicao.Equals(configuracao.valor);
            else
                return ValorCondicao.Equals(ValorSeConfiguracaoNaoExistir);
        }

        /// <summary>
        /// Awaits GetConfiguracaoAsync with the same key and user id, then applies the same
        /// equality test.
        /// </summary>
        public async Task<bool> GetConfiguracaoBoolAsync(string Chave, string ValorCondicao = "1", long? IDUsuario = null, string ValorSeConfiguracaoNaoExistir = null)
        {
            var configuracao = await this.GetConfiguracaoAsync(Chave, IDUsuario);
            // A missing row is judged by comparing the condition with the fallback, and so is a row
            // with a null value. Example: the row exists with VALOR NULL, the fallback is "1" and
            // the condition is "1", so the result is true.
            return (configuracao == null) ? ValorCondicao.Equals(ValorSeConfiguracaoNaoExistir) : (configuracao.valor ?? ValorSeConfiguracaoNaoExistir).Equals(ValorCondicao);
        }

        /// <summary>
        /// Returns the newest row (highest IDCONFIGURACAO) for the key, or null when the connection
        /// has no handle, no row matches, or the query throws.
        /// </summary>
        public Configuracao GetConfiguracao(string chave, long? idUsuario = null)
        {
            // Without an open database handle, the method returns null without querying.
            if (MobileConnection.connection?.Handle == null)
                return null;
            try
            {
                // idUsuario has a value here, so "? IS NULL" is false and the condition reduces to
                // IDUSUARIO = idUsuario. Global rows (IDUSUARIO NULL) are not returned for a user
                // lookup. For example, key K with a global row and no row for user 7 gives null
                // for idUsuario 7.
                if (idUsuario.HasValue)
                {
                    return this.Select<Configuracao>(
                        @"SELECT IDCONFIGURACAO, 
                                                         CHAVE, 
                                                         VALOR, 
                                                         IDUSUARIO
                                                    FROM CONFIGURACOES 
                                                   WHERE CHAVE = ?
                                                     AND (? IS NULL OR IDUSUARIO = ?) 
                                                   ORDER BY IDCONFIGURACAO DESC"
                        , new object[] { chave, idUsuario, idUsuario }
                    ).FirstOrDefault();
                }
                else
                {
                    // With no user id, only global rows match, and the highest IDCONFIGURACAO
                    // among them is returned.
                    return this.Select<Configuracao>(
                        @"SELECT IDCONFIGURACAO, 
                                                         CHAVE, 
                                                         VALOR, 
                                                         IDUSUARIO
                                                    FROM CONFIGURACOES 
                                                   WHERE CHAVE = ?
                                                     AND IDUSUARIO IS NULL
                                                   ORDER BY IDCONFIGURACAO DESC"
                        , new object[] { chave }
                    ).FirstOrDefault();
                }
            }
            catch
            {
                // Any query failure becomes null, so callers see a failure the same way as a
                // missing setting.
                return null;
            }
        }

        /// <summary>
        /// Runs the same two queries and the same handle check as GetConfiguracao, but awaits
        /// SelectAsync.
        /// </summary>
        public async Task<Configuracao> GetConfiguracaoAsync(string chave, long? idUsuario = null)
        {
            if (MobileConnection.connection?.Handle == null)
                return null;
            try
            {
                if (idUsuario.HasValue)
                {
                    return (await this.SelectAsync<Configuracao>(
                        @"SELECT IDCONFIGURACAO, 
                                                                     CHAVE, 
                                                                     VALOR, 
                                                                     IDUSUARIO
                                                                FROM CONFIGURACOES 
                                                               WHERE CHAVE = ?
                                                                 AND (? IS NULL OR IDUSUARIO = ?) 
                                                               ORDER BY IDCONFIGURACAO DESC"
                        , new object[] { chave, idUsuario, idUsuario }
                    )).FirstOrDefault();
                }
                else
                {
                    // Without a user id, only global rows (IDUSUARIO IS NULL) match. The highest
                    // IDCONFIGURACAO wins.
                    return (await this.SelectAsync<Configuracao>(
                        @"SELECT IDCONFIGURACAO, 
                                                                     CHAVE, 
                                                                     VALOR, 
                                                                     IDUSUARIO
                                                                FROM CONFIGURACOES 
                                                               WHERE CHAVE = ?
                                                                 AND IDUSUARIO IS NULL
                                                               ORDER BY IDCONFIGURACAO DESC"
                        , new object[] { chave }
                    )).FirstOrDefault();
                }
            }
            catch
            {
                // As in the synchronous version, an exception gives the same null as "no row".
                return null;
            }
        }

        /// <summary>
        /// Yields null when the row is missing, when its VALOR is null, when there is no connection
        /// handle, or when the query fails.
        /// </summary>
        public string GetValorConfiguracao(string Chave, long? IDUsuario = null)
            => this.GetConfiguracao(Chave, IDUsuario)?.valor;

        public async Task<string> GetValorConfiguracaoAsync(string Chave, long? IDUsuario = null)
            => (await this.GetConfiguracaoAsync(Chave, IDUsuario))?.valor;

        /// <summary>
        /// Upserts a setting for the user held in MobileContext and returns true when the statement
        /// affected at least one row. An existing row is updated by its id. Otherwise a new id is
        /// taken and a row is inserted.
        /// </summary>
        public bool InsertOrUpdateConfiguracao(string chave, string valor)
        {
            object[] objParams = null; ;

            var operacao = DCTipoOperacao.UPDATE;

            // The lookup passes the context user id. When that id has a value, a global row with
            // the same key is not matched, and a user-specific row is inserted alongside it
            // instead of changing it.
            var config = this.GetConfiguracao(chave, MobileContext.Instance.getIdUsuario());

            if (config == null)
            {
                config = new Configuracao();
                // The id for a new row comes from DralaTra.getInstance().getNextID before the try
                // block, so an exception from it is not caught here.
                config.idConfiguracao = DralaTra.getInstance().getNextID("CONFIGURACOES");

                operacao = DCTipoOperacao.INSERT;
            }

            try
            {
                switch (operacao)
                {
                    case DCTipoOperacao.INSERT:
                        {
                            // The argument order matches the column list: id, key, value, then the
                            // context user id.
                            objParams = new object[] { config.idConfiguracao,
                                                   chave,
                                                   valor,
                                                  MobileContext.Instance.getIdUsuario()};

                            return this.Execute(@"INSERT 
                                                   INTO CONFIGURACOES(IDCONFIGURACAO,
                                                                      CHAVE, 
                                                                      VALOR, 
                                                                      IDUSUARIO) 
                                                 VALUES (?,
                                                         ?, 
                                                         ?, 
                                                         ?)", objParams) > 0;
                        }
                    case DCTipoOperacao.UPDATE:
                        {
                            // Only the row found by the lookup (the newest for this key and user)
                            // is updated. Any older rows with the same key keep their values.
                            objParams = new object[] { valor,
                                                       config.idConfiguracao};

                            return this.Execute(@"UPDATE CONFIGURACOES 
                                                    SET VALOR = ? WHERE IDCONFIGURACAO = ?", objParams) > 0;
                        }
                }
            }
            catch
            {
                // An exception from Execute is reported as false, the same as an insert or update
                // that touched no rows.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Follows the same steps as the two-argument overload. Both the lookup and the IDUSUARIO
        /// written on insert come from MobileContext.Instance.getIdUsuario().
        /// </summary>
        public bool InsertOrUpdateConfiguracao(string chave, string valor, Usuario usuario)
        {
            object[] objParams = null; ;

            var operacao = DCTipoOperacao.UPDATE;

            var config = this.GetConfiguracao(chave, MobileContext.Instance.getIdUsuario());

            if (config == null)
            {
                config = new Configuracao();
                config.idConfiguracao = DralaTra.getInstance().getNextID("CONFIGURACOES");

                operacao = DCTipoOperacao.INSERT;
            }

            try
            {
                switch (operacao)
                {
                    case DCTipoOperacao.INSERT:
                        {
                            objParams = new object[] { config.idConfiguracao,
                                                   chave,
                                                   valor,
                                                  MobileContext.Instance.getIdUsuario()};

                            return this.Execute(@"INSERT 
                                                   INTO CONFIGURACOES(IDCONFIGURACAO,
                                                                      CHAVE, 
                                                                      VALOR, 
                                                                      IDUSUARIO) 
                                                 VALUES (?,
                                                         ?, 
                                                         ?, 
                                                         ?)", objParams) > 0;
                        }
                    case DCTipoOperacao.UPDATE:
                        {
                            objParams = new object[] { valor,
                                                       config.idConfiguracao};

                            return this.Execute(@"UPDATE CONFIGURACOES 
                                                    SET VALOR = ? WHERE IDCONFIGURACAO = ?", objParams) > 0;
                        }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns every CONFIGURACOES_LOGO row with this name and business group, possibly an
        /// empty list. There is no try block, so query errors reach the caller.
        /// </summary>
        public List<ConfiguracaoLogo> GetLogo(string NomeLogo, long IDGrupoEmpresarial)
            => this.Select<ConfiguracaoLogo>(
                @"SELECT IDCONFIGURACOES_LOGO,
                                                     NOME,
                                                     LOGO
                                                FROM CONFIGURACOES_LOGO
                                               WHERE NOME = ?
                                                 AND IDGRUPOEMPRESARIAL = ? ",
                new object[] { NomeLogo, IDGrupoEmpresarial });

        /// <summary>
        /// Reads the first CONFIGURACOES row with this fixed key, with no user filter and no ORDER
        /// BY. When several rows exist, which one comes first is left to the database.
        /// </summary>
        public string GetSenhaGeralBaseDeDados()
        {
            var config = this.Select<Configuracao>(
                @"SELECT * FROM CONFIGURACOES WHERE CHAVE = 'PARAM_SENHA_GERAL_GERACAO_DE_BASE'").FirstOrDefault();
            // A missing row and a null VALOR both give an empty string.
            if (config != null) return (config.valor ?? "").ToString(); else return "";
        }

        /// <summary>
        /// Retorna o filtro q deve ser utilizado nas queries, baseado nas configurações da visualização de atendimentos.
        /// </summary>
        /// <param name="tipoDeVisualizacao">Tipo de visualzação As configs estão em DCConfiguracao</param>
        /// <param name="idUsuarioAlias">(string)com o Alias da coluna que relaciona o usuário na query.</param>
        /// <param name="idParceiroAlias">(string)com o Alias da coluna que relaciona o parceiro na query.</param>
        /// <param name="idLocalAlias">(string)com o Alias da coluna que relaciona o local  na query.</param>
        /// <returns>(string)String contendo o filtro para utilziar nas queries de listagem</returns>
        public string GetFiltroSqlVisualizacaDeDados(
            string tipoDeVisualizacao,
            string idUsuarioAlias,
            string idParceiroAlias,
            string idLocalAlias)
        {
            //Obtem o filtro mais de prioridade baseado no tipo de visualização.
            //Quando o tipo de visualização for atendimentos, pegamos as 4 sub visualizações pra dar prioridade.
            var configPrioridadeVisualizacaoDados = null as string;

            #region Define Prioridade Tipo DataVisualzacao Atendimento            
            // For the attendance view, the four per-module settings are combined by
            // GetFiltroPrioridadeVisualizacaDeDados instead of reading a single key.
            if (tipoDeVisualizacao == "VISUALIZACAODADOS_ATENDIMENTO")
                configPrioridadeVisualizacaoDados =
                  this.GetFiltroPrioridadeVisualizacaDeDados();
            #endregion

            // The direct key lookup runs only when the value is still null. The priority helper
            // returns string.Empty rather than null when nothing matches, so for the attendance
            // view that empty value skips this lookup and ends in the "DESATIVADO" case.
            if (configPrioridadeVisualizacaoDados == null)
                configPrioridadeVisualizacaoDados = this.GetConfiguracao(tipoDeVisualizacao)?.valor;

            // An always-true predicate, returned unchanged for any setting value the switch does
            // not recognize.
            var filtro = " -1 = -1";
            switch (configPrioridadeVisualizacaoDados)
            {
                // Builds a partner subquery from two attributes of SP_IDPARCEIRO_CARTEIRA. The
                // "@SP_LOCALPORUSUARIO" token in the FILTRO text is replaced with the location
                // procedure text first, and the result then replaces "@FILTRO" inside the CORPO_SP
                // text.
                case "TODOS_REGISTROS_PARCEIROS_CARTEIRA":
                    var SP_NOME_PARAMETRO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
                    var FILTRO_IDPARCEIRO_ALIAS = KeyValueAttribute.GetFirst("FILTRO", DCEnums.Procedures.SP_IDPARCEIRO_CARTEIRA).GetValue<string>();
                    var SP_LISTAPARCEIRO_CARTEIRA = KeyValueAttribute.GetFirst("CORPO_SP", DCEnums.Procedures.SP_IDPARCEIRO_CARTEIRA).GetValue<string>();

                    FILTRO_IDPARCEIRO_ALIAS = FILTRO_IDPARCEIRO_ALIAS.Replace("@SP_LOCALPORUSUARIO", SP_NOME_PARAMETRO);
                    SP_LISTAPARCEIRO_CARTEIRA = SP_LISTAPARCEIRO_CARTEIRA.Replace("@FILTRO", FILTRO_IDPARCEIRO_ALIAS);

                    // The partner alias column must be in the list the built subquery yields.
                    filtro = "(@IDPARCEIRO_ALIAS IN(" + SP_LISTAPARCEIRO_CARTEIRA + ")) ";
                    break;
                case "REGISTROS_LOCAIS_CARTEIRA":
                    // Example: with idLocalAlias "A.IDLOCAL" the result is "  (A.IDLOCAL IN
                    // (<procedure text>) OR A.IDLOCAL IS NULL) ", so rows with no location always
                    // pass.
                    filtro = "  (@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") OR @IDLOCAL_ALIAS IS NULL) ";
                    break;
                case "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO":
                    // SQL binds AND tighter than OR, so this reads as (location in list AND user
                    // column = current user) OR location is null. Rows with a null location pass
                    // whatever their user. Without a user alias, the user condition is dropped.
                    if (idUsuarioAlias != null)
                        filtro = " (@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") AND @IDUSUARIO_ALIAS = @IDUSUARIO OR @IDLOCAL_ALIAS IS NULL) ";
                    else
                        filtro = " (@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") OR @IDLOCAL_ALIAS IS NULL) ";
                    break;
                // A missing or empty setting yields the literal "DESATIVADO" instead of a SQL
                // predicate. It contains no tokens, so the replacements below leave it unchanged.
                case null:
                case "":
                    filtro = "DESATIVADO";
                    break;
                // Returns before the token replacement, which is harmless because " -1 = -1" has
                // no tokens.
                default:
                    return filtro;
            }

            // "@IDUSUARIO_ALIAS" must be replaced before "@IDUSUARIO", since the shorter token is
            // a prefix of the longer one. Otherwise the alias token would become "<user
            // id>_ALIAS". The replacements run over the whole string, including the text spliced
            // in from the procedure attributes.
            return filtro.Replace("@IDUSUARIO_ALIAS", idUsuarioAlias)
                         .Replace("@IDPARCEIRO_ALIAS", idParceiroAlias)
                         .Replace("@IDLOCAL_ALIAS", idLocalAlias)
                         .Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
        }

        /// <summary>
        /// Follows the same steps as GetFiltroSqlVisualizacaDeDados. Only the direct key lookup is
        /// awaited.
        /// </summary>
        public async Task<string> GetFiltroSqlVisualizacaDeDadosAsync(
            string tipoDeVisualizacao,
            string idUsuarioAlias,
            string idParceiroAlias,
            string idLocalAlias)
        {
            //Obtem o filtro mais de prioridade baseado no tipo de visualização.
            //Quando o tipo de visualização for atendimentos, pegamos as 4 sub visualizações pra dar prioridade.
            var configPrioridadeVisualizacaoDados = null as string;

            #region Define Prioridade Tipo DataVisualzacao Atendimento            
            // The four-key priority lookup is still the synchronous GetConfiguracao path, so it
            // blocks inside this async method.
            if (tipoDeVisualizacao == "VISUALIZACAODADOS_ATENDIMENTO")
                configPrioridadeVisualizacaoDados =
                  this.GetFiltroPrioridadeVisualizacaDeDados();
            #endregion

            if (configPrioridadeVisualizacaoDados == null)
                configPrioridadeVisualizacaoDados = (await this.GetConfiguracaoAsync(tipoDeVisualizacao))?.valor;

            var filtro = " -1 = -1";
            switch (configPrioridadeVisualizacaoDados)
            {
                case "TODOS_REGISTROS_PARCEIROS_CARTEIRA":
                    var SP_NOME_PARAMETRO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
                    var FILTRO_IDPARCEIRO_ALIAS = KeyValueAttribute.GetFirst("FILTRO", DCEnums.Procedures.SP_IDPARCEIRO_CARTEIRA).GetValue<string>();
                    var SP_LISTAPARCEIRO_CARTEIRA = KeyValueAttribute.GetFirst("CORPO_SP", DCEnums.Procedures.SP_IDPARCEIRO_CARTEIRA).GetValue<string>();

                    FILTRO_IDPARCEIRO_ALIAS = FILTRO_IDPARCEIRO_ALIAS.Replace("@SP_LOCALPORUSUARIO", SP_NOME_PARAMETRO);
                    SP_LISTAPARCEIRO_CARTEIRA = SP_LISTAPARCEIRO_CARTEIRA.Replace("@FILTRO", FILTRO_IDPARCEIRO_ALIAS);

                    filtro = "(@IDPARCEIRO_ALIAS IN(" + SP_LISTAPARCEIRO_CARTEIRA + ")) ";
                    break;
                case "REGISTROS_LOCAIS_CARTEIRA":
                    filtro = "  (@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") OR @IDLOCAL_ALIAS IS NULL) ";
                    break;
                case "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO":
                    if (idUsuarioAlias != null)
                        filtro = " (@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") AND @IDUSUARIO_ALIAS = @IDUSUARIO OR @IDLOCAL_ALIAS IS NULL) ";
                    else
                        filtro = " (@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") OR @IDLOCAL_ALIAS IS NULL) ";
                    break;
                case null:
                case "":
                    filtro = "DESATIVADO";
                    break;
                default:
                    return filtro;
            }

            return filtro.Replace("@IDUSUARIO_ALIAS", idUsuarioAlias)
                         .Replace("@IDPARCEIRO_ALIAS", idParceiroAlias)
                         .Replace("@IDLOCAL_ALIAS", idLocalAlias)
                         .Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
        }

        /// <summary>
        /// obtem o VISUALIZACAO_ATENDIMENTO baseado em qual das opcões das prioridades que está ativado.
        /// Pedidos, Servico, MEP, AssistenciaTecnica.
        /// </summary>
        /// <returns> VISUALIZACAO_ATENDIMENTO baseado no filtro de prioridade</returns>
        private string GetFiltroPrioridadeVisualizacaDeDados()
        {
            // Each of the four settings is read as a global row (no user id). The local names do
            // not follow the keys, but every test below checks all four together, so the pairing
            // does not change the result.
            var configPedidos = this.GetConfiguracao(DCConfiguracao.VISUALIZACAODADOS_SERVICO)?.valor;
            var configMPE = this.GetConfiguracao(DCConfiguracao.VISUALIZACAODADOS_PLANOSAFRA)?.valor;
            var configServicos = this.GetConfiguracao(DCConfiguracao.VISUALIZACAODADOS_PEDIDOS)?.valor;
            var configAssistenciaTecnica = this.GetConfiguracao(DCConfiguracao.VISUALIZACAODADOS_ASSISTENCIATECNICA)?.valor;

            //Se pelo menos uma pra TODOS_REGISTROS_PARCEIROS_CARTEIRA
            //retorna tipo como visualização atendimento para TODOS_REGISTROS_PARCEIROS_CARTEIRA
            if (configPedidos == "TODOS_REGISTROS_PARCEIROS_CARTEIRA" ||
                configMPE == "TODOS_REGISTROS_PARCEIROS_CARTEIRA" ||
                configServicos == "TODOS_REGISTROS_PARCEIROS_CARTEIRA" ||
                configAssistenciaTecnica == "TODOS_REGISTROS_PARCEIROS_CARTEIRA")
            {
                return "TODOS_REGISTROS_PARCEIROS_CARTEIRA";
            }

            //Se pelo menos uma for configurada pra REGISTROS_LOCAIS_CARTEIRA
            //retorna configuração REGISTROS_LOCAIS_CARTEIRA
            if (configPedidos == "REGISTROS_LOCAIS_CARTEIRA" ||
                configMPE == "REGISTROS_LOCAIS_CARTEIRA" ||
                configServicos == "REGISTROS_LOCAIS_CARTEIRA" ||
                configAssistenciaTecnica == "REGISTROS_LOCAIS_CARTEIRA")
            {
                return "REGISTROS_LOCAIS_CARTEIRA";
            }

            //Se pelo menos uma for configurada pra REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO
            //retorna configuração REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO
            if (configPedidos == "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO" ||
                configMPE == "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO" ||
                configServicos == "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO" ||
                configAssistenciaTecnica == "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO")
            {
                // Lowest priority of the three recognized modes.
                return "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO";
            }

            // No key holds a recognized mode, or all four are missing. The empty string stops the
            // caller's fallback to the single attendance key.
            return string.Empty;
        }

        /// <summary>
        /// Obtém a configurações da Filial pelo código do idFilial
        /// </summary>
        /// <param name="idFilial">ID da Filial</param>
        /// <returns>ConfiguracaoFilial</returns>
        public async Task<ConfiguracaoFilial> GetConfiguracaoPorFilial(long idFilial)
        {
            ConfiguracaoFilial configuracao = null;

            try
            {
                // DISTINCT and FirstOrDefault reduce the result to one row for the branch. Null is
                // returned when none exists or when the query throws.
                configuracao = (await this.SelectAsync<ConfiguracaoFilial>(@"SELECT DISTINCT CF.IDCONFIGURACAOFILIAL, 
                                                               CF.IDFILIAL, 
                                                               CF.RESTRINGIRUMITEMPORPEDIDO
                                                               FROM CONFIGURACAOFILIAL CF
                                                               WHERE CF.IDFILIAL = ?",
                                                               idFilial)
                                                               ).FirstOrDefault();
            }
            catch
            {
                return null;
            }

            return configuracao;
        }

        #region Pvmoeda

        /// <summary>
        /// Loads one currency by id, or null when absent. Description and symbol come back
        /// upper-cased. A missing grouping symbol defaults to '.', a missing decimal symbol to ','
        /// and a missing prefix position to 'p'.
        /// </summary>
        public PVMoeda GetPVMoedaPorID(long IDPVMOEDA)
            => this.Select<PVMoeda>(
                //POSICAOPREFIXO 'p' "Posição do Prefixo, se é antes(p) ou depois(s)",
                @"SELECT IDPVMOEDA,
                                            CODIGO,
                                            UPPER(DESCRICAO) AS DESCRICAO,
                                            UPPER(SIMBOLO) AS SIMBOLO,
                                            COALESCE(SIMBOLOAGRUPAMENTO, '.') SIMBOLOAGRUPAMENTO,
                                            COALESCE(SIMBOLODECIMAL, ',') SIMBOLODECIMAL,
                                            ATIVO,
                                            IDUSUARIOCADASTRO,
                                            DATAHORACADASTRO,
                                            COALESCE(POSICAOPREFIXO, 'p') POSICAOPREFIXO
                                       FROM PVMOEDA
                                      WHERE IDPVMOEDA = ?",
                   IDPVMOEDA).FirstOrDefault();

        /// <summary>
        /// Returns every currency with the same defaults, ordered by CODIGO. There is no filter on
        /// ATIVO, so inactive currencies are included with their flag.
        /// </summary>
        public List<PVMoeda> GetPVMoedasParaContexto()
            => this.Select<PVMoeda>(
                //POSICAOPREFIXO 'p' "Posição do Prefixo, se é antes(p) ou depois(s)",
                @"SELECT DISTINCT IDPVMOEDA,
                                                     CODIGO,
                                                     UPPER(DESCRICAO) AS DESCRICAO,
                                                     UPPER(SIMBOLO) AS SIMBOLO,
                                                     COALESCE(SIMBOLOAGRUPAMENTO, '.') SIMBOLOAGRUPAMENTO,
                                                     COALESCE(SIMBOLODECIMAL, ',') SIMBOLODECIMAL,
                                                     ATIVO,
                                                     IDUSUARIOCADASTRO,
                                                     DATAHORACADASTRO,
                                                     COALESCE(POSICAOPREFIXO, 'p') POSICAOPREFIXO
                                       FROM PVMOEDA
                                      ORDER BY CODIGO");
        
        #endregion

        /// <summary>
        /// Reports whether the dctablename table can be queried. The fetched row is not used, so
        /// the result is only success (true) or failure (false).
        /// </summary>
        public bool GetControleSincronizacaoNewSync()
        {
            try
            {
                // Reads MobileConnection._connection directly, without the null-conditional used
                // elsewhere. If it is null, the resulting exception is caught below and gives
                // false.
                if (MobileConnection._connection.Handle != null) {
                    var query = "SELECT lastrecordtimestamp" +
                  " FROM dctablename order by lastrecordtimestamp limit 1 ";
                    // Any successful query returns true, even when the table is empty.
                    var response = this.Select<DCTableName>(query).FirstOrDefault(); return true; }

                return false;
            }
            catch
            {
                // Any exception, including a missing table, gives false.
                return false;
            }
        }

        /// <summary>
        /// The device user's settings as the records made on the device carry them: DSKey is this
        /// device's database key (DBID from the first sync), or empty before any sync.
        /// </summary>
        public static ConfiguracaoUsuarioDispositivo Usuario
        {
            get
            {
                // The DBID is read on every access, so the value follows the current sync state.
                long dbid = com.pelnedex.crm.arquitetura.cm.geral.DCSincronizacao.Instance.getDBID();
                // Builds a new object on each read, so changes made to a returned instance are not
                // kept. A DBID of zero or below leaves DSKey empty.
                return new ConfiguracaoUsuarioDispositivo { DSKey = dbid > 0 ? dbid.ToString() : string.Empty };
            }
        }

        /// <summary>The device user's settings (see Usuario).</summary>
        public class ConfiguracaoUsuarioDispositivo
        {
            public string DSKey { get; set; }
        }
    }
}
