/*
 * Reads, saves and deletes pre-planting image rows through the AbstractDAO base. Each query method
 * opens its own ISQLQuery on the DAO's TransactionDB and disposes it when its using block ends.
 * The single-row and full-list reads share PreparaSQLGet, which selects the persistable columns
 * and adds an ID filter only when one is given. The by-pre-planting lists write their own join SQL
 * instead. Salvar and Excluir hand the entity or ID straight to the base SaveChanges and Remove,
 * and each sync method has an async twin that runs the same SQL.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class PrePlantioImagemDAO : AbstractDAO<PrePlantioImagem>
    {
        #region [ PrePlantioImagemDAO ]

        /// <summary>
        /// Both arguments default to null and go unchanged to the base; every query here reads the
        /// resulting TransactionDB.
        /// </summary>
        public PrePlantioImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// WHERE 1 = 1 lets the optional ID filter be appended with AND; with no ID the query reads
        /// the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPrePlantioImagem = null)
        {
            // The column list comes from the base class, so this SELECT follows the entity's
            // persistable attributes rather than a hand-written list.
            oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @"
                            FROM PREPLANTIOIMAGEM
                           WHERE 1 = 1 ";

            if (IDPrePlantioImagem.HasValue) {
                oSQL.SQL += " AND IDPREPLANTIOIMAGEM = @IDPREPLANTIOIMAGEM ";
                // The ID is bound as a parameter rather than concatenated into the SQL text.
                oSQL.ParamByName["IDPREPLANTIOIMAGEM"] = IDPrePlantioImagem;
            }
        }

        /// <summary>
        /// A null ID adds no filter, so this returns the first row of the whole table, or null when
        /// the table is empty.
        /// </summary>
        public PrePlantioImagem Get(long? IDPrePlantioImagem = null)
        {
            using(ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPrePlantioImagem);
                return oSQL.OpenFirstOrDefault<PrePlantioImagem>();
            }
        }

        /// <summary>
        /// Unlike Get, the ID here is not nullable, so this async read always filters by ID and
        /// never falls back to the whole table.
        /// </summary>
        public async Task<PrePlantioImagem> GetAsync(long IDPrePlantioImagem)
        {
            using(ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPrePlantioImagem);
                // Awaiting inside the using keeps the query undisposed until the read finishes;
                // returning the task unawaited would dispose it while the read is still running.
                return await oSQL.OpenFirstOrDefaultAsync<PrePlantioImagem>();
            }
        }

        public List<PrePlantioImagem> GetList()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGet(oSQL, null);
                // There is no ORDER BY, so the list comes back in whatever order the database
                // returns.
                return oSQL.Open<PrePlantioImagem>();
            }
        }

        public async Task<List<PrePlantioImagem>> GetListAsync()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGet(oSQL, null);
                return await oSQL.OpenAsync<PrePlantioImagem>();
            }
        }

        public void Salvar(PrePlantioImagem PrePlantioImagem)
        {
            // No ID is set before saving here, unlike ProcessoDAO.Salvar, which first replaces -1
            // with the next PROCESSO sequence value.
            SaveChanges(PrePlantioImagem);
        }

        public async Task SalvarAsync(PrePlantioImagem PrePlantioImagem)
        {
            await SaveChangesAsync(PrePlantioImagem);
        }

        public void Excluir(long IDPrePlantioImagem)
        {
            Remove(IDPrePlantioImagem);
        }
        public List<PrePlantioImagem> GetListaImagensPorPrePlantio(long? IDPrePlantio)
        {
            using (var Query = Util.SQLQueryNewInstance(TransactionDB))
            {
                // A missing IMAGEMNOME falls back to the ID in parentheses, e.g. ID 42 gives
                // ID(42). The inner join to ATENDIMENTO drops images whose pre-planting has no
                // matching attendance.
                Query.SQL = @"SELECT OI.IDPREPLANTIOIMAGEM, 
                                     OI.IDPREPLANTIO, 
                                     OI.IMAGEM,
                                     COALESCE(OI.IMAGEMNOME, 'ID'||'('||OI.IDPREPLANTIOIMAGEM||')') AS IMAGEMNOME,
                                     ATENDIMENTO.DATAINICIO,
                                     OI.OBSERVACAO
                               FROM PREPLANTIOIMAGEM OI
                              INNER JOIN PREPLANTIO ON PREPLANTIO.IDPREPLANTIO = OI.IDPREPLANTIO
                              INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = PREPLANTIO.IDATENDIMENTO) 
                              WHERE PREPLANTIO.IDPREPLANTIO = @IDPREPLANTIO
                              ORDER BY OI.IDPREPLANTIOIMAGEM";

                // A null IDPrePlantio compares as unknown in SQL, so the result is an empty list
                // rather than every image.
                Query.ParamByName["IDPREPLANTIO"] = IDPrePlantio;

                // Each row carries the attendance DATAINICIO alongside the image columns, ordered
                // by image ID.
                return Query.Open<PrePlantioImagem>();
            }
        }

        public async Task<List<PrePlantioImagem>> GetListaImagensPorPrePlantioAsync(long? IDPrePlantio)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same query as GetListaImagensPorPrePlantio; change both together.
                oSQL.SQL = @"SELECT OI.IDPREPLANTIOIMAGEM, 
                                     OI.IDPREPLANTIO, 
                                     OI.IMAGEM,
                                     COALESCE(OI.IMAGEMNOME, 'ID'||'('||OI.IDPREPLANTIOIMAGEM||')') AS IMAGEMNOME,
                                     ATENDIMENTO.DATAINICIO,
                                     OI.OBSERVACAO
                               FROM PREPLANTIOIMAGEM OI
                              INNER JOIN PREPLANTIO ON PREPLANTIO.IDPREPLANTIO = OI.IDPREPLANTIO
                              INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = PREPLANTIO.IDATENDIMENTO) 
                              WHERE PREPLANTIO.IDPREPLANTIO = @IDPREPLANTIO
                              ORDER BY OI.IDPREPLANTIOIMAGEM";
                oSQL.ParamByName["IDPREPLANTIO"] = IDPrePlantio;
                // A null IDPrePlantio gives an empty list here too, and the await keeps the query
                // alive until the rows are read.
                return await oSQL.OpenAsync<PrePlantioImagem>();
            }
        }
        /// <summary>
        /// Without the ATENDIMENTO join this also returns images of pre-plantings that have no
        /// attendance, and DATAINICIO is left unloaded.
        /// </summary>
        public List<PrePlantioImagem> GetListaImagensPorPrePlantioSemAtendimento(long? IDPrePlantio)
        {
            using (var Query = Util.SQLQueryNewInstance(TransactionDB))
            {
                Query.SQL = @"SELECT OI.IDPREPLANTIOIMAGEM, 
                                     OI.IDPREPLANTIO, 
                                     OI.IMAGEM,
                                     COALESCE(OI.IMAGEMNOME, 'ID'||'('||OI.IDPREPLANTIOIMAGEM||')') AS IMAGEMNOME,
                                     OI.OBSERVACAO
                               FROM PREPLANTIOIMAGEM OI
                              INNER JOIN PREPLANTIO ON PREPLANTIO.IDPREPLANTIO = OI.IDPREPLANTIO
                              WHERE PREPLANTIO.IDPREPLANTIO = @IDPREPLANTIO
                              ORDER BY OI.IDPREPLANTIOIMAGEM";
                // A null IDPrePlantio again gives an empty list, because comparing with NULL never
                // matches.
                Query.ParamByName["IDPREPLANTIO"] = IDPrePlantio;
                return Query.Open<PrePlantioImagem>();
            }
        }
        #endregion
    }
}
