/*
 * Finds, for one partner or for all, the registration items whose last change is old enough to be
 * expired or close to expiring, reading the day limits for each item from CONFIGURACOES.
 * GetProdutoresSituacaoCadastro first builds a subquery that turns each configured key into two
 * cutoff dates counted back from today. It then splices that subquery into one large SQLite UNION
 * that has a branch for each kind of item. Each branch keeps only the rows whose change date falls
 * before a cutoff, labels them 'VENCIMENTO' or 'PREVENCIMENTO', and adds the partner's name. The
 * finished text goes to the inherited Select, and any failure reaches the caller.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        /// <summary>
        /// For FORNECEDOR the date tested is DATAFIMVIGENCIA, or DATACADASTRO when DATAFIMVIGENCIA
        /// is NULL. PROPRIEDADE reaches the partner through VINCULOIMOBILIARIO and LOCAL, and skips
        /// links whose ARRENDAMENTO has a DATATERMINO or whose POSSE has a DATAVENDA. REBANHO
        /// reaches the partner through ATENDIMENTO. These two branches regroup their rows, so each
        /// partner gets at most one row per SITUACAO, carrying the latest matching date. The other
        /// branches return one row per distinct change date. Parceiro -1 matches every partner,
        /// since each filter reads "IDPARCEIRO = x or x = -1".
        /// </summary>
        public List<Parceiro.ConfiguracoesParceiroAtualizado> GetProdutoresSituacaoCadastro(decimal Parceiro)
        {
            // Exceptions raised while formatting or running the query go through the catch below,
            // which passes them on unchanged.
            try
            {
                // Splits each CONFIGURACOES.VALOR at its first '|': the text before it becomes
                // DIAS_VENCIMENTO, the text after it DIAS_PREVENCIMENTO, and an empty side becomes
                // NULL before the INTEGER cast. Each count is subtracted from today's Julian day
                // number, and DATE() turns the result back into 'YYYY-MM-DD' text. So VALOR
                // '365|330' yields the dates 365 and 330 days before today. An empty first side
                // means no row of that key can pass the branch filters, and an empty second side
                // allows only 'VENCIMENTO'. The BETWEEN tests need the first count to be the
                // larger one.
                string config_dias = @"SELECT CHAVE,
                                        CASE WHEN DIAS_VENCIMENTO IS NULL THEN NULL ELSE DATE(JULIANDAY(CURRENT_DATE) - DIAS_VENCIMENTO) END AS DATA_VENCIMENTO_REGISTRO,
                                        CASE WHEN DIAS_PREVENCIMENTO IS NULL THEN NULL ELSE DATE(JULIANDAY(CURRENT_DATE) - DIAS_PREVENCIMENTO) END AS DATA_PREVENCIMENTO_REGISTRO,
                                        DIAS_VENCIMENTO,
                                        DIAS_PREVENCIMENTO
                                FROM (
                                	SELECT CHAVE,
                                		   CAST(CASE 
                                		      WHEN SUBSTR(CONFIGURACOES.VALOR, 1, INSTR(CONFIGURACOES.VALOR,'|') -1) = '' THEN NULL
                                		      WHEN SUBSTR(CONFIGURACOES.VALOR, 1, INSTR(CONFIGURACOES.VALOR,'|') -1) <> '' THEN SUBSTR(CONFIGURACOES.VALOR, 1, INSTR(CONFIGURACOES.VALOR,'|') -1)
                                		   END AS INTEGER) AS DIAS_VENCIMENTO,
                                		   CAST (CASE
                                			  WHEN SUBSTR(CONFIGURACOES.VALOR, INSTR(CONFIGURACOES.VALOR, '|') +1) = '' THEN NULL
                                			  WHEN SUBSTR(CONFIGURACOES.VALOR, INSTR(CONFIGURACOES.VALOR, '|') +1) <> '' THEN SUBSTR(CONFIGURACOES.VALOR, INSTR(CONFIGURACOES.VALOR, '|') +1)
                                		   END AS INTEGER) AS DIAS_PREVENCIMENTO
                                		FROM CONFIGURACOES
                                	WHERE CHAVE IN ('SOCIO','BENS','RECEITAS','REFERENCIAS','GARANTIAS','CONTATOS','MAQUINARIO','OBRAS','PROPRIEDADE','REBANHO','FLORESTA','FORNECEDOR')
                                ) AS _CHAVES";

                // Holds 35 placeholders filled strictly by position. The nine single-table
                // branches take {0}-{26}, one (config_dias, Parceiro, Parceiro) triple each.
                // PROPRIEDADE and REBANHO take {27}-{34} as (config_dias, config_dias, Parceiro,
                // Parceiro) each. Adding or moving a branch means shifting the argument list to
                // match. Inside each branch, TAB01 groups rows by partner and change date, keeps
                // the highest id, and labels a date before DATA_VENCIMENTO_REGISTRO 'VENCIMENTO'
                // and a date between the two cutoffs 'PREVENCIMENTO'. With '365|330', a change 400
                // days ago is 'VENCIMENTO', one 350 days ago is 'PREVENCIMENTO', and one 100 days
                // ago is dropped by HAVING.
                string query = string.Format(@"
                             SELECT TAB02.PRODUTOR,
                                    TAB02.ITEMCADASTRO,
                                    TAB02.SITUACAO,
                                    TAB02.IDPARCEIRO,
                                    TAB02.DATAALTERACAO
                             FROM
                             (SELECT PARCEIRO.IDPARCEIRO,
                                     PARCEIRO.NOME AS PRODUTOR,
                                     CAST('BENS' AS VARCHAR) AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                 FROM BEMPATRIMONIAL
                                     INNER JOIN (SELECT BEMPATRIMONIAL.IDPARCEIRO,
                                                        BEMPATRIMONIAL.DATAALTERACAO,
                                                        MAX(BEMPATRIMONIAL.IDBEMPATRIMONIAL) AS IDBEMPATRIMONIAL,
                                                        CASE
                                                          WHEN MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM BEMPATRIMONIAL
							   INNER JOIN ({0}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'BENS')
                                                 WHERE (BEMPATRIMONIAL.IDPARCEIRO = {1} or {2} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATAALTERACAO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
							                OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = BEMPATRIMONIAL.IDPARCEIRO AND TAB01.IDBEMPATRIMONIAL = BEMPATRIMONIAL.IDBEMPATRIMONIAL)
                                     INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = BEMPATRIMONIAL.IDPARCEIRO)
                             UNION
                             SELECT PARCEIRO.IDPARCEIRO,
                                    PARCEIRO.NOME AS PRODUTOR,
                                    'SOCIO' AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                FROM PARCEIROSOCIO
                                     INNER JOIN (SELECT PARCEIROSOCIO.IDPARCEIRO,
                                                        PARCEIROSOCIO.DATAALTERACAO,
                                                        MAX(PARCEIROSOCIO.IDPARCEIROSOCIO) AS IDPARCEIROSOCIO,
                                                        CASE
                                                          WHEN MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM PARCEIROSOCIO
							   INNER JOIN ({3}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'SOCIO')
                                                 WHERE (PARCEIROSOCIO.IDPARCEIRO = {4} or {5} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATAALTERACAO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
							   OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = PARCEIROSOCIO.IDPARCEIRO AND TAB01.IDPARCEIROSOCIO = PARCEIROSOCIO.IDPARCEIROSOCIO)
                                INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = PARCEIROSOCIO.IDPARCEIRO)
                             UNION
                             SELECT PARCEIRO.IDPARCEIRO,
                                    PARCEIRO.NOME AS PRODUTOR,
                                    'FORNECEDOR' AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                FROM PARCEIROFORNECEDOR
                                     INNER JOIN (SELECT PARCEIROFORNECEDOR.IDPARCEIRO,
                                                        COALESCE(DATAFIMVIGENCIA,DATACADASTRO) AS DATAALTERACAO,
                                                        MAX(PARCEIROFORNECEDOR.IDPARCEIROFORNECEDOR) AS IDPARCEIROFORNECEDOR,
                                                        CASE
                                                          WHEN MAX(COALESCE(DATAFIMVIGENCIA,DATACADASTRO)) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(COALESCE(DATAFIMVIGENCIA,DATACADASTRO)) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM PARCEIROFORNECEDOR
							   INNER JOIN ({6}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'FORNECEDOR')
                                                 WHERE (PARCEIROFORNECEDOR.IDPARCEIRO = {7} or {8} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATACADASTRO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(COALESCE(DATAFIMVIGENCIA,DATACADASTRO)) < DATA_VENCIMENTO_REGISTRO)
							   OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(COALESCE(DATAFIMVIGENCIA,DATACADASTRO)) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = PARCEIROFORNECEDOR.IDPARCEIRO AND TAB01.IDPARCEIROFORNECEDOR = PARCEIROFORNECEDOR.IDPARCEIROFORNECEDOR)
                                INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = PARCEIROFORNECEDOR.IDPARCEIRO)
                             UNION
                             SELECT PARCEIRO.IDPARCEIRO,
                                    PARCEIRO.NOME AS PRODUTOR,
                                    'RECEITAS' AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                FROM RECEITA
                                     INNER JOIN (SELECT RECEITA.IDPARCEIRO,
                                                        RECEITA.DATAALTERACAO,
                                                        MAX(RECEITA.IDRECEITA) AS IDRECEITA,
                                                        CASE
                                                          WHEN MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM RECEITA
							   INNER JOIN ({9}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'RECEITAS')
                                                 WHERE (RECEITA.IDPARCEIRO = {10} or {11} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATAALTERACAO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
							   OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = RECEITA.IDPARCEIRO AND TAB01.IDRECEITA = RECEITA.IDRECEITA)
                                INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = RECEITA.IDPARCEIRO)
                             UNION
                             SELECT PARCEIRO.IDPARCEIRO,
                                    PARCEIRO.NOME AS PRODUTOR,
                                    'REFERENCIAS' AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                FROM REFERENCIA
                                     INNER JOIN (SELECT REFERENCIA.IDPARCEIRO,
                                                        REFERENCIA.DATAALTERACAO,
                                                        MAX(REFERENCIA.IDREFERENCIA) AS IDREFERENCIA,
                                                        CASE
                                                          WHEN MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM REFERENCIA
							   INNER JOIN ({12}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'REFERENCIAS')
                                                 WHERE (REFERENCIA.IDPARCEIRO = {13} or {14} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATAALTERACAO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
							   OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = REFERENCIA.IDPARCEIRO AND TAB01.IDREFERENCIA = REFERENCIA.IDREFERENCIA)
                                INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = REFERENCIA.IDPARCEIRO)
                             UNION
                             SELECT PARCEIRO.IDPARCEIRO,
                                    PARCEIRO.NOME AS PRODUTOR,
                                    'GARANTIAS' AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                FROM GARANTIA
                                     INNER JOIN (SELECT GARANTIA.IDPARCEIRO,
                                                        GARANTIA.DATAALTERACAO,
                                                        MAX(GARANTIA.IDGARANTIA) AS IDGARANTIA,
                                                        CASE
                                                          WHEN MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM GARANTIA
							   INNER JOIN ({15}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'GARANTIAS')
                                                 WHERE (GARANTIA.IDPARCEIRO = {16} or {17} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATAALTERACAO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
							   OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = GARANTIA.IDPARCEIRO AND TAB01.IDGARANTIA = GARANTIA.IDGARANTIA)
                                INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = GARANTIA.IDPARCEIRO)
                             UNION
                             SELECT PARCEIRO.IDPARCEIRO,
                                    PARCEIRO.NOME AS PRODUTOR,
                                    'CONTATOS' AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                FROM CONTATO
                                     INNER JOIN (SELECT CONTATO.IDPARCEIRO,
                                                        CONTATO.DATAALTERACAO,
                                                        MAX(CONTATO.IDCONTATO) AS IDCONTATO,
                                                        CASE
                                                          WHEN MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM CONTATO
							   INNER JOIN ({18}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'CONTATOS')
                                                 WHERE (CONTATO.IDPARCEIRO = {19} or {20} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATAALTERACAO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
							   OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = CONTATO.IDPARCEIRO AND TAB01.IDCONTATO = CONTATO.IDCONTATO)
                                INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = CONTATO.IDPARCEIRO)
                             UNION
                             SELECT PARCEIRO.IDPARCEIRO,
                                    PARCEIRO.NOME AS PRODUTOR,
                                    'MAQUINARIO' AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                FROM MAQUINA
                                     INNER JOIN (SELECT MAQUINA.IDPARCEIRO,
                                                        MAQUINA.DATAALTERACAO,
                                                        MAX(MAQUINA.IDMAQUINA) AS IDMAQUINA,
                                                        CASE
                                                          WHEN MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM MAQUINA
							   INNER JOIN ({21}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'MAQUINARIO')
                                                 WHERE (MAQUINA.IDPARCEIRO = {22} or {23} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATAALTERACAO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
							   OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = MAQUINA.IDPARCEIRO AND TAB01.IDMAQUINA = MAQUINA.IDMAQUINA)
                                INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = MAQUINA.IDPARCEIRO)
                             UNION
                             SELECT PARCEIRO.IDPARCEIRO,
                                    PARCEIRO.NOME AS PRODUTOR,
                                    'OBRAS' AS ITEMCADASTRO,
                                     TAB01.SITUACAO,
                                     TAB01.DATAALTERACAO
                                FROM OBRA
                                     INNER JOIN (SELECT OBRA.IDPARCEIRO,
                                                        OBRA.DATAALTERACAO,
                                                        MAX(OBRA.IDOBRA) AS IDOBRA,
                                                        CASE
                                                          WHEN MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                                          WHEN MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                                        END AS SITUACAO
                                                     FROM OBRA
							   INNER JOIN ({24}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'OBRAS')
                                                 WHERE (OBRA.IDPARCEIRO = {25} or {26} = -1)
                                                 GROUP BY IDPARCEIRO,
                                                          DATAALTERACAO,
                                                          DATA_VENCIMENTO_REGISTRO,
                                                          DATA_PREVENCIMENTO_REGISTRO
                                                 HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
							   OR
							   (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
							    AND MAX(DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
						) TAB01 ON (TAB01.IDPARCEIRO = OBRA.IDPARCEIRO AND TAB01.IDOBRA = OBRA.IDOBRA)
                                INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = OBRA.IDPARCEIRO)
                             UNION
                             SELECT TAB_PROPRIEDADE.IDPARCEIRO,
                                    TAB_PROPRIEDADE.PRODUTOR,
                                    CAST('PROPRIEDADE' AS VARCHAR) AS ITEMCADASTRO,
                                    TAB_PROPRIEDADE.SITUACAO,
                                    MAX(TAB_PROPRIEDADE.DATAALTERACAO) AS DATAALTERACAO
                             FROM (
                                SELECT LOCAL.IDPARCEIRO,
                                       PARCEIRO.NOME AS PRODUTOR,
                                       TAB01.DATAALTERACAO,
                                       CAST('PROPRIEDADE' AS VARCHAR) AS ITEMCADASTRO,
                                       CASE
                                         WHEN MAX(TAB01.DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                         WHEN MAX(TAB01.DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                       END AS SITUACAO
                                 FROM PROPRIEDADE
                                    INNER JOIN VINCULOIMOBILIARIO ON (VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                     LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO)
                                     LEFT JOIN POSSE ON (POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO)
                                    INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL)
                                    INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO)
                                    INNER JOIN ({27}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'PROPRIEDADE')
                                    INNER JOIN (SELECT LOCAL.IDPARCEIRO,
                                                       PROPRIEDADE.DATAALTERACAO,
                                                       MAX(PROPRIEDADE.IDPROPRIEDADE) IDPROPRIEDADE
                                                   FROM PROPRIEDADE
                                                      INNER JOIN VINCULOIMOBILIARIO ON (VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                                       LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO)
                                                       LEFT JOIN POSSE ON (POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO)
                                                      INNER JOIN LOCAL ON (LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL)
                                                      INNER JOIN ({28}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'PROPRIEDADE')
                                                   WHERE ARRENDAMENTO.DATATERMINO IS NULL
                                                     AND POSSE.DATAVENDA IS NULL
                                                     AND (LOCAL.IDPARCEIRO = {29} or {30} = -1)
                                                   GROUP BY LOCAL.IDPARCEIRO,
                                                            PROPRIEDADE.DATAALTERACAO,
                                                            DATA_VENCIMENTO_REGISTRO,
                                                            DATA_PREVENCIMENTO_REGISTRO
                                                   HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(PROPRIEDADE.DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
                                                           OR
                                                           (DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
                                                             AND MAX(PROPRIEDADE.DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
                                     ) TAB01 ON (TAB01.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE AND TAB01.IDPARCEIRO = LOCAL.IDPARCEIRO)
                                 WHERE ARRENDAMENTO.DATATERMINO IS NULL
                                   AND POSSE.DATAVENDA IS NULL
                                 GROUP BY LOCAL.IDPARCEIRO,
                                       PARCEIRO.NOME,
                                       TAB01.DATAALTERACAO,
                                       DATA_VENCIMENTO_REGISTRO,
                                       DATA_PREVENCIMENTO_REGISTRO
                             ) TAB_PROPRIEDADE
                                GROUP BY TAB_PROPRIEDADE.IDPARCEIRO,
                                         TAB_PROPRIEDADE.PRODUTOR,
                                         TAB_PROPRIEDADE.ITEMCADASTRO,
                                         TAB_PROPRIEDADE.SITUACAO
                             UNION
                             SELECT TAB_REBANHO.IDPARCEIRO,
                                    TAB_REBANHO.PRODUTOR,
                                    TAB_REBANHO.ITEMCADASTRO,
                                    TAB_REBANHO.SITUACAO,
                                    MAX(TAB_REBANHO.DATAALTERACAO) AS DATAALTERACAO
                               FROM (
                             	SELECT ATENDIMENTO.IDPARCEIRO,
                                        PARCEIRO.NOME AS PRODUTOR,
                                        CAST('REBANHO' AS VARCHAR) AS ITEMCADASTRO,
                                        CASE
                                          WHEN MAX(TAB01.DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO THEN 'PREVENCIMENTO'
                                          WHEN MAX(TAB01.DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO THEN 'VENCIMENTO'                             
                                        END AS SITUACAO,
                                        TAB01.DATAALTERACAO
                             		FROM VISTORIAREBANHOLEITEIRO
                             		INNER JOIN ATENDIMENTO ON(ATENDIMENTO.IDATENDIMENTO = VISTORIAREBANHOLEITEIRO.IDATENDIMENTO)
                             		INNER JOIN PARCEIRO ON(PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO)
                             		INNER JOIN ({31}) CONFIG_DIAS ON (CONFIG_DIAS.CHAVE = 'REBANHO')
                             		INNER JOIN(SELECT ATENDIMENTO.IDPARCEIRO,
                             						  VISTORIAREBANHOLEITEIRO.DATAALTERACAO,
                             						  MAX(VISTORIAREBANHOLEITEIRO.IDVISTORIAREBANHOLEITEIRO) IDVISTORIAREBANHOLEITEIRO
                             					FROM VISTORIAREBANHOLEITEIRO
                             					  INNER JOIN ({32}) CONFIG_DIAS ON(CONFIG_DIAS.CHAVE = 'REBANHO')
                             					  INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = VISTORIAREBANHOLEITEIRO.IDATENDIMENTO)
                             						 AND(ATENDIMENTO.IDPARCEIRO = {33} or {34} = -1)
                             					GROUP BY ATENDIMENTO.IDPARCEIRO,
                             							 VISTORIAREBANHOLEITEIRO.DATAALTERACAO,
                             							 DATA_VENCIMENTO_REGISTRO,
                             							 DATA_PREVENCIMENTO_REGISTRO
                             					HAVING ((DATA_VENCIMENTO_REGISTRO IS NOT NULL AND MAX(VISTORIAREBANHOLEITEIRO.DATAALTERACAO) < DATA_VENCIMENTO_REGISTRO)
                             								OR
                             							(DATA_PREVENCIMENTO_REGISTRO IS NOT NULL 
                             							 AND MAX(VISTORIAREBANHOLEITEIRO.DATAALTERACAO) BETWEEN DATA_VENCIMENTO_REGISTRO AND DATA_PREVENCIMENTO_REGISTRO))
                             		) TAB01 ON (TAB01.IDVISTORIAREBANHOLEITEIRO = VISTORIAREBANHOLEITEIRO.IDVISTORIAREBANHOLEITEIRO AND TAB01.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO)
                                 GROUP BY ATENDIMENTO.IDPARCEIRO,
                                          PARCEIRO.NOME,
                                          DATA_VENCIMENTO_REGISTRO,
                                          DATA_PREVENCIMENTO_REGISTRO,
                                          TAB01.DATAALTERACAO
                             ) TAB_REBANHO
                             GROUP BY TAB_REBANHO.IDPARCEIRO,
                                      TAB_REBANHO.PRODUTOR,
                                      TAB_REBANHO.ITEMCADASTRO,
                                      TAB_REBANHO.SITUACAO
                             ) AS TAB02", config_dias, Parceiro, Parceiro
                                                                , config_dias, Parceiro, Parceiro
                                                                , config_dias, Parceiro, Parceiro
                                                                , config_dias, Parceiro, Parceiro
                                                                , config_dias, Parceiro, Parceiro
                                                                , config_dias, Parceiro, Parceiro
                                                                , config_dias, Parceiro, Parceiro
                                                                , config_dias, Parceiro, Parceiro
                                                                , config_dias, Parceiro, Parceiro
                                                                , config_dias, config_dias, Parceiro, Parceiro
                                                                , config_dias, config_dias, Parceiro, Parceiro
                                                                );

                // UNION, rather than UNION ALL, removes result rows that are identical in all five
                // columns across every branch. The five aliases in the outer SELECT over TAB02 are
                // the columns this call receives. The query text is passed as built, with null and
                // an empty string as the other two arguments of the inherited Select.
                return Select<Parceiro.ConfiguracoesParceiroAtualizado>(@query, null, "");
            }
            catch (Exception)
            {
                // A bare throw rethrows the caught exception with its original stack trace, so
                // callers see exactly what string.Format or the database call raised.
                throw;
            }
        }
    }
}
