/*
 * Reads and writes document category rows in CATEGORIADOCUMENTOS: sync and async reads by ID, a
 * batch read by a list of IDs, full listings ordered by CODIGO, a case-insensitive
 * duplicate-description check, and insert, update and delete. Each method creates and disposes its
 * own query object bound to the DAO's TransactionDB. Salvar picks insert or update from the result
 * of Get, and Excluir reports success through the affected-row count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades;

namespace CRM.DAO.dao
{
	public class CategoriaDocumentosDAO : AbstractDAO<CategoriaDocumentos>
    {
		/// <summary>
		/// The optional transaction and controller go straight to the base constructor.
		/// </summary>
		public CategoriaDocumentosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
		{
		}

        /// <summary>
        /// Upsert by ID: when Get returns null no row has that ID, so the entity is inserted with
        /// its own ID; otherwise the existing row is updated.
        /// </summary>
        public void Salvar(CategoriaDocumentos categoriaDocumentos)
        {
            if (Get(categoriaDocumentos.IDCategoriaDocumentos) == null)
                Inserir(categoriaDocumentos);
            else
                Atualizar(categoriaDocumentos);
        }

        /// <summary>
        /// Returns the category with that ID, or null when no row matches; GetAsync runs the
        /// identical statement.
        /// </summary>
        public CategoriaDocumentos Get(long idCategoriaDocumentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = "SELECT IDCATEGORIADOCUMENTOS, DESCRICAO, ATIVO, DIASVALIDARVIGENCIA, CODIGO,TIPODEDOCUMENTO FROM CATEGORIADOCUMENTOS WHERE IDCATEGORIADOCUMENTOS = @IDCATEGORIADOCUMENTOS";
                oSQL.ParamByName["IDCATEGORIADOCUMENTOS"] = idCategoriaDocumentos;
                return oSQL.OpenFirstOrDefault<CategoriaDocumentos>();
            }
        }

        public async Task<CategoriaDocumentos> GetAsync(long idCategoriaDocumentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = "SELECT IDCATEGORIADOCUMENTOS, DESCRICAO, ATIVO, DIASVALIDARVIGENCIA, CODIGO,TIPODEDOCUMENTO FROM CATEGORIADOCUMENTOS WHERE IDCATEGORIADOCUMENTOS = @IDCATEGORIADOCUMENTOS";
                oSQL.ParamByName["IDCATEGORIADOCUMENTOS"] = idCategoriaDocumentos;
                return await oSQL.OpenFirstOrDefaultAsync<CategoriaDocumentos>();
            }
        }

        /// <summary>
        /// An empty list returns at once, because IN () would be invalid SQL. Otherwise the long
        /// IDs are joined into the statement text instead of being bound as parameters, so [4, 9]
        /// gives IN (4,9). This query does not select TIPODEDOCUMENTO, so TipoDeDocumento is not
        /// filled from the database, and rows come back in no set order.
        /// </summary>
        public async Task<List<CategoriaDocumentos>> GetListByIdsAsync(List<long> IDsCategoriaDocumentos)
        {
            if (IDsCategoriaDocumentos.Count == 0)
                return new List<CategoriaDocumentos>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL =
                    @"SELECT IDCATEGORIADOCUMENTOS, DESCRICAO, ATIVO, DIASVALIDARVIGENCIA, CODIGO " +
                    @"FROM CATEGORIADOCUMENTOS WHERE IDCATEGORIADOCUMENTOS IN (" +
                    string.Join(",", IDsCategoriaDocumentos) + ")";

                return await oSQL.OpenAsync<CategoriaDocumentos>();
            }
        }

        /// <summary>
        /// Async form of GetCategoriaDocumentos: returns all rows, active or not, ordered by
        /// CODIGO.
        /// </summary>
        public async Task<List<CategoriaDocumentos>> GetCategoriaDocumentosAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				oSQL.SQL = @"SELECT IDCATEGORIADOCUMENTOS, DESCRICAO, ATIVO, DIASVALIDARVIGENCIA, CODIGO,TIPODEDOCUMENTO FROM CATEGORIADOCUMENTOS ORDER BY CODIGO";
				return await oSQL.OpenAsync<CategoriaDocumentos>();
			}
		}

        public List<CategoriaDocumentos> GetCategoriaDocumentos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = "SELECT IDCATEGORIADOCUMENTOS, DESCRICAO, ATIVO, DIASVALIDARVIGENCIA, CODIGO,TIPODEDOCUMENTO FROM CATEGORIADOCUMENTOS ORDER BY CODIGO";
                return oSQL.Open<CategoriaDocumentos>();
            }
        }

        /// <summary>
        /// Returns true when some other row with a different ID already has the same description,
        /// ignoring case, so an existing "RG" blocks "rg". The entity's own ID is excluded, so an
        /// unchanged description does not match itself.
        /// </summary>
        public bool GetCategoriaDocumentosPorDescricao(CategoriaDocumentos categoriaDocumentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT IDCATEGORIADOCUMENTOS FROM CATEGORIADOCUMENTOS 
                            WHERE IDCATEGORIADOCUMENTOS != @IDCATEGORIADOCUMENTOS 
                            AND UPPER(DESCRICAO) = UPPER(@DESCRICAO)";

                oSQL.ParamByName["IDCATEGORIADOCUMENTOS"] = categoriaDocumentos.IDCategoriaDocumentos;
                oSQL.ParamByName["DESCRICAO"] = categoriaDocumentos.Descricao;
                return oSQL.OpenFirstOrDefault<CategoriaDocumentos>() != null;
            }
        }

        /// <summary>
        /// Inserts seven columns, including CODIGO and DATAHORACADASTRO, which Atualizar leaves
        /// untouched; Ativo is stored as 1 or 0.
        /// </summary>
        public void Inserir(CategoriaDocumentos categoriaDocumentos)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				oSQL.SQL = "INSERT INTO CATEGORIADOCUMENTOS (IDCATEGORIADOCUMENTOS, DESCRICAO, ATIVO, DIASVALIDARVIGENCIA, CODIGO, DATAHORACADASTRO,TIPODEDOCUMENTO) VALUES (@IDCATEGORIADOCUMENTOS, @DESCRICAO, @ATIVO, @DIASVALIDARVIGENCIA, @CODIGO, @DATAHORACADASTRO,@TIPODEDOCUMENTO)";
				oSQL.ParamByName["IDCATEGORIADOCUMENTOS"] = categoriaDocumentos.IDCategoriaDocumentos;
				oSQL.ParamByName["DESCRICAO"] = categoriaDocumentos.Descricao;
				oSQL.ParamByName["ATIVO"] = categoriaDocumentos.Ativo ? 1 : 0;
				oSQL.ParamByName["DIASVALIDARVIGENCIA"] = categoriaDocumentos.DiasValidarVigencia;
				oSQL.ParamByName["CODIGO"] = categoriaDocumentos.Codigo;
				oSQL.ParamByName["DATAHORACADASTRO"] = categoriaDocumentos.DataHoraCadastro;
				oSQL.ParamByName["TIPODEDOCUMENTO"] = categoriaDocumentos.TipoDeDocumento;
				oSQL.ExecSQL();
			}
		}
		/// <summary>
		/// Updates the description, active flag, validity days and document type by ID. CODIGO and
		/// DATAHORACADASTRO keep their inserted values.
		/// </summary>
		public void Atualizar(CategoriaDocumentos categoriaDocumentos)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
			{
				oSQL.SQL = "UPDATE CATEGORIADOCUMENTOS SET DESCRICAO = @DESCRICAO, ATIVO = @ATIVO, DIASVALIDARVIGENCIA = @DIASVALIDARVIGENCIA,TIPODEDOCUMENTO = @TIPODEDOCUMENTO WHERE IDCATEGORIADOCUMENTOS = @IDCATEGORIADOCUMENTOS";
				oSQL.ParamByName["IDCATEGORIADOCUMENTOS"] = categoriaDocumentos.IDCategoriaDocumentos;
				oSQL.ParamByName["DESCRICAO"] = categoriaDocumentos.Descricao;
				oSQL.ParamByName["ATIVO"] = categoriaDocumentos.Ativo ? 1 : 0;
				oSQL.ParamByName["DIASVALIDARVIGENCIA"] = categoriaDocumentos.DiasValidarVigencia;
				oSQL.ParamByName["TIPODEDOCUMENTO"] = categoriaDocumentos.TipoDeDocumento;
				oSQL.ExecSQL();
			}
		}

        /// <summary>
        /// Returns true only when the delete reports exactly one affected row, so an ID with no row
        /// gives false.
        /// </summary>
        public bool Excluir(long idCategoriaDocumentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"DELETE FROM CATEGORIADOCUMENTOS WHERE IDCATEGORIADOCUMENTOS = @IDCATEGORIADOCUMENTOS";
                oSQL.ParamByName["IDCATEGORIADOCUMENTOS"] = idCategoriaDocumentos;
                return oSQL.ExecSQL() == 1;
            }
        }
    }
}
