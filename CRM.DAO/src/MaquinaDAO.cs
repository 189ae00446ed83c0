/*
 * Reads machine records and their related product, partner-link, class and evaluation data through
 * a single pattern: each method builds an ISQLQuery from Util.SQLQueryNewInstance with the DAO's
 * TransactionDB, sets the SQL text and named parameters, and opens it mapped to Maquina or Produto
 * inside a using block. The only state the methods share is that transaction and the global
 * Contexto.Instance, which supplies the business-group id and the web/non-web switch for text
 * search. Get and GetAsync build the same statement through PreparaSQLGet and differ only in how
 * they open it. The listing methods filter machines through PARCEIROMAQUINA, mostly on its
 * validity dates or the DISPONIVELPARAVENDA flag, and some turn product rows into Maquina or
 * Produto results by copying only a few fields.
 */
namespace CRM.DAO.dao
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CRM.DAO.interfaces;
    using CRM.Entidades.entidades;
    using CRM.Entidades.enums;

    /// <summary>
    /// Classe de acesso a dados para a entidade Maquina.
    /// Encapsula os métodos de persistência, necessarios para o funcionamento do Servidor.
    /// </summary>
    public class MaquinaDAO : AbstractDAO<Maquina>
    {
        /// <summary>
        /// Inicializa uma nova instância da classe. <see cref="MaquinaDAO"/> class.
        /// </summary>
        /// <param name="TransactionDB">Transação para acesso ao banco de dados. Opcional: Se não passar nada, a execução será em autocommit.</param>
        /// <param name="Controller">Controlador para geração de identificadores únicos.</param>
        public MaquinaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller){ }

        #region Métodos

        /// <summary>
        /// Recupera o registro contendo os dados a serem atualizados.
        /// </summary>
        /// <param name="IDMaquina">IDMaquina inteiro do registro do banco de dados.</param>
        /// <returns>Retorna o registro contendo os dados a serem atualizados.</returns>
        public Maquina Get(long IDMaquina)
        {
            // Passing this.TransactionDB makes the query join the caller's transaction when one
            // was given to the constructor; the using block disposes the query once the result has
            // been mapped.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The statement text and parameter come from PreparaSQLGet, so Get and GetAsync
                // always run the same query.
                PreparaSQLGet(IDMaquina, oSQL);
                // Only the first mapped row is used; IDMAQUINA is the filter, so at most one
                // machine is expected.
                return oSQL.OpenFirstOrDefault<Maquina>();
            }
        }

        /// <summary>
        /// Recupera o registro contendo os dados a serem atualizados.
        /// </summary>
        /// <param name="IDMaquina">IDMaquina inteiro do registro do banco de dados.</param>
        /// <returns>Retorna o registro contendo os dados a serem atualizados.</returns>
        public async Task<Maquina> GetAsync(long IDMaquina)
        {
            // Same query setup as Get, so a change to the lookup must go into PreparaSQLGet and
            // not here.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(IDMaquina, oSQL);
                // The await sits inside the using block, so the query is disposed only after the
                // asynchronous read has finished.
                return await oSQL.OpenFirstOrDefaultAsync<Maquina>();
            }
        }

        /// <summary>
        /// Prepara o SQL de consulta de um registro.
        /// </summary>
        /// <param name="IDMaquina">IDMaquina inteiro do registro do banco de dados.</param>
        /// <param name="oSQL">oSQL de pesquisa</param>
        private void PreparaSQLGet(long IDMaquina, ISQLQuery oSQL)
        {
            // The column list comes from the base class's persistable attributes, so the selected
            // columns follow the Maquina mapping and not a hand-written list.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM MAQUINA
                           WHERE IDMAQUINA = @IDMAQUINA";
            // The key matches the @IDMAQUINA placeholder, so the id travels as a bound parameter
            // rather than as text inside the SQL.
            oSQL.ParamByName["IDMAQUINA"] = IDMaquina;
        }

        /// <summary>
        /// Busca listagem de máquinas disponíveis para venda de um parceiro no PVPedido
        /// </summary>
        /// <param name="IDParceiro">IDParceiro do parceiro a pesquisar máquinas</param>
        /// <returns>Lista de máquinas</returns>
        public List<Maquina> GetListDisponiveisParaVendaByParceiroAsync(long IDParceiro)
        {
            // The name ends in Async, but the method runs synchronously and returns a List, not a
            // Task.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The "M" argument qualifies the generated column list with the alias used in
                // FROM, since the JOIN on PARCEIROMAQUINA would make unqualified IDMAQUINA
                // ambiguous. COALESCE treats a NULL DISPONIVELPARAVENDA as 0, so only machines
                // flagged exactly 1 are returned.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("M") + @"
                                FROM MAQUINA M
                                JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                               WHERE PM.IDPARCEIRO = @IDPARCEIRO 
                                 AND COALESCE(M.DISPONIVELPARAVENDA,0) = 1";
                // Unlike GetListByParceiro, this query does not check the PARCEIROMAQUINA validity
                // dates, so every link to the partner counts.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;                

                // The result is a new list, empty when the partner has no flagged machines.
                return oSQL.Open<Maquina>();
            }
        }

        /// <summary>Busca listagem de máquinas disponíveis para venda de um parceiro no PVPedido</summary>
        /// <param name="IDParceiro">IDParceiro do parceiro a pesquisar máquinas</param>
        /// <param name="TipoMaquinaUsada">Nova / Nova e Usada / Somente Usada</param>
        /// <returns>Lista de máquinas</returns>
        public List<Maquina> GetListDisponiveisParaVendaByParceiroPVPedido(long IDParceiro,
            PVTipoMaquinaUsadoEnum TipoMaquinaUsada, bool android = false)
        {
            // Builds the evaluation-validity condition in one of two date syntaxes. With android
            // set, the day count is turned into a modifier string, so 30 days gives
            // DATE(registration, '30 DAY'). Otherwise an integer is added to the date, which adds
            // days, so a registration on the 1st with 30 days of validity passes while the 31st is
            // still on or after CURRENT_DATE. Both forms read AVA and CA, so they only fit the
            // branches that join those aliases.
            var consideraDiasValidade = android
                ? " AND DATE(AVA.DATAHORACADASTRO, + (CA.DIASVALIDADEVIGENCIA || ' DAY')) >= CURRENT_DATE"
                : " AND DATE(AVA.DATAHORACADASTRO) + CA.DIASVALIDADEVIGENCIA >= CURRENT_DATE";

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The choice is between new machines priced from M.VALOR, used machines priced
                // from the applied financial evaluation, or both combined. Every branch returns
                // the same ten aliased columns, so the Maquina mapping is the same whatever the
                // choice.
                switch (TipoMaquinaUsada)
                {
                    case PVTipoMaquinaUsadoEnum.SomenteNova:
                        // DISTINCT collapses the repeated rows that the LEFT JOIN on AVA.IDMAQUINA
                        // <> M.IDMAQUINA produces. No AVA column is selected, and
                        // consideraDiasValidade is not used here. The price is the machine's own
                        // M.VALOR.
                        oSQL.SQL = @"SELECT DISTINCT
                                M.IDMAQUINA AS IDMAQUINA,
                                P.DESCRICAO AS DESCRICAO,
                                M.IDPRODUTO AS IDPRODUTO,
                                M.IDPARCEIRO AS IDPARCEIRO,
                                M.ANO AS ANO,
                                M.POTENCIA AS POTENCIA,
                                M.HORIMETRO AS HORIMETRO,
                                M.CHASSI AS CHASSI,
                                M.VALOR AS VALOR,
                                M.DISPONIVELPARAVENDA AS DISPONIVELPARAVENDA
                                FROM MAQUINA M
                                LEFT JOIN AVALIACAOMAQUINAAPLICADA AVA ON AVA.IDMAQUINA <> M.IDMAQUINA
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                               WHERE PM.IDPARCEIRO = @IDPARCEIRO 
                                 AND COALESCE(M.DISPONIVELPARAVENDA,0) = 1";
                        break;

                    case PVTipoMaquinaUsadoEnum.SomenteUsada:
                        // An applied evaluation in SITUACAO 3 is required through the INNER JOIN
                        // on AVA, and the price is AFA.VALOR, which is NULL when no financial
                        // evaluation is linked. CA is a LEFT JOIN, but the interpolated validity
                        // test compares CA.DIASVALIDADEVIGENCIA, so a row without a configurator
                        // gives NULL in that test and is dropped.
                        oSQL.SQL = $@"
                                 SELECT DISTINCT
                                M.IDMAQUINA AS IDMAQUINA,
                                P.DESCRICAO AS DESCRICAO,
                                M.IDPRODUTO AS IDPRODUTO,
                                M.IDPARCEIRO AS IDPARCEIRO,
                                M.ANO AS ANO,
                                M.POTENCIA AS POTENCIA,
                                M.HORIMETRO AS HORIMETRO,
                                M.CHASSI AS CHASSI,
                                AFA.VALOR AS VALOR,
                                M.DISPONIVELPARAVENDA AS DISPONIVELPARAVENDA
                                FROM MAQUINA M
                                JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                INNER JOIN AVALIACAOMAQUINAAPLICADA AVA ON AVA.IDMAQUINA = M.IDMAQUINA
                                LEFT JOIN CONFIGURADORAVALIACAO CA ON CA.IDCONFIGURADORAVALIACAO = AVA.IDCONFIGURADORAVALIACAO
                                 LEFT JOIN AVALIACAOFINANCEIRAAPLICADA AFA ON AFA.IDAVALIACAOMAQUINAAPLICADA = AVA.IDAVALIACAOMAQUINAAPLICADA 
                                WHERE PM.IDPARCEIRO = @IDPARCEIRO 
		     					{consideraDiasValidade}								
								AND AVA.SITUACAO = 3
                                 AND COALESCE(M.DISPONIVELPARAVENDA,0) = 1";

                        break;

                    case PVTipoMaquinaUsadoEnum.NovaEUsada:
                        // Unites the new-machine query with the used-machine query. UNION removes
                        // only rows that are identical in every column, so a machine whose M.VALOR
                        // is 100 and whose evaluated AFA.VALOR is 80 appears twice, once per
                        // price. In the second half AVA is a LEFT JOIN, but the SITUACAO = 3
                        // condition still keeps only machines that have such an evaluation.
                        oSQL.SQL = $@"
                              SELECT DISTINCT
                                M.IDMAQUINA AS IDMAQUINA,
                                P.DESCRICAO AS DESCRICAO,
                                M.IDPRODUTO AS IDPRODUTO,
                                M.IDPARCEIRO AS IDPARCEIRO,
                                M.ANO AS ANO,
                                M.POTENCIA AS POTENCIA,
                                M.HORIMETRO AS HORIMETRO,
                                M.CHASSI AS CHASSI,
                                M.VALOR AS VALOR,
                                M.DISPONIVELPARAVENDA AS DISPONIVELPARAVENDA
								FROM MAQUINA M
                                JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                                LEFT JOIN AVALIACAOMAQUINAAPLICADA AVA ON AVA.IDMAQUINA <> M.IDMAQUINA
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                    WHERE PM.IDPARCEIRO = @IDPARCEIRO 
                                    AND COALESCE(M.DISPONIVELPARAVENDA,0) = 1
                                UNION 
                                    SELECT DISTINCT
                                    M.IDMAQUINA AS IDMAQUINA,
                                    P.DESCRICAO AS DESCRICAO,
                                    M.IDPRODUTO AS IDPRODUTO,
                                    M.IDPARCEIRO AS IDPARCEIRO,
                                    M.ANO AS ANO,
                                    M.POTENCIA AS POTENCIA,
                                    M.HORIMETRO AS HORIMETRO,
                                    M.CHASSI AS CHASSI,
                                    AFA.VALOR AS VALOR,
                                    M.DISPONIVELPARAVENDA AS DISPONIVELPARAVENDA
                                    FROM MAQUINA M
                                       JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                                       INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                       LEFT JOIN AVALIACAOMAQUINAAPLICADA AVA ON AVA.IDMAQUINA = M.IDMAQUINA
                                       LEFT JOIN CONFIGURADORAVALIACAO CA ON CA.IDCONFIGURADORAVALIACAO = AVA.IDCONFIGURADORAVALIACAO
                                       LEFT JOIN AVALIACAOFINANCEIRAAPLICADA AFA ON AFA.IDAVALIACAOMAQUINAAPLICADA = AVA.IDAVALIACAOMAQUINAAPLICADA 
                                        WHERE PM.IDPARCEIRO = @IDPARCEIRO 
		     						         {consideraDiasValidade}
	    	 						         AND AVA.SITUACAO = 3
                                             AND COALESCE(M.DISPONIVELPARAVENDA,0) = 1";
                        break;
                }
                
                // Bound once after the switch because each branch, including both halves of the
                // UNION, refers to the same @IDPARCEIRO placeholder.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // Each row becomes a Maquina through the aliased column names, so DESCRICAO here
                // carries the product description rather than a machine column.
                return oSQL.Open<Maquina>();
            }
        }

        /// <summary>
        /// Retorna a descrição da máquina a partir do ID da máquina informado
        /// </summary>
        public string GetMaquinaDescricao(long IDMaquina)
        {
            // The machine holds no description of its own; the text is taken from PRODUTO through
            // MAQUINA.IDPRODUTO.
            var SQL = @"SELECT DESCRICAO FROM MAQUINA 
                                INNER JOIN PRODUTO ON MAQUINA.IDPRODUTO = PRODUTO.IDPRODUTO WHERE IDMAQUINA = @IDMAQUINA";

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = SQL;
                oSQL.ParamByName["IDMAQUINA"] = IDMaquina;

                // The row is mapped to Produto, not Maquina, because the only selected column is
                // the product's DESCRICAO.
                return oSQL.OpenFirstOrDefault<Produto>().Descricao;
            }
        }

        /// <summary>
        /// Retorna a listagem de máquinas com status disponível para venda
        /// </summary>
        public List<Maquina> GetListMaquinasDisponiveisAsync(string descricao = "", int limite = 50)
        {
            // The empty filter and null value are the defaults, so a null or empty descricao adds
            // no text condition and binds no parameter.
            string pesquisaDescricao = "";
            string valorDescricao = null;

            if (descricao != null && descricao != "")
            {
                // The search form depends on the context. In the web context the pattern keeps the
                // caller's case and ILIKE matches without regard to case. Otherwise the text is
                // uppercased in C# and again by UPPER in SQL, and LIKE compares it with the stored
                // description as it is.
                if (Contexto.Instance.ContextoWeb())
                {
                    pesquisaDescricao = " AND P.DESCRICAO ILIKE UPPER(@DESCRICAO)";
                    // For descricao "trator" this binds "%trator%", which matches the text
                    // anywhere in the description.
                    valorDescricao = "%" + descricao + "%";
                }
                else
                {
                    pesquisaDescricao = " AND P.DESCRICAO LIKE UPPER(@DESCRICAO)";
                    // For descricao "trator" this binds "%TRATOR%".
                    valorDescricao = "%" + descricao.ToUpper() + "%";
                }
            }

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The business-group id and limite are written straight into the SQL text, while
                // the description goes in as a parameter. With the default limite of 50 the query
                // ends in "LIMIT 50", applied after ORDER BY P.DESCRICAO. The date condition keeps
                // only products with a partner link that is current today, and an open-ended link
                // (NULL DATAFIMVIGENCIA) counts as current. DISTINCT makes each product appear
                // once however many machines share it.
                oSQL.SQL = $@"SELECT DISTINCT M.IDPRODUTO,
	                                          P.DESCRICAO,
                                              P.DESCRICAO AS DESCRICAOPRODUTO
                                FROM MAQUINA M 
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
	                           INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                               WHERE P.ATIVO = 1 
                                     {pesquisaDescricao}
	                             AND P.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial} 
	                             AND CURRENT_DATE BETWEEN PM.DATAINICIOVIGENCIA AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE) 
	                           ORDER BY P.DESCRICAO  
                               LIMIT {limite}";
                // Bound only when a filter was added, since otherwise the SQL has no @DESCRICAO
                // placeholder.
                if (valorDescricao != null)
                    oSQL.ParamByName["DESCRICAO"] = valorDescricao;

                var response = new List<Maquina>();
                // The rows describe products, not machines, so each result is a Maquina carrying
                // only the product id, its description and the mapped Produto itself. IDMaquina
                // and the other machine fields keep their defaults.
                oSQL.Open<Produto>().ForEach(m => 
                    {
                        response.Add(new Maquina
                        {
                            IDProduto = m.IDProduto,
                            DescricaoProduto = m.Descricao,
                            ProdutoEntidade = m,                            
                        });
                    });

                return response;
            }
        }

        /// <summary>
        /// Retorna a classe da máquina selecionada
        /// </summary>
        public List<Maquina> GetClasseMaquina(long IDMaquina)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Resolves where the machine's product sits in the class tree. The recursive
                // GRUPOS CTE numbers each class by depth, starting at 1 for classes with no
                // superior and adding 1 per level below. CLASSES then walks up to six ancestors,
                // from the product's own class (GA) to GF. For each configured key (group, brand,
                // line, family), the CASE compares the CONFIGURACOES value with each ancestor's
                // NIVEL as text and takes the first match. For example, with GA at level 3, GB at
                // 2 and GC at 1, a brand setting of '2' makes MARCA the description of GB. A
                // missing setting yields NULL for that column, and more than one distinct value
                // for a key makes the scalar subquery fail. IDMaquina is interpolated directly,
                // and the outer WHERE keeps only partner links that are current today.
                oSQL.SQL = $@"WITH CLASSES AS (WITH RECURSIVE GRUPOS AS (SELECT IDCLASSEDEPRODUTOSUPERIOR,
                                                                           IDCLASSEDEPRODUTO,
                                                                           CODIGO,
                                                                           DESCRICAO,
                                                                           ICONE,
                                                                           1 AS NIVEL
                                                                      FROM CLASSEDEPRODUTO
                                                                     WHERE IDCLASSEDEPRODUTOSUPERIOR IS NULL
                                                                    UNION
                                                                    SELECT E.IDCLASSEDEPRODUTOSUPERIOR,
                                                                           E.IDCLASSEDEPRODUTO,
                                                                           E.CODIGO,
                                                                           E.DESCRICAO,
                                                                           E.ICONE,
                                                                           S.NIVEL + 1 AS NIVEL
                                                                      FROM CLASSEDEPRODUTO E
                                                                     INNER JOIN GRUPOS S ON S.IDCLASSEDEPRODUTO = E.IDCLASSEDEPRODUTOSUPERIOR)
                                         SELECT PRODUTO.IDPRODUTO,
                                                PRODUTO.DESCRICAO,
                                         
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL::TEXT THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL::TEXT THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL::TEXT THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL::TEXT THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL::TEXT THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDGRUPO,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.CODIGO
                                                  WHEN GB.NIVEL::TEXT THEN GB.CODIGO
                                                  WHEN GC.NIVEL::TEXT THEN GC.CODIGO
                                                  WHEN GD.NIVEL::TEXT THEN GD.CODIGO
                                                  WHEN GE.NIVEL::TEXT THEN GE.CODIGO
                                                  WHEN GF.NIVEL::TEXT THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGO_GRUPO,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS GRUPO,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_GRUPO' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.ICONE
                                                  WHEN GB.NIVEL::TEXT THEN GB.ICONE
                                                  WHEN GC.NIVEL::TEXT THEN GC.ICONE
                                                  WHEN GD.NIVEL::TEXT THEN GD.ICONE
                                                  WHEN GE.NIVEL::TEXT THEN GE.ICONE
                                                  WHEN GF.NIVEL::TEXT THEN GF.ICONE
                                                  ELSE NULL
                                                END AS ICONE_GRUPO,
                                         
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL::TEXT THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL::TEXT THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL::TEXT THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL::TEXT THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL::TEXT THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDMARCA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.CODIGO
                                                  WHEN GB.NIVEL::TEXT THEN GB.CODIGO
                                                  WHEN GC.NIVEL::TEXT THEN GC.CODIGO
                                                  WHEN GD.NIVEL::TEXT THEN GD.CODIGO
                                                  WHEN GE.NIVEL::TEXT THEN GE.CODIGO
                                                  WHEN GF.NIVEL::TEXT THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOMARCA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_MARCA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS MARCA,
                                         
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL::TEXT THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL::TEXT THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL::TEXT THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL::TEXT THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL::TEXT THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDLINHA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.CODIGO
                                                  WHEN GB.NIVEL::TEXT THEN GB.CODIGO
                                                  WHEN GC.NIVEL::TEXT THEN GC.CODIGO
                                                  WHEN GD.NIVEL::TEXT THEN GD.CODIGO
                                                  WHEN GE.NIVEL::TEXT THEN GE.CODIGO
                                                  WHEN GF.NIVEL::TEXT THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOLINHA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_LINHA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS LINHA,
                                         
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.IDCLASSEDEPRODUTO
                                                  WHEN GB.NIVEL::TEXT THEN GB.IDCLASSEDEPRODUTO
                                                  WHEN GC.NIVEL::TEXT THEN GC.IDCLASSEDEPRODUTO
                                                  WHEN GD.NIVEL::TEXT THEN GD.IDCLASSEDEPRODUTO
                                                  WHEN GE.NIVEL::TEXT THEN GE.IDCLASSEDEPRODUTO
                                                  WHEN GF.NIVEL::TEXT THEN GF.IDCLASSEDEPRODUTO
                                                  ELSE NULL
                                                END AS IDFAMILIA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.CODIGO
                                                  WHEN GB.NIVEL::TEXT THEN GB.CODIGO
                                                  WHEN GC.NIVEL::TEXT THEN GC.CODIGO
                                                  WHEN GD.NIVEL::TEXT THEN GD.CODIGO
                                                  WHEN GE.NIVEL::TEXT THEN GE.CODIGO
                                                  WHEN GF.NIVEL::TEXT THEN GF.CODIGO
                                                  ELSE NULL
                                                END AS CODIGOFAMILIA,
                                                CASE (SELECT DISTINCT VALOR FROM CONFIGURACOES WHERE CHAVE = 'PARAM_NIVEL_MAQUINA_FAMILIA' ORDER BY VALOR)
                                                  WHEN GA.NIVEL::TEXT THEN GA.DESCRICAO
                                                  WHEN GB.NIVEL::TEXT THEN GB.DESCRICAO
                                                  WHEN GC.NIVEL::TEXT THEN GC.DESCRICAO
                                                  WHEN GD.NIVEL::TEXT THEN GD.DESCRICAO
                                                  WHEN GE.NIVEL::TEXT THEN GE.DESCRICAO
                                                  WHEN GF.NIVEL::TEXT THEN GF.DESCRICAO
                                                  ELSE NULL
                                                END AS FAMILIA
                                                
                                           FROM PRODUTO 
                                           LEFT JOIN PRODUTOCLASSE ON PRODUTOCLASSE.IDPRODUTO = PRODUTO.IDPRODUTO
                                           LEFT JOIN GRUPOS GA ON GA.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
                                           LEFT JOIN GRUPOS GB ON GB.IDCLASSEDEPRODUTO = GA.IDCLASSEDEPRODUTOSUPERIOR
                                           LEFT JOIN GRUPOS GC ON GC.IDCLASSEDEPRODUTO = GB.IDCLASSEDEPRODUTOSUPERIOR
                                           LEFT JOIN GRUPOS GD ON GD.IDCLASSEDEPRODUTO = GC.IDCLASSEDEPRODUTOSUPERIOR
                                           LEFT JOIN GRUPOS GE ON GE.IDCLASSEDEPRODUTO = GD.IDCLASSEDEPRODUTOSUPERIOR
                                           LEFT JOIN GRUPOS GF ON GF.IDCLASSEDEPRODUTO = GE.IDCLASSEDEPRODUTOSUPERIOR
                                          WHERE MAQUINARIO = 1)
                              SELECT M.IDMAQUINA, 
                                     M.PRESTASERVICOTERCEIRO, 
                                     M.IDPRODUTO, 
                                     M.ANO, 
                                     M.POTENCIA, 
                                     M.CHASSI, 
                                     M.VALOR,
                                     G.ICONE_GRUPO AS ICONE,
                                     G.IDGRUPO,
                                     G.GRUPO,
                                     G.IDFAMILIA,
                                     G.FAMILIA,
                                     G.MARCA,
                                     G.LINHA,
                                     P.DESCRICAO AS PRODUTO,
                                    
                                     CASE 
                                       WHEN CURRENT_DATE BETWEEN PM.DATAINICIOVIGENCIA AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE) 
                                       THEN 1
                                       ELSE 0
                                     END AS VIGENTE
                                FROM MAQUINA M
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                               INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                               INNER JOIN LOCAL L ON L.IDLOCAL = PM.IDLOCAL
                                LEFT JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = M.IDEMPRESACONCORRENTE
                                LEFT JOIN APLICACAOEQUIPAMENTO AE ON AE.IDAPLICACAOEQUIPAMENTO = M.IDAPLICACAOEQUIPAMENTO
                                LEFT JOIN CLASSES G ON G.IDPRODUTO = P.IDPRODUTO
                               WHERE M.IDMAQUINA = {IDMaquina}
                                 AND PM.DATAINICIOVIGENCIA <= CURRENT_DATE 
                                 AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE ";

                // More than one row can come back when the product has several classes or the
                // machine has several current partner links, which is why a list is returned.
                return oSQL.Open<Maquina>();
            }
        }

        /// <summary>
        /// Retorna a listagem de máquinas como um produto
        /// </summary>
        public List<Produto> GetListMaquinasComoProduto(string descricao = "", int limite = 100)
        {
            // Builds the description filter exactly as in GetListMaquinasDisponiveisAsync: web
            // context uses ILIKE with the pattern as given, otherwise LIKE with an uppercased
            // pattern. A null or empty descricao adds no filter.
            string pesquisaDescricao = "";
            string valorDescricao = null;

            if (descricao != null && descricao != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    pesquisaDescricao = " AND P.DESCRICAO ILIKE UPPER(@DESCRICAO)";
                    valorDescricao = "%" + descricao + "%";
                }
                else
                {
                    pesquisaDescricao = " AND P.DESCRICAO LIKE UPPER(@DESCRICAO)";
                    valorDescricao = "%" + descricao.ToUpper() + "%";
                }
            }

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Joining PRODUTOCLASSE yields one row per product and class pair, so a product in
                // two classes appears twice even with DISTINCT. The default limite of 100 is
                // written straight in as "LIMIT 100". Unlike the machine listing, no partner-link
                // validity is checked.
                oSQL.SQL = $@"SELECT DISTINCT M.IDPRODUTO,
	                                          P.DESCRICAO, 
                                              PC.IDCLASSEDEPRODUTO, 
                                              CP.DESCRICAO
                                FROM MAQUINA M 
                               INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                               INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
				               INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                               WHERE P.ATIVO = 1 
                                     {pesquisaDescricao}
	                             AND P.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial} 
	                           ORDER BY P.DESCRICAO  
                               LIMIT {limite}";
                if (valorDescricao != null)
                    oSQL.ParamByName["DESCRICAO"] = valorDescricao;

                var response = new List<Produto>();
                // Only the product id, description and class id are copied into new Produto
                // objects; any other mapped fields are left out of the result.
                oSQL.Open<Produto>().ForEach(m =>
                {
                    response.Add(new Produto
                    {
                        IDProduto = m.IDProduto,
                        Descricao = m.Descricao,
                        IDClasseDeProduto = m.IDClasseDeProduto
                    });
                });

                return response;
            }
        }

        /// <summary>
        /// Busca listagem de maquinas de um parceiro e de um filtro informado via parâmetro
        /// </summary>
        public List<Maquina> GetListByParceiro(long IDparceiro, string ilike)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The partner id is written into the SQL text, while the search text is bound as
                // @ILIKE. Only machines whose partner link covers CURRENT_DATE are returned, and a
                // NULL end date means the link is open-ended.
                oSQL.SQL = $@"SELECT M.* FROM PARCEIROMAQUINA PM 
                                INNER JOIN MAQUINA M ON M.IDMAQUINA = PM.IDMAQUINA
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                WHERE CURRENT_DATE BETWEEN PM.DATAINICIOVIGENCIA AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND PM.IDPARCEIRO = {IDparceiro} AND UPPER(P.DESCRICAO) LIKE @ILIKE";
                // The pattern is uppercased to match UPPER(P.DESCRICAO), so "trator" becomes
                // "%TRATOR%" and the match ignores case. A null ilike makes ToUpper throw before
                // the query runs.
                oSQL.ParamByName["ILIKE"] = "%" + ilike.ToUpper() + "%";

                return oSQL.Open<Maquina>();
            }
        }

        /// <summary>
        /// Busca listagem de maquinas de um parceiro e de um filtro informado via parâmetro
        /// </summary>
        public async Task<List<Maquina>> GetListByParceiroAsync(long IDparceiro, string ilike)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Same query as GetListByParceiro, except that both validity dates are wrapped in
                // DATE(), so a time of day stored in them does not affect whether a link that
                // starts or ends today counts as current.
                oSQL.SQL = $@"SELECT M.* FROM PARCEIROMAQUINA PM 
                                INNER JOIN MAQUINA M ON M.IDMAQUINA = PM.IDMAQUINA
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                                WHERE CURRENT_DATE BETWEEN DATE(PM.DATAINICIOVIGENCIA) AND COALESCE(DATE(PM.DATAFIMVIGENCIA), CURRENT_DATE)
                                AND PM.IDPARCEIRO = {IDparceiro} AND UPPER(P.DESCRICAO) LIKE @ILIKE";
                // Same case-folding rule as the synchronous version: "%" + uppercased text + "%",
                // and a null ilike throws.
                oSQL.ParamByName["ILIKE"] = "%" + ilike.ToUpper() + "%";

                // Awaited inside the using block so the query is disposed only after the rows have
                // been read.
                return await oSQL.OpenAsync<Maquina>();
            }
        }
        #endregion
    }
}
