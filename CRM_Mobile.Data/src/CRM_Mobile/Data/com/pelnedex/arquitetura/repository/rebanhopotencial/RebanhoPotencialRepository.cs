/*
 * Reads and writes herd-potential survey records, kept as REBANHOPOTENCIAL rows that are tied to
 * properties through the PROPRIEDADEREBANHOPOTENCIAL link table. One shared instance, reached
 * through Instance, runs every statement through the inherited Insert, Delete, Select and
 * ExecuteScalar helpers. Each statement uses positional ? placeholders, which are bound in the
 * order the parameter list is filled. Salvar writes only the link row, and Excluir removes the
 * link row and then the survey row. Most read methods join survey and link rows on
 * IDREBANHOPOTENCIAL and filter by property. Several keep only each animal type's latest day
 * through a MAXLU subquery before summing head counts and potentials, while ObterValorPotencial
 * reads the potential from PACOTEPECUARIO packages valid today.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Linq;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial
{
    /// <summary>
    /// Gets its database access from the Repository base class. Every query maps its column aliases
    /// onto RebanhoPotencial, so a renamed alias changes which property the generic Select fills.
    /// </summary>
    public class RebanhoPotencialRepository : global::com.pelnedex.crm.arquitetura.repository.Repository, global::com.pelnedex.crm.contracts.IRepository<RebanhoPotencial>
    {
        #region Singleton

        /// <summary>
        /// Stays null until Instance is first read; after that the same object is handed out for
        /// the rest of the process.
        /// </summary>
        private static RebanhoPotencialRepository _Instance;
        /// <summary>
        /// Creates the repository on first access and returns that same object on every later
        /// access.
        /// </summary>
        public static RebanhoPotencialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RebanhoPotencialRepository();
                }
                return _Instance;
            }
        }


        #endregion

        

        /// <summary>
        /// Stores the link between a survey and a property by inserting one
        /// PROPRIEDADEREBANHOPOTENCIAL row. It returns true when Insert reports at least one
        /// affected row.
        /// </summary>
        public bool Salvar(RebanhoPotencial RebanhoPotencial)
        {
            Int32 IdOperacao = 1;

            // A key of -1 marks a link that has not been saved yet. The new key from getNextID is
            // written back onto the passed object before the insert, so the caller can read the
            // assigned key afterwards.
            if (RebanhoPotencial.IDPropriedadeRebanhoPotencial == -1)
            {
                RebanhoPotencial.IDPropriedadeRebanhoPotencial = DralaTra.getInstance().getNextID("PROPRIEDADEREBANHOPOTENCIAL");
            }

            // The values are added in the same order as the three ? placeholders in the INSERT
            // column list (link key, property, survey). Reordering either side would store values
            // in the wrong columns.
            List<Object> parametros = new List<Object>();

            if (IdOperacao == 1)
            {
                parametros.Add(RebanhoPotencial.IDPropriedadeRebanhoPotencial);
                parametros.Add(RebanhoPotencial.IDPropriedade);
                parametros.Add(RebanhoPotencial.IDRebanhoPotencial);
                return Insert(@"INSERT 
                                      INTO PROPRIEDADEREBANHOPOTENCIAL (IDPROPRIEDADEREBANHOPOTENCIAL, 
                                                                    IDPROPRIEDADE, 
                                                                    IDREBANHOPOTENCIAL) 
                                    VALUES (?, ?, ?)", parametros.ToArray(), geraLog: true, isProcessoSincronizadorApp: true) > 0;
            }
            


            return false;
        }


        /// <summary>
        /// Returns true only when exactly one REBANHOPOTENCIAL row was removed. The count from the
        /// link-table delete is not used in the result.
        /// </summary>
        public bool Excluir(long IDPropriedadeRebanhoPotencial)
        {

            // The caller passes the survey key: its link row is removed first, by that key.
            Delete("PROPRIEDADEREBANHOPOTENCIAL", "IDREBANHOPOTENCIAL", IDPropriedadeRebanhoPotencial, isProcessoSincronizadorApp: true);

            // This overload of Delete takes the table and key value without a column name, unlike
            // the call above, and its result is compared with 1.
            return Delete("REBANHOPOTENCIAL", IDPropriedadeRebanhoPotencial, isProcessoSincronizadorApp: true) == 1;
        }


        /// <summary>
        /// Lists every link row that has a matching survey row. The INNER JOIN drops links with no
        /// survey, and the LEFT JOINs keep rows whose property or animal type is missing, leaving
        /// those descriptions null. COALESCE turns missing head counts, potentials and milk figures
        /// into 0, so those properties never arrive empty.
        /// </summary>
        public List<RebanhoPotencial> Select()
        {
            return Select<RebanhoPotencial>(
                     @"SELECT POT.IDPROPRIEDADEREBANHOPOTENCIAL AS IDPROPRIEDADEREBANHOPOTENCIAL, 
                                               POT.IDREBANHOPOTENCIAL AS IDREBANHOPOTENCIAL,
                                               POT.IDPROPRIEDADE AS IDPROPRIEDADE,
                                               P.DESCRICAO AS DESCRICAO_PROPRIEDADE, 
                                               RP.DATAHORACADASTRO AS DATACADASTRO, 
                                               RP.DATALEVANTAMENTO AS DATALEVANTAMENTO, 
                                               TA.IDTIPOANIMAL AS IDTIPOANIMAL,
                                               TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                               COALESCE(RP.NUMERODEANIMAIS, 0) AS NUMERODEANIMAIS,
                                               COALESCE(RP.POTENCIALTOTAL, 0) AS POTENCIALTOTAL,
                                               COALESCE(RP.MEDIAPRODUCAOLITROS, 0) AS MEDIAPRODUCAOLITROS,
                                               COALESCE(RP.PRODUCAODELITROS, 0) AS PRODUCAODELITROS
                                               FROM PROPRIEDADEREBANHOPOTENCIAL POT
                                               INNER JOIN REBANHOPOTENCIAL RP ON RP.IDREBANHOPOTENCIAL = POT.IDREBANHOPOTENCIAL 
                                               LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = POT.IDPROPRIEDADE 
                                               LEFT JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = RP.IDTIPOANIMAL");
        }
        /// <summary>
        /// Runs the same projection as Select(), narrowed to one link key. FirstOrDefault yields
        /// null when no link row matches or when its survey row is missing.
        /// </summary>
        public RebanhoPotencial GetPorID(long IDPropriedadeRebanhoPotencial)
        {
            return Select<RebanhoPotencial>(
                        @"SELECT POT.IDPROPRIEDADEREBANHOPOTENCIAL AS IDPROPRIEDADEREBANHOPOTENCIAL, 
                                               POT.IDREBANHOPOTENCIAL AS IDREBANHOPOTENCIAL,
                                               POT.IDPROPRIEDADE AS IDPROPRIEDADE,
                                               P.DESCRICAO AS DESCRICAO_PROPRIEDADE, 
                                               RP.DATAHORACADASTRO AS DATACADASTRO, 
                                               RP.DATALEVANTAMENTO AS DATALEVANTAMENTO, 
                                               TA.IDTIPOANIMAL AS IDTIPOANIMAL,
                                               TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                               COALESCE(RP.NUMERODEANIMAIS, 0) AS NUMERODEANIMAIS,
                                               COALESCE(RP.POTENCIALTOTAL, 0) AS POTENCIALTOTAL,
                                               COALESCE(RP.MEDIAPRODUCAOLITROS, 0) AS MEDIAPRODUCAOLITROS,
                                               COALESCE(RP.PRODUCAODELITROS, 0) AS PRODUCAODELITROS
                                               FROM PROPRIEDADEREBANHOPOTENCIAL POT
                                               INNER JOIN REBANHOPOTENCIAL RP ON RP.IDREBANHOPOTENCIAL = POT.IDREBANHOPOTENCIAL 
                                               LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = POT.IDPROPRIEDADE 
                                               LEFT JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = RP.IDTIPOANIMAL
                                               WHERE POT.IDPROPRIEDADEREBANHOPOTENCIAL = ?
                                               ", IDPropriedadeRebanhoPotencial).FirstOrDefault();
        }
        /// <summary>
        /// Returns, for one property, one row per link and animal type on the most recent
        /// registration day of that type. MAXLU finds the latest DATE(DATAHORACADASTRO) for each
        /// animal type and property, where GROUP BY 2,3 refers to its second and third columns. The
        /// join keeps only records from that day. For example, cattle records made on days D1 and
        /// D2, with D2 later, leave only the D2 records. The INNER JOINs to RACA, CATEGORIAANIMAL
        /// and NIVELTECNOLOGICO also drop records whose breed, category or technology level has no
        /// matching row.
        /// </summary>
        public List<RebanhoPotencial> GetRebanhoPotencialGeral(long IDPropriedade)
        {
            return Select<RebanhoPotencial>(
                    @"SELECT 
                                    PR.IDPROPRIEDADEREBANHOPOTENCIAL,
                                    SUM(R.NUMERODEANIMAIS) AS NUMERODEANIMAIS,
	                                R.IDTIPOANIMAL,
	                                TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                    SUM(R.POTENCIAL) AS POTENCIAL,
	                                R.DATALEVANTAMENTO,
	                                DATE(R.DATAHORACADASTRO) AS DATAHORACADASTRO
	                           FROM REBANHOPOTENCIAL R 
	                           INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
	                           INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
	                           INNER JOIN RACA RA ON RA.IDRACA = R.IDRACA
	                           INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
	                           INNER JOIN NIVELTECNOLOGICO N ON N.IDNIVELTECNOLOGICO = R.IDNIVELTECNOLOGICO
	                           INNER JOIN (
	                                       SELECT MAX(DATE(R.DATAHORACADASTRO)) AS MAXDATA, 
	                                              R.IDTIPOANIMAL, 
	                                              PR.IDPROPRIEDADE 
                                             FROM REBANHOPOTENCIAL R 
	                                         INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL 
	                                         GROUP BY 2,3
	                                      ) MAXLU ON MAXLU.IDPROPRIEDADE = PR.IDPROPRIEDADE AND R.IDTIPOANIMAL = MAXLU.IDTIPOANIMAL AND DATE(R.DATAHORACADASTRO) = MAXLU.MAXDATA
	                              WHERE PR.IDPROPRIEDADE = ?
	                             GROUP BY PR.IDPROPRIEDADEREBANHOPOTENCIAL, R.IDTIPOANIMAL, TA.DESCRICAO, DATE(R.DATAHORACADASTRO), R.DATALEVANTAMENTO
	                             ORDER BY DATAHORACADASTRO DESC ", IDPropriedade).ToList();
        }

        /// <summary>
        /// Returns one row per animal type for the property's latest survey date of that type. Each
        /// row holds the summed head count, the summed per-animal potential (POTENCIAL) and the
        /// summed total potential (POTENCIALTOTAL).
        /// </summary>
        public List<RebanhoPotencial> GetRebanhoPotencialTotalGeral(long IDPropriedade)
        {

            // The property key is added twice: the first copy binds the ? inside the WITH clause,
            // and the second binds the ? in the outer WHERE.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(IDPropriedade);

            // The WITH clause turns each record's total into a per-animal figure, and the outer
            // query multiplies it back by the head count. For example, a record with
            // POTENCIALTOTAL 600 and 20 animals gives 600 / 20 = 30 per animal, then 20 * 30 = 600
            // again. Unlike GetRebanhoPotencialGeral, MAXLU here picks the latest DATALEVANTAMENTO
            // rather than the latest registration day.
            string sql = @"with 
            REBANHOPOTENCIALTOTAL AS (
             SELECT 
             PR.IDPROPRIEDADE,
             R.IDREBANHOPOTENCIAL,
             COALESCE(R.POTENCIALTOTAL,0) / COALESCE(R.NUMERODEANIMAIS,0) as POTENCIALTOTAL
            FROM 
             REBANHOPOTENCIAL R 
            INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
            WHERE PR.IDPROPRIEDADE = ?  )

                SELECT 
                    SUM(COALESCE(R.NUMERODEANIMAIS,0)) AS NUMERODEANIMAIS,
	                R.IDTIPOANIMAL,
	                TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                    SUM(COALESCE(PC1.POTENCIALTOTAL,0)) AS POTENCIAL,
	                R.DATALEVANTAMENTO,
	                DATE(R.DATAHORACADASTRO) AS DATAHORACADASTRO,
	                SUM(COALESCE(R.NUMERODEANIMAIS,0) * COALESCE(PC1.POTENCIALTOTAL,0)) AS POTENCIALTOTAL
	           FROM 
                   REBANHOPOTENCIAL R 
	           INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
	           INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
	           LEFT JOIN REBANHOPOTENCIALTOTAL PC1 ON PC1.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
	           INNER JOIN (
	                       SELECT MAX(DATE(R.DATALEVANTAMENTO)) AS MAXDATA, 
	                              R.IDTIPOANIMAL, 
	                              PR.IDPROPRIEDADE 
                             FROM REBANHOPOTENCIAL R 
	                         INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL 
	                         GROUP BY 2,3
	                      ) MAXLU ON MAXLU.IDPROPRIEDADE = PR.IDPROPRIEDADE AND R.IDTIPOANIMAL = MAXLU.IDTIPOANIMAL AND DATE(R.DATALEVANTAMENTO) = MAXLU.MAXDATA

	           WHERE 
                  PR.IDPROPRIEDADE = ?
	            GROUP BY R.IDTIPOANIMAL, TA.DESCRICAO, DATE(R.DATAHORACADASTRO), R.DATALEVANTAMENTO
	            ORDER BY R.DATALEVANTAMENTO DESC ";

            // The returned list is ordered by survey date, newest first.
            return Select<RebanhoPotencial>(sql, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// Lists every record of one animal type for a property whose survey date is on or after
        /// DataLevantamento, newest first. POTENCIALTOTAL is computed as POTENCIAL times head
        /// count, with nulls taken as 0. For example, a potential of 12 with 5 animals gives 60.
        /// </summary>
        public List<RebanhoPotencial> GetRebanhoPotencialCategoriaAnimal(long IDPropriedade, long IDTipoAnimal, DateTime DataLevantamento)
        {
            // The order property, animal type, date matches the three ? placeholders in the WHERE
            // clause.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(IDTipoAnimal);
            parametros.Add(DataLevantamento);

            string sql = @"SELECT PR.IDPROPRIEDADE,
                                PR.IDPROPRIEDADEREBANHOPOTENCIAL,
                                    R.IDREBANHOPOTENCIAL,
                                    R.DATALEVANTAMENTO,
                                    R.IDTIPOANIMAL,
                                    TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                    R.IDRACA,
                                    RC.DESCRICAO AS DESCRICAO_RACA,
                                    R.IDCATEGORIAANIMAL,
                                    CA.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                                    R.AREADEALOCACAO,
                                    R.IDTALHAOFISICO AS IDAREADEALOCACAO,
                                    R.NUMERODEANIMAIS,
                                    R.IDNIVELTECNOLOGICO,
                                    R.POTENCIAL,
                                    R.UTILIZAINSEMINACAOARTIFICIAL,
                                    R.PRODUCAODELITROS,
                                    R.MEDIAPRODUCAOLITROS,
                                    R.DATAHORACADASTRO,
                                    R.IDUSUARIO,
                                    COALESCE(R.POTENCIAL,0) * COALESCE(R.NUMERODEANIMAIS,0) AS POTENCIALTOTAL
                               FROM REBANHOPOTENCIAL R 
                               INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
                               INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
                               INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
                               INNER JOIN RACA RC ON RC.IDRACA = R.IDRACA
	                       --INNER JOIN (
	                       --SELECT MAX(DATE(R.DATALEVANTAMENTO)) AS MAXDATA, 
	                             -- R.IDTIPOANIMAL, 
	                              --PR.IDPROPRIEDADE 
                             --FROM REBANHOPOTENCIAL R 
	                         --INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL 
	                        -- GROUP BY 2,3
	                      --) MAXLU ON MAXLU.IDPROPRIEDADE = PR.IDPROPRIEDADE AND R.IDTIPOANIMAL = MAXLU.IDTIPOANIMAL AND DATE(R.DATALEVANTAMENTO) = MAXLU.MAXDATA

                         
                               WHERE PR.IDPROPRIEDADE = ? AND R.IDTIPOANIMAL = ? AND R.DATALEVANTAMENTO >= ? ORDER BY R.DATALEVANTAMENTO DESC";

            // Records lacking a matching animal type, category or breed row are left out by the
            // INNER JOINs.
            return Select<RebanhoPotencial>(sql, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// Runs the same query and filters as GetRebanhoPotencialCategoriaAnimal. It returns
        /// records of one animal type dated on or after DataLevantamento, with POTENCIALTOTAL
        /// recomputed as POTENCIAL times head count.
        /// </summary>
        public List<RebanhoPotencial> GetRebanhoPotencialClassificacao(long IDPropriedade, long IDTipoAnimal, DateTime DataLevantamento)
        {
            // Bound in placeholder order: property, animal type, earliest survey date.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(IDTipoAnimal);
            parametros.Add(DataLevantamento);

            string sql = @"SELECT PR.IDPROPRIEDADE,
                                PR.IDPROPRIEDADEREBANHOPOTENCIAL,
                                    R.IDREBANHOPOTENCIAL,
                                    R.DATALEVANTAMENTO,
                                    R.IDTIPOANIMAL,
                                    TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                    R.IDRACA,
                                    RC.DESCRICAO AS DESCRICAO_RACA,
                                    R.IDCATEGORIAANIMAL,
                                    CA.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                                    R.AREADEALOCACAO,
                                    R.IDTALHAOFISICO AS IDAREADEALOCACAO,
                                    R.NUMERODEANIMAIS,
                                    R.IDNIVELTECNOLOGICO,
                                    R.POTENCIAL,
                                    R.UTILIZAINSEMINACAOARTIFICIAL,
                                    R.PRODUCAODELITROS,
                                    R.MEDIAPRODUCAOLITROS,
                                    R.DATAHORACADASTRO,
                                    R.IDUSUARIO,
                                    COALESCE(R.POTENCIAL,0) * COALESCE(R.NUMERODEANIMAIS,0) AS POTENCIALTOTAL
                               FROM REBANHOPOTENCIAL R 
                               INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
                               INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
                               INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
                               INNER JOIN RACA RC ON RC.IDRACA = R.IDRACA
	                       --INNER JOIN (
	                       --SELECT MAX(DATE(R.DATALEVANTAMENTO)) AS MAXDATA, 
	                             -- R.IDTIPOANIMAL, 
	                              --PR.IDPROPRIEDADE 
                             --FROM REBANHOPOTENCIAL R 
	                         --INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL 
	                        -- GROUP BY 2,3
	                      --) MAXLU ON MAXLU.IDPROPRIEDADE = PR.IDPROPRIEDADE AND R.IDTIPOANIMAL = MAXLU.IDTIPOANIMAL AND DATE(R.DATALEVANTAMENTO) = MAXLU.MAXDATA

                         
                               WHERE PR.IDPROPRIEDADE = ? AND R.IDTIPOANIMAL = ? AND R.DATALEVANTAMENTO >= ? ORDER BY R.DATALEVANTAMENTO DESC";

            return Select<RebanhoPotencial>(sql, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// Lists every record of one animal type for a property across all survey dates, newest
        /// first, using the same projection as the two methods above without the date bound.
        /// </summary>
        public List<RebanhoPotencial> GetRebanhoPotencialPlantel(long IDPropriedade, long IDTipoAnimal)
        {
            // Only two values are bound, matching the two ? placeholders in this query's WHERE
            // clause.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(IDTipoAnimal);


            string sql = @"SELECT PR.IDPROPRIEDADE,
                                PR.IDPROPRIEDADEREBANHOPOTENCIAL,
                                    R.IDREBANHOPOTENCIAL,
                                    R.DATALEVANTAMENTO,
                                    R.IDTIPOANIMAL,
                                    TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                    R.IDRACA,
                                    RC.DESCRICAO AS DESCRICAO_RACA,
                                    R.IDCATEGORIAANIMAL,
                                    CA.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                                    R.AREADEALOCACAO,
                                    R.IDTALHAOFISICO AS IDAREADEALOCACAO,
                                    R.NUMERODEANIMAIS,
                                    R.IDNIVELTECNOLOGICO,
                                    R.POTENCIAL,
                                    R.UTILIZAINSEMINACAOARTIFICIAL,
                                    R.PRODUCAODELITROS,
                                    R.MEDIAPRODUCAOLITROS,
                                    R.DATAHORACADASTRO,
                                    R.IDUSUARIO,
                                    COALESCE(R.POTENCIAL,0) * COALESCE(R.NUMERODEANIMAIS,0) AS POTENCIALTOTAL
                               FROM REBANHOPOTENCIAL R 
                               INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
                               INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
                               INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
                               INNER JOIN RACA RC ON RC.IDRACA = R.IDRACA
	                       --INNER JOIN (
	                       --SELECT MAX(DATE(R.DATALEVANTAMENTO)) AS MAXDATA, 
	                             -- R.IDTIPOANIMAL, 
	                              --PR.IDPROPRIEDADE 
                             --FROM REBANHOPOTENCIAL R 
	                         --INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL 
	                        -- GROUP BY 2,3
	                      --) MAXLU ON MAXLU.IDPROPRIEDADE = PR.IDPROPRIEDADE AND R.IDTIPOANIMAL = MAXLU.IDTIPOANIMAL AND DATE(R.DATALEVANTAMENTO) = MAXLU.MAXDATA

                         
                               WHERE PR.IDPROPRIEDADE = ? AND R.IDTIPOANIMAL = ? ORDER BY R.DATALEVANTAMENTO DESC";

            return Select<RebanhoPotencial>(sql, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// An aggregate without GROUP BY always yields one row, so this never returns null. With no
        /// match, NUMERODEANIMAIS is 0 and POTENCIALTOTAL is null. With several matches,
        /// POTENCIALTOTAL and NUMERODEANIMAIS both sum all of the rows. The
        /// WHERE on P.IDPROPRIEDADE also drops rows whose property row is missing, despite the LEFT
        /// JOIN.
        /// </summary>
        public RebanhoPotencial GetRebanhoPotencialCategoria(long IDPropriedade, long IDTipoAnimal, long IDCategoria, DateTime DataLevantamento)
        {
            // The values follow the WHERE order: property, animal type, category and exact survey
            // date. The date must equal the stored DATALEVANTAMENTO, not merely fall on the same
            // day.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(IDTipoAnimal);
            parametros.Add(IDCategoria);
            parametros.Add(DataLevantamento);

            string sql = @"SELECT 
                             RP.IDRACA,
                             RA.DESCRICAO AS DESCRICAO_RACA,
                             RP.IDCATEGORIAANIMAL,
                             CT.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                             COALESCE(SUM(RP.NUMERODEANIMAIS), 0) as NUMERODEANIMAIS,
                             SUM(COALESCE(RP.POTENCIALTOTAL, 0)) as POTENCIALTOTAL
                             
                           FROM REBANHOPOTENCIAL RP 
                            INNER JOIN PROPRIEDADEREBANHOPOTENCIAL POT ON RP.IDREBANHOPOTENCIAL = POT.IDREBANHOPOTENCIAL 
                            LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = POT.IDPROPRIEDADE 
                            LEFT JOIN RACA RA ON RA.IDRACA = RP.IDRACA
                            LEFT JOIN CATEGORIAANIMAL CT ON CT.IDCATEGORIAANIMAL = RP.IDCATEGORIAANIMAL
                           WHERE P.IDPROPRIEDADE = ? AND RP.IDTIPOANIMAL = ? AND RP.IDCATEGORIAANIMAL = ? AND RP.DATALEVANTAMENTO = ? ";

            // Here POTENCIALTOTAL is summed from the stored column, not recomputed from POTENCIAL
            // times head count as in the list queries above.
            return Select<RebanhoPotencial>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Lists the records of one animal type on exactly one survey date for a property. Each row
        /// carries its category, breed, plot and production figures. The INNER JOIN to TALHAOFISICO
        /// leaves out records whose IDTALHAOFISICO matches no plot.
        /// </summary>
        public List<RebanhoPotencial> GetRebanhoPotencialCategoriaDetalhada(long IDPropriedade, long IDTipoAnimal, DateTime DataLevantamento)
        {
            // Bound in placeholder order: property, animal type, survey date.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(IDTipoAnimal);
            parametros.Add(DataLevantamento);

            string sql = @"SELECT     R.IDCATEGORIAANIMAL,
                                    CA.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                                    R.IDRACA,
                                    RC.DESCRICAO AS DESCRICAO_RACA,
                                    R.IDTALHAOFISICO AS IDAREADEALOCACAO,
                                    T.NOME AS DESCRICAO_TALHAOFISICO,
                                    R.NUMERODEANIMAIS,
                                    R.POTENCIAL,
                                    R.PRODUCAODELITROS,
                                    R.MEDIAPRODUCAOLITROS

                               FROM REBANHOPOTENCIAL R 
                               INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
                               INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
                               INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
                               INNER JOIN RACA RC ON RC.IDRACA = R.IDRACA
                               INNER JOIN TALHAOFISICO T ON R.IDTALHAOFISICO = T.IDTALHAOFISICO
                         
                               WHERE PR.IDPROPRIEDADE = ? AND R.IDTIPOANIMAL = ? AND R.DATALEVANTAMENTO = ? ORDER BY TA.DESCRICAO DESC";

            return Select<RebanhoPotencial>(sql, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// Finds the most recent survey date recorded for a property. GROUP BY collapses records
        /// sharing a date, and ORDER BY DESC with LIMIT 1 keeps the newest. Only DATALEVANTAMENTO
        /// is selected, so that is the only value the returned object carries. The result is null
        /// when the property has no surveys.
        /// </summary>
        public RebanhoPotencial GetRebanhoPotencialUltimoLevantamento(long IDPropriedade)
        {
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);

            // The LEFT JOIN to PROPRIEDADE does not change the result, because the filter is on
            // POT.IDPROPRIEDADE and no PROPRIEDADE column is selected.
            string sql = @"
                        SELECT 
                            RP.DATALEVANTAMENTO
                            FROM 
                            REBANHOPOTENCIAL RP
                            INNER JOIN PROPRIEDADEREBANHOPOTENCIAL POT ON RP.IDREBANHOPOTENCIAL = POT.IDREBANHOPOTENCIAL
                            LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = POT.IDPROPRIEDADE
                            WHERE
                            POT.IDPROPRIEDADE = ?
                            GROUP BY
                            RP.DATALEVANTAMENTO 
                            ORDER BY  RP.DATALEVANTAMENTO DESC LIMIT 1	";


            return Select<RebanhoPotencial>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Works like GetRebanhoPotencialUltimoLevantamento, narrowed to one animal type. It
        /// returns null when that type has never been surveyed on the property.
        /// </summary>
        public RebanhoPotencial GetRebanhoPotencialUltimoLevantamentoPorIdTipoAnimal(long IDPropriedade, long IDTipoAnimal)
        {
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(IDTipoAnimal);

            string sql = @"
                        SELECT 
                            RP.DATALEVANTAMENTO
                            FROM 
                            REBANHOPOTENCIAL RP
                            INNER JOIN PROPRIEDADEREBANHOPOTENCIAL POT ON RP.IDREBANHOPOTENCIAL = POT.IDREBANHOPOTENCIAL
                            LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = POT.IDPROPRIEDADE
                            WHERE
                            POT.IDPROPRIEDADE = ?
                            AND RP.IDTIPOANIMAL = ?
                            GROUP BY
                            RP.DATALEVANTAMENTO 
                            ORDER BY  RP.DATALEVANTAMENTO DESC LIMIT 1	";


            return Select<RebanhoPotencial>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Totals one animal type's records for a property on one survey date. Those records must
        /// also fall on the type's latest registration day, as chosen by MAXLU. The result is null
        /// when nothing matches both conditions.
        /// </summary>
        public RebanhoPotencial GetRebanhoPotencialTipoAnimalUltimoRegistroPorTipoAnimal(long IDPropriedade, DateTime DataLevantamento, long IDTipoAnimal)
        {
            // Six values are bound because the query has six ? placeholders. The first three fill
            // the WITH clause, and the last three fill the outer WHERE, each in the order
            // property, date, animal type.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(DataLevantamento);
            parametros.Add(IDTipoAnimal);

            parametros.Add(IDPropriedade);
            parametros.Add(DataLevantamento);
            parametros.Add(IDTipoAnimal);

            // As in GetRebanhoPotencialTotalGeral, the WITH clause divides each record's total by
            // its head count. POTENCIAL is therefore a sum of per-animal figures. For example,
            // records with 600 over 20 animals and 400 over 10 give 30 + 40 = 70.
            string sql = @"with 
            REBANHOPOTENCIALTOTAL AS (
             SELECT 
             PR.IDPROPRIEDADE,
             R.IDREBANHOPOTENCIAL,
             COALESCE(R.POTENCIALTOTAL,0) / COALESCE(R.NUMERODEANIMAIS,0) as POTENCIALTOTAL
            FROM 
             REBANHOPOTENCIAL R 
            INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
            WHERE PR.IDPROPRIEDADE = ? AND R.DATALEVANTAMENTO = ? AND R.IDTIPOANIMAL = ?)

                SELECT 
                    SUM(COALESCE(R.NUMERODEANIMAIS,0)) AS NUMERODEANIMAIS,
	                R.IDTIPOANIMAL,
	                TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                    SUM(COALESCE(PC1.POTENCIALTOTAL, 0)) AS POTENCIAL,
	            R.DATALEVANTAMENTO
	           FROM 
                   REBANHOPOTENCIAL R 
	           INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
	           INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
	           LEFT JOIN REBANHOPOTENCIALTOTAL PC1 ON PC1.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
	           INNER JOIN (
	                       SELECT MAX(DATE(R.DATAHORACADASTRO)) AS MAXDATA, 
	                              R.IDTIPOANIMAL, 
	                              PR.IDPROPRIEDADE 
                             FROM REBANHOPOTENCIAL R 
	                         INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL 
	                         GROUP BY 2,3
	                      ) MAXLU ON MAXLU.IDPROPRIEDADE = PR.IDPROPRIEDADE AND R.IDTIPOANIMAL = MAXLU.IDTIPOANIMAL AND DATE(R.DATAHORACADASTRO) = MAXLU.MAXDATA
	           WHERE 
                    PR.IDPROPRIEDADE = ? AND
                    R.DATALEVANTAMENTO = ?
                    AND R.IDTIPOANIMAL = ?
	            GROUP BY R.IDTIPOANIMAL, TA.DESCRICAO, R.DATALEVANTAMENTO
	            ORDER BY R.DATALEVANTAMENTO DESC limit 1  ";

            // The WHERE fixes a single type and date and the GROUP BY uses those same keys, so at
            // most one group exists and LIMIT 1 does not drop data here.
            return Select<RebanhoPotencial>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Totals the records of one survey date for a property. Records are first limited by MAXLU
        /// to each animal type's latest registration day and then grouped by animal type. The query
        /// returns one group's totals, or null when no record matches.
        /// </summary>
        public RebanhoPotencial GetRebanhoPotencialTipoAnimalUltimoRegistro(long IDPropriedade, DateTime DataLevantamento)
        {
            // The property and date are bound twice: the first pair fills the WITH clause and the
            // second pair fills the outer WHERE.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);
            parametros.Add(DataLevantamento);
            parametros.Add(IDPropriedade);
            parametros.Add(DataLevantamento);

            // Unlike the per-type variant, the WITH clause keeps each record's total undivided, so
            // POTENCIAL sums whole totals. For example, records of 600 and 400 give 1000 rather
            // than a per-animal sum.
            string sql = @"with 
            REBANHOPOTENCIALTOTAL AS (
             SELECT 
             PR.IDPROPRIEDADE,
             R.IDREBANHOPOTENCIAL,
             COALESCE(R.POTENCIALTOTAL,0) as POTENCIALTOTAL
            FROM 
             REBANHOPOTENCIAL R 
            INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
            WHERE PR.IDPROPRIEDADE = ? AND R.DATALEVANTAMENTO = ? )

                SELECT 
                    SUM(COALESCE(R.NUMERODEANIMAIS,0)) AS NUMERODEANIMAIS,
	                R.IDTIPOANIMAL,
	                TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                    SUM(COALESCE(PC1.POTENCIALTOTAL, 0)) AS POTENCIAL,
	            R.DATALEVANTAMENTO
	           FROM 
                   REBANHOPOTENCIAL R 
	           INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
	           INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
	           LEFT JOIN REBANHOPOTENCIALTOTAL PC1 ON PC1.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
	           INNER JOIN (
	                       SELECT MAX(DATE(R.DATAHORACADASTRO)) AS MAXDATA, 
	                              R.IDTIPOANIMAL, 
	                              PR.IDPROPRIEDADE 
                             FROM REBANHOPOTENCIAL R 
	                         INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL 
	                         GROUP BY 2,3
	                      ) MAXLU ON MAXLU.IDPROPRIEDADE = PR.IDPROPRIEDADE AND R.IDTIPOANIMAL = MAXLU.IDTIPOANIMAL AND DATE(R.DATAHORACADASTRO) = MAXLU.MAXDATA
	           WHERE 
                    PR.IDPROPRIEDADE = ? AND
                    R.DATALEVANTAMENTO = ?
	            GROUP BY R.IDTIPOANIMAL, TA.DESCRICAO, R.DATALEVANTAMENTO
	            ORDER BY R.DATALEVANTAMENTO DESC limit 1  ";

            return Select<RebanhoPotencial>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Counts a property's survey records that point to an existing plot in TALHAOFISICO. An
        /// aggregate without GROUP BY yields one row, so the list always holds exactly one element,
        /// even when the count is 0.
        /// </summary>
        public List<RebanhoPotencial> GetRebanhoPotencialVerificarAreaAlocacao(long IDPropriedade)
        {
            List<Object> parametros = new List<Object>();
            parametros.Add(IDPropriedade);

            string sql = @"SELECT count(1)

                               FROM REBANHOPOTENCIAL R 
                               INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
                               INNER JOIN TALHAOFISICO T ON R.IDTALHAOFISICO = T.IDTALHAOFISICO
                         
                               WHERE PR.IDPROPRIEDADE = ? ";

            return Select<RebanhoPotencial>(sql, parametros.ToArray()).ToList();
        }


        /// <summary>
        /// Looks up the potential for one combination of animal type, breed, category and
        /// technology level from PACOTEPECUARIO. Only packages whose validity range includes the
        /// current date count, and both ends of the range are inclusive. Matching packages are
        /// summed, so two valid packages of 12.5 and 7.5 give 20. The result is 0 when none match.
        /// </summary>
        public decimal ObterValorPotencial(long IDTipoAnimal, long IDRaca, long IDCategoria, long IDNivelTecnologico)
        {
            // The order type, breed, category, technology level matches the four ? placeholders in
            // the query.
            List<Object> parametros = new List<Object>();
            parametros.Add(IDTipoAnimal);
            parametros.Add(IDRaca);
            parametros.Add(IDCategoria);
            parametros.Add(IDNivelTecnologico);

            string sWhereString = @"SELECT COALESCE( SUM(P.POTENCIAL),0) AS POTENCIAL
                                                   FROM PACOTEPECUARIO P                                
                                                  WHERE P.IDTIPOANIMAL = ?
                                                  AND P.IDRACA = ?
                                                  AND P.IDCATEGORIAANIMAL = ?
                                                  AND P.IDNIVELTECNOLOGICO = ?
                                                  AND CURRENT_DATE >= DATAINICIOVIGENCIA
                                                  AND CURRENT_DATE <= DATAFIMVIGENCIA";

            // COALESCE turns the null that SUM gives over no rows into 0, so the scalar always has
            // a value to convert to decimal.
            return ExecuteScalar<decimal>(sWhereString, parametros.ToArray());

        }
    }
}
