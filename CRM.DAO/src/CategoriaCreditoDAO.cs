/*
 * Reads and writes credit category rows in the CATEGORIACREDITO table through parameterized SQL,
 * mapping result rows onto CategoriaCredito. Every method opens its own query object from
 * Contexto.Util with the DAO's TransactionDB and disposes it at the end of its using block, so no
 * query state is carried between calls. Salvar chooses between Inserir and Atualizar by first
 * reading the row by ID. VerificarUnicidade and QuantidadeVinculos only read: one checks whether
 * another active category already uses the same origin and integration type, and the other counts
 * the credit proposals that reference a category.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{ 
	/// <summary>
	/// Data access for CategoriaCredito on top of AbstractDAO&lt;CategoriaCredito&gt;, which
	/// supplies the TransactionDB and GetStringPersistableAttributes members used below.
	/// </summary>
	public class CategoriaCreditoDAO : AbstractDAO<CategoriaCredito>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base constructor. The
        /// transaction stored there is handed to every query created in this class.
        /// </summary>
        public CategoriaCreditoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns the category with the given ID, or null when no row matches. Salvar relies on
        /// that null to tell a new category from an existing one.
        /// </summary>
        public CategoriaCredito GetPorID(long idCategoriaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetPorID(idCategoriaCredito, oSQL);
                return oSQL.OpenFirstOrDefault<CategoriaCredito>();
            }
        }

        /// <summary>
        /// Async counterpart of GetPorID; both call PreparaSQLGetPorID, so they run the same
        /// statement and parameter. The await sits inside the using block, so the query object is
        /// disposed only after the read completes.
        /// </summary>
        public async Task<CategoriaCredito> GetPorIDAsync(long idCategoriaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetPorID(idCategoriaCredito, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<CategoriaCredito>();
            }
        }

        /// <summary>
        /// Builds the SELECT shared by both ID lookups. The placeholder is named IDCATEGORIA rather
        /// than after the column, so the parameter name set below must stay in step with it.
        /// </summary>
        private static void PreparaSQLGetPorID(long idCategoriaCredito, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT C.IDCATEGORIACREDITO,
                                        C.CODIGO,
		                                C.DESCRICAO,
		                                C.ATIVO,
		                                C.ORIGEMCATEGORIA,
		                                C.TIPOINTEGRACAO,
		                                C.ALTERARVALOR,
		                                C.OBRIGARVIGENCIA,
		                                C.OBRIGARVALIDADE,
		                                C.IDUSUARIOCADASTRO,
		                                C.DATAHORACADASTRO,
                                        C.DIASVALIDADE
                                    FROM CATEGORIACREDITO C
                                    WHERE IDCATEGORIACREDITO = @IDCATEGORIA";

            oSQL.ParamByName["IDCATEGORIA"] = idCategoriaCredito;
        }

        /// <summary>
        /// Returns every category, active or not, ordered by CODIGO; unlike GetListCategoriaCredito
        /// it applies no ATIVO filter.
        /// </summary>
        public List<CategoriaCredito> GetCategoriasCreditos()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT C.IDCATEGORIACREDITO,
                                        C.CODIGO,
		                                C.DESCRICAO,
		                                C.ATIVO,
		                                C.ORIGEMCATEGORIA,
		                                C.TIPOINTEGRACAO,
		                                C.ALTERARVALOR,
		                                C.OBRIGARVIGENCIA,
		                                C.OBRIGARVALIDADE,
		                                C.IDUSUARIOCADASTRO,
		                                C.DATAHORACADASTRO,
                                        C.DIASVALIDADE
                                    FROM CATEGORIACREDITO C
                                    ORDER BY C.CODIGO";

                return oSQL.Open<CategoriaCredito>();
            }
        }

        /// <summary>
        /// Upsert by ID: an extra SELECT decides the path. A category whose IDCategoriaCredito
        /// already exists is updated, and any other ID is inserted using the ID exactly as it is on
        /// the entity.
        /// </summary>
        public void Salvar(CategoriaCredito categoriaCredito)
        {
            if (GetPorID(categoriaCredito.IDCategoriaCredito) == null)
                this.Inserir(categoriaCredito);
            else
                this.Atualizar(categoriaCredito);
        }

        /// <summary>
        /// Writes all twelve columns, including CODIGO and the creation user and timestamp, which
        /// Atualizar never changes afterwards. Booleans are stored as 1 or 0.
        /// </summary>
        public void Inserir(CategoriaCredito categoriaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"INSERT INTO CATEGORIACREDITO (
                                            IDCATEGORIACREDITO,
                                            CODIGO,
                                            DESCRICAO,
                                            ATIVO,
		                                    ORIGEMCATEGORIA,
		                                    TIPOINTEGRACAO,
		                                    ALTERARVALOR,
		                                    OBRIGARVIGENCIA,
		                                    OBRIGARVALIDADE,
		                                    IDUSUARIOCADASTRO,
		                                    DATAHORACADASTRO,
                                            DIASVALIDADE)
                                        VALUES (
                                            @IDCATEGORIACREDITO,
                                            @CODIGO,
                                            @DESCRICAO,
                                            @ATIVO,
		                                    @ORIGEMCATEGORIA,
		                                    @TIPOINTEGRACAO,
		                                    @ALTERARVALOR,
		                                    @OBRIGARVIGENCIA,
		                                    @OBRIGARVALIDADE,
		                                    @IDUSUARIOCADASTRO,
		                                    @DATAHORACADASTRO,
                                            @DIASVALIDADE)";

                oSQL.ParamByName["IDCATEGORIACREDITO"] = categoriaCredito.IDCategoriaCredito;
                oSQL.ParamByName["CODIGO"] = categoriaCredito.Codigo;
                oSQL.ParamByName["DESCRICAO"] = categoriaCredito.Descricao;
                oSQL.ParamByName["ATIVO"] = categoriaCredito.Ativo ? 1 : 0;
                oSQL.ParamByName["ORIGEMCATEGORIA"] = categoriaCredito.OrigemCategoria;
                oSQL.ParamByName["TIPOINTEGRACAO"] = categoriaCredito.TipoIntegracao;
                // AlterarValor, ObrigarVigencia and ObrigarValidade are read through .Value, so
                // each must hold a value before saving.
                oSQL.ParamByName["ALTERARVALOR"] = categoriaCredito.AlterarValor.Value ? 1 : 0;
                oSQL.ParamByName["OBRIGARVIGENCIA"] = categoriaCredito.ObrigarVigencia.Value ? 1 : 0;
                oSQL.ParamByName["OBRIGARVALIDADE"] = categoriaCredito.ObrigarValidade.Value ? 1 : 0;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = categoriaCredito.IDUsuarioCadastro;
                oSQL.ParamByName["DATAHORACADASTRO"] = categoriaCredito.DataHoraCadastro;
                oSQL.ParamByName["DIASVALIDADE"] = categoriaCredito.DiasValidade;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Updates by IDCategoriaCredito and leaves CODIGO, IDUSUARIOCADASTRO and DATAHORACADASTRO
        /// as they were inserted, so changing Codigo on the entity has no effect here.
        /// </summary>
        public void Atualizar(CategoriaCredito categoriaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"UPDATE CATEGORIACREDITO SET
		                            DESCRICAO = @DESCRICAO,
		                            ATIVO = @ATIVO,
		                            ORIGEMCATEGORIA = @ORIGEMCATEGORIA,
		                            TIPOINTEGRACAO = @TIPOINTEGRACAO,
		                            ALTERARVALOR = @ALTERARVALOR,
		                            OBRIGARVIGENCIA = @OBRIGARVIGENCIA,
		                            OBRIGARVALIDADE = @OBRIGARVALIDADE,
                                    DIASVALIDADE = @DIASVALIDADE
	                            WHERE IDCATEGORIACREDITO = @IDCATEGORIACREDITO";

                oSQL.ParamByName["DESCRICAO"] = categoriaCredito.Descricao;
                oSQL.ParamByName["ATIVO"] = categoriaCredito.Ativo ? 1 : 0;
                oSQL.ParamByName["ORIGEMCATEGORIA"] = categoriaCredito.OrigemCategoria;
                oSQL.ParamByName["TIPOINTEGRACAO"] = categoriaCredito.TipoIntegracao;
                oSQL.ParamByName["ALTERARVALOR"] = categoriaCredito.AlterarValor.Value ? 1 : 0;
                oSQL.ParamByName["OBRIGARVIGENCIA"] = categoriaCredito.ObrigarVigencia.Value ? 1 : 0;
                oSQL.ParamByName["OBRIGARVALIDADE"] = categoriaCredito.ObrigarValidade.Value ? 1 : 0;
                oSQL.ParamByName["IDCATEGORIACREDITO"] = categoriaCredito.IDCategoriaCredito;
                oSQL.ParamByName["DIASVALIDADE"] = categoriaCredito.DiasValidade;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Deletes by ID with no check of its own; QuantidadeVinculos reports how many
        /// PROPOSTACREDITO rows still point at that ID.
        /// </summary>
        public void Remover(long idCategoriaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"DELETE FROM CATEGORIACREDITO WHERE IDCATEGORIACREDITO = @IDCATEGORIACREDITO";

                oSQL.ParamByName["IDCATEGORIACREDITO"] = idCategoriaCredito;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// The inner join yields one row per matching PROPOSTACREDITO, so a category used by three
        /// proposals returns 3, and an unknown or unused ID returns 0. The rows are loaded as
        /// CategoriaCredito objects only to be counted, and the int count is widened to decimal.
        /// </summary>
        public decimal QuantidadeVinculos(long idCategoriaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT CC.IDCATEGORIACREDITO 
	                                FROM CATEGORIACREDITO CC
	                                    INNER JOIN PROPOSTACREDITO AS PC ON CC.IDCATEGORIACREDITO = PC.IDCATEGORIACREDITO
	                                WHERE CC.IDCATEGORIACREDITO = @IDCATEGORIACREDITO";

                oSQL.ParamByName["IDCATEGORIACREDITO"] = idCategoriaCredito;

                return oSQL.Open<CategoriaCredito>().Count;
            }
        }

        /// <summary>
        /// Returns true when no other active category has the same ORIGEMCATEGORIA and
        /// TIPOINTEGRACAO. Excluding the entity's own ID keeps a re-save from clashing with its
        /// stored values, and inactive rows never count. For example, saving ID 5 while active ID 8
        /// has the same pair returns false. The entity's own Ativo flag is not considered.
        /// </summary>
        public bool VerificarUnicidade(CategoriaCredito categoriaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT IDCATEGORIACREDITO,
                                        CODIGO
                                    FROM CATEGORIACREDITO
                                    WHERE ATIVO = 1 AND
                                        IDCATEGORIACREDITO <> @IDCATEGORIACREDITO AND 
                                        ORIGEMCATEGORIA = @ORIGEMCATEGORIA AND
                                        TIPOINTEGRACAO = @TIPOINTEGRACAO";

                oSQL.ParamByName["IDCATEGORIACREDITO"] = categoriaCredito.IDCategoriaCredito;
                oSQL.ParamByName["ORIGEMCATEGORIA"] = categoriaCredito.OrigemCategoria;
                oSQL.ParamByName["TIPOINTEGRACAO"] = categoriaCredito.TipoIntegracao;

                return oSQL.Open<CategoriaCredito>().Count() == 0;
            }
        }

        /// <summary>
        /// Returns only active categories. The column list comes from
        /// GetStringPersistableAttributes on the base class rather than a fixed list, and the rows
        /// are in no set order because the statement has no ORDER BY.
        /// </summary>
        public List<CategoriaCredito> GetListCategoriaCredito()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CATEGORIACREDITO
                               WHERE ATIVO = 1";

                return oSQL.Open<CategoriaCredito>();
            }
        }
    }
}
