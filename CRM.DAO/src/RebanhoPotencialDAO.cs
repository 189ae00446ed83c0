/*
 * Stores herd-potential surveys in REBANHOPOTENCIAL and reads them back for one property through
 * the link table PROPRIEDADEREBANHOPOTENCIAL. Salvar and isOperacaoSalvar both call Get with the
 * entity's ID to decide between the private Atualizar (a row exists) and Inserir (none does). The
 * three list reads all filter with an inner join on the link table, so a survey shows up in them
 * only while a link row points at it, and no method here writes that link. Excluir runs up to
 * three statements on a single query object, cleared with ClearAll before each new statement, and
 * removes the link before the survey.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes REBANHOPOTENCIAL rows and their link to a property in
    /// PROPRIEDADEREBANHOPOTENCIAL.
    /// </summary>
    public class RebanhoPotencialDAO : AbstractDAO<CRM.Entidades.entidades.RebanhoPotencial>
    {
        /// <summary>
        /// Both arguments are optional and are passed to the base class unchanged.
        /// </summary>
        public RebanhoPotencialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Updates when a row with this ID already exists and inserts otherwise. The update or
        /// insert result is not passed back to the caller.
        /// </summary>
        public void Salvar(CRM.Entidades.entidades.RebanhoPotencial RebanhoPotencial)
        {
            // Get is used here only as an existence test, and the loaded entity is discarded. The
            // entity passed in is the one that gets written, so every column comes from the caller
            // and none from the stored row.
            var lRebanhoPotencial = Get(RebanhoPotencial.IDRebanhoPotencial);
            if (lRebanhoPotencial != null)
                Atualizar(RebanhoPotencial);
            else
                Inserir(RebanhoPotencial);
        }

        /// <summary>
        /// True when no row with this ID exists, meaning Salvar would insert; false when it would
        /// update.
        /// </summary>
        public bool isOperacaoSalvar(CRM.Entidades.entidades.RebanhoPotencial RebanhoPotencial)
        {
            // Runs the same lookup as Salvar. Calling it just before Salvar with the same entity
            // gives a matching answer as long as the row is not added or removed in between.
            var lRebanhoPotencial = Get(RebanhoPotencial.IDRebanhoPotencial);
            if (lRebanhoPotencial != null)
                return false;

            return true;
        }

        /// <summary>
        /// Returns null when no row matches. Only REBANHOPOTENCIAL columns are selected, so
        /// description fields and IDTALHAOFISICO are not filled.
        /// </summary>
        public CRM.Entidades.entidades.RebanhoPotencial Get(long IDRebanhoPotencial)
        {
            // Each query is built from the TransactionDB this DAO was created with. The using
            // block disposes the query object when the method leaves, which also happens on the
            // return inside the block.
            using (var lSQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The filter is on the primary key, so at most one row can come back.
                lSQLQuery.SQL = @"SELECT R.IDREBANHOPOTENCIAL,
                                    R.DATALEVANTAMENTO,
                                    R.IDTIPOANIMAL,
                                    R.IDRACA,
                                    R.IDCATEGORIAANIMAL,
                                    R.AREADEALOCACAO,
                                    R.NUMERODEANIMAIS,
                                    R.IDNIVELTECNOLOGICO,
                                    R.POTENCIAL,
                                    R.POTENCIALTOTAL,
                                    R.UTILIZAINSEMINACAOARTIFICIAL,
                                    R.PRODUCAODELITROS,
                                    R.MEDIAPRODUCAOLITROS,
                                    R.DATAHORACADASTRO,
                                    R.IDUSUARIO
                               FROM REBANHOPOTENCIAL R 
                              WHERE R.IDREBANHOPOTENCIAL = @IDREBANHOPOTENCIAL";
                // The parameter key omits the @ that the SQL text uses. Every statement in this
                // class binds its parameters this way.
                lSQLQuery.ParamByName["IDREBANHOPOTENCIAL"] = IDRebanhoPotencial;
                return lSQLQuery.OpenFirstOrDefault<CRM.Entidades.entidades.RebanhoPotencial>();
            }
        }

        /// <summary>
        /// Gives a per-animal-type summary of a property's latest survey day, for overview screens.
        /// Example: type 1 has two surveys on its latest day, both registered the same day, with 10
        /// animals at POTENCIAL 2 and 5 animals at POTENCIAL 4. That gives one row with
        /// NUMERODEANIMAIS 15, POTENCIAL 2+4 = 6 and POTENCIALTOTAL 10*2 + 5*4 = 40. The stored
        /// POTENCIALTOTAL column is not read. The total is recomputed from the per-survey values,
        /// and POTENCIAL is a plain sum, not an average.
        /// </summary>
        public List<CRM.Entidades.entidades.RebanhoPotencial> GetRebanhoPotencialGeral(long IDPropriedade)
        {
            // In the derived table, GROUP BY 2,3 refers to the select positions IDTIPOANIMAL and
            // IDPROPRIEDADE. That produces one latest date per type per property, and the join
            // then narrows it to the property being asked for. The inner joins to RACA,
            // CATEGORIAANIMAL and NIVELTECNOLOGICO supply no columns. They only leave out surveys
            // whose keys have no matching row in those tables.
            using (var lSQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Totals per animal type use only the surveys dated on the latest survey day for
                // that type on this property, compared by date without time. Rows are also split
                // by registration day, so one type can return several rows when its latest-day
                // surveys were registered on different days.
                lSQLQuery.SQL = @"SELECT SUM(R.NUMERODEANIMAIS) AS NUMERODEANIMAIS,
	                                R.IDTIPOANIMAL,
	                                TA.DESCRICAO AS DESCRICAOTIPOANIMAL,
                                    SUM(R.POTENCIAL) AS POTENCIAL,
	                                MAX(R.DATALEVANTAMENTO) AS DATALEVANTAMENTO,
	                                DATE(R.DATAHORACADASTRO) AS DATAHORACADASTRO,
                                    SUM(R.POTENCIAL * R.NUMERODEANIMAIS) AS POTENCIALTOTAL
	                           FROM REBANHOPOTENCIAL R 
	                           INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
	                           INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
	                           INNER JOIN RACA RA ON RA.IDRACA = R.IDRACA
	                           INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
	                           INNER JOIN NIVELTECNOLOGICO N ON N.IDNIVELTECNOLOGICO = R.IDNIVELTECNOLOGICO
	                           INNER JOIN (
	                                       SELECT MAX(DATE(R.DATALEVANTAMENTO)) AS MAXDATA, 
	                                              R.IDTIPOANIMAL, 
	                                              PR.IDPROPRIEDADE 
                                             FROM REBANHOPOTENCIAL R 
	                                         INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL 
	                                         GROUP BY 2,3
	                                      ) MAXLU ON MAXLU.IDPROPRIEDADE = PR.IDPROPRIEDADE AND R.IDTIPOANIMAL = MAXLU.IDTIPOANIMAL AND DATE(R.DATALEVANTAMENTO) = MAXLU.MAXDATA
	                              WHERE PR.IDPROPRIEDADE = @IDPROPRIEDADE
	                             GROUP BY R.IDTIPOANIMAL, TA.DESCRICAO, DATE(R.DATAHORACADASTRO)
	                             ORDER BY DATALEVANTAMENTO DESC";
                // Binds the only parameter, used by the outer WHERE. The derived table has no
                // parameter and scans links for every property.
                lSQLQuery.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                // The entities come back partly filled. Only the summed and grouped columns above
                // are present, and fields such as IDREBANHOPOTENCIAL, IDRACA and the per-survey
                // dates are not selected.
                return lSQLQuery.Open<CRM.Entidades.entidades.RebanhoPotencial>();
            }
        }

        /// <summary>
        /// Lists each linked survey of the property as a full entity, with description columns for
        /// type, breed, category, technology level and field. These are the description fields that
        /// Get does not fill.
        /// </summary>
        public List<CRM.Entidades.entidades.RebanhoPotencial> GetTipoAnimalPropriedade(long IDPropriedade)
        {
            using (var lSQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Every survey of the property, newest survey date first, with the descriptions of
                // its related records.
                lSQLQuery.SQL = @"SELECT R.IDREBANHOPOTENCIAL,
                                    R.DATALEVANTAMENTO,
                                    R.IDTIPOANIMAL,
                                    TA.DESCRICAO AS DESCRICAOTIPOANIMAL,
                                    R.IDRACA,
                                    RC.DESCRICAO AS DESCRICAORACA,
                                    R.IDCATEGORIAANIMAL,
                                    CA.DESCRICAO AS DESCRICAOCATEGORIAANIMAL,
                                    R.AREADEALOCACAO,
                                    R.IDTALHAOFISICO AS IDAREADEALOCACAO,
                                    T.NOME AS DESCRICAOAREADEALOCACAO,
                                    R.NUMERODEANIMAIS,
                                    R.IDNIVELTECNOLOGICO,
                                    N.DESCRICAO AS DESCRICAONIVELTECNOLOGICO,
                                    R.POTENCIAL,
                                    R.POTENCIALTOTAL,
                                    R.UTILIZAINSEMINACAOARTIFICIAL,
                                    R.PRODUCAODELITROS,
                                    R.MEDIAPRODUCAOLITROS,
                                    R.DATAHORACADASTRO,
                                    R.IDUSUARIO
                               FROM REBANHOPOTENCIAL R 
                               INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
                               INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
                               INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
                               INNER JOIN RACA RC ON RC.IDRACA = R.IDRACA
                               INNER JOIN NIVELTECNOLOGICO N ON N.IDNIVELTECNOLOGICO = R.IDNIVELTECNOLOGICO
                               LEFT JOIN TALHAOFISICO T ON R.IDTALHAOFISICO = T.IDTALHAOFISICO
                               WHERE PR.IDPROPRIEDADE = @IDPROPRIEDADE 
                               ORDER BY R.DATALEVANTAMENTO DESC";

                // A survey linked to the same property by more than one link row appears once per
                // link, because the join is on the link table.
                lSQLQuery.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                // Inner joins leave out surveys whose type, category, breed or technology level
                // has no matching row. The field join is a LEFT JOIN, so a survey with no
                // IDTALHAOFISICO, or one that matches nothing, is still returned with
                // DESCRICAOAREADEALOCACAO empty.
                return lSQLQuery.Open<CRM.Entidades.entidades.RebanhoPotencial>();
            }
        }

        /// <summary>
        /// Returns the same rows as GetTipoAnimalPropriedade in ascending key order. Because the
        /// key is unique, the order does not depend on survey dates that may repeat.
        /// </summary>
        public List<CRM.Entidades.entidades.RebanhoPotencial> GetRebanhoPotenciais(long IDPropriedade)
        {
            using (var lSQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same columns as GetTipoAnimalPropriedade, ordered by key instead of by survey
                // date.
                lSQLQuery.SQL = @"SELECT R.IDREBANHOPOTENCIAL,
                                    R.DATALEVANTAMENTO,
                                    R.IDTIPOANIMAL,
                                    TA.DESCRICAO AS DESCRICAOTIPOANIMAL,
                                    R.IDRACA,
                                    RC.DESCRICAO AS DESCRICAORACA,
                                    R.IDCATEGORIAANIMAL,
                                    CA.DESCRICAO AS DESCRICAOCATEGORIAANIMAL,
                                    R.AREADEALOCACAO,
                                    R.IDTALHAOFISICO AS IDAREADEALOCACAO,
                                    T.NOME AS DESCRICAOAREADEALOCACAO,
                                    R.NUMERODEANIMAIS,
                                    R.IDNIVELTECNOLOGICO,
                                    N.DESCRICAO AS DESCRICAONIVELTECNOLOGICO,
                                    R.POTENCIAL,
                                    R.POTENCIALTOTAL,
                                    R.UTILIZAINSEMINACAOARTIFICIAL,
                                    R.PRODUCAODELITROS,
                                    R.MEDIAPRODUCAOLITROS,
                                    R.DATAHORACADASTRO,
                                    R.IDUSUARIO
                               FROM REBANHOPOTENCIAL R 
                               INNER JOIN PROPRIEDADEREBANHOPOTENCIAL PR ON PR.IDREBANHOPOTENCIAL = R.IDREBANHOPOTENCIAL
                               INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = R.IDTIPOANIMAL
                               INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
                               INNER JOIN RACA RC ON RC.IDRACA = R.IDRACA
                               INNER JOIN NIVELTECNOLOGICO N ON N.IDNIVELTECNOLOGICO = R.IDNIVELTECNOLOGICO
                               LEFT JOIN TALHAOFISICO T ON R.IDTALHAOFISICO = T.IDTALHAOFISICO
                               WHERE PR.IDPROPRIEDADE = @IDPROPRIEDADE 
                               ORDER BY R.IDREBANHOPOTENCIAL";

                // Same property filter and the same duplicate-per-link behaviour as the
                // date-ordered list.
                lSQLQuery.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                return lSQLQuery.Open<CRM.Entidades.entidades.RebanhoPotencial>();
            }
        }
        /// <summary>
        /// Overwrites every editable column of an existing survey with the entity's values. Only
        /// Salvar calls it, after Get has found the row.
        /// </summary>
        private bool Atualizar(CRM.Entidades.entidades.RebanhoPotencial RebanhoPotencial)
        {
            using (var lSQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DATAHORACADASTRO and IDUSUARIO are not in the SET list, so they keep the values
                // written at insert.
                lSQLQuery.SQL = @"UPDATE REBANHOPOTENCIAL SET
                                        DATALEVANTAMENTO = @DATALEVANTAMENTO,
                                        IDTIPOANIMAL = @IDTIPOANIMAL,
                                        IDRACA = @IDRACA,
                                        IDCATEGORIAANIMAL = @IDCATEGORIAANIMAL,
                                        AREADEALOCACAO = @AREADEALOCACAO,
                                        IDTALHAOFISICO = @IDAREADEALOCACAO,
                                        NUMERODEANIMAIS = @NUMERODEANIMAIS,
                                        IDNIVELTECNOLOGICO = @IDNIVELTECNOLOGICO,
                                        POTENCIAL = @POTENCIAL,
                                        POTENCIALTOTAL = @POTENCIALTOTAL,
                                        UTILIZAINSEMINACAOARTIFICIAL = @UTILIZAINSEMINACAOARTIFICIAL,
                                        PRODUCAODELITROS = @PRODUCAODELITROS,
                                        MEDIAPRODUCAOLITROS = @MEDIAPRODUCAOLITROS
                                  WHERE IDREBANHOPOTENCIAL = @IDREBANHOPOTENCIAL";

                // Parameters are bound by name, so the order of these assignments does not have to
                // follow the SET list.
                lSQLQuery.ParamByName["IDREBANHOPOTENCIAL"] = RebanhoPotencial.IDRebanhoPotencial;
                lSQLQuery.ParamByName["DATALEVANTAMENTO"] = RebanhoPotencial.DataLevantamento;
                lSQLQuery.ParamByName["IDTIPOANIMAL"] = RebanhoPotencial.IDTipoAnimal;
                lSQLQuery.ParamByName["IDRACA"] = RebanhoPotencial.IDRaca;
                lSQLQuery.ParamByName["IDCATEGORIAANIMAL"] = RebanhoPotencial.IDCategoriaAnimal;
                // The entity's IDAreaDeAlocacao goes into the IDTALHAOFISICO column. The list
                // reads return that column under the alias IDAREADEALOCACAO, so the value comes
                // back to the same entity property.
                lSQLQuery.ParamByName["IDAREADEALOCACAO"] = RebanhoPotencial.IDAreaDeAlocacao;
                lSQLQuery.ParamByName["AREADEALOCACAO"] = RebanhoPotencial.AreaDeAlocacao;
                lSQLQuery.ParamByName["NUMERODEANIMAIS"] = RebanhoPotencial.NumeroDeAnimais;
                lSQLQuery.ParamByName["IDNIVELTECNOLOGICO"] = RebanhoPotencial.IDNivelTecnologico;
                lSQLQuery.ParamByName["POTENCIAL"] = RebanhoPotencial.Potencial;
                lSQLQuery.ParamByName["POTENCIALTOTAL"] = RebanhoPotencial.PotencialTotal;
                lSQLQuery.ParamByName["UTILIZAINSEMINACAOARTIFICIAL"] = RebanhoPotencial.UtilizaInseminacaoArtificial;
                lSQLQuery.ParamByName["PRODUCAODELITROS"] = RebanhoPotencial.ProducaoDeLitros;
                lSQLQuery.ParamByName["MEDIAPRODUCAOLITROS"] = RebanhoPotencial.MediaProducaoLitros;
                
                // ExecSQL returns a count that is compared with 1 below, meaning the number of
                // rows the UPDATE touched.
                var lRetorno = lSQLQuery.ExecSQL();

                // True only when exactly one row changed; an ID with no stored row gives false.
                return (lRetorno == 1);
            }
        }

        /// <summary>
        /// Adds a new survey row with the caller's key and stamps who registered it and when. Only
        /// Salvar calls it, after Get has found no row with that key.
        /// </summary>
        private bool Inserir(CRM.Entidades.entidades.RebanhoPotencial RebanhoPotencial)
        {
            using (var lSQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQuery.SQL = @"INSERT INTO REBANHOPOTENCIAL ( 
                                                            IDREBANHOPOTENCIAL, 
                                                            DATALEVANTAMENTO, 
                                                            IDTIPOANIMAL, 
                                                            IDRACA,
                                                            IDCATEGORIAANIMAL, 
                                                            IDTALHAOFISICO,
                                                            AREADEALOCACAO, 
                                                            NUMERODEANIMAIS, 
                                                            IDNIVELTECNOLOGICO, 
                                                            POTENCIAL,
                                                            POTENCIALTOTAL, 
                                                            UTILIZAINSEMINACAOARTIFICIAL, 
                                                            PRODUCAODELITROS, 
                                                            MEDIAPRODUCAOLITROS, 
                                                            DATAHORACADASTRO, 
                                                            IDUSUARIO
                                                          ) VALUES (
                                                                    @IDREBANHOPOTENCIAL,
                                                                    @DATALEVANTAMENTO,
                                                                    @IDTIPOANIMAL,
                                                                    @IDRACA,
                                                                    @IDCATEGORIAANIMAL,
                                                                    @IDAREADEALOCACAO,
                                                                    @AREADEALOCACAO,
                                                                    @NUMERODEANIMAIS,
                                                                    @IDNIVELTECNOLOGICO,
                                                                    @POTENCIAL,
                                                                    @POTENCIALTOTAL,
                                                                    @UTILIZAINSEMINACAOARTIFICIAL,
                                                                    @PRODUCAODELITROS,
                                                                    @MEDIAPRODUCAOLITROS,
                                                                    @DATAHORACADASTRO,
                                                                    @IDUSUARIO
                                                                   )";

                // The key is written as given. Nothing in this method generates it, so it must
                // already be set.
                lSQLQuery.ParamByName["IDREBANHOPOTENCIAL"] = RebanhoPotencial.IDRebanhoPotencial;
                // The remaining parameters match those in Atualizar one for one, including
                // IDAREADEALOCACAO feeding the IDTALHAOFISICO column.
                lSQLQuery.ParamByName["DATALEVANTAMENTO"] = RebanhoPotencial.DataLevantamento;
                lSQLQuery.ParamByName["IDTIPOANIMAL"] = RebanhoPotencial.IDTipoAnimal;
                lSQLQuery.ParamByName["IDRACA"] = RebanhoPotencial.IDRaca;
                lSQLQuery.ParamByName["IDCATEGORIAANIMAL"] = RebanhoPotencial.IDCategoriaAnimal;
                lSQLQuery.ParamByName["IDAREADEALOCACAO"] = RebanhoPotencial.IDAreaDeAlocacao;
                lSQLQuery.ParamByName["AREADEALOCACAO"] = RebanhoPotencial.AreaDeAlocacao;
                lSQLQuery.ParamByName["NUMERODEANIMAIS"] = RebanhoPotencial.NumeroDeAnimais;
                lSQLQuery.ParamByName["IDNIVELTECNOLOGICO"] = RebanhoPotencial.IDNivelTecnologico;
                lSQLQuery.ParamByName["POTENCIAL"] = RebanhoPotencial.Potencial;
                lSQLQuery.ParamByName["POTENCIALTOTAL"] = RebanhoPotencial.PotencialTotal;
                lSQLQuery.ParamByName["UTILIZAINSEMINACAOARTIFICIAL"] = RebanhoPotencial.UtilizaInseminacaoArtificial;
                lSQLQuery.ParamByName["PRODUCAODELITROS"] = RebanhoPotencial.ProducaoDeLitros;
                lSQLQuery.ParamByName["MEDIAPRODUCAOLITROS"] = RebanhoPotencial.MediaProducaoLitros;
                // The registration time and user come from the current context, not from the
                // entity, so any values set on the entity are ignored.
                lSQLQuery.ParamByName["DATAHORACADASTRO"] = Contexto.Instance.DataHoraAtual;
                lSQLQuery.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // Only the REBANHOPOTENCIAL row is inserted here. The property reads will not list
                // the new survey until a PROPRIEDADEREBANHOPOTENCIAL row references this key.
                var lRetorno = lSQLQuery.ExecSQL();

                // As in Atualizar, true means exactly one row was written.
                return (lRetorno == 1);
            }
        }

        /// <summary>
        /// Removes a survey and the link row that ties it to its property. Nothing is returned, so
        /// the caller cannot tell whether anything was deleted.
        /// </summary>
        public void Excluir(long IDRebanhoPotencial)
        {
            using (var lSQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A survey is tied to a property through PROPRIEDADEREBANHOPOTENCIAL. Only the
                // first link row found is looked up and deleted.
                lSQLQuery.SQL = "SELECT IDPROPRIEDADEREBANHOPOTENCIAL AS ChaveLong FROM PROPRIEDADEREBANHOPOTENCIAL WHERE IDREBANHOPOTENCIAL = @IDREBANHOPOTENCIAL LIMIT 1";
                lSQLQuery.ParamByName["IDREBANHOPOTENCIAL"] = IDRebanhoPotencial;
                // The link key is aliased ChaveLong so that the generic entity can carry it. The
                // result is null when the survey has no link, and the link delete is then skipped.
                var lEntidadeGenerica = lSQLQuery.OpenFirstOrDefault<CRM.Entidades.entidades.EntidadeGenerica>();

                if (lEntidadeGenerica != null)
                {
                    // ClearAll resets the SQL and parameters before the same query object is
                    // reused for the next statement.
                    lSQLQuery.ClearAll();
                    lSQLQuery.SQL = "DELETE FROM PROPRIEDADEREBANHOPOTENCIAL WHERE IDPROPRIEDADEREBANHOPOTENCIAL = @IDPROPRIEDADEREBANHOPOTENCIAL";
                    // The link is deleted by its own key, which was read above, not by the survey
                    // ID. So only that one link row goes, even if the survey has more.
                    lSQLQuery.ParamByName["IDPROPRIEDADEREBANHOPOTENCIAL"] = lEntidadeGenerica.ChaveLong;
                    // The row count from this delete is not checked.
                    lSQLQuery.ExecSQL();
                }

                // The survey row is deleted after its link row. An ID that does not exist deletes
                // nothing and raises no error.
                lSQLQuery.ClearAll();
                // This delete runs whether or not a link was found, so a survey with no link row
                // is still removed.
                lSQLQuery.SQL = "DELETE FROM REBANHOPOTENCIAL WHERE IDREBANHOPOTENCIAL = @IDREBANHOPOTENCIAL";
                lSQLQuery.ParamByName["IDREBANHOPOTENCIAL"] = IDRebanhoPotencial;
                // The count returned by ExecSQL is ignored here as well.
                lSQLQuery.ExecSQL();
            }
        }
    }
}
