/*
 * Reads and writes CAMPODEMONSTRATIVOPRODUTO rows and their links to stages in
 * CAMPODEMONSTRATIVOPRODUTOESTAGIO, using the TransactionDB and Controller handed to the base
 * class. Single-row reads and saves go through the generic base helpers. List reads build their
 * SQL through PreparaSQLGet, which starts from WHERE 1 = 1 and appends one parameterised filter
 * for each non-null argument. Each query method opens its own ISQLQuery in a using block, so the
 * query is disposed when the method returns. New IDs for both tables come from
 * Controller.GetNextID and are drawn before the row is written.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampoDemonstrativoProdutoDAO : AbstractDAO<CampoDemonstrativoProduto>
    {
        /// <summary>
        /// Both arguments default to null and are passed unchanged to AbstractDAO.
        /// </summary>
        public CampoDemonstrativoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Delegates to the base GetGeneric, so the result for an ID with no row is decided there.
        /// </summary>
        public CampoDemonstrativoProduto Get(long IDCampoDemonstrativoProduto)
        {
            return GetGeneric(IDCampoDemonstrativoProduto);
        }

        public async Task<CampoDemonstrativoProduto> GetAsync(long IDCampoDemonstrativoProduto)
        {
            return await GetGenericAsync(IDCampoDemonstrativoProduto);
        }

        private void PreparaSQLGet(ISQLQuery oSQL,
                                   long? IDCampoDemonstrativoProduto = null,
                                   long? IDCampoDemonstrativo = null)
        {
            oSQL.SQL = string.Format(@"SELECT {0}
                            FROM CAMPODEMONSTRATIVOPRODUTO
                           WHERE 1 = 1 ", GetStringPersistableAttributes());

            if (IDCampoDemonstrativoProduto != null)
            {
                // The SQL fragment and its parameter value are set together, so the placeholder
                // never appears without a bound value.
                oSQL.SQL += " AND IDCAMPODEMONSTRATIVOPRODUTO = @IDCAMPODEMONSTRATIVOPRODUTO ";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTO"] = IDCampoDemonstrativoProduto;
            }

            if (IDCampoDemonstrativo != null)
            {
                oSQL.SQL += " AND IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO ";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;
            }
        }

        /// <summary>
        /// Passes no filters to PreparaSQLGet, so every row of the table is returned.
        /// </summary>
        public List<CampoDemonstrativoProduto> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<CampoDemonstrativoProduto>();
            }
        }

        public async Task<List<CampoDemonstrativoProduto>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<CampoDemonstrativoProduto>();
            }
        }

        /// <summary>
        /// Unlike the other lists, this query writes the IDs straight into the SQL instead of
        /// binding parameters. For IDs {3, 7}, string.Join yields "3, 7" and the clause reads IN
        /// (3, 7).
        /// </summary>
        public async Task<List<CampoDemonstrativoProduto>> GetListByListID(long[] IDs)
        {
            // A null or empty array returns an empty list without touching the database. An empty
            // array would otherwise produce IN (), which is not valid SQL.
            if (IDs == null || IDs.Length == 0)
                return new List<CampoDemonstrativoProduto>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                            FROM CAMPODEMONSTRATIVOPRODUTO
                           WHERE IDCAMPODEMONSTRATIVOPRODUTO IN ({1})", GetStringPersistableAttributes(), string.Join(", ", IDs));

                return await oSQL.OpenAsync<CampoDemonstrativoProduto>();
            }
        }

        /// <summary>
        /// Filters by the parent IDCAMPODEMONSTRATIVO through the named argument and leaves the
        /// row-ID filter unset.
        /// </summary>
        public List<CampoDemonstrativoProduto> GetListPorCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDCampoDemonstrativo: IDCampoDemonstrativo);

                return oSQL.Open<CampoDemonstrativoProduto>();
            }
        }

        public async Task<List<CampoDemonstrativoProduto>> GetListPorCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDCampoDemonstrativo: IDCampoDemonstrativo);

                return await oSQL.OpenAsync<CampoDemonstrativoProduto>();
            }
        }

        /// <summary>
        /// Follows the link table to the stages attached to one product field. Each
        /// CAMPODEMONSTRATIVOPRODUTOESTAGIO row for the given ID is joined to its ESTAGIO, and only
        /// the ESTAGIO columns are mapped onto Estagio. A product field with no links yields no
        /// rows.
        /// </summary>
        public List<Estagio> GetListEstagio(long IDCampoDemonstrativoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT E.*
                            FROM CAMPODEMONSTRATIVOPRODUTOESTAGIO
                            INNER JOIN ESTAGIO E ON E.IDESTAGIO = CAMPODEMONSTRATIVOPRODUTOESTAGIO.IDESTAGIO
                           WHERE IDCAMPODEMONSTRATIVOPRODUTO = @IDCAMPODEMONSTRATIVOPRODUTO";

                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTO"] = IDCampoDemonstrativoProduto;

                return oSQL.Open<Estagio>();
            }
        }

        /// <summary>
        /// Runs the same join as GetListEstagio, but through OpenAsync.
        /// </summary>
        public async Task<List<Estagio>> GetListEstagioAsync(long IDCampoDemonstrativoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT E.*
                            FROM CAMPODEMONSTRATIVOPRODUTOESTAGIO
                            INNER JOIN ESTAGIO E ON E.IDESTAGIO = CAMPODEMONSTRATIVOPRODUTOESTAGIO.IDESTAGIO
                           WHERE IDCAMPODEMONSTRATIVOPRODUTO = @IDCAMPODEMONSTRATIVOPRODUTO";

                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTO"] = IDCampoDemonstrativoProduto;

                return await oSQL.OpenAsync<Estagio>();
            }
        }

        /// <summary>
        /// Chooses between insert and update with GetGenericExists. A row not yet stored draws its
        /// ID from Controller.GetNextID in the same TransactionDB and is stamped with the user and
        /// time from Contexto.Instance. An existing row keeps its ID and creation stamp and only
        /// gets DataHoraAlteracao. The ID is assigned before SaveChanges so that the written row
        /// carries it.
        /// </summary>
        public void Salvar(CampoDemonstrativoProduto CampoDemonstrativoProduto)
        {
            if (!GetGenericExists(CampoDemonstrativoProduto))
            {
                CampoDemonstrativoProduto.IDCampoDemonstrativoProduto = Controller.GetNextID(CampoDemonstrativoProduto.__TableName, TransactionDB: TransactionDB);
                CampoDemonstrativoProduto.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoProduto.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                CampoDemonstrativoProduto.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(CampoDemonstrativoProduto);
        }

        /// <summary>
        /// Uses the same insert-or-update rule as Salvar, with the existence check and the save
        /// awaited, while GetNextID itself is still called synchronously.
        /// </summary>
        public async Task SalvarAsync(CampoDemonstrativoProduto CampoDemonstrativoProduto)
        {
            if (!await GetGenericExistsAsync(CampoDemonstrativoProduto))
            {
                CampoDemonstrativoProduto.IDCampoDemonstrativoProduto = Controller.GetNextID(CampoDemonstrativoProduto.__TableName, TransactionDB: TransactionDB);
                CampoDemonstrativoProduto.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoProduto.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                CampoDemonstrativoProduto.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(CampoDemonstrativoProduto);
        }

        /// <summary>
        /// Deletes by primary key through the base Remove. This method does not touch rows in
        /// CAMPODEMONSTRATIVOPRODUTOESTAGIO.
        /// </summary>
        public void Remover(long IDCampoDemonstrativoProduto)
        {
            Remove(IDCampoDemonstrativoProduto);
        }

        /// <summary>
        /// Inserts one link between a product field and a stage with hand-written SQL instead of
        /// the base save helpers. The link's own ID is drawn from Controller.GetNextID for the
        /// CAMPODEMONSTRATIVOPRODUTOESTAGIO sequence in the same transaction. This method does not
        /// look for an existing pair before inserting.
        /// </summary>
        public void SalvarCampoDemonstrativoProdutoEstagio(long IDCampoDemonstrativoProduto, long IDEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"
                            INSERT INTO
                              CAMPODEMONSTRATIVOPRODUTOESTAGIO(
                                IDCAMPODEMONSTRATIVOPRODUTOESTAGIO,
                                IDCAMPODEMONSTRATIVOPRODUTO,
                                IDESTAGIO
                              )
                            VALUES(
                                @IDCAMPODEMONSTRATIVOPRODUTOESTAGIO,
                                @IDCAMPODEMONSTRATIVOPRODUTO,
                                @IDESTAGIO
                              )";

                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOESTAGIO"] = Controller.GetNextID("CAMPODEMONSTRATIVOPRODUTOESTAGIO", TransactionDB: TransactionDB);
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTO"] = IDCampoDemonstrativoProduto;
                oSQL.ParamByName["IDESTAGIO"] = IDEstagio;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Deletes one link by the link's own ID, not by the product-field and stage pair. A caller
        /// holding only the pair can get the ID from GetCampoDemonstrativoProdutoEstagio.
        /// </summary>
        public void ExcluirCampoDemonstrativoProdutoEstagio(long IDCampoDemonstrativoProdutoEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLExcluirCampoDemonstrativoProdutoEstagio(IDCampoDemonstrativoProdutoEstagio, oSQL);

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Static because it only fills the SQL and parameter of the query passed in and reads no
        /// DAO state.
        /// </summary>
        private static void PreparaSQLExcluirCampoDemonstrativoProdutoEstagio(long IDCampoDemonstrativoProdutoEstagio, ISQLQuery oSQL)
        {
            oSQL.SQL = @"DELETE FROM
                              CAMPODEMONSTRATIVOPRODUTOESTAGIO
                            WHERE
                                IDCAMPODEMONSTRATIVOPRODUTOESTAGIO = @IDCAMPODEMONSTRATIVOPRODUTOESTAGIO";

            oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOESTAGIO"] = IDCampoDemonstrativoProdutoEstagio;
        }

        /// <summary>
        /// Returns the first link row that matches both the product field and the stage, as picked
        /// by OpenFirstOrDefault.
        /// </summary>
        public CampoDemonstrativoProdutoEstagio GetCampoDemonstrativoProdutoEstagio(long IDCampoDemonstrativoProduto, long IDEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetCampoDemonstrativoProdutoEstagio(IDCampoDemonstrativoProduto, IDEstagio, oSQL);

                return oSQL.OpenFirstOrDefault<CampoDemonstrativoProdutoEstagio>();
            }
        }

        public async Task<CampoDemonstrativoProdutoEstagio> GetCampoDemonstrativoProdutoEstagioAsync(long IDCampoDemonstrativoProduto, long IDEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetCampoDemonstrativoProdutoEstagio(IDCampoDemonstrativoProduto, IDEstagio, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<CampoDemonstrativoProdutoEstagio>();
            }
        }

        /// <summary>
        /// Selects every column of the link table so the row maps onto
        /// CampoDemonstrativoProdutoEstagio, and filters on both IDs.
        /// </summary>
        private static void PreparaSQLGetCampoDemonstrativoProdutoEstagio(long IDCampoDemonstrativoProduto, long IDEstagio, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT *
                            FROM CAMPODEMONSTRATIVOPRODUTOESTAGIO
                           WHERE IDCAMPODEMONSTRATIVOPRODUTO = @IDCAMPODEMONSTRATIVOPRODUTO
                            AND IDESTAGIO = @IDESTAGIO";

            oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTO"] = IDCampoDemonstrativoProduto;
            oSQL.ParamByName["IDESTAGIO"] = IDEstagio;
        }
    }
}
