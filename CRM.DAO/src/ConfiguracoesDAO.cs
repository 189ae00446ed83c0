/*
 * Reads and writes rows of the CONFIGURACOES table, each pairing a key (CHAVE) with a text value
 * (Valor) and optionally tied to a user through IDUSUARIO. Every single-key read builds a SELECT
 * over the persistable columns, may narrow it by user, and maps the result to Configuracao. The
 * bool, string and password helpers all sit on GetConfiguracao or its async twin.
 * GetFiltroSqlVisualizacaDeDados turns a visibility setting into a SQL condition fragment, filling
 * in column aliases given by the caller and the current user's ID from Contexto.Instance. Saving
 * draws an ID from the Controller only for records not already stored.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.DAO.utils.Attributes;
using CRM.Entidades.entidades;
using System;
using System.Linq;
using System.Threading.Tasks;


namespace CRM.DAO.dao
{
    public class ConfiguracoesDAO : AbstractDAO<Configuracao>
    {
        /// <summary>
        /// Resolved once per instance from the Descricao key-value attribute on the
        /// SP_LOCALPORUSUARIO procedure enum member. The text is embedded in the local-based
        /// fragments built by GetFiltroSqlVisualizacaDeDados.
        /// </summary>
        string SP_LOCALPORUSUARIO = KeyValueAttribute
           .GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO)
           .GetValue<string>();

        public ConfiguracoesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public void Salvar(Configuracao Configuracao)
        {
            // A new IDConfiguracao is drawn only when GetGenericExists reports the record as not
            // stored, so re-saving an existing configuration keeps its ID. The ID must be set
            // before SaveChanges writes the row.
            if(!GetGenericExists(Configuracao)){
                Configuracao.IDConfiguracao = Controller.GetNextID("CONFIGURACOES", "IDCONFIGURACAO", null, TransactionDB);
            }
           SaveChanges(Configuracao);         
        }

        public async Task SalvarAsync(Configuracao Configuracao)
        {
            // Same flow as Salvar. The existence check and the save are awaited, while the ID is
            // still fetched synchronously.
            if (!await GetGenericExistsAsync(Configuracao))
            {
                Configuracao.IDConfiguracao = Controller.GetNextID("CONFIGURACOES", "IDCONFIGURACAO", null, TransactionDB);
            }
            await SaveChangesAsync(Configuracao);
        }

        public void Excluir(long IDConfiguracao)
        {
            Remove(IDConfiguracao);
        }

        /// <summary>
        /// True only when the stored Valor equals ValorCondicao; a missing row or null Valor is
        /// replaced by ValorSeConfiguracaoNaoExistir. With the defaults, a stored "1" gives true
        /// and a stored "0" gives false. With no row, "1" is compared with null, which gives false.
        /// </summary>
        public bool GetConfiguracaoBool(string Chave, string ValorCondicao = "1", long? IDUsuario = null, string ValorSeConfiguracaoNaoExistir = null)
        {
            return ValorCondicao.Equals(GetConfiguracao(Chave, IDUsuario)?.Valor ?? ValorSeConfiguracaoNaoExistir);
        }

        public async Task<bool> GetConfiguracaoBoolAsync(string Chave, string ValorCondicao = "1", long? IDUsuario = null, string ValorSeConfiguracaoNaoExistir = null)
        {
            return ValorCondicao.Equals((await GetConfiguracaoAsync(Chave, IDUsuario))?.Valor ?? ValorSeConfiguracaoNaoExistir);
        }

        /// <summary>
        /// Without IDUsuario the query matches the key for all users and returns the first row the
        /// database yields, since there is no ORDER BY. With IDUsuario, only that user's row for
        /// the key can match.
        /// </summary>
        public Configuracao GetConfiguracao(string chave, long? IDUsuario = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CONFIGURACOES 
                               WHERE CHAVE = @CHAVE";

                // Key and user ID are bound as parameters rather than concatenated into the SQL
                // text.
                oSQL.ParamByName["CHAVE"] = chave;
                if (IDUsuario != null)
                {
                    oSQL.SQL += " AND IDUSUARIO = @IDUSUARIO";
                    oSQL.ParamByName["IDUSUARIO"] = IDUsuario.Value;
                }

                return oSQL.OpenFirstOrDefault<Configuracao>();
            }
        }

        public async Task<Configuracao> GetConfiguracaoAsync(string chave, long? IDUsuario = null)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CONFIGURACOES 
                               WHERE CHAVE = @CHAVE";

				oSQL.ParamByName["CHAVE"] = chave;
				if (IDUsuario != null)
				{
					oSQL.SQL += " AND IDUSUARIO = @IDUSUARIO";
					oSQL.ParamByName["IDUSUARIO"] = IDUsuario.Value;
				}

				return await oSQL.OpenFirstOrDefaultAsync<Configuracao>();
			}
		}

		public System.Collections.Generic.List<Configuracao> GetListConfiguracao(System.Collections.Generic.List<string> chaves, long? IDUsuario = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Both list variants share this builder, so the sync and async calls run identical
                // SQL.
                PreparaSQLGetListConfiguracao(chaves, IDUsuario, oSQL);
                return oSQL.Open<Configuracao>();
            }
        }

        public async Task<System.Collections.Generic.List<Configuracao>> GetListConfiguracaoAsync(System.Collections.Generic.List<string> chaves, long? IDUsuario = null)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
                PreparaSQLGetListConfiguracao(chaves, IDUsuario, oSQL);
                return await oSQL.OpenAsync<Configuracao>();
			}
		}

        private void PreparaSQLGetListConfiguracao(System.Collections.Generic.List<string> chaves, long? IDUsuario, ISQLQuery oSQL)
        {
            // Keys are inlined rather than bound: each is quoted and has its single quotes
            // doubled. For example, ["A", "B'C"] becomes IN ('A','B''C'), and an empty list
            // becomes IN (''), which matches only an empty key.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + $@"
                            FROM CONFIGURACOES 
                           WHERE CHAVE IN ({string.Format("'{0}'", string.Join("','", chaves.Select(i => i.Replace("'", "''"))))})";
            if (IDUsuario != null)
            {
                oSQL.SQL += " AND IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario.Value;
            }
        }

        public string GetValorConfiguracao(string Chave, long? IDUsuario = null)
        {
            return GetConfiguracao(Chave, IDUsuario)?.Valor;
        }
        /// <summary>
        /// Same lookup as GetValorConfiguracao, with no user filter.
        /// </summary>
        public string GetCasasDecimais(string Chave)
        {
            return GetConfiguracao(Chave)?.Valor;
        }

        public async Task<string> GetValorConfiguracaoAsync(string Chave, long? IDUsuario = null)
        {
            return (await GetConfiguracaoAsync(Chave, IDUsuario))?.Valor;
        }

        /// <summary>
        /// Returns an empty string instead of null when the key has no row or no value.
        /// </summary>
        public string GetSenhaGeralBaseDeDados()
        {
            return
                GetConfiguracao(DCConfiguracao.SENHA_GERAL_GERACAO_DE_BASE)
                    ?.Valor ?? "";
        }

        /// <summary>
        /// The three alias arguments are column expressions spliced into the returned SQL fragment,
        /// not values.
        /// </summary>
        public string GetFiltroSqlVisualizacaDeDados(
            string tipoDeVisualizacao
            , string idUsuarioAlias
            , string idParceiroAlias
            , string idLocalAlias)
        {
            string valorConfiguracao = null;
            // For VISUALIZACAODADOS_ATENDIMENTO the mode is derived from four module settings.
            // GetFiltroPrioridadeVisualizacaDeDados returns an empty string rather than null, so
            // the ?? fallback below never fires for this type, and no match ends in DESATIVADO.
            if (tipoDeVisualizacao == "VISUALIZACAODADOS_ATENDIMENTO")
            {
                valorConfiguracao = GetFiltroPrioridadeVisualizacaDeDados();
            }
            valorConfiguracao = valorConfiguracao ?? GetConfiguracao(tipoDeVisualizacao)?.Valor;
            // An always-true condition, kept as the result for unrecognised setting values.
            string resultado = " -1 = -1";
            switch (valorConfiguracao)
            {
                case "TODOS_REGISTROS_PARCEIROS_CARTEIRA":
                    // SQLPL resolves to the same text as the SP_LOCALPORUSUARIO field. It is
                    // spliced into the partner filter at @SP_LOCALPORUSUARIO, and that filter into
                    // the procedure body at @FILTRO, giving a subquery of partners limited by the
                    // user's locals.
                    var SQLPL = KeyValueAttribute
                        .GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO)
                        .GetValue<string>();
                    var SQLPU = KeyValueAttribute
                        .GetFirst("FILTRO", DCEnums.Procedures.SP_PARCEIROPORUSUARIO)
                        .GetValue<string>();
                    var SQLPC = KeyValueAttribute
                        .GetFirst("CORPO_SP", DCEnums.Procedures.SP_PARCEIROPORUSUARIO)
                        .GetValue<string>();

                    SQLPU = SQLPU.Replace("@SP_LOCALPORUSUARIO", SQLPL);
                    SQLPC = SQLPC.Replace("@FILTRO", SQLPU);
                    resultado = "(@IDPARCEIRO_ALIAS IN(" + SQLPC + ")) ";
                    break;
                case "REGISTROS_LOCAIS_CARTEIRA":
                    resultado = "  (@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") OR @IDLOCAL_ALIAS IS NULL) ";
                    break;
                case "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO":
                    if (idUsuarioAlias != null)
                    {
                        resultado = " " +
                            "(@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") AND @IDUSUARIO_ALIAS = @IDUSUARIO OR @IDLOCAL_ALIAS IS NULL) ";
                        break;
                    }
                    resultado = " (@IDLOCAL_ALIAS IN (" + SP_LOCALPORUSUARIO + ") OR @IDLOCAL_ALIAS IS NULL) ";
                    break;
                // A missing or empty setting yields the marker DESATIVADO, which holds no
                // placeholders, so the replacements below leave it unchanged.
                case "":
                case null:
                    resultado = "DESATIVADO";
                    break;
                // Unknown values return the always-true fragment without any alias replacement.
                default:
                    return resultado;
            }
            // @IDUSUARIO_ALIAS must be replaced before @IDUSUARIO because the latter is a prefix
            // of it. In the opposite order, a current user 42 would turn @IDUSUARIO_ALIAS into
            // 42_ALIAS.
            return resultado
                .Replace("@IDUSUARIO_ALIAS", idUsuarioAlias)
                .Replace("@IDPARCEIRO_ALIAS", idParceiroAlias)
                .Replace("@IDLOCAL_ALIAS", idLocalAlias)
                .Replace("@IDUSUARIO", Contexto.Instance.IDUsuario.ToString());
        }
        private string GetFiltroPrioridadeVisualizacaDeDados()
        {
            var visuDadosServicos = GetConfiguracao(DCConfiguracao.VISUALIZACAODADOS_SERVICO)?.Valor;
            var visuDadosPlano = GetConfiguracao(DCConfiguracao.VISUALIZACAODADOS_PLANOSAFRA)?.Valor;
            var visuDadosPedidos = GetConfiguracao(DCConfiguracao.VISUALIZACAODADOS_PEDIDOS)?.Valor;
            var visuDadosAssTec = GetConfiguracao(DCConfiguracao.VISUALIZACAODADOS_ASSISTENCIATECNICA)?.Valor;
            
            if((visuDadosServicos == "TODOS_REGISTROS_PARCEIROS_CARTEIRA"
                || visuDadosPlano == "TODOS_REGISTROS_PARCEIROS_CARTEIRA"
                || visuDadosPedidos == "TODOS_REGISTROS_PARCEIROS_CARTEIRA"
                || visuDadosAssTec == "TODOS_REGISTROS_PARCEIROS_CARTEIRA"))
            {
                return "TODOS_REGISTROS_PARCEIROS_CARTEIRA";
            }

            if ((visuDadosServicos == "REGISTROS_LOCAIS_CARTEIRA"
                || visuDadosPlano == "REGISTROS_LOCAIS_CARTEIRA"
                || visuDadosPedidos == "REGISTROS_LOCAIS_CARTEIRA"
                || visuDadosAssTec == "REGISTROS_LOCAIS_CARTEIRA"))
            {
                return "REGISTROS_LOCAIS_CARTEIRA";
            }

            if ((visuDadosServicos == "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO"
                || visuDadosPlano == "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO"
                || visuDadosPedidos == "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO"
                || visuDadosAssTec == "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO"))
            {
                return "REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO";
            }

            // No module holds a known mode; the caller turns this empty string into DESATIVADO.
            return string.Empty;
        }
    }
}
