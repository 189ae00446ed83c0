/*
 * Reads Propriedade records and two lookup lists from the database by building SQL text on an
 * ISQLQuery from Contexto.Util.SQLQueryNewInstance, using this DAO's TransactionDB, and mapping
 * the rows with Open or OpenAsync. Column lists for the Propriedade table come from
 * GetStringPersistableAttributes with the table name or alias each query uses. Two private
 * builders, PrepareSQLPropriedadePorParceiro and PreparaSQLBuscaPropriedade, add WHERE clauses
 * step by step and finish with the ORDER BY, so each synchronous and asynchronous pair runs the
 * same query. Each query object is disposed by its using block once its rows are read. Filtering
 * by the current user's sites depends on Contexto.Instance.ContextoWeb().
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils.Attributes;
using CRM.Entidades.container;
using CRM.Entidades.container.PlanejadorDeAtividades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using DCEnums = CRM.DAO.utils.DCEnums;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe que contém métodos de acesso a Base de Dados
    /// relacionados a <see cref="Propriedade"/>
    /// </summary>   
    public class PropriedadeDAO : AbstractDAO<Propriedade>
    {
        /// <inheritdoc cref="AbstractDAO{T}"/>
        public PropriedadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        #region GET

        /// <summary>
        /// Carrega registro da Base de Dados através do IdPropriedade
        /// <see cref="AbstractDAO{T}.GetGeneric"/>
        /// </summary>
        /// <param name="IDPropriedade">ID da Entidade Propriedade</param>
        /// <returns>Entidade Propriedade</returns>
        public Propriedade Get(long IDPropriedade)
        {
            // Delegates to the base class, which loads the record by its key.
            return GetGeneric(IDPropriedade);
        }

        /// <summary>
        /// Carrega registro da Base de Dados através do IdPropriedade assincronicamente<br/>
        /// <see cref="AbstractDAO{T}.GetGenericAsync"/>
        /// </summary>
        /// <param name="IDPropriedade">ID da Entidade Propriedade</param>
        /// <returns>Entidade Propriedade</returns>
        public async System.Threading.Tasks.Task<Propriedade> GetAsync(long IDPropriedade)
        {
             // Same lookup as Get, awaited through the base class's asynchronous version.
             return await GetGenericAsync(IDPropriedade);
        }

        /// <summary>
        /// Obtém <see cref="Propriedade"/> por Descricao, preenche o parametro Descricao da pesquina com
        /// o valor passado, não é case sensitive
        /// </summary>
        /// <param name="descricao">Descrição da propriedade</param>
        /// <returns><see cref="Propriedade"/></returns>
        public async System.Threading.Tasks.Task<Propriedade> GetPorDescricaoAsync(string descricao)
        {
            // The using block disposes the query after the first row is taken, whether or not a
            // row is found.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No wildcards are added, so unless the caller supplies % or _ the LIKE compares
                // against the whole description.
                oSQL.SQL = $"SELECT {GetStringPersistableAttributes("PROPRIEDADE")} FROM PROPRIEDADE WHERE DESCRICAO LIKE @DESCRICAO ";
                // A null description becomes an empty string, so the parameter always has a value;
                // an empty string then matches only empty descriptions.
                oSQL.ParamByName["DESCRICAO"] = descricao ?? string.Empty;
                // FirstOrDefault gives null when nothing matches; with several matches the query
                // has no ORDER BY, so which row comes first is not fixed.
                return (await oSQL.OpenAsync<Propriedade>(false))
                    .FirstOrDefault();
            }
        }
        #endregion GET

        /// <summary>
        /// Adiciona Parametros e Monta String SQL para buscar Lista de Propriedade Por Parceiro e IDPropriedade
        /// </summary>
        /// <param name="oSQL">SQL</param>
        /// <param name="IDParceiro">ID do Parceiro</param>
        /// <param name="IDPropriedade">ID da Propriedade</param>
        /// <param name="apenasLocaisAtivos">Se verdadeiro, traz apenas os locais com status de Ativo</param>
        private void PrepareSQLPropriedadePorParceiro(ISQLQuery oSQL, long IDParceiro, long? IDPropriedade, bool apenasLocaisAtivos, bool apenasLocaisDoUsuarioContexto, bool arrendamentoOuPosseVigentes = false, bool IncluirParceiroSuperior = true, long? idLocal = -1)
        {
            // The default -1, or null, adds no site filter; any other value is written into the
            // SQL text, e.g. idLocal 15 gives " AND LOCAL.IDLOCAL = 15 ".
            var filtroIdLocal = idLocal.HasValue && idLocal != -1 ? $" AND LOCAL.IDLOCAL = {idLocal} " : string.Empty;

            // Joins partner, site, real-estate link and property, then unit, city and state. POSSE
            // and ARRENDAMENTO are left-joined on the link's id, and the last condition keeps only
            // links that are a possession or a lease. TIPOPROPRIEDADE is 'PROPRIA' when a POSSE
            // row exists and 'ARRENDADA' otherwise. WHERE 1 = 1 lets every clause added later
            // start with AND.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PROPRIEDADE")},
                                 LOCAL.IDLOCAL AS IDLOCAL,
                                 LOCAL.DESCRICAO AS DESCRICAOLOCAL,
                                 CIDADE.DESCRICAO || ' - ' || UF.SIGLA AS DESCRICAOCIDADE,
                                 CIDADE.DESCRICAO AS CIDADE_DESCRICAO,
                                 POSSE.IDPOSSE,
                                 ARRENDAMENTO.IDARRENDAMENTO,
                                 CASE WHEN POSSE.IDPOSSE IS NULL THEN 'ARRENDADA' ELSE 'PROPRIA' END AS TIPOPROPRIEDADE,
                                 VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO,
                                 VINCULOIMOBILIARIO.IDLOCAL AS VI_IDLOCAL,
                                 VINCULOIMOBILIARIO.AREACULTIVAVEL AS VI_AREACULTIVAVEL,
                                 VINCULOIMOBILIARIO.AREA AS VI_AREA,
                                 PARCEIRO.IDPARCEIRO AS VI_IDPARCEIRO,
                                 PARCEIRO.NOME AS PARCEIRO_NOME,
                                 UF.IDUNIDADEFEDERATIVA 
                            FROM PARCEIRO
                           INNER JOIN LOCAL ON LOCAL.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                           INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDLOCAL = LOCAL.IDLOCAL
                           INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                           INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA
                           INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                           INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                            LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                            LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                           WHERE 1 = 1 
                            {filtroIdLocal}
                             AND (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL) ";

            // When true, properties of partners whose IDPARCEIROSUPERIOR is the given partner are
            // returned as well as the partner's own.
            if (IncluirParceiroSuperior)
            {
                oSQL.SQL += $" AND (PARCEIRO.IDPARCEIRO = {IDParceiro} OR PARCEIRO.IDPARCEIROSUPERIOR = {IDParceiro}) ";
            }
            else
            {
                oSQL.SQL += $" AND PARCEIRO.IDPARCEIRO = {IDParceiro} ";
            }

            // Null or -1 skips the property filter; any other id is bound as the @IDPROPRIEDADE
            // parameter.
            if (IDPropriedade.HasValue && IDPropriedade.Value != -1)
            {
                oSQL.SQL += " AND PROPRIEDADE.IDPROPRIEDADE = @IDPROPRIEDADE ";
                oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade.Value;
            }

            if (apenasLocaisAtivos)
            {
                // A site with ATIVO null counts as active.
                oSQL.SQL += " AND (LOCAL.ATIVO = 1 OR LOCAL.ATIVO IS NULL) ";
            }

            if (arrendamentoOuPosseVigentes)
            {
                // Keeps a lease with no end date or one ending today or later, and a possession
                // with no sale date or one sold today or later. Both are compared by date only
                // against the current date.
                oSQL.SQL +=
                @" AND (ARRENDAMENTO.DATATERMINO IS NULL OR  DATE(ARRENDAMENTO.DATATERMINO) >= DATE('NOW'))
                              AND (POSSE.DATAVENDA IS NULL OR DATE(POSSE.DATAVENDA) >= DATE('NOW'))";
            }

            if (apenasLocaisDoUsuarioContexto)
            {
                // In the web context the sites come from the SP_LOCALPORUSUARIOHIERARQUIA
                // function, with the context user's id written into the text. Otherwise the SQL
                // held in the "Descricao" KeyValueAttribute of
                // DCEnums.Procedures.SP_LOCALPORUSUARIO is embedded as a subquery after @IDUSUARIO
                // is replaced with the id's text.
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL += $" AND (LOCAL.IDLOCAL IN (SELECT IDLOCAL FROM SP_LOCALPORUSUARIOHIERARQUIA({Contexto.Instance.IDUsuario}))) ";
                }
                else
                {
                    string sqlLocal = CRM.DAO.utils.Attributes.KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
                    oSQL.SQL += " AND (LOCAL.IDLOCAL IN (" + sqlLocal.Replace("@IDUSUARIO", Contexto.Instance.IDUsuario.ToString()) + ")) ";
                }
            }
            // ORDER BY has to be appended last, because any clause added after it would follow the
            // ORDER BY.
            oSQL.SQL += " ORDER BY PROPRIEDADE.DESCRICAO";
        }

        /// <summary>
        /// Obtém um lista de propriedade pelo parceiro de um determinado usuário.
        /// </summary>
        /// <param name="IDParceiro">ID do Parceiro</param>
        /// <param name="IDPropriedade">ID da Propriedade que foi selecionada</param>
        /// <returns>Lista de <see cref="CRM.Entidades.entidades.Propriedade"/></returns>
        public List<Propriedade> GetListPorParceiro(long IDParceiro, long? IDPropriedade, bool apenasLocaisAtivos = true, bool apenasLocaisDoUsuarioContexto = true, bool arrendamentoOuPosseVigentes = false, bool IncluirParceiroSuperior = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No idLocal is passed, so the default -1 applies and the synchronous version
                // never filters by site.
                PrepareSQLPropriedadePorParceiro(oSQL, IDParceiro, IDPropriedade, apenasLocaisAtivos, apenasLocaisDoUsuarioContexto, arrendamentoOuPosseVigentes, IncluirParceiroSuperior);
                return oSQL.Open<Propriedade>();
            }
        }

        /// <inheritdoc cref="GetListPorParceiro"/>
        public async System.Threading.Tasks.Task<List<Propriedade>> GetListPorParceiroAsync(long IDParceiro, long? IDPropriedade, bool apenasLocaisAtivos = true, bool apenasLocaisDoUsuarioContexto = true, bool arrendamentoOuPosseVigentes = false, bool IncluirParceiroSuperior = true, long? idLocal = -1)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike the synchronous version, this one forwards idLocal, so callers can limit
                // the result to one site.
                PrepareSQLPropriedadePorParceiro(oSQL, IDParceiro, IDPropriedade, apenasLocaisAtivos, apenasLocaisDoUsuarioContexto, arrendamentoOuPosseVigentes, IncluirParceiroSuperior, idLocal);
                return await oSQL.OpenAsync<Propriedade>(false);
            }
        }

        /// <summary>
        /// Obtém lista de registro da tabela TIPODEESPECIEFLORESTAL
        /// </summary>
        public List<ContainerPlanejadorDeAtividadesSeletorValor> GetListEspeciesFlorestais()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDVALOR and DESCRICAOVALOR aliases give this list the same column shape as
                // GetListFaixaEtariaEspecies, so both return the same selector container, ordered
                // by id.
                oSQL.SQL = @"SELECT T.IDTIPODEESPECIEFLORESTAL AS IDVALOR,
                                                  T.DESCRICAO AS DESCRICAOVALOR
                                           FROM TIPODEESPECIEFLORESTAL T 
                                          ORDER BY T.IDTIPODEESPECIEFLORESTAL";
                return oSQL.Open<ContainerPlanejadorDeAtividadesSeletorValor>();
            }
        }

        /// <summary>
        /// Obtém lista de registro da tabela FAIXAETARIAESPECIE
        /// </summary>
        public List<ContainerPlanejadorDeAtividadesSeletorValor> GetListFaixaEtariaEspecies()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same column shape as GetListEspeciesFlorestais, ordered by the age-range id.
                oSQL.SQL = @"SELECT F.IDFAIXAETARIAESPECIE AS IDVALOR,
                                                  F.DESCRICAO AS DESCRICAOVALOR
                                           FROM FAIXAETARIAESPECIE F 
                                          ORDER BY F.IDFAIXAETARIAESPECIE";
                return oSQL.Open<ContainerPlanejadorDeAtividadesSeletorValor>();
            }
        }

        /// <summary>
        /// Retorna as propriedades via lista de ids
        /// </summary>
        public List<Propriedade> GetPropriedadeByListIdPropriedade(long[] IDsPropriedade)
        {
            // Returns an empty list without querying when the array is null or empty, so the IN
            // list below always has at least one id.
            if (IDsPropriedade == null || IDsPropriedade.Count() == 0)
            {
                return new List<Propriedade>();
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are written into the text joined by ", ", e.g. {3, 7} gives IN(3, 7); a
                // repeated id still returns its property once.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")} FROM PROPRIEDADE P
                              WHERE IDPROPRIEDADE IN({string.Join(", ", IDsPropriedade)})";
                return oSQL.Open<Propriedade>();
            }
        }
        
        /// <summary>
        /// Obtém lista de registro da tabela PROPRIEDADE apenas das que tem os pontos para usar para gerar o KML
        /// </summary>
        public List<Propriedade> GetListPropriedadesPorParceiroParaKML(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Keeps only properties that have at least one PROPRIEDADEPONTO row, for the
                // partner or its subordinate partners, on active sites or sites with ATIVO null.
                // DISTINCT also covers VI_IDVINCULOIMOBILIARIO, so a property linked through
                // several links appears once per link.
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("PROPRIEDADE")},
                                VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO
                                FROM PARCEIRO
                                INNER JOIN LOCAL ON LOCAL.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDLOCAL = LOCAL.IDLOCAL
                                INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                WHERE 1 = 1 
                                    AND (PARCEIRO.IDPARCEIRO = {IDParceiro} OR PARCEIRO.IDPARCEIROSUPERIOR = {IDParceiro})  
                                    AND (LOCAL.ATIVO = 1 OR LOCAL.ATIVO IS NULL) 
                                    AND PROPRIEDADE.IDPROPRIEDADE IN (SELECT IDPROPRIEDADE FROM PROPRIEDADEPONTO) AND VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO IS NOT NULL";
                return oSQL.Open<Propriedade>();
            }
        }

        /// <summary>
        /// Obtém lista de registro da tabela PROPRIEDADE apenas das que tem os pontos para usar para gerar o KML
        /// </summary>
        public List<Propriedade> GetListPropriedadesPorListParceirosParaKML(long[] IDsParceiros)
        {
            // The ids are joined by commas and used in both IN lists, e.g. {4, 9} gives IN (4,9)
            // for the partner and for its superior.
            var idsParceiros = string.Join(",", IDsParceiros);
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDPARCEIRO is added so each row shows which partner it came through. Because
                // DISTINCT includes it, the same property can appear once per partner.
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("PROPRIEDADE")},
                                VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO,
                                PARCEIRO.IDPARCEIRO AS IDPARCEIRO
                                FROM PARCEIRO
                                INNER JOIN LOCAL ON LOCAL.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDLOCAL = LOCAL.IDLOCAL
                                INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                WHERE 1 = 1 
                                    AND (PARCEIRO.IDPARCEIRO IN ({idsParceiros}) OR PARCEIRO.IDPARCEIROSUPERIOR IN ({idsParceiros}))  
                                    AND (LOCAL.ATIVO = 1 OR LOCAL.ATIVO IS NULL) 
                                    AND PROPRIEDADE.IDPROPRIEDADE IN (SELECT IDPROPRIEDADE FROM PROPRIEDADEPONTO) AND VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO IS NOT NULL";
                return oSQL.Open<Propriedade>();
            }
        }

        /// <summary>
        /// Obtém lista de registro da tabela PROPRIEDADE apenas das que tem os pontos para usar para gerar o SHP
        /// </summary>
        public List<ContainerPropriedadeExportacaoSHP> GetListTodasPropriedadesParaExportacao(long? IDPropriedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // CPFCNPJ takes PESSOAFISICA.CPF when TIPOPESSOA is 1 and PESSOAJURIDICA.CGC
                // otherwise. Both tables are left-joined on the partner id, so a partner without
                // the matching row gets null. No site activity or user filter applies here, only
                // the need for PROPRIEDADEPONTO rows.
                oSQL.SQL = $@"SELECT DISTINCT LOC.IDPARCEIRO,
                                   PRO.IDPROPRIEDADE,
                                   PRO.AREATOTAL,
                                   PRO.DESCRICAO,
                                   VI.AREACULTIVAVEL,
                                   CASE PAR.TIPOPESSOA
                                       WHEN 1 THEN PESFIS.CPF 
                                           ELSE PESJUD.CGC 
                                       END AS CPFCNPJ,
                                   PAR.DESCRICAO AS PARCEIRO_DESCRICAO,
                                   VI.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO
                                FROM PROPRIEDADE PRO
                                INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDPROPRIEDADE = PRO.IDPROPRIEDADE
                                INNER JOIN LOCAL LOC ON LOC.IDLOCAL = VI.IDLOCAL
                                INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = LOC.IDPARCEIRO
                                LEFT JOIN PESSOAFISICA PESFIS ON PESFIS.IDPESSOAFISICA = PAR.IDPARCEIRO
                                LEFT JOIN PESSOAJURIDICA PESJUD ON PESJUD.IDPESSOAJURIDICA = PAR.IDPARCEIRO
                                WHERE 1 = 1 
                                    AND PRO.IDPROPRIEDADE IN (SELECT IDPROPRIEDADE FROM PROPRIEDADEPONTO)";

                // Without an id, every property with points is returned, one row per distinct
                // combination of partner, property and link.
                if (IDPropriedade.HasValue)
                {
                    // LIMIT 1 closes the statement, so at most one row comes back even when the
                    // property has several links; nothing may be appended after it.
                    oSQL.SQL += $" AND PRO.IDPROPRIEDADE = {IDPropriedade} LIMIT 1 ";
                }

                return oSQL.Open<ContainerPropriedadeExportacaoSHP>();
            }
        }

        /// <summary>
        /// The properties of the sites the user reaches (those of the partner, or of partners whose
        /// superior it is, when IDParceiro is given), each with its site's id, description, address
        /// and phone and the real-estate link; the description filter matches any part, ignoring
        /// case. Ordered by the property's description.
        /// </summary>
        private void PreparaSQLBuscaPropriedade(ISQLQuery oSQL, long IDUsuario, long? IDParceiro, string Descricao)
        {
            // COALESCE(LOCAL.ATIVO, 1) = 1 treats a site whose ATIVO is null as active.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PROPRIEDADE")},
                                 PROPRIEDADE.DESCRICAO AS NOME,
                                 LOCAL.IDLOCAL AS IDLOCAL,
                                 LOCAL.DESCRICAO AS DESCRICAOLOCAL,
                                 LOCAL.ENDERECO AS ENDERECO,
                                 LOCAL.TELEFONE AS TELEFONE,
                                 VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO
                            FROM PROPRIEDADE
                           INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE
                           INNER JOIN LOCAL ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                           INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                           WHERE COALESCE(LOCAL.ATIVO, 1) = 1 ";
            // With IDParceiro null there is no partner filter, and only the user's sites restrict
            // the result.
            if (IDParceiro.HasValue)
            {
                oSQL.SQL += " AND (PARCEIRO.IDPARCEIRO = @IDPARCEIRO OR PARCEIRO.IDPARCEIROSUPERIOR = @IDPARCEIRO) ";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro.Value;
            }
            if (!string.IsNullOrWhiteSpace(Descricao))
            {
                oSQL.SQL += " AND UPPER(PROPRIEDADE.DESCRICAO) LIKE @DESCRICAO ";
                // Trimmed, upper-cased and wrapped in %, e.g. " casa " becomes "%CASA%"; a null or
                // whitespace-only description adds no filter.
                oSQL.ParamByName["DESCRICAO"] = "%" + Descricao.Trim().ToUpper() + "%";
            }
            // Unlike PrepareSQLPropriedadePorParceiro, the attribute's SQL is inserted unchanged
            // here. The user id reaches both branches only through the @IDUSUARIO parameter, which
            // is set at the end.
            if (Contexto.Instance.ContextoWeb())
                oSQL.SQL += " AND LOCAL.IDLOCAL IN (SELECT IDLOCAL FROM SP_LOCALPORUSUARIOHIERARQUIA(@IDUSUARIO)) ";
            else
                oSQL.SQL += " AND LOCAL.IDLOCAL IN (" + CRM.DAO.utils.Attributes.KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>() + ") ";
            // ORDER BY is appended after every filter, so this must stay the last text added.
            oSQL.SQL += " ORDER BY PROPRIEDADE.DESCRICAO";
            // Set in both branches, after the text is complete; the web branch references
            // @IDUSUARIO directly.
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// Builds the search with PreparaSQLBuscaPropriedade and returns every matching row, with
        /// an empty list meaning no match.
        /// </summary>
        public List<Propriedade> BuscaPropriedade(long IDUsuario, long? IDParceiro, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLBuscaPropriedade(oSQL, IDUsuario, IDParceiro, Descricao);
                return oSQL.Open<Propriedade>();
            }
        }

        /// <summary>
        /// Runs the same query as BuscaPropriedade, awaited, and disposes the query once the rows
        /// are read.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Propriedade>> BuscaPropriedadeAsync(long IDUsuario, long? IDParceiro, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLBuscaPropriedade(oSQL, IDUsuario, IDParceiro, Descricao);
                return await oSQL.OpenAsync<Propriedade>(false);
            }
        }
    }
}
