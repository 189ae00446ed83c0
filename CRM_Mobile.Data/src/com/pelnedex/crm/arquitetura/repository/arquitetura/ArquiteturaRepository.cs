/*
 * Data access for sync bookkeeping, branch parameters, web menu permissions, device properties and
 * ID sequences, all run through the SQL helpers inherited from Repository (Select, Insert,
 * Execute, ExecuteScalar). Insert methods map their arguments onto fixed column lists. Sync and
 * DRALATRA update methods have no row filter and rewrite the whole table. The finders return typed
 * lists or a single mapped object. Table and column names that reach SQL text by concatenation
 * first pass IdentificadorValido, and every row value is bound through "?" placeholders. The one
 * exception is findItemMenuWeb, which formats its two numeric IDs into the text.
 */
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.arquitetura;
using com.pelnedex.crm.domain.DCLOG;
using com.pelnedex.crm.domain.dralatra;
using com.pelnedex.crm.domain.dcsyncid;
using com.pelnedex.crm.domain.itemmenu;
using com.pelnedex.crm.domain.parametro;
using com.pelnedex.crm.domain.propertiestag;
using com.pelnedex.crm.utils;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.arquitetura
{
    /// <summary>
    /// Gives access to the sync bookkeeping tables (DCDATABASELOG, DCDATACHANGED, DCLOG,
    /// DRALATRA, DCSYNCID, DCERROLOG), branch parameters, menu permissions and device properties.
    /// One shared instance is exposed through Instance.
    /// </summary>
    public class ArquiteturaRepository : Repository, IArquiteturaRepository
    {
        private static ArquiteturaRepository _Instance;

        private static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

        /// <summary>
        /// Lazily creates the shared instance on first access and returns that same object on every
        /// later call.
        /// </summary>
        public static ArquiteturaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ArquiteturaRepository();
                }
                return _Instance;
            }
        }

        public dynamic NextIdSmart { get; set; }

        /// <summary>
        /// Stores one binary log blob under the given sync and database IDs. The values are bound
        /// in the same order as the column names.
        /// </summary>
        public void insertDCDataBaseLog(byte[] log, decimal syncid, decimal dbid)
        {
            base.Insert("DCDATABASELOG",
                        new[] { "LOG", "SYNCID", "DBID" },
                        new object[] { log, syncid, dbid });
        }

        public void insertDCDataChanged(decimal syncid, long id, string tablename, decimal command, byte[] xml)
        {
            base.Insert("DCDATACHANGED",
                        new[] { "SYNCID", "ID", "TABLENAME", "COMMAND", "XML" },
                        new object[] { syncid, id, tablename, command, xml });
        }

        /// <summary>
        /// The row's ID comes from jLog.primarykeyValor and its LOG column holds the text returned
        /// by jLog.ToString().
        /// </summary>
        public void insertDCLog(JsLog jLog)
        {
            base.Insert("DCLOG",
                        new[] { "SYNCID", "ID", "TABLENAME", "COMMAND", "LOG" },
                        new object[] {
                        jLog.syncID,
                        jLog.primarykeyValor,
                        jLog.tabela,
                        jLog.comando,
                        jLog.ToString() });
        }

        /// <summary>
        /// The values are in the order new ID, then old ID, to match the two placeholders. For
        /// example, (5, 9) moves every DCDATABASELOG row with SYNCID 5 to SYNCID 9.
        /// </summary>
        public void updateSyncidDCDatabaselog(long syncid, long syncidnovo)
        {
            object[] values = { syncidnovo, syncid };
            Execute("UPDATE DCDATABASELOG SET SYNCID = ? WHERE SYNCID = ?", values);
        }

        /// <summary>
        /// Returns 1 only when the select gives back no row at all. Otherwise it returns whatever
        /// syncId was mapped from the MAX column.
        /// </summary>
        public long findMaxSyncID()
        {
            DCSyncId syncIdAux = this.Select<DCSyncId>("SELECT MAX(SYNCID) AS SYNCID FROM DCSYNCID", (object)null, "").FirstOrDefault();
            if (syncIdAux == null)
                return 1;
            return syncIdAux.syncId;
        }

        /// <summary>
        /// Only parameters whose group exists in GRUPOPARAMETRO are returned, because both joins
        /// are inner joins. DISTINCT collapses rows that repeat the same value, name and
        /// description.
        /// </summary>
        public List<Parametro> findParametrosDaFilial(long idFilial)
        {
            return this.Select<Parametro>("SELECT DISTINCT PARAMETROFILIAL.VALOR, PARAMETRO.NOME, PARAMETROFILIAL.DESCRICAO" +
                                                         " FROM GRUPOPARAMETRO" +
                                                        " INNER JOIN PARAMETRO ON GRUPOPARAMETRO.IDGRUPOPARAMETRO = PARAMETRO.IDGRUPOPARAMETRO" +
                                                        " INNER JOIN PARAMETROFILIAL ON PARAMETRO.IDPARAMETRO = PARAMETROFILIAL.IDPARAMETRO" +
                                                        " WHERE PARAMETROFILIAL.IDFILIAL = ?", idFilial);
        }

        /// <summary>
        /// This is the same join chain as findParametrosDaFilial, but it reads
        /// PARAMETROCOMPLEMENTAR. It also returns that row's ID and does not use DISTINCT, so a
        /// parameter can appear once per complementary row.
        /// </summary>
        public List<Parametro> findParametroComplementarDaFilial(long idFilial)
        {
            return this.Select<Parametro>("SELECT PARAMETROCOMPLEMENTAR.VALOR, PARAMETRO.NOME, PARAMETROCOMPLEMENTAR.ID, PARAMETROCOMPLEMENTAR.DESCRICAO" +
                                                         " FROM GRUPOPARAMETRO" +
                                                        " INNER JOIN PARAMETRO ON GRUPOPARAMETRO.IDGRUPOPARAMETRO = PARAMETRO.IDGRUPOPARAMETRO" +
                                                        " INNER JOIN PARAMETROCOMPLEMENTAR ON PARAMETRO.IDPARAMETRO = PARAMETROCOMPLEMENTAR.IDPARAMETRO" +
                                                        " WHERE PARAMETROCOMPLEMENTAR.IDFILIAL = ?", idFilial);
        }

        /// <summary>
        /// The two IDs are longs, so only digits are formatted into the SQL text. A null start or
        /// end of validity is replaced by the current date, which leaves that side of the window
        /// open. DISTINCT removes menu items granted through more than one profile.
        /// </summary>
        public List<ItemMenu> findItemMenuWeb(long IDFilial, long IDUsuario)
        {
            var sql = string.Format(@"SELECT DISTINCT IMP.IDITEMMENUWEB AS IDITEMMENUWEB,
                                            IMP.DESCRICAO AS DESCRICAO,
                                            IMP.FUNCIONALIDADE AS FUNCIONALIDADE
                              FROM PERFILUSUARIOFILIALWEB PUFP 
                             INNER JOIN PERMISSAOWEB PP ON PP.IDPERFILACESSOWEB = PUFP.IDPERFILACESSOWEB
                             INNER JOIN ITEMMENUWEB IMP ON IMP.IDITEMMENUWEB = PP.IDITEMMENUWEB
                             WHERE PUFP.IDFILIAL = {0} 
                               AND PUFP.IDUSUARIO = {1} 
                               AND CURRENT_DATE BETWEEN DATE(COALESCE(PUFP.DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(PUFP.DATAFIMVIGENCIA, CURRENT_DATE))
                             ORDER BY DESCRICAO", IDFilial, IDUsuario);

            return this.Select<ItemMenu>(sql);
        }

        /// <summary>
        /// The LEFT JOIN, with DBID inside the join condition, keeps every PROPERTIESTAG row.
        /// COALESCE then takes the user's VALOR when that device has one and PADRAO otherwise.
        /// </summary>
        public PropertiesTag findPropertiesTag(decimal dbid)
        {
            PropertiesTag propertiesTag = null;
            var sql = @"SELECT COALESCE(VALOR, PADRAO) AS PADRAO, 
                                  NOME 
                             FROM PROPERTIESTAG PT
                             LEFT JOIN PROPERTIESTAGUSUARIO PTU ON PT.IDPROPERTIESTAG = PTU.IDPROPERTIESTAG  
                                                               AND DBID = ?";

            // " ORDER BY NOME " is passed as the order argument, so rows arrive sorted by name. If
            // a name repeats, the later row overwrites the earlier value.
            var listPropertiesTag = Select<PropertiesTag>(sql, dbid, " ORDER BY NOME ");
            // With no rows the method returns null rather than an empty PropertiesTag. Names that
            // match no case below are ignored.
            if (listPropertiesTag != null && listPropertiesTag.Count > 0)
            {
                propertiesTag = new PropertiesTag();
                foreach (PropertiesTag propertie in listPropertiesTag)
                {
                    switch (propertie.nome)
                    {
                        case "HOST_SINCRONIZACAO_INT":
                            propertiesTag.hostSincInterno = propertie.padrao;
                            break;
                        case "HOST_SINCRONIZACAO_INT_NEW_SYNC":
                            propertiesTag.hostNewSincInterno = propertie.padrao;
                            break;
                        case "HOST_SINCRONIZACAO_EXT":
                            propertiesTag.hostSincExterna = propertie.padrao;
                            break;
                        case "HOST_SINCRONIZACAO_EXT_NEW_SYNC":
                            propertiesTag.hostNewSincExterna = propertie.padrao;
                            break;
                        case "TIPO_HOST":
                            propertiesTag.tipoHost = propertie.padrao;
                            break;
                        case "SINCRONIZACAO_DEFAULT":
                            propertiesTag.sincDefault = propertie.padrao;
                            break;
                        case "PORTA":
                            propertiesTag.porta = propertie.padrao;
                            break;
                        case "PORTA_HTTPS_NEW_SYNC":
                            propertiesTag.portahttpsnewsync = propertie.padrao;
                            break;
                        case "PORTA_HTTP_NEW_SYNC":
                            propertiesTag.portahttpnewsync = propertie.padrao;
                            break;
                        case "UTILIZA_PROTOCOLO_SSL":
                            propertiesTag.utilizaprodutossl = propertie.padrao;
                            break;
                        case "PORTA_GPS":
                            propertiesTag.portaGps = propertie.padrao;
                            break;
                        case "MODULO":
                            propertiesTag.modulo = propertie.padrao;
                            break;
                        case "LOCALIZA_ATIVO":
                            // The flag is true only when the value, upper-cased, is exactly "SIM".
                            // Any other text gives false.
                            propertiesTag.localizacaoAtiva = propertie.padrao.ToUpper().Equals("SIM");
                            break;
                    }
                }
            }

            return propertiesTag;
        }

        public DralaTra findSequence()
        {
            // DRALATRA is read as a single row. Only the first row is used, and null means the
            // table is empty.
            return this.Select<DralaTra>("SELECT SEQUENCIA, INICIOATUAL, FINALATUAL, INICIOPROX, FINALPROX, ULTIMASEQUENCIA FROM DRALATRA", (object)null, "")
                      .FirstOrDefault();
        }

        /// <summary>
        /// Builds the key column as "ID" plus the table name. For example, "cliente" queries SELECT
        /// 1 FROM CLIENTE WHERE IDCLIENTE = ?.
        /// </summary>
        public bool ValidaIdSequenceExist(long IDSequence, string tablename)
        {
            if (string.IsNullOrEmpty(tablename))
                return false;

            // The name is concatenated into the SQL, so anything other than letters, digits and
            // underscores is refused before a query is built.
            if (!IdentificadorValido(tablename))
                return false;

            var values = new object[] { IDSequence };
            var sql = "SELECT 1 FROM " + tablename.ToUpper() + " WHERE ID" + tablename.ToUpper() + " = ?";
            try
            {
                if (Select<ObjectSelect>(sql, values)
                        .Count() == 0)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reports whether DCANALISALOG has a row whose IDTABLE equals the given ID. Query errors
        /// also yield false.
        /// </summary>
        public bool ValidaIdSequenceTabelaExist(long IDSequence)
        {
            var parameter = new object[] { IDSequence };
            var sql = "SELECT 1 FROM DCANALISALOG WHERE IDTABLE = ?";

            try
            {
                if (Select<ObjectSelect>(sql, parameter)
                        .Count() == 0)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public void updateDralaTra(decimal sequencia, decimal? inicioAtual, decimal? finalAtual, decimal? inicioProx = null, decimal? finalProx = null)
        {
            // The two optional "next" bounds are bound as strings, or as null, while the other
            // three values are bound as decimals.
            var inicioProxAux = inicioProx.HasValue ? inicioProx.Value.ToString() : null;
            var finalProxAux = finalProx.HasValue ? finalProx.Value.ToString() : null;
            var values = new object[] { sequencia, inicioAtual, finalAtual, inicioProxAux, finalProxAux };

            // There is no WHERE clause, so every DRALATRA row is updated.
            Execute("UPDATE DRALATRA SET " +
                        "SEQUENCIA = ?, " +
                        "INICIOATUAL = ?, " +
                        "FINALATUAL = ?, " +
                        "INICIOPROX =?, " +
                        "FINALPROX = ?"
                    , values);
        }

        /// <summary>
        /// Changes only SEQUENCIA, on every DRALATRA row, and leaves the range columns as they are.
        /// </summary>
        public void updateDralaTra(decimal sequencia)
        {
            var values = new object[] { sequencia };

            Execute("UPDATE DRALATRA SET SEQUENCIA  = ?", values);
        }

        public void updateDralaTraSolicitarNovaSequence(decimal finalAtual, decimal? finalProx)
        {
            var values = new object[] { finalAtual, finalProx };

            // Updates every DRALATRA row. finalProx may be null and is bound as is.
            Execute("UPDATE DRALATRA SET FINALATUAL  = ?, FINALPROX  = ?, SOLICITARFAIXA  = 0", values);
        }

        /// <summary>
        /// The statement has no WHERE clause, so every DCSYNCID row gets this value.
        /// </summary>
        public void updateSyncID(long syncid)
        {
            var values = new object[] { syncid };

            Execute("UPDATE DCSYNCID SET SYNCID = ?", values);
        }

        /// <summary>
        /// Public pass-through to the inherited Select, for callers outside the Repository
        /// hierarchy.
        /// </summary>
        public List<T> SelectSql<T>(string sql, object[] values, string order) where T : new()
        {
            return Select<T>(sql, values, order);
        }

        /// <summary>
        /// Success and failure both come back as a string: the result's text, or the exception's
        /// message. Callers must tell the two apart by the content.
        /// </summary>
        public string ExecuteSql(string sql, object[] values = null)
        {
            try
            {
                var result = Execute(sql, values);
                return result.ToString();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public void insertDCLogError(decimal syncid, decimal dbid, string erro, string xml)
        {
            // Each error row gets a new DCERROLOG ID from DralaTra and the current date and time
            // from Contexto.
            Insert("DCERROLOG",
                    new string[] { "IDDCERROLOG", "DATA", "SYNCID", "DBID", "ERRO", "DADO" },
                    new object[] { cm.geral.DralaTra.getInstance().getNextID("DCERROLOG"), Contexto.Instance.DataHoraAtual,
                        syncid, dbid, erro, xml }, true);
        }

        /// <summary>
        /// The query returns the highest value plus one, with an empty table giving 1. For example,
        /// a maximum CODIGO of 41 returns 42. The table and column names are checked first because
        /// they are concatenated into the SQL.
        /// </summary>
        public async Task<decimal> GetProxCodigoAsync(string tabela, string campo = "CODIGO")
        {
            if (!IdentificadorValido(tabela) || !IdentificadorValido(campo))
                throw new ArgumentException("Nome de tabela ou campo inválido.");

            return await ExecuteScalarAsync<decimal>("SELECT COALESCE(MAX(" + campo + "), 0) + 1 FROM " + tabela);
        }

        /// <summary>
        /// This is the synchronous twin of GetProxCodigoAsync, with the same name check and the
        /// same COALESCE(MAX)+1 result.
        /// </summary>
        public decimal GetProxCodigo(string tabela, string campo = "CODIGO")
        {
            if (!IdentificadorValido(tabela) || !IdentificadorValido(campo))
                throw new ArgumentException("Nome de tabela ou campo inválido.");

            return ExecuteScalar<decimal>("SELECT COALESCE(MAX(" + campo + "), 0) + 1 FROM " + tabela);
        }

        /// <summary>
        /// Accepts only non-empty names made of letters, digits or underscores, and
        /// char.IsLetterOrDigit also counts non-ASCII letters. For example, "CLIENTE_1" passes,
        /// while "A.B", "A B", null and "" fail.
        /// </summary>
        private static bool IdentificadorValido(string nome)
        {
            return !string.IsNullOrEmpty(nome) && nome.All(c => char.IsLetterOrDigit(c) || c == '_');
        }
    }
}
