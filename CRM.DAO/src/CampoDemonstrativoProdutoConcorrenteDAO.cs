/*
 * Reads and writes CampoDemonstrativoProdutoConcorrente rows, and the rows that link each of them
 * to an Estagio, through parameterized SQL run on the DAO's TransactionDB. Lookups by key, saves
 * and removals of the main entity are handed to the AbstractDAO helpers. List queries share
 * PreparaSQLGet, which builds the column list from GetStringPersistableAttributes and can filter
 * by IDCampoDemonstrativo. The link table CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO is handled
 * with hand-written SQL: rows are inserted with an ID from Controller.GetNextID, deleted by that
 * ID and looked up by the produto/estagio pair. Each query method creates its own ISQLQuery inside
 * a using block, so the query is disposed once its result has been read.
 */
using CRM.DAO.interfaces;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    using System.Collections.Generic;
    using CRM.Entidades.entidades;

    /// <summary>
    /// Classe de manipulação do banco de dados da tabela CampoDemonstrativoProdutoConcorrente
    /// </summary>
    public class CampoDemonstrativoProdutoConcorrenteDAO : AbstractDAO<CampoDemonstrativoProdutoConcorrente>
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name='TransactionDB'>Instância de transação de banco de dados.</param>
        public CampoDemonstrativoProdutoConcorrenteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoProdutoConcorrente.
        /// </summary>
        /// <param name="IDCampoDemonstrativoProdutoConcorrente">Código da CampoDemonstrativoProdutoConcorrente</param>
        /// <returns>CampoDemonstrativoProdutoConcorrente localizado.</returns>  
        public CampoDemonstrativoProdutoConcorrente Get(long IDCampoDemonstrativoProdutoConcorrente)
        {
            // Lookup by primary key is done entirely by the base class, and its result is returned
            // unchanged, including whatever it yields for an unknown key.
            return GetGeneric(IDCampoDemonstrativoProdutoConcorrente);
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoProdutoConcorrente.
        /// </summary>
        /// <param name="IDCampoDemonstrativoProdutoConcorrente">Código da CampoDemonstrativoProdutoConcorrente</param>
        /// <returns>CampoDemonstrativoProdutoConcorrente localizado.</returns>  
        public async Task<CampoDemonstrativoProdutoConcorrente> GetAsync(long IDCampoDemonstrativoProdutoConcorrente)
        {
            // This is the same key lookup as Get, but awaited; the two further arguments of
            // GetGenericAsync are passed as null.
            return await GetGenericAsync(IDCampoDemonstrativoProdutoConcorrente, null, null);
        }

        /// <summary>
        /// Builds the shared SELECT for the list methods; a null IDCampoDemonstrativo leaves the
        /// query unfiltered, so it returns every row in the table, and since no ORDER BY is added,
        /// the row order is up to the database.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDCampoDemonstrativo = null)
        {
            // WHERE 1 = 1 is always true, so optional conditions can be appended with AND without
            // checking whether a WHERE clause already exists.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                           FROM CAMPODEMONSTRATIVOPRODUTOCONCORRENTE
                          WHERE 1 = 1 ";

            if (IDCampoDemonstrativo != null)
            {
                // The filter value is bound as a parameter rather than written into the SQL text,
                // and the name in ParamByName must match the @ placeholder exactly.
                oSQL.SQL += " AND IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO ";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;
            }
        }

        /// <summary>
        /// Método para consultar estagio do FABRICANTE
        /// </summary>
        public CampoDemonstrativoProdutoConcorrente GetEstagioFabricante(long IDCampoDemonstrativoProdutoConcorrente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Inner joins mean a row whose IDESTAGIO or IDREGISTRANTE has no match in ESTAGIO
                // or REGISTRANTE returns nothing. Only these four columns are selected, and the
                // aliases keep the two DESCRICAO columns apart in the result set.
                oSQL.SQL = @"SELECT  
                                R.IDREGISTRANTE,
                                ES.IDESTAGIO,
                                R.DESCRICAO as DESCRICAO_REGISTRANTE,
                                ES.DESCRICAO as DESCRICAO_ESTAGIO
                                FROM 
                                CAMPODEMONSTRATIVOPRODUTOCONCORRENTE CDP
                                JOIN ESTAGIO ES
                                ON ES.IDESTAGIO = CDP.IDESTAGIO
                                JOIN REGISTRANTE R 
                                ON R.IDREGISTRANTE = CDP.IDREGISTRANTE
                                WHERE CDP.IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE = @IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE"] = IDCampoDemonstrativoProdutoConcorrente;

                // When the ID does not exist or the joins drop the row, the default result of
                // OpenFirstOrDefault is returned; other properties of the returned entity are not
                // loaded by this query.
                return oSQL.OpenFirstOrDefault<CampoDemonstrativoProdutoConcorrente>();
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoProdutoConcorrente.
        /// </summary>
        /// <returns>CampoDemonstrativoProdutoConcorrente localizado.</returns>  
        public List<CampoDemonstrativoProdutoConcorrente> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No filter is passed, so this reads the whole table.
                PreparaSQLGet(oSQL);
                return oSQL.Open<CampoDemonstrativoProdutoConcorrente>();
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoProdutoConcorrente.
        /// </summary>
        /// <returns>CampoDemonstrativoProdutoConcorrente localizado.</returns>  
        public async Task<List<CampoDemonstrativoProdutoConcorrente>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<CampoDemonstrativoProdutoConcorrente>();
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoProdutoConcorrente.
        /// </summary>
        /// <returns>CampoDemonstrativoProdutoConcorrente localizado.</returns>  
        public List<CampoDemonstrativoProdutoConcorrente> GetListPorCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            // The list is held in a local so the query object is disposed before the method
            // returns; the result is the same as returning from inside the using block.
            List<CampoDemonstrativoProdutoConcorrente> listCampoDemonstrativoProdutoConcorrente;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDCampoDemonstrativo);
                listCampoDemonstrativoProdutoConcorrente = oSQL.Open<CampoDemonstrativoProdutoConcorrente>();
            }

            return listCampoDemonstrativoProdutoConcorrente;
        }

        /// <summary>
        /// Método para consultar estagio pelo IDCampoDemonstrativoProdutoConcorrente
        /// </summary>
        public List<Estagio> GetListEstagio(long IDCampoDemonstrativoProdutoConcorrente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // SELECT E.* takes only the ESTAGIO columns, so each link row for the given
                // produto concorrente yields one Estagio; two link rows for the same estagio
                // produce two entries in the list.
                oSQL.SQL = @"SELECT E.*
                            FROM CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO
                            INNER JOIN ESTAGIO E ON E.IDESTAGIO = CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO.IDESTAGIO
                           WHERE IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE = @IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE"] = IDCampoDemonstrativoProdutoConcorrente;

                return oSQL.Open<Estagio>();
            }
        }

        /// <summary>
        /// Método para consultar estagio pelo IDCampoDemonstrativoProdutoConcorrente
        /// </summary>
        public async Task<List<Estagio>> GetListEstagioAsync(long IDCampoDemonstrativoProdutoConcorrente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // This uses the same SQL as GetListEstagio, so a change to one query must be made
                // in both.
                oSQL.SQL = @"SELECT E.*
                            FROM CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO
                            INNER JOIN ESTAGIO E ON E.IDESTAGIO = CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO.IDESTAGIO
                           WHERE IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE = @IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE"] = IDCampoDemonstrativoProdutoConcorrente;

                return await oSQL.OpenAsync<Estagio>();
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoProdutoConcorrente.
        /// </summary>
        /// <returns>CampoDemonstrativoProdutoConcorrente localizado.</returns>  
        public async Task<List<CampoDemonstrativoProdutoConcorrente>> GetListPorCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDCampoDemonstrativo);
                return await oSQL.OpenAsync<CampoDemonstrativoProdutoConcorrente>();
            }
        }

        /// <summary>
        /// Método para salvar CampoDemonstrativoProdutoConcorrente. <br/>
        /// Obs.: O CampoDemonstrativoProdutoConcorrente.CampoDemonstrativoProdutoConcorrente tem que conter valor!
        /// </summary>
        /// <param name="CampoDemonstrativoProdutoConcorrente">Entidade a ser persistida</param>
        public void Salvar(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente)
        {
            // The existence check decides between insert and update. For a new row, a fresh ID
            // from GetNextID replaces any ID already on the entity, and the creating user and
            // timestamp are filled from Contexto.Instance. For an existing row, only
            // DataHoraAlteracao is set, and the creation fields are saved as they are on the
            // entity.
            if (GetGenericExists(CampoDemonstrativoProdutoConcorrente) == false)
            {
                CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente = Controller.GetNextID("CAMPODEMONSTRATIVOPRODUTOCONCORRENTE", "", null, TransactionDB);
                CampoDemonstrativoProdutoConcorrente.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoProdutoConcorrente.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                CampoDemonstrativoProdutoConcorrente.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(CampoDemonstrativoProdutoConcorrente);
        }

        /// <summary>
        /// Método para salvar CampoDemonstrativoProdutoConcorrente. <br/>
        /// Obs.: O CampoDemonstrativoProdutoConcorrente.CampoDemonstrativoProdutoConcorrente tem que conter valor!
        /// </summary>
        /// <param name="CampoDemonstrativoProdutoConcorrente">Entidade a ser persistida</param>
        public async Task SalvarAsync(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente)
        {
            // The existence check is awaited here, but GetNextID is still called synchronously on
            // the same TransactionDB; otherwise the logic matches Salvar.
            if (await GetGenericExistsAsync(CampoDemonstrativoProdutoConcorrente) == false)
            {
                CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente = Controller.GetNextID("CAMPODEMONSTRATIVOPRODUTOCONCORRENTE", "", null, TransactionDB);
                CampoDemonstrativoProdutoConcorrente.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoProdutoConcorrente.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                CampoDemonstrativoProdutoConcorrente.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(CampoDemonstrativoProdutoConcorrente);
        }

        /// <summary>
        /// Método para remover CampoDemonstrativoProdutoConcorrente.
        /// </summary>
        /// <param name="IDCampoDemonstrativoProduto">Busca da CampoDemonstrativoProdutoConcorrente por parâmetros.</param>  
        public void Remover(long IDCampoDemonstrativoProduto)
        {
            // Deletion by primary key is delegated to the base class Remove.
            Remove(IDCampoDemonstrativoProduto);
        }

        /// <summary>
        /// Método para remover o estagio do CampoDemonstrativoProdutoConcorrente
        /// </summary>
        public void ExcluirCampoDemonstrativoProdutoConcorrenteEstagio(long IDCampoDemonstrativoProdutoConcorrenteEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // This deletes by the link row's own primary key, not by the produto/estagio pair;
                // to remove a pair, its ID can be read first with
                // GetCampoDemonstrativoProdutoConcorrenteEstagio. An ID that matches no row
                // deletes nothing.
                oSQL.SQL = @"DELETE FROM
                              CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO
                            WHERE
                                IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO = @IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO";

                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO"] = IDCampoDemonstrativoProdutoConcorrenteEstagio;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Método para salvar o estagio do CampoDemonstrativoProdutoConcorrente
        /// </summary>
        public void SalvarCampoDemonstrativoProdutoConcorrenteEstagio(long IDCampoDemonstrativoProdutoConcorrente, long IDEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Nothing here checks whether the pair is already linked, so calling this twice
                // with the same IDs issues two inserts;
                // GetCampoDemonstrativoProdutoConcorrenteEstagio can look the pair up first.
                oSQL.SQL = @"
                            INSERT INTO
                              CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO(
                                IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO,
                                IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE,
                                IDESTAGIO
                              )
                            VALUES(
                                @IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO,
                                @IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE,
                                @IDESTAGIO
                              )";

                // The new key comes from GetNextID, keyed on the link table name and run on the
                // same TransactionDB as the insert.
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO"] = Controller.GetNextID("CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO", "", null, TransactionDB);
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE"] = IDCampoDemonstrativoProdutoConcorrente;
                oSQL.ParamByName["IDESTAGIO"] = IDEstagio;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Returns the link row for the given produto concorrente and estagio, or the default of
        /// OpenFirstOrDefault when they are not linked. With duplicate links, which row comes first
        /// is not fixed, because the query has no ORDER BY.
        /// </summary>
        public CampoDemonstrativoProdutoConcorrenteEstagio GetCampoDemonstrativoProdutoConcorrenteEstagio(long IDCampoDemonstrativoProdutoConcorrente, long IDEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetCampoDemonstrativoProdutoConcorrenteEstagio(IDCampoDemonstrativoProdutoConcorrente, IDEstagio, oSQL);
                return oSQL.OpenFirstOrDefault<CampoDemonstrativoProdutoConcorrenteEstagio>();
            }
        }

        /// <summary>
        /// Async counterpart of GetCampoDemonstrativoProdutoConcorrenteEstagio, built by the same
        /// SQL helper so both variants stay identical.
        /// </summary>
        public async Task<CampoDemonstrativoProdutoConcorrenteEstagio> GetCampoDemonstrativoProdutoConcorrenteEstagioAsync(long IDCampoDemonstrativoProdutoConcorrente, long IDEstagio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetCampoDemonstrativoProdutoConcorrenteEstagio(IDCampoDemonstrativoProdutoConcorrente, IDEstagio, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<CampoDemonstrativoProdutoConcorrenteEstagio>();
            }

        }

        /// <summary>
        /// This is static because it uses no instance state; unlike PreparaSQLGet, it takes the
        /// query object as its last argument, and SELECT * returns every column of the link table
        /// for the pair.
        /// </summary>
        private static void PreparaSQLGetCampoDemonstrativoProdutoConcorrenteEstagio(long IDCampoDemonstrativoProdutoConcorrente, long IDEstagio, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT *
                            FROM CAMPODEMONSTRATIVOPRODUTOCONCORRENTEESTAGIO
                           WHERE IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE = @IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE
                            AND IDESTAGIO = @IDESTAGIO";
            oSQL.ParamByName["IDCAMPODEMONSTRATIVOPRODUTOCONCORRENTE"] = IDCampoDemonstrativoProdutoConcorrente;
            oSQL.ParamByName["IDESTAGIO"] = IDEstagio;
        }
    }
}
