/*
 * Finds partner records that share a CPF/CNPJ value and have no CHAVEERP, and repoints single
 * columns on entity tables whose table and key-column names come from reflection. The two list
 * queries both start with the shared CTE text and differ only in the final SELECT: one picks a
 * single representative partner per document number, the other returns every conflicting partner
 * for one document number. SelectListOfId and UpdateColumnValue work out the table name and key
 * column from typeof(T) through TableAttribute and ColumnAttribute, falling back to the type and
 * property names. Each method opens its own ISQLQuery on the DAO's TransactionDB and disposes it
 * before returning.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container.ConflitoCadastroCRM;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerConflitoCadastroCRMDAO : AbstractDAO<ContainerListagemConflitoCadastroCRM>
    {
        /// <summary>
        /// Shared CTE prefix, so the caller must append a SELECT. BUSCAPARCEIROS holds non-deleted
        /// partners with no CHAVEERP and takes CGC when there is no PESSOAFISICA row, otherwise
        /// CPF. TIPOPESSOAENUM is 1 when there is no PESSOAFISICA row and 0 otherwise.
        /// BUSCACOMCONFLITOS self-joins on the same CPFCNPJ with a different IDPARCEIRO, so
        /// partners with a unique document drop out and CONFLITO counts the others. Example: three
        /// partners sharing one document get RN 1, 2 and 3, oldest registration first, and each has
        /// CONFLITO 2.
        /// </summary>
        private readonly string sqlWithParceirosComConflito = @"WITH BUSCAPARCEIROS AS (
                                                            SELECT P.IDPARCEIRO,
	                                                            CASE 
	                                                            WHEN PF.IDPESSOAFISICA IS NULL THEN PJ.CGC
	                                                            ELSE PF.CPF
	                                                            END AS CPFCNPJ,
	                                                               P.NOME AS PARCEIRODESCRICAO,
	                                                               P.CODIGO ||' - '|| P.NOME AS PARCEIRODESCRICAOCOMCODIGO,
	                                                               P.IDUSUARIOCRIACAO AS IDUSUARIOCADASTRO,
	                                                               U.NOME AS USUARIOCADASTRODESCRICAO,
	                                                               CASE 
	                                                               WHEN PF.IDPESSOAFISICA IS NULL THEN 1
	                                                               ELSE 0
	                                                               END AS TIPOPESSOAENUM,
	                                                               P.DATACADASTRO,
	                                                               P.PARCEIROPADRAOCONFLITO
	                                                               FROM PARCEIRO P
                                                            LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                                            LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                                                            INNER JOIN USUARIO U ON U.IDUSUARIO = P.IDUSUARIOCRIACAO
                                                            WHERE P.CHAVEERP IS NULL AND P.ELIMINADO = 0
                                                            ),
                                                        BUSCACOMCONFLITOS AS (
                                                            SELECT DISTINCT BP.IDPARCEIRO,
		                                                            BP.CPFCNPJ,
		                                                            BP.PARCEIRODESCRICAO,
		                                                            BP.PARCEIRODESCRICAOCOMCODIGO,
		                                                            BP.IDUSUARIOCADASTRO,
		                                                            BP.USUARIOCADASTRODESCRICAO,
		                                                            BP.TIPOPESSOAENUM,
		                                                            BP.DATACADASTRO,
		                                                            BP.PARCEIROPADRAOCONFLITO,
	   		                                                            ROW_NUMBER() OVER (PARTITION BY BP.CPFCNPJ ORDER BY BP.DATACADASTRO ASC) AS RN,
	  		                                                                COUNT(BP2) AS CONFLITO FROM BUSCAPARCEIROS BP
	                                                            INNER JOIN  BUSCAPARCEIROS BP2 ON BP2.CPFCNPJ = BP.CPFCNPJ AND BP2.IDPARCEIRO <> BP.IDPARCEIRO
	                                                            WHERE BP.CPFCNPJ = BP2.CPFCNPJ 
	                                                            GROUP BY BP.IDPARCEIRO, BP.CPFCNPJ,BP.PARCEIRODESCRICAO,BP.PARCEIRODESCRICAOCOMCODIGO,BP.IDUSUARIOCADASTRO,BP.USUARIOCADASTRODESCRICAO,BP.TIPOPESSOAENUM,BP.DATACADASTRO,BP.PARCEIROPADRAOCONFLITO
	                                                            ORDER BY BP.CPFCNPJ, BP.DATACADASTRO ASC)";
        public ContainerConflitoCadastroCRMDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        /// <summary>
        /// Returns one row per document number: the row with the highest RN among partners with
        /// PARCEIROPADRAOCONFLITO = 0. Example: for RN 1, 2 and 3, where RN 3 has a nonzero flag,
        /// RN 2 is returned. A document number whose partners all have a nonzero flag yields no
        /// row. Results are ordered newest registration first.
        /// </summary>
        public async Task<List<ContainerListagemConflitoCadastroCRM>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @$"{sqlWithParceirosComConflito}
								SELECT BPGERAL.IDPARCEIRO,
										BPGERAL.CPFCNPJ,
										BPGERAL.PARCEIRODESCRICAOCOMCODIGO,
										BPGERAL.PARCEIRODESCRICAO,
										BPGERAL.IDUSUARIOCADASTRO,
										BPGERAL.USUARIOCADASTRODESCRICAO,
										BPGERAL.TIPOPESSOAENUM,
										BPGERAL.DATACADASTRO,
		                                BPGERAL.RN,
		                                BPGERAL.CONFLITO,
		                                BPGERAL.PARCEIROPADRAOCONFLITO
                                     FROM BUSCACOMCONFLITOS BPGERAL
                                        WHERE  BPGERAL.PARCEIROPADRAOCONFLITO = 0 AND BPGERAL.CONFLITO > 0 
                                           AND BPGERAL.RN = (SELECT MAX(RN) FROM BUSCACOMCONFLITOS WHERE CPFCNPJ =  BPGERAL.CPFCNPJ AND PARCEIROPADRAOCONFLITO = 0)
                                        ORDER BY  BPGERAL.DATACADASTRO DESC";

                return await oSQL.OpenAsync<ContainerListagemConflitoCadastroCRM>();
            }
        }

		/// <summary>
		/// Unlike GetListAsync, this does not filter on PARCEIROPADRAOCONFLITO, so the flagged
		/// partner is listed together with the others, ordered by RN (oldest registration first).
		/// </summary>
		public async Task<List<ContainerListagemConflitoCadastroCRM>> GetParceiroEUsuarioCriacaoPorParceiroComConflitoAsync(string CpfCnpj)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @$"{sqlWithParceirosComConflito}
							    SELECT  BPGERAL.IDPARCEIRO,
										BPGERAL.CPFCNPJ,
										BPGERAL.PARCEIRODESCRICAOCOMCODIGO,
										BPGERAL.PARCEIRODESCRICAO,
										BPGERAL.IDUSUARIOCADASTRO,
										BPGERAL.USUARIOCADASTRODESCRICAO,
										BPGERAL.TIPOPESSOAENUM,
										BPGERAL.DATACADASTRO,
		                                BPGERAL.PARCEIROPADRAOCONFLITO
										FROM BUSCACOMCONFLITOS BPGERAL 
										WHERE BPGERAL.CONFLITO > 0 AND BPGERAL.CPFCNPJ = @CPFCNPJ
										ORDER BY  BPGERAL.RN, BPGERAL.DATACADASTRO DESC";

                // The match is plain equality against the stored CPF or CGC text, so CpfCnpj must
                // use the same formatting as the stored values.
                oSQL.ParamByName["CPFCNPJ"] = CpfCnpj;
                return await oSQL.OpenAsync<ContainerListagemConflitoCadastroCRM>();
            }
        }

        /// <summary>
        /// Returns the key values of T's rows where the column campo equals IDCampo. The column
        /// name and the value are written straight into the statement text, and the whole statement
        /// is then uppercased.
        /// </summary>
        public async Task<List<long>> SelectListOfId<T>(string campo,long IDCampo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @$"SELECT {this.GetEntityIDNamePerEntity<T>().ToUpper()} FROM {this.GetEntityNamePerEntity<T>()} WHERE {campo} = {IDCampo}"
                    .ToUpper();

                return await oSQL.OpenAsync<long>();
            }
        }

        /// <summary>
        /// Sets one column of the row whose key equals IdRegistro. The result is true only when
        /// exactly one row was affected. If no row matches, or several do, the statement has still
        /// run but the method returns false.
        /// </summary>
        public bool UpdateColumnValue<T>(long IdRegistro,string campo,long IDNovo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = ("UPDATE " + this.GetEntityNamePerEntity<T>() + " set " + campo + " = @IDNOVO where " + this.GetEntityIDNamePerEntity<T>() + " = @" + this.GetEntityIDNamePerEntity<T>()).ToUpper();
                oSQL.ParamByName["IDNOVO"] = IDNovo;
                // The parameter name is uppercased because the whole SQL text above was
                // uppercased, including the @ placeholder that carries the key column name.
                oSQL.ParamByName[this.GetEntityIDNamePerEntity<T>().ToUpper()] = IdRegistro;
                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Uses the Name from TableAttribute when the type has one, otherwise the class name.
        /// </summary>
        private string GetEntityNamePerEntity<T>()
        {
            Type identityEntity = typeof(T);
            TableAttribute attrSchema = identityEntity.GetCustomAttribute<TableAttribute>();
            return attrSchema?.Name ?? identityEntity.Name;
        }

        /// <summary>
        /// Takes the key property that PropertyCacheDC&lt;T&gt;.GetPropertyID returns for T and
        /// uses its ColumnAttribute name, falling back to the property name.
        /// </summary>
        private string GetEntityIDNamePerEntity<T>()
        {
            var id = PropertyCacheDC<T>.GetPropertyID(typeof(T));
            ColumnAttribute attrSchema = id.GetCustomAttribute<ColumnAttribute>();
            return attrSchema?.Name ?? id.Name;
        }

    }

}
