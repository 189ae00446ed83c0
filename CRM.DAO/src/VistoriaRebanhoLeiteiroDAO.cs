/*
 * Queries the dairy herd inspection table VISTORIAREBANHOLEITEIRO in three ways. The first is a
 * per-animal-type summary for one property link. The second is the list of every inspection id.
 * The third is a schema step that adds the idsistemaproducao column to the SQLite table when it is
 * absent. The two reads open a query on the DAO's TransactionDB and map rows onto
 * Vistoriarebanholeiteiro or EntidadeGenerica. The schema step runs its statements synchronously
 * and swallows any failure.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class VistoriaRebanhoLeiteiroDAO : AbstractDAO<Vistoriarebanholeiteiro>
    {
        public VistoriaRebanhoLeiteiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// Groups herd rows by the first selected column, the animal type description, summing
        /// PESOUNIDADEANIMAL and NUMEROANIMAIS. TIPOANIMAL joins only when breed and category point
        /// to the same type; otherwise the description is NULL and those rows share one NULL group.
        /// PESOUNIDADEANIMAL is counted once per joined herd row: an inspection with 500 and two
        /// same-type herd rows of 10 and 5 animals gives PESO_TOTAL 1000 and N_ANIMAIS 15. The
        /// INNER JOINs drop inspections lacking a link or property.
        /// </summary>
        public async Task<List<Vistoriarebanholeiteiro>> GetPorIDVinculoImobiliarioAsync(long IDVinculoImobiliario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                    TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                    SUM(VRL.PESOUNIDADEANIMAL) AS PESO_TOTAL,
                                    SUM(RL.NUMEROANIMAIS) AS N_ANIMAIS
                               FROM VISTORIAREBANHOLEITEIRO VRL
                              INNER JOIN REBANHOLEITEIRO RL ON RL.IDVISTORIAREBANHOLEITEIRO = VRL.IDVISTORIAREBANHOLEITEIRO
                               LEFT JOIN RACA ON RACA.IDRACA = RL.IDRACA
                               LEFT JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = RL.IDCATEGORIAANIMAL
                               LEFT JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = RACA.IDTIPOANIMAL
                                                      AND TA.IDTIPOANIMAL = CA.IDTIPOANIMAL
                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VRL.IDVINCULOIMOBILIARIO
                              INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                              WHERE VRL.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO
                              GROUP BY 1";

                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;

                return await oSQL.OpenAsync<Vistoriarebanholeiteiro>();
            }
        }
        /// <summary>
        /// Takes no parameter and returns the id of every inspection in the table. The alias
        /// CHAVELONG maps each id onto EntidadeGenerica.ChaveLong, which the Select then unwraps
        /// into a plain list of long.
        /// </summary>
        public async Task<List<long>> GetPorIDVistoriaAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT VRL.IDVISTORIAREBANHOLEITEIRO AS CHAVELONG
                               FROM VISTORIAREBANHOLEITEIRO VRL";

                return (await oSQL.OpenAsync<EntidadeGenerica>()).Select(x => x.ChaveLong).ToList();
            }
        }

        public async Task GetCampoIdsistemaproducao()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
                try
                {
                    oSQL.SQL = $"SELECT * FROM pragma_table_info('vistoriarebanholeiteiro') where name = 'idsistemaproducao'";
                    // Open and ExecSQL are synchronous, so all the work is done before the
                    // returned task completes.
                    var result = oSQL.Open<EntidadeGenerica>();
                    if (result.Count == 0)
                    {
                        oSQL.SQL = $"ALTER TABLE vistoriarebanholeiteiro ADD COLUMN idsistemaproducao INTEGER;";
                        oSQL.ExecSQL();
                    }
                }
                catch
                {
                    // Any exception from the lookup or the ALTER is caught here and the method
                    // simply returns, so the caller sees a completed task either way.
                    return;
                }
        }
    }
}
