/*
 * Reads, saves and deletes PLANTIOCOLHEITAIMAGEM rows. The by-key and whole-table reads share
 * PreparaSQLGet, which writes the base SELECT and optionally adds a key filter. Get, GetAsync,
 * GetList and GetListAsync therefore differ only in whether they pass a key and in which Open
 * method they call. The per-planting lookups write their own SQL: one joins ATENDIMENTO to add its
 * DATAINICIO, one leaves that join out, and one returns the raw persistable columns. Saving and
 * deleting go to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PlantioColheitaImagemDAO : AbstractDAO<PlantioColheitaImagem>
    {
        public PlantioColheitaImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Overwrites oSQL.SQL, so it must run before any other text is appended. The constant 1 =
        /// 1 condition lets the optional key filter start with AND. With a null key, no filter or
        /// parameter is added and the query reads the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPlantioColheitaImagem = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM PLANTIOCOLHEITAIMAGEM
                           WHERE 1 = 1 ";

            if (IDPlantioColheitaImagem != null)
            {
                oSQL.SQL += @" AND IDPLANTIOCOLHEITAIMAGEM = @IDPLANTIOCOLHEITAIMAGEM ";
                oSQL.ParamByName["IDPLANTIOCOLHEITAIMAGEM"] = IDPlantioColheitaImagem;
            }
        }

        /// <summary>
        /// The key is optional. Get() with no argument takes the first row of the whole table
        /// through OpenFirstOrDefault, while Get(7) reads only row 7.
        /// </summary>
        public PlantioColheitaImagem Get(long? IDPlantioColheitaImagem = null)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(_SQL, IDPlantioColheitaImagem);
                return _SQL.OpenFirstOrDefault<PlantioColheitaImagem>();
            }
        }

        /// <summary>
        /// Takes a non-nullable key, which converts to long? when passed on, so this async form
        /// always filters by key.
        /// </summary>
        public async Task<PlantioColheitaImagem> GetAsync(long IDPlantioColheitaImagem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDPlantioColheitaImagem);
                return await oSQL.OpenFirstOrDefaultAsync<PlantioColheitaImagem>();
            }
        }

        /// <summary>
        /// Calls PreparaSQLGet without a key, so every row of PLANTIOCOLHEITAIMAGEM is returned,
        /// unordered.
        /// </summary>
        public List<PlantioColheitaImagem> GetList()
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(_SQL);
                return _SQL.Open<PlantioColheitaImagem>();
            }
        }

        public async Task<List<PlantioColheitaImagem>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<PlantioColheitaImagem>();
            }
        }

        public void Salvar(PlantioColheitaImagem PlantioColheitaImagem)
        {
            SaveChanges(PlantioColheitaImagem);
        }

        public async Task SalvarAsync(PlantioColheitaImagem PlantioColheitaImagem)
        {
            await SaveChangesAsync(PlantioColheitaImagem);
        }

        public void Excluir(long IDPlantioColheitaImagem)
        {
            Remove(IDPlantioColheitaImagem);
        }

        public List<PlantioColheitaImagem> GetListaImagensPorPlantioColheita(long? IDPlantioColheita)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // COALESCE supplies a display name when IMAGEMNOME is null: for image 42 the
                // concatenation gives 'ID(42)'. Both joins are inner, so images whose planting
                // record has no matching ATENDIMENTO row are left out. Rows come back in ascending
                // image-key order.
                _SQL.SQL = @"SELECT OI.IDPLANTIOCOLHEITAIMAGEM, 
                                     OI.IDPLANTIOCOLHEITA, 
                                     OI.IMAGEM,
                                     COALESCE(OI.IMAGEMNOME, 'ID'||'('||OI.IDPLANTIOCOLHEITAIMAGEM||')') AS IMAGEMNOME,
                                     ATENDIMENTO.DATAINICIO,
                                     OI.OBSERVACAO
                               FROM PLANTIOCOLHEITAIMAGEM OI
                              INNER JOIN PLANTIOCOLHEITA ON PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = OI.IDPLANTIOCOLHEITA
                              INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO) 
                              WHERE PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                              ORDER BY OI.IDPLANTIOCOLHEITAIMAGEM";
                _SQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

                return _SQL.Open<PlantioColheitaImagem>();
            }
        }
        /// <summary>
        /// Uses the same SQL and parameter as GetListaImagensPorPlantioColheita, run through
        /// OpenAsync. A change to one query has to be copied to the other for the two to return the
        /// same rows.
        /// </summary>
        public async Task<List<PlantioColheitaImagem>> GetListaImagensPorPlantioColheitaAsync(long? IDPlantioColheita)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT OI.IDPLANTIOCOLHEITAIMAGEM, 
                                     OI.IDPLANTIOCOLHEITA, 
                                     OI.IMAGEM,
                                     COALESCE(OI.IMAGEMNOME, 'ID'||'('||OI.IDPLANTIOCOLHEITAIMAGEM||')') AS IMAGEMNOME,
                                     ATENDIMENTO.DATAINICIO,
                                     OI.OBSERVACAO
                               FROM PLANTIOCOLHEITAIMAGEM OI
                              INNER JOIN PLANTIOCOLHEITA ON PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = OI.IDPLANTIOCOLHEITA
                              INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO) 
                              WHERE PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                              ORDER BY OI.IDPLANTIOCOLHEITAIMAGEM";
                oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

                return await oSQL.OpenAsync<PlantioColheitaImagem>();
            }
        }

        public List<PlantioColheitaImagem> GetListaImagensPorPlantioColheitaSemAtendimento(long? IDPlantioColheita)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Drops the ATENDIMENTO join and the DATAINICIO column, so images are returned
                // even when their planting record has no matching atendimento. It keeps the same
                // 'ID(n)' fallback name and ordering.
                _SQL.SQL = @"SELECT OI.IDPLANTIOCOLHEITAIMAGEM, 
                                     OI.IDPLANTIOCOLHEITA, 
                                     OI.IMAGEM,
                                     COALESCE(OI.IMAGEMNOME, 'ID'||'('||OI.IDPLANTIOCOLHEITAIMAGEM||')') AS IMAGEMNOME,
                                     OI.OBSERVACAO
                               FROM PLANTIOCOLHEITAIMAGEM OI
                              INNER JOIN PLANTIOCOLHEITA ON PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = OI.IDPLANTIOCOLHEITA
                              WHERE PLANTIOCOLHEITA.IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA
                              ORDER BY OI.IDPLANTIOCOLHEITAIMAGEM";
                _SQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

                return _SQL.Open<PlantioColheitaImagem>();
            }
        }

        /// <summary>The images of a planting/harvest record.</summary>
        public List<PlantioColheitaImagem> GetListPorPlantioColheita(long IDPlantioColheita)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Selects the persistable columns directly, with no join, no fallback name and no
                // ORDER BY, so IMAGEMNOME stays null wherever it is null in the table. The query
                // is created with true as a second argument to SQLQueryNewInstance, unlike the
                // other lookups in this class.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM PLANTIOCOLHEITAIMAGEM WHERE IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA";
                oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;
                return oSQL.Open<PlantioColheitaImagem>();
            }
        }
    }
}
